/*
 * Loads weighted enchant entries from EquipmentEnchantLib.txt and draws one at random in
 * proportion to its weight. Rows with a weight of zero or less are dropped at load. totalWeight is
 * the sum of the kept weights, and GetRandomEnchant uses it as the range of its draw.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

using FastBuffer;

public class StaticData_EquipmentEnchantLib : GameData {
	public int totalWeight;
	public StaticData_EquipmentEnchantItem[] enchantList;
	public StaticData_EquipmentEnchantLib()
	{
		dataName = "StaticData_EquipmentEnchantLib";
	}
	
	public override void InitGameData ()
	{
		base.InitGameData ();
		
		List<StaticData_EquipmentEnchantItem> temp = new List<StaticData_EquipmentEnchantItem>();
		
		totalWeight = 0;
		
		string txtContent = File.ReadAllText(Config.PersistentPath + "/StaticDataTXT/EquipmentEnchantLib.txt");
		string[] txtlines = txtContent.Split('\n');	//分行
		for(int index = 2; index< txtlines.Length; index++)
		{
			if(string.IsNullOrEmpty(txtlines[index].Trim())) continue;
			string[] args = txtlines[index].Split('\t');
			
			int enchantWeight = Fun.GetInt(args[2]);
			if(enchantWeight > 0)
			{
				StaticData_EquipmentEnchantItem se = new StaticData_EquipmentEnchantItem();
				
				se.enchantId = Fun.GetInt(args[0]);
				se.enchantStr = args[1];
				se.enchantWeight = enchantWeight;
				totalWeight += enchantWeight;

				temp.Add(se);
			}
		}
		
		enchantList = temp.ToArray();
	}
	
	public string GetRandomEnchant()
	{
		// The int overload excludes the maximum. Weights 10, 30, 60 give rand in 0..99; rand 35
		// passes the first entry (35-10=25) and picks the second since 25<30. With no entries the
		// loop never runs and the empty string is returned.
		int rand = UnityEngine.Random.Range(0, totalWeight);
		for(int i = 0; i < enchantList.Length; i++)
		{
			if(rand < enchantList[i].enchantWeight)
			{
				return enchantList[i].enchantStr;
			}
			else
			{
				rand -= enchantList[i].enchantWeight;
			}
		}
		
		return string.Empty;
	}
}

public class StaticData_EquipmentEnchantItem {
	public int enchantId;
	public string enchantStr;
	public int enchantWeight;
}
