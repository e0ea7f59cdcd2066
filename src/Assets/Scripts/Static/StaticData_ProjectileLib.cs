/*
 * Loads projectile definitions from a tab-separated text file, parsing offsets, timings, animation
 * names and damage settings for each row. GetProjectileById finds one by id once InitGameData has
 * run.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class StaticData_ProjectileLib: GameData{

	//list
	public StaticData_ProjectileItem[] projectileList;
	
	
	///------------------------------------------------------------------------//
	public StaticData_ProjectileLib()	{
		dataName		= "StaticData_ProjectileLib";
	}
	
	
	public override void InitGameData(){
		base.InitGameData();
		List<StaticData_ProjectileItem> list_projectileList				= new List<StaticData_ProjectileItem>();

		string txtContent	= File.ReadAllText(Config.PersistentPath + "/StaticDataTXT/ProjectileLib.txt");
		string[] rowStr	= txtContent.Split('\n');
		// Rows 0 and 1 are headers, and blank rows are skipped.
		for(int i=2;i<rowStr.Length;i++){
			if(string.IsNullOrEmpty(rowStr[i].Trim())) continue;
			string[]	colStr 				= rowStr[i].Split('\t');
			StaticData_ProjectileItem item	= new StaticData_ProjectileItem();
			item.projectileId				= Fun.GetInt(colStr[0]);
			item.projectileName				= colStr[1];
			item.resPath					= colStr[2];
			item.projectileType				= (EnumDefine.ENUM_ProjectileType)Fun.GetInt(colStr[3]);

			// Columns 4 and 5 each hold two vectors, the plain offset and then the Rand offset,
			// for the start point and the target point.
			string[] startOffsetArr			= DataUtils.SplitStringToStringList(colStr[4]);
			item.startOffset				= Fun.GetVector2(startOffsetArr[0]);
			item.startOffsetRand			= Fun.GetVector2(startOffsetArr[1]);
			string[] targetOffsetArr		= DataUtils.SplitStringToStringList(colStr[5]);
			item.targetOffset				= Fun.GetVector2(targetOffsetArr[0]);
			item.targetOffsetRand			= Fun.GetVector2(targetOffsetArr[1]);

			item.height						= Fun.GetFloat(colStr[6]);
			item.duration					= Fun.GetFloat(colStr[7]);

			// Column 8 is a list of animation names whose second entry carries a colon flag, such
			// as fly:true. That entry is split so animName[1] keeps only the name and isFlyLoop
			// takes the flag, so the list needs at least two entries.
			item.animName					= DataUtils.SplitStringToStringList(colStr[8]);
			string[] isFlyLoopArr			= item.animName[1].Split(':');
			item.animName[1]				= isFlyLoopArr[0];
			item.isFlyLoop					= Fun.GetBool(isFlyLoopArr[1]);

			// The damage type is parsed by enum name rather than number, and an unknown name
			// throws.
			item.dmgType					= (DMGResult.ENUM_DMG_Type)System.Enum.Parse(typeof(DMGResult.ENUM_DMG_Type), colStr[9]);
			item.isHitEnd					= Fun.GetBool(colStr[10]);
			item.isMultiHit					= Fun.GetBool(colStr[11]);
			item.isRemoveAtEnd				= Fun.GetBool(colStr[12]);

			item.param1						= colStr[13];
			item.param2						= colStr[14];

			list_projectileList.Add(item);
		}
		
		projectileList		= list_projectileList.ToArray();
	}
	
	/// <summary>
	/// A linear scan returns null when no id matches.
	/// </summary>
	public StaticData_ProjectileItem GetProjectileById(int id){
		for(int i=0;i<projectileList.Length;i++){
			if(projectileList[i].projectileId == id){
				return projectileList[i];
			}
		}
		
		return null;
	}
}


[System.Serializable]
public class StaticData_ProjectileItem{

	public int 							projectileId;
	public string						projectileName;
	public string						resPath;
	public EnumDefine.ENUM_ProjectileType	projectileType;
	public Vector2						startOffset;
	public Vector2						startOffsetRand;
	public Vector2						targetOffset;
	public Vector2						targetOffsetRand;
	public float						height;
	public float						duration;
	public string[]						animName;
	public bool							isFlyLoop;
	public DMGResult.ENUM_DMG_Type		dmgType;
	public bool							isHitEnd;
	public bool							isMultiHit;
	public bool							isRemoveAtEnd;
	public string						param1;
	public string						param2;
}
