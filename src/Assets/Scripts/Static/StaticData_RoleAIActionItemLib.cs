/*
 * Loads AI action rows from a tab-separated text file and finds one by id with a linear scan that
 * returns null when nothing matches.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class StaticData_RoleAIActionItemLib: GameData{

	//list
	public StaticData_RoleAIActionItem[] aiActionItemList;
	
	
	///------------------------------------------------------------------------//
	public StaticData_RoleAIActionItemLib()	{
		dataName		= "StaticData_RoleAIActionItemLib";
	}
	
	
	public override void InitGameData(){
		base.InitGameData();
		List<StaticData_RoleAIActionItem> list_aiActionList				= new List<StaticData_RoleAIActionItem>();

		string txtContent	= File.ReadAllText(Config.PersistentPath + "/StaticDataTXT/RoleAIActionItemLib.txt");
		string[] rowStr	= txtContent.Split('\n');
		// Skips the two header rows and any blank rows, and every other row needs at least four
		// columns.
		for(int i=2;i<rowStr.Length;i++){
			if(string.IsNullOrEmpty(rowStr[i].Trim())) continue;
			string[]	colStr 					= rowStr[i].Split('\t');
			StaticData_RoleAIActionItem item		= new StaticData_RoleAIActionItem();
			item.actionId						= Fun.GetInt(colStr[0]);
			item.actionName						= colStr[1];
			item.skillId						= Fun.GetInt(colStr[2]);
			item.activeRange					= Fun.GetRect(colStr[3]);
			
			list_aiActionList.Add(item);
		}
		
		aiActionItemList		= list_aiActionList.ToArray();
	}
	
	public StaticData_RoleAIActionItem GetActionItemById(int id){
		for(int i=0;i<aiActionItemList.Length;i++){
			if(aiActionItemList[i].actionId == id){
				return aiActionItemList[i];
			}
		}
		
		return null;
	}
}


/// <summary>
/// skillId is kept as a plain number and is not resolved to a skill record at load time.
/// </summary>
[System.Serializable]
public class StaticData_RoleAIActionItem{

	public int 			actionId;
	public string		actionName;
	public int			skillId;	
	public Rect 		activeRange;

}
