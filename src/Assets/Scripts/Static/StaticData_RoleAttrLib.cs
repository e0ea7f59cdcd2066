/*
 * Loads role attribute rows of health, attack, crit and defence values from a tab-separated text
 * file, and finds one by id with a linear scan that returns null when nothing matches.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class StaticData_RoleAttrLib: GameData{

	//list
	public StaticData_RoleAttrItem[] attrList;
	
	
	///------------------------------------------------------------------------//
	public StaticData_RoleAttrLib()	{
		dataName		= "StaticData_RoleAttrLib";
	}
	
	
	public override void InitGameData(){
		base.InitGameData();
		List<StaticData_RoleAttrItem> list_attrList			= new List<StaticData_RoleAttrItem>();

		string txtContent	= File.ReadAllText(Config.PersistentPath + "/StaticDataTXT/RoleAttrLib.txt");
		string[] rowStr	= txtContent.Split('\n');
		for(int i=2;i<rowStr.Length;i++){
			if(string.IsNullOrEmpty(rowStr[i].Trim())) continue;
			string[]	colStr 					= rowStr[i].Split('\t');
			StaticData_RoleAttrItem item			= new StaticData_RoleAttrItem();
			// Column 1 is never read, since parsing jumps from the id to column 2. Rows still need
			// at least nine columns.
			item.attrId							= Fun.GetInt(colStr[0]);

			item.maxHP							= Fun.GetInt(colStr[2]);
			item.hpCount						= Fun.GetInt(colStr[3]);
			item.hpRegen						= Fun.GetInt(colStr[4]);									
			item.atk							= Fun.GetInt(colStr[5]);
			item.crit							= Fun.GetFloat(colStr[6]);
			item.critBonus						= Fun.GetFloat(colStr[7]);
			item.def							= Fun.GetFloat(colStr[8]);

			list_attrList.Add(item);
		}
		
		attrList		= list_attrList.ToArray();
	}
	
	public StaticData_RoleAttrItem GetAttrItemById(int id){
		for(int i=0;i<attrList.Length;i++){
			if(attrList[i].attrId == id){
				return attrList[i];
			}
		}
		
		return null;
	}
}


/// <summary>
/// Holds one parsed row. crit, critBonus and def are floats, while the other stats are ints.
/// </summary>
public class StaticData_RoleAttrItem{
	
	public int 			attrId;
	public int 			maxHP;
	public int 			hpCount;
	public int 			hpRegen;
	public int 			atk;
	public float		crit;
	public float		critBonus;
	public float		def;
	
}
