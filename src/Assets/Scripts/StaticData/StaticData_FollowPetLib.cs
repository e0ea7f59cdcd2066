/*
 * Loads follow pet rows from FollowPetLib.txt into petList and finds them by pet id. Each pet
 * links to other tables by id for its look, decision AI and attributes, and also carries a price.
 * Only the name is a language key, resolved on each read.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

using FastBuffer;

public class StaticData_FollowPetLib : GameData {
	public StaticData_FollowPetItem[] petList;
	public StaticData_FollowPetLib()
	{
		dataName = "StaticData_FollowPetLib";
	}
	
	public override void InitGameData ()
	{
		base.InitGameData ();
		
		List<StaticData_FollowPetItem> temp = new List<StaticData_FollowPetItem>();
		
		string txtContent = File.ReadAllText(Config.PersistentPath + "/StaticDataTXT/FollowPetLib.txt");
		string[] txtlines = txtContent.Split('\n');	//分行
		// The first two lines are headers; blank rows are skipped.
		for(int index = 2; index< txtlines.Length; index++)
		{
			if(string.IsNullOrEmpty(txtlines[index].Trim())) continue;
			string[] args = txtlines[index].Split('\t');
			StaticData_FollowPetItem fp = new StaticData_FollowPetItem();
			
			fp.petId = Fun.GetInt(args[0]);
			fp._petName = args[1];
			// Stored as raw ids; nothing here checks that the referenced rows exist.
			fp.roleId = Fun.GetInt(args[2]);
			fp.aiId = Fun.GetInt(args[3]);
			fp.attrId = Fun.GetInt(args[4]);
			fp.price = Fun.GetInt(args[5]);

			temp.Add(fp);
		}
		
		petList = temp.ToArray();
	}
	
	/// <summary>
	/// The first matching petId wins; null when no row matches.
	/// </summary>
	public StaticData_FollowPetItem GetFollowPetDataById(int id)
	{
		for(int i = 0; i < petList.Length; i++)
		{
			if(petList[i].petId == id)
			{
				return petList[i];
			}
		}
		
		return null;
	}
}

public class StaticData_FollowPetItem {
	//ID
	public int 				petId;
	public string 			_petName;			//宠物名字
	public int 				roleId;				//roleLib 外观ID
	public int 				aiId;				//roleAILib 决策AI
	public int 				attrId;				//RoleAttrLib 属性ID
	public int 				price;				//价格
	public string petName
	{
		get {
			return StaticDataManager.languageLib.GetLanaguage(_petName);
		}
	}
}
