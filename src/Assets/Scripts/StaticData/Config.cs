/*
 * Global static settings. They hold the storage paths built on Unity's persistent data folder, the
 * installed app version, user options, and tuning values. The tuning values start at the defaults
 * shown and are overwritten from the config table. Ver1SmallerVer2 compares underscore-separated
 * version strings number by number.
 */
using UnityEngine;
using System.Collections.Generic;

public class Config {
	public static string PersistentPath			{ get { return Application.persistentDataPath; } }
	/// <summary>
	/// Ends with a slash so a file name can be appended directly; DataManager.InitDataManager
	/// creates this folder if it is missing.
	/// </summary>
	public static string RuntimeData_PersistentPath	{ get { return PersistentPath + "/RuntimeData/"; } }

	//the installed app version, same as StreamingAssets/apkVersion.txt.
	public static string curAPKVer					= "0_1_1708010000";

	public static bool isInited						= false;
	public static EnumDefine.ENUM_Lanaguage USERLANGUAGE = EnumDefine.ENUM_Lanaguage.E_EN;
	public static bool IsMusic						= true;
	public static bool IsSFX						= true;
	public static bool IsStaticMovePad				= false;

	//from StaticDataTXT/Config.txt
	public static bool CANDONATE					= false;
	public static int STARTCOIN						= 0;
	public static float PLAYER_MOVESPEED			= 5f;
	public static int BASE_MAXHPBOTTLE				= 3;
	public static int HPBOTTLE_HEALHP				= 0;
	public static int SHOWTREASUREEXITCHANCE		= 0;
	public static int CHEST_LOOTID_NORMAL_01		= 0;
	public static int CHEST_LOOTID_NORMAL_02		= 0;
	public static int CHEST_LOOTID_NORMAL_03		= 0;
	public static int CHEST_LOOTID_BOSS				= 0;
	/// <summary>
	/// Equipment levels run from 0 to cap-1, so with 5 the upgrade panel treats level 4 as the
	/// maximum.
	/// </summary>
	public static int EQUIPMENT_UPGRADELEVEL_CAP	= 5;
	public static int PASSIVE_UPGRADELEVEL_CAP		= 5;
	public static float ROLE_ATTR_ADJUST_HP			= 1f;
	public static float ROLE_ATTR_ADJUST_ATK		= 1f;
	public static float ROLE_ATTR_ADJUST_DEF		= 1f;
	public static Vec2 LOOT_ATTRPASSIVECOUNTRANGE	= new Vec2(1, 3);
	public static int[] EQUIPMENT_INITUNLOCK		= new int[0];
	public static EnumDefine.ENUM_EquipType[] EQUIPMENTTYPE_INITUNLOCK = new EnumDefine.ENUM_EquipType[0];
	public static int[] PASSIVE_INITUNLOCK			= new int[0];
	/// <summary>
	/// Prices are kept as text: the upgrade panel shows the raw string and parses it with
	/// Fun.GetInt when unlocking.
	/// </summary>
	public static Dictionary<EnumDefine.ENUM_EquipType, string> EQUIPMENT_UNLOCKPRICE = new Dictionary<EnumDefine.ENUM_EquipType, string>();
	public static int[] INITWEAPONLIST				= new int[0];
	public static int[] INITARMORLIST				= new int[0];

	//versions look like "00_000_00000": compared field by field.
	public static bool Ver1SmallerVer2(string ver1, string ver2){
		string[] v1 = ver1.Split('_');
		string[] v2 = ver2.Split('_');
		// Runs to the longer length, and missing fields count as 0, so "1_2" equals "1_2_0".
		for(int i=0;i<Mathf.Max(v1.Length, v2.Length);i++){
			// A field that is not a number parses to 0 through Fun.GetInt.
			int n1 = i < v1.Length ? Fun.GetInt(v1[i]) : 0;
			int n2 = i < v2.Length ? Fun.GetInt(v2[i]) : 0;
			// The first differing field decides: "0_1_1708010000" vs "0_2_1" returns true at the
			// second field, since 1 < 2.
			if(n1 != n2){
				return n1 < n2;
			}
		}
		// Equal versions are not smaller, so this returns false.
		return false;
	}
}
