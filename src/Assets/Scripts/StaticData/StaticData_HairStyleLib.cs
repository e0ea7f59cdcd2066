/*
 * Loads hair style rows from HairStyleLib.txt into hairStyleList and looks them up by id. Each row
 * names the back, top and main hair meshes, says whether the mouth and ear are shown, and names
 * the ear mesh.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

using FastBuffer;

public class StaticData_HairStyleLib : GameData {
	
	public StaticData_HairStyleItem[] hairStyleList;
	public StaticData_HairStyleLib()
	{
		dataName = "StaticData_HairStyleLib";
	}
	
	public override void InitGameData ()
	{
		base.InitGameData ();
		
		List<StaticData_HairStyleItem> temp = new List<StaticData_HairStyleItem>();
		
		string txtContent = File.ReadAllText(Config.PersistentPath + "/StaticDataTXT/HairStyleLib.txt");
		string[] txtlines = txtContent.Split('\n');	//分行
		for(int index = 2; index< txtlines.Length; index++)
		{
			if(string.IsNullOrEmpty(txtlines[index].Trim())) continue;
			string[] args = txtlines[index].Split('\t');
			StaticData_HairStyleItem fm = new StaticData_HairStyleItem();

			// Every field is trimmed, so stray spaces or a trailing carriage return do not end up
			// in ids or mesh names.
			fm.hairStyleId = Fun.GetInt(args[0].Trim());
			fm._hairStyleName = args[1].Trim();
			fm.hairBackName = args[2].Trim();
			fm.hairTopName = args[3].Trim();
			fm.hairMainName = args[4].Trim();
			fm.isShowMouth = Fun.GetBool(args[5].Trim());
			fm.isShowEar = Fun.GetBool(args[6].Trim());
			fm.earName = args[7].Trim();

			temp.Add(fm);
		}
		
		hairStyleList = temp.ToArray();
	}
	
	/// <summary>
	/// Linear scan; first match or null.
	/// </summary>
	public StaticData_HairStyleItem GetHairStyleDataById(int id)
	{
		for(int i = 0; i < hairStyleList.Length; i++)
		{
			if(hairStyleList[i].hairStyleId == id)
			{
				return hairStyleList[i];
			}
		}
		
		return null;
	}
}

public class StaticData_HairStyleItem {
	//ID
	public int 				hairStyleId;		
	public string 			_hairStyleName;			
	//Hair Mesh Name
	public string 			hairBackName;
	public string 			hairTopName;
	public string 			hairMainName;
	public bool				isShowMouth;
	public bool				isShowEar;
	public string			earName;
	/// <summary>
	/// The stored name is a language key translated on each read.
	/// </summary>
	public string hairStyleName
	{
		get {
			return StaticDataManager.languageLib.GetLanaguage(_hairStyleName);
		}
	}
}
