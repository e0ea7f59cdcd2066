/*
 * Builds English and Simplified Chinese lookup tables keyed by text id; GetLanaguage returns the
 * text for the language in Config.USERLANGUAGE. The text comes from the built-in InitLanguage
 * resource, or from Language.txt in the persistent path when that file exists.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

using FastBuffer;

public class StaticData_Language : GameData {
	public Dictionary<string, string> zhCNTextDic = new Dictionary<string, string>();
	public Dictionary<string, string> enTextDic = new Dictionary<string, string>();
	public StaticData_Language()
	{
		dataName = "StaticData_LanguageLib";
	}
	
	public override void InitGameData ()
	{
		base.InitGameData ();
		
		// Cleared first so a repeat load does not hit duplicate keys; within one file, a repeated
		// key still makes Dictionary.Add throw.
		zhCNTextDic.Clear();
		enTextDic.Clear();
		
		TextAsset assets = Resources.Load("InitLanguage", typeof(TextAsset)) as TextAsset;
		string txtContent = assets.text;
		if(File.Exists(Config.PersistentPath + "/StaticDataTXT/Language.txt")) {
			txtContent = File.ReadAllText(Config.PersistentPath + "/StaticDataTXT/Language.txt");
		}
		string[] txtlines = txtContent.Split('\n');	//分行
		for(int index = 2; index< txtlines.Length; index++)
		{
			string[] args = txtlines[index].Split('\t');
			// Rows with fewer than three tab fields, blank lines included, are skipped; column 1
			// is English and column 2 Chinese.
			if(args.Length < 3) continue;
			string keyStr = args[0];
			string valueStr = args[1];
			// A value containing ][ is treated as a bracketed list and joined with one entry per
			// line.
			if(args[1].Contains("]["))
			{
				string[] temp = DataUtils.SplitStringToStringList(args[1]);
				valueStr = string.Empty;
				for(var i = 0; i < temp.Length; i++)
				{
					if(i > 0)valueStr += "\n";
					valueStr += temp[i];
				}
			}
			enTextDic.Add(keyStr, valueStr);
			
			valueStr = args[2];
			if(args[2].Contains("]["))
			{
				string[] temp = DataUtils.SplitStringToStringList(args[2]);
				valueStr = string.Empty;
				for(var i = 0; i < temp.Length; i++)
				{
					if(i > 0)valueStr += "\n";
					valueStr += temp[i];
				}
			}
			zhCNTextDic.Add(keyStr, valueStr);
		}
	}
	
	/// <summary>
	/// A missing key or an unhandled language returns the key itself, so untranslated text shows
	/// its id.
	/// </summary>
	public string GetLanaguage(string key)
	{
		switch(Config.USERLANGUAGE)
		{
		case EnumDefine.ENUM_Lanaguage.E_EN:
			if(enTextDic.ContainsKey(key))
			{
				return enTextDic[key];
			}
			else
			{
				return key;
			}
		case EnumDefine.ENUM_Lanaguage.E_ZHCN:
			if(zhCNTextDic.ContainsKey(key))
			{
				return zhCNTextDic[key];
			}
			else
			{
				return key;
			}
		default:
			return key;
		}
	}
}
