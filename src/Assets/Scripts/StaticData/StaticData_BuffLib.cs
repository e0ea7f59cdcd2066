/*
 * Loads buff definitions from a tab-separated BuffLib.txt under the persistent path into buffList
 * and looks them up by id. Each non-blank row from the third line on becomes one
 * StaticData_BuffItem. The name and description columns hold language keys that the item's getters
 * resolve through StaticDataManager.languageLib on each read.
 */
using UnityEngine;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using FastBuffer;

public class StaticData_BuffLib : GameData {
	
	public StaticData_BuffItem[] buffList;
	public StaticData_BuffLib()
	{
		dataName = "StaticData_BuffLib";
	}
	
	public override void InitGameData ()
	{
		base.InitGameData ();
		
		List<StaticData_BuffItem> temp = new List<StaticData_BuffItem>();
		
		string txtContent = File.ReadAllText(Config.PersistentPath + "/StaticDataTXT/BuffLib.txt");
		string[] txtlines = txtContent.Split('\n');	//分行
		// Starts at 2 to skip the two header rows; rows that are blank after trimming are ignored.
		for(int index = 2; index< txtlines.Length; index++)
		{
			if(string.IsNullOrEmpty(txtlines[index].Trim())) continue;
			string[] args = txtlines[index].Split('\t');
			StaticData_BuffItem ib = new StaticData_BuffItem();

			ib.buffId = Fun.GetInt(args[0]);
			ib._buffName = args[1];
			ib._buffDes = args[2];
			ib.isDebuff = Fun.GetBool(args[3]);
			// Enum.Parse throws on a name that is not a member of the enum, which aborts the whole
			// load.
			ib.buffType = (EnumDefine.ENUM_CombatFieldBuffType)System.Enum.Parse(typeof(EnumDefine.ENUM_CombatFieldBuffType),args[4]);
			ib.buffMaxStack = Fun.GetInt(args[5]);
			ib.buffDuration = Fun.GetInt(args[6]);
			ib.buffTick = Fun.GetInt(args[7]);
			// A non-empty field is split into a slot type name followed by an effect resource
			// path; an empty field falls back to the root slot with no effect.
			if(args[8].Length > 0)
			{
				string[] temp1 = DataUtils.SplitStringToStringList(args[8]);
				ib.effectSlotType = (EnumDefine.ENUM_RoleEffectSlotType)System.Enum.Parse(typeof(EnumDefine.ENUM_RoleEffectSlotType), temp1[0]);
				ib.effectResPath = temp1[1];
			}
			else
			{
				ib.effectSlotType = EnumDefine.ENUM_RoleEffectSlotType.E_Root;
				ib.effectResPath = string.Empty;
			}
			ib.tickResPath = args[9];
			ib.sfxResPath = args[10];
			ib.tickSfxResPath = args[11];
			ib.param1 = args[12];
			ib.param2 = args[13];

			temp.Add(ib);
		}
		
		buffList = temp.ToArray();
	}
	
	/// <summary>
	/// Linear scan: with duplicate ids the first row wins, and an unknown id gives null.
	/// </summary>
	public StaticData_BuffItem GetBuffById(int id)
	{
		for(int i = 0; i < buffList.Length; i++)
		{
			if(buffList[i].buffId == id)
			{
				return buffList[i];
			}
		}
		
		return null;
	}
}

public class StaticData_BuffItem {
	//ID
	public int 				buffId;
	public string 			_buffName;			//buff名字
	public string 			_buffDes;			//buff描述 action。#参数1#，#参数2#
	public bool 			isDebuff;		//零时未用 是不是debuff 如果是debuff，同类buff生效时打上标记，表示不覆盖
	public EnumDefine.ENUM_CombatFieldBuffType buffType;			//本类型Buff的种类，一般buff对于同类型buff的覆盖作用
	public int 				buffMaxStack;		//本Buff的叠加层数上限。如果为1则表示不可叠加
	public int 				buffDuration;		//持续时间 单位毫秒
	public int 				buffTick;			//间隔时间 单位毫秒
	public EnumDefine.ENUM_RoleEffectSlotType effectSlotType;		//特效的插槽类型
	public string 			effectResPath;		//buff绑定的特效，如果有的话
	public string 			tickResPath;		//incident特效，如果有的话
	public string 			sfxResPath;			//音效
	public string 			tickSfxResPath;		//incident音效
	public string 			param1;				//buff结算参数1
	public string 			param2;				//buff结算参数2
	/// <summary>
	/// Resolved on every read, so it follows the current language setting.
	/// </summary>
	public string buffName
	{
		get {
			return StaticDataManager.languageLib.GetLanaguage(_buffName);
		}
	}
	
	public string buffDes
	{
		get {
			return StaticDataManager.languageLib.GetLanaguage(_buffDes);
		}
	}
}
