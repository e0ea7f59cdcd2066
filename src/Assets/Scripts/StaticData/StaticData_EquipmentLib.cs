/*
 * Loads equipment definitions from EquipmentLib.txt into equipList, expanding every per-level
 * column into an array of Config.EQUIPMENT_UPGRADELEVEL_CAP entries, one per upgrade level. The
 * Set* helpers share one padding rule: listed values fill the first levels and the last listed
 * value repeats for the rest. Skill ids are resolved through StaticDataManager.skillLib during
 * parsing, so that table must already be loaded. Weapon meshes are loaded from Resources, and the
 * display text columns are language keys resolved by the item's getters.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

using FastBuffer;

public class StaticData_EquipmentLib : GameData {
	public StaticData_EquipItem[] equipList;
	
	public Mesh generalMesh_Sword;
	public Mesh generalMesh_Twohand;
	public Mesh generalMesh_Bow;
	
	public StaticData_EquipmentLib()
	{
		dataName = "StaticData_EquipmentLib";
	}
	
	public override void InitGameData ()
	{
		base.InitGameData ();
		
		List<StaticData_EquipItem> temp = new List<StaticData_EquipItem>();
		
		string txtContent = File.ReadAllText(Config.PersistentPath + "/StaticDataTXT/EquipmentLib.txt");
		string[] txtlines = txtContent.Split('\n');	//分行
		for(int index = 2; index< txtlines.Length; index++)
		{
			if(string.IsNullOrEmpty(txtlines[index].Trim())) continue;
			string[] args = txtlines[index].Split('\t');
			StaticData_EquipItem se = new StaticData_EquipItem();
			
			se.equipId = Fun.GetInt(args[0]);
			se._equipName = args[1];
			se._equipDes = args[2];
			se._lockDes = args[3];
			string[] temp1 = DataUtils.SplitStringToStringList(args[4]);
			// One spawn level per entry of the split field; unlike the stat columns, this one is
			// not padded to the level cap.
			se.equipSpawnLevel = new int[temp1.Length];
			for(var i = 0 ; i < temp1.Length; i++)
			{
				se.equipSpawnLevel[i] = Fun.GetInt(temp1[i]);
			}
			se.itemId = Fun.GetInt(args[5]);
			se.itemPieceId = Fun.GetInt(args[6]);
			se.equipRare = Fun.GetInt(args[7]);
			// The column holds the enum's numeric value, not its name.
			se.equipType = (EnumDefine.ENUM_EquipType)Fun.GetInt(args[8]);
			se.skin = args[9];
			// The as cast yields null when nothing at that path loads as a Mesh.
			se.weaponMesh = Resources.Load("WeaponMesh/" + args[10]) as Mesh;
			se.baseSpeed = SetAttrInt(args[11]);
			se.baseHP = SetAttrInt(args[12]);
			se.baseAtk = SetAttrInt(args[13]);
			se.baseDef = SetAttrInt(args[14]);
			se.baseDamageRes = SetAttrFloat(args[15]);
			se.baseCrit = SetAttrInt(args[16]);
			se.baseCooldown = SetAttrInt(args[17]);
			se.attrStr = SetAttrString(args[18]);
			se.passiveStr = SetAttrString(args[19]);
			se.skillDataList = SetSkillItem(args[20]);
			
			// Sized to the level cap so index i holds the material string for upgrade level i.
			se.upgradeMaterialList = new string[Config.EQUIPMENT_UPGRADELEVEL_CAP];
			
			// temp2 lists the material names and temp3 holds one group of counts per upgrade
			// level. The j-th count in a group belongs to the j-th name, so every group needs at
			// least as many counts as there are names.
			string[] temp2 = DataUtils.SplitStringToStringList(args[21]);
			string[] temp3 = DataUtils.SplitStringToStringListBrace(args[22]);
			string tempStr = temp3[0];
			for(var i = 0; i < Config.EQUIPMENT_UPGRADELEVEL_CAP; i++)
			{
				string materialStr = string.Empty;
				// Levels past the last listed group reuse the previous level's group.
				string curMaterialStr = (i < temp3.Length)? temp3[i] : tempStr;
				tempStr = curMaterialStr;
				string[] temp4 = DataUtils.SplitStringToStringList(curMaterialStr);
				for(var j = 0; j < temp2.Length; j++)
				{
					int materialValue = Fun.GetInt(temp4[j]);
					// Zero or negative counts are left out: names a and b with counts 3,0 give
					// [a:3], and a group of all zeros gives an empty string.
					if(materialValue > 0)materialStr += "[" + temp2[j] + ":" + materialValue + "]";
				}
				se.upgradeMaterialList[i] = materialStr;
			}
			
			se.param1 = args[23];
			se.param2 = args[24];

			
			temp.Add(se);
		}
		
		equipList = temp.ToArray();
		
		// Fixed fallback meshes per weapon kind, loaded once after every row is parsed.
		generalMesh_Sword = Resources.Load("WeaponMesh/" + "wpn_sword_01001") as Mesh;
		generalMesh_Twohand = Resources.Load("WeaponMesh/" + "wpn_twohand_02001") as Mesh;
		generalMesh_Bow = Resources.Load("WeaponMesh/" + "wpn_bow_03002") as Mesh;
	}
	
	/// <summary>
	/// Linear scan returning the first row with that id, or null.
	/// </summary>
	public StaticData_EquipItem GetEquipmentById(int id)
	{
		for(int i = 0; i < equipList.Length; i++)
		{
			if(equipList[i].equipId == id)
			{
				return equipList[i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// If the cap were 5, the field 10,20 would become 10,20,20,20,20: each level past the listed
	/// values copies the level before it.
	/// </summary>
	int[] SetAttrInt(string value)
	{
		int[] intArray = new int[Config.EQUIPMENT_UPGRADELEVEL_CAP];
		string[] temp = DataUtils.SplitStringToStringList(value);
		int tempIntValue = Fun.GetInt(temp[0]);
		for(var i = 0; i < Config.EQUIPMENT_UPGRADELEVEL_CAP; i++)
		{
			intArray[i] = (i < temp.Length)? Fun.GetInt(temp[i]) : tempIntValue;
			tempIntValue = intArray[i];
		}
		return intArray;
	}
	float[] SetAttrFloat(string value)
	{
		float[] floatArray = new float[Config.EQUIPMENT_UPGRADELEVEL_CAP];
		string[] temp = DataUtils.SplitStringToStringList(value);
		float tempFloatValue = Fun.GetInt(temp[0]);
		for(var i = 0; i < Config.EQUIPMENT_UPGRADELEVEL_CAP; i++)
		{
			floatArray[i] = (i < temp.Length)? Fun.GetFloat(temp[i]) : tempFloatValue;
			tempFloatValue = floatArray[i];
		}
		return floatArray;
	}
	string[] SetAttrString(string value)
	{
		string[] stringArray = new string[Config.EQUIPMENT_UPGRADELEVEL_CAP];
		string[] temp = DataUtils.SplitStringToStringList(value);
		string tempStringValue = temp[0];
		for(var i = 0; i < Config.EQUIPMENT_UPGRADELEVEL_CAP; i++)
		{
			stringArray[i] = (i < temp.Length)? temp[i] : tempStringValue;
			tempStringValue = stringArray[i];
		}
		return stringArray;
	}
	/// <summary>
	/// Same padding as SetAttrInt applied to skill ids; each level's id, listed or repeated, is
	/// then looked up in skillLib.
	/// </summary>
	StaticData_SkillItem[] SetSkillItem(string value)
	{
		StaticData_SkillItem[] skills = new StaticData_SkillItem[Config.EQUIPMENT_UPGRADELEVEL_CAP];
		string[] temp = DataUtils.SplitStringToStringList(value);
		int tempSkillId = Fun.GetInt(temp[0]);
		for(var i = 0; i < Config.EQUIPMENT_UPGRADELEVEL_CAP; i++)
		{
			int skillId= (i < temp.Length)? Fun.GetInt(temp[i]) : tempSkillId;
			skills[i] = StaticDataManager.skillLib.GetSkillById(skillId);
			tempSkillId = skillId;
		}
		return skills;
	}
}

[System.Serializable]
public class StaticData_EquipItem {
	//ID
	public int 				equipId;
	public string 			_equipName;		//装备名称
	public string 			_equipDes;		//装备描述
	public int[] 			equipSpawnLevel;//击败几隻地圖怪後可以產出該裝備
	public string 			_lockDes;		//解锁描述
	public int 				itemId;			//道具表里的ItemID
	public int 				itemPieceId;	//道具表里的残片ItemID
	public int 				equipRare;		//装备稀有度
	public EnumDefine.ENUM_EquipType 	equipType;		//装备类型
	public string 			skin;			//皮肤
	public Mesh 			weaponMesh;		//武器mesh
	public int[] 			baseSpeed;			//水平速度
	public int[]		 	baseHP;			//HP
	public int[] 			baseAtk;		//ATK
	public int[]		 	baseDef; 		//DEF
	public float[] 			baseDamageRes;	//免伤比例
	public int[] 			baseCrit;		//Crit
	public int[] 			baseCooldown;	//CD 单位ms
	public string[] 		attrStr;		//属性算法和可以影响属性的Buff和Skill的关系 multiple[ls1,bf1] constant[ls1,bf2,sk1]
	public string[]		 	passiveStr;		//被动注释，如果需要附加和equipItem唯一相关的被动，在这里填 passive[1]
	public StaticData_SkillItem[] skillDataList;		//装备自带的技能，常规装备没有，特效武器有 skill[1]
	public string[]			upgradeMaterialList;		//装备的升级材料
	public string 			param1;			//参数 锁链的连接控制区大小 锁链的充能ms数，0代表无限 
	public string 			param2;			//参数 递进伤害
	public string equipName
	{
		get {
			return StaticDataManager.languageLib.GetLanaguage(_equipName);
		}
	}
	
	public string equipDes
	{
		get {
			return StaticDataManager.languageLib.GetLanaguage(_equipDes);
		}
	}
	
	public string lockDes
	{
		get {
			return StaticDataManager.languageLib.GetLanaguage(_lockDes);
		}
	}
}
