/*
 * Loads loot weight rows from a tab-separated text file and picks a loot value from one row by
 * weight. InitGameData must run before GetLootWeightItemById is used.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class StaticData_LootWeightLib: GameData{

	//list
	public StaticData_LootWeightItem[] lootWeightList;


	///------------------------------------------------------------------------//
	public StaticData_LootWeightLib()	{
		dataName		= "StaticData_LootWeightLib";
	}


	public override void InitGameData(){
		base.InitGameData();
		List<StaticData_LootWeightItem> list_lootWeightList				= new List<StaticData_LootWeightItem>();

		string txtContent	= File.ReadAllText(Config.PersistentPath + "/StaticDataTXT/LootWeightLib.txt");
		string[] rowStr	= txtContent.Split('\n');
		for(int i=2;i<rowStr.Length;i++){
			if(string.IsNullOrEmpty(rowStr[i].Trim())) continue;
			string[]	colStr 				= rowStr[i].Split('\t');
			StaticData_LootWeightItem item	= new StaticData_LootWeightItem();
			item.weightId					= Fun.GetInt(colStr[0]);
			item.staticStr					= colStr[1];
			item.randStr					= colStr[2];
			// lootValue stays null when column 3 is empty.
			if(!string.IsNullOrEmpty(colStr[3])){
				string[] lootValueArr			= DataUtils.SplitStringToStringList(colStr[3]);
				item.lootValue					= new Vec2[lootValueArr.Length];
				for(int j=0;j<lootValueArr.Length;j++){
					item.lootValue[j]				= Fun.GetVec2(lootValueArr[j]);
				}
			}
			item.adjustLootLevel			= Fun.GetInt(colStr[4]);

			list_lootWeightList.Add(item);
		}
		
		lootWeightList		= list_lootWeightList.ToArray();
	}

	/// <summary>
	/// A linear scan returns the first row with a matching id, or null if none matches.
	/// </summary>
	public StaticData_LootWeightItem GetLootWeightItemById(int id){
		for(int i=0;i<lootWeightList.Length;i++){
			if(lootWeightList[i].weightId == id){
				return lootWeightList[i];
			}
		}

		return null;
	}
}


public class StaticData_LootWeightItem{
	
	public int weightId;
	public string staticStr;
	public string randStr;
	public Vec2[] lootValue;
	public int adjustLootLevel;

	/// <summary>
	/// Each Vec2 pairs a weight x with a value y. Entries with x of zero or less are left out of
	/// the total, and a zero total returns 0. For example, with (1,10) and (3,50) the total is 4; a
	/// roll of 2 passes the first entry, leaving 1, which is below 3, so 50 is returned.
	/// </summary>
	public int GetLootValue(){
		int weight_total = 0;
		for(int i=0;i<lootValue.Length;i++){
			if(lootValue[i].x > 0){
				weight_total += lootValue[i].x;
			}
		}
		if(weight_total == 0){
			return 0;
		}

		int rand_weight	= Random.Range(0,weight_total);
		for(int i=0;i<lootValue.Length;i++){
			if(rand_weight < lootValue[i].x){
				return lootValue[i].y;
			}
			else{
				rand_weight -= lootValue[i].x;
			}
		}

		return 0;
	}
}
