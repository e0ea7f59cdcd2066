/*
 * Loads AI profiles from a tab-separated text file and finds one by id with a linear scan. Each
 * profile holds ranges, distance rectangles, cooldown pairs and a list of skill records.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class StaticData_RoleAILib: GameData{

	//list
	public StaticData_RoleAIItem[] aiList;
	
	
	///------------------------------------------------------------------------//
	public StaticData_RoleAILib()	{
		dataName		= "StaticData_RoleAILib";
	}
	
	
	public override void InitGameData(){
		base.InitGameData();
		List<StaticData_RoleAIItem> list_aiList			= new List<StaticData_RoleAIItem>();

		string txtContent	= File.ReadAllText(Config.PersistentPath + "/StaticDataTXT/RoleAILib.txt");
		string[] rowStr	= txtContent.Split('\n');
		for(int i=2;i<rowStr.Length;i++){
			if(string.IsNullOrEmpty(rowStr[i].Trim())) continue;
			string[]	colStr 					= rowStr[i].Split('\t');
			StaticData_RoleAIItem item				= new StaticData_RoleAIItem();
			item.aiId							= Fun.GetInt(colStr[0]);
			item.aiName							= colStr[1];
			item.aiAvailableRange				= Fun.GetFloat(colStr[2]);
			item.aiAlarmRange					= Fun.GetFloat(colStr[3]);
			item.isPlayAlarmAni					= Fun.GetBool(colStr[4]);
			item.distanceNormal					= Fun.GetRect(colStr[5]);
			item.distanceCombat					= Fun.GetRect(colStr[6]);
			item.moveBackPer					= Fun.GetInt(colStr[7]);
			item.stupidCd						= Fun.GetVector2(colStr[8]);
			item.moveCd							= Fun.GetVector2(colStr[9]);
			item.combatCd						= Fun.GetVector2(colStr[10]);
			item.cleanTargetCd					= Fun.GetVector2(colStr[11]);

			// Skill ids are resolved to records at load time through StaticDataManager.skillLib,
			// so that library's data needs to be loaded before this runs. Ids it does not find are
			// dropped without notice, and an empty column gives an empty array, so skillItems is
			// never null.
			if(!string.IsNullOrEmpty(colStr[12])){
				string[] skillArr						= DataUtils.SplitStringToStringList(colStr[12]);
				List<StaticData_SkillItem> list_skill	= new List<StaticData_SkillItem>();
				for(int j=0;j<skillArr.Length;j++){
					int skillId			= Fun.GetInt(skillArr[j]);
					StaticData_SkillItem skillItem	= StaticDataManager.skillLib.GetSkillById(skillId);
					if(skillItem != null){
						list_skill.Add(skillItem);
					}
				}
				item.skillItems						= list_skill.ToArray();
			}
			else{
				item.skillItems						= new StaticData_SkillItem[0];
			}

			list_aiList.Add(item);
		}
		
		aiList		= list_aiList.ToArray();
	}
	
	/// <summary>
	/// Returns null when no profile has the id.
	/// </summary>
	public StaticData_RoleAIItem GetRoleAIItemById(int id){
		for(int i=0;i<aiList.Length;i++){
			if(aiList[i].aiId == id){
				return aiList[i];
			}
		}
		
		return null;
	}
}


[System.Serializable]
public class StaticData_RoleAIItem{
	
	public int 			aiId;
	public string		aiName;
	public float		aiAvailableRange;
	public float		aiAlarmRange;
	public bool			isPlayAlarmAni;
	public Rect 		distanceNormal;
	public Rect 		distanceCombat;
	public int			moveBackPer;
	public Vector2		stupidCd;
	public Vector2 		moveCd;
	public Vector2		combatCd;
	public Vector2		cleanTargetCd;
	/// <summary>
	/// Holds resolved skill records rather than ids, so its length can be shorter than the id list
	/// in the table when lookups fail.
	/// </summary>
	public StaticData_SkillItem[]		skillItems;
	
}
