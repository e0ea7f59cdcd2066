/*
 * Loads the loot item table from a tab-separated text file, indexes the items by id and by item
 * type, and draws random loot from them. InitGameData must run before any lookup or draw, because
 * it fills lootItemDic and the per-type arrays that the other methods read. GetRandomItems rolls
 * fixed percentage drops and then spends a value budget. Both parts go through the string-weighted
 * GetRandomItem, which picks a type and hands it to the per-category GetRandomItem. Draws read and
 * change shared run state in RuntimeDataManager.combatFieldData: the scene level, the
 * remaining-equipment lists and a counter that grants bonus attribute passives.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class StaticData_LootItemLib : GameData{

	//list
	public StaticData_LootItem[] 		itemList;
	public Dictionary<int,StaticData_LootItem> lootItemDic;
	/// <summary>
	/// There is one array for each item type handled in the load switch. An item whose type has no
	/// case there goes only into itemList and lootItemDic.
	/// </summary>
	public StaticData_LootItem[]	itemList_gold;
	public StaticData_LootItem[]	itemList_soul;
	public StaticData_LootItem[]	itemList_food_pick;
	public StaticData_LootItem[]	itemList_food_unpick;
	public StaticData_LootItem[]	itemList_bottlefood;
	public StaticData_LootItem[]	itemList_buff;
	public StaticData_LootItem[]	itemList_action;
	public StaticData_LootItem[]	itemList_attrPassive;
	/// <summary>
	/// The passive, weapon, armor and skill arrays are filled here, but random draws for those
	/// types read the run-time lists in combatFieldData instead.
	/// </summary>
	public StaticData_LootItem[]	itemList_passive;
	public StaticData_LootItem[]	itemList_weapon;
	public StaticData_LootItem[]	itemList_armor;
	public StaticData_LootItem[]	itemList_skill;
	public StaticData_LootItem[]	itemList_resource;
	public StaticData_LootItem[]	itemList_key;

	///------------------------------------------------------------------------//
	public StaticData_LootItemLib()	{
		dataName		= "StaticData_LootItemLib";
	}


	/// <summary>
	/// Each call rebuilds every list and the map from scratch. Rows are gathered in temporary lists
	/// and copied to the public arrays at the end.
	/// </summary>
	public override void InitGameData(){
		base.InitGameData();
		List<StaticData_LootItem> list_itemList 			= new List<StaticData_LootItem>();
		List<StaticData_LootItem> list_itemList_gold		= new List<StaticData_LootItem>();
		List<StaticData_LootItem> list_itemList_soul		= new List<StaticData_LootItem>();
		List<StaticData_LootItem> list_itemList_food_pick	= new List<StaticData_LootItem>();
		List<StaticData_LootItem> list_itemList_food_unpick	= new List<StaticData_LootItem>();
		List<StaticData_LootItem> list_itemList_bottlefood	= new List<StaticData_LootItem>();
		List<StaticData_LootItem> list_itemList_buff		= new List<StaticData_LootItem>();
		List<StaticData_LootItem> list_itemList_action		= new List<StaticData_LootItem>();
		List<StaticData_LootItem> list_itemList_attrPassive	= new List<StaticData_LootItem>();
		List<StaticData_LootItem> list_itemList_passive		= new List<StaticData_LootItem>();
		List<StaticData_LootItem> list_itemList_weapon		= new List<StaticData_LootItem>();
		List<StaticData_LootItem> list_itemList_armor		= new List<StaticData_LootItem>();
		List<StaticData_LootItem> list_itemList_skill		= new List<StaticData_LootItem>();
		List<StaticData_LootItem> list_itemList_resource	= new List<StaticData_LootItem>();
		List<StaticData_LootItem> list_itemList_key			= new List<StaticData_LootItem>();

		lootItemDic	= new Dictionary<int, StaticData_LootItem> ();

		string txtContent	= File.ReadAllText(Config.PersistentPath + "/StaticDataTXT/LootItemLib.txt");
		string[] rowStr	= txtContent.Split('\n');
		// The loop starts at index 2, so the first two rows are headers and are never parsed.
		// Blank rows are skipped. Every other row needs at least 22 tab-separated columns, or the
		// indexing below throws.
		for(int i=2;i<rowStr.Length;i++){
			if(string.IsNullOrEmpty(rowStr[i].Trim())) continue;
			string[]	colStr 				= rowStr[i].Split('\t');
			StaticData_LootItem item		= new StaticData_LootItem();
			item.itemId						= Fun.GetInt(colStr[0]);
			item._itemName					= colStr[1];
			item._itemDes					= colStr[2];
			item._itemLootHint				= colStr[3];
			item.isSecrect					= Fun.GetBool(colStr[4]);
			item.activeItemStr				= colStr[5];
			item.itemRare					= Fun.GetInt(colStr[6]);
			item.itemSlotType				= (EnumDefine.ENUM_ItemSlotType)Fun.GetInt(colStr[7]);	
			item.isNeedPick					= Fun.GetBool(colStr[8]);
			item.disappearTime				= Fun.GetFloat(colStr[9]);
			item.itemType					= (EnumDefine.ENUM_ItemType)Fun.GetInt(colStr[10]);
			item.useType					= (EnumDefine.ENUM_ItemUseType)Fun.GetInt(colStr[11]);
			item.resPath					= colStr[12];
			item.skinName					= colStr[13];

			// Column 14 is a list that holds the icon name and then its rarity level, so it needs
			// at least two entries.
			string[] iconPack				= DataUtils.SplitStringToStringList(colStr[14]);
			item.iconName					= iconPack[0];
			item.iconRareLv					= Fun.GetInt(iconPack[1]);

			item.useAnim					= colStr[15];
			item.pickSound					= colStr[16];
			item.randWeight					= Fun.GetInt(colStr[17]);
			item.goldPrice					= Fun.GetInt(colStr[18]);
			// The soul price is always twice the gold price; for example, goldPrice 15 gives
			// soulPrice 30.
			item.soulPrice					= Mathf.CeilToInt(item.goldPrice*2);

			// Column 19 is written as min-max. For example, 3-7 gives minLevel 3 and maxLevel 7,
			// and draws treat this as an inclusive level window.
			string[] levelRangeStr			= colStr[19].Split('-');
			item.minLevel					= Fun.GetInt(levelRangeStr[0]);
			item.maxLevel					= Fun.GetInt(levelRangeStr[1]);

			item.param1						= colStr[20];
			item.param2						= colStr[21];

			list_itemList.Add(item);
			// Add throws when two rows share an id, so a repeated id makes the load fail.
			lootItemDic.Add(item.itemId,item);
			switch(item.itemType){
			case EnumDefine.ENUM_ItemType.E_Gold:
				list_itemList_gold.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_Soul:
				list_itemList_soul.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_FoodPick:
				list_itemList_food_pick.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_FoodUnpick:
				list_itemList_food_unpick.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_BottleFood:
				list_itemList_bottlefood.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_Buff:
				list_itemList_buff.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_Action:
				list_itemList_action.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_AttrPassive:
				list_itemList_attrPassive.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_Passive:
				list_itemList_passive.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_EquipWPN:
				list_itemList_weapon.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_EquipArmor:
				list_itemList_armor.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_EquipSkill:
				list_itemList_skill.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_Resource:
				list_itemList_resource.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_Key:
				list_itemList_key.Add(item);
				break;
			default:
				break;
			}
		}

		itemList 				= list_itemList.ToArray();
		itemList_gold			= list_itemList_gold.ToArray();
		itemList_soul			= list_itemList_soul.ToArray();
		itemList_food_pick		= list_itemList_food_pick.ToArray();
		itemList_food_unpick	= list_itemList_food_unpick.ToArray();
		itemList_bottlefood		= list_itemList_bottlefood.ToArray();
		itemList_buff			= list_itemList_buff.ToArray();
		itemList_action			= list_itemList_action.ToArray();
		itemList_attrPassive	= list_itemList_attrPassive.ToArray();
		itemList_passive		= list_itemList_passive.ToArray();
		itemList_weapon			= list_itemList_weapon.ToArray();
		itemList_armor			= list_itemList_armor.ToArray();
		itemList_skill			= list_itemList_skill.ToArray();
		itemList_resource		= list_itemList_resource.ToArray();
		itemList_key			= list_itemList_key.ToArray();
	}


	public StaticData_LootItem GetLootItemById(int id){
		if(lootItemDic.ContainsKey(id)){
			return lootItemDic[id];
		}
		return null;
	}

	/// <summary>
	/// Returns one Vector2 per distinct item, with x as the itemId and y as how many were drawn.
	/// staticStr holds entries of the form Type:count:percent. Each entry gives count separate
	/// rolls, and a roll succeeds when Random.Range(0,100) is below percent, so E_Gold:3:50 means
	/// three 50% tries. adjustLevel shifts the scene level used by the level filter.
	/// </summary>
	public List<Vector2> GetRandomItems(string staticStr, string weightStr, int totalValue, int adjustLevel){
		Dictionary<int,int> retDic = new Dictionary<int, int>();
		//static
		if(!string.IsNullOrEmpty(staticStr)){
			string[] staticArr = DataUtils.SplitStringToStringList(staticStr);
			for(int i=0;i<staticArr.Length;i++){
				string[] staticPack = staticArr[i].Split(':');
				// Type names are parsed by enum name, and an unknown name makes Enum.Parse throw.
				EnumDefine.ENUM_ItemType itemType = (EnumDefine.ENUM_ItemType)System.Enum.Parse(typeof(EnumDefine.ENUM_ItemType),staticPack[0]);
				int count = Fun.GetInt(staticPack[1]);
				int rand = Fun.GetInt(staticPack[2]);

				for(int j=0;j<count;j++){
					if(Random.Range(0,100) < rand){
						StaticData_LootItem item = GetRandomItem(itemType,adjustLevel);
						if(item != null){
							if(retDic.ContainsKey(item.itemId)){
								retDic[item.itemId]++;
							}
							else{
								retDic.Add(item.itemId,1);
							}
							// Every granted item, static or random, counts down the shared
							// counter. When the counter reaches zero, one extra attribute passive
							// is added and the counter is reset through combatFieldData.
							RuntimeDataManager.combatFieldData.curAttrPassiveCount--;
							if(RuntimeDataManager.combatFieldData.curAttrPassiveCount <= 0){
								StaticData_LootItem extraAttrPassive = GetRandomItem(EnumDefine.ENUM_ItemType.E_AttrPassive,adjustLevel);
								if(extraAttrPassive != null){
									if(retDic.ContainsKey(extraAttrPassive.itemId)){
										retDic[extraAttrPassive.itemId]++;
									}
									else{
										retDic.Add(extraAttrPassive.itemId,1);
									}
								}
								RuntimeDataManager.combatFieldData.ResetRuntimeAttrPassiveCount();
							}
						}
					}
				}
			}
		}
		//random
		int remainValue = totalValue;
		// The random part spends a value budget: each drawn item subtracts its gold price, counted
		// as at least 1, so zero-price items still end the loop. For example, with totalValue 10
		// and items priced 4, 4 and 4, three items are drawn and remainValue ends at -2, so the
		// total may overshoot the budget. A totalValue of zero or less draws nothing here.
		while(remainValue > 0){
			StaticData_LootItem item =  GetRandomItem(weightStr,adjustLevel);
			if(item != null){
				if(retDic.ContainsKey(item.itemId)){
					retDic[item.itemId]++;
				}
				else{
					retDic.Add(item.itemId,1);
				}
				remainValue -= Mathf.Max(item.goldPrice, 1);
				RuntimeDataManager.combatFieldData.curAttrPassiveCount--;
				if(RuntimeDataManager.combatFieldData.curAttrPassiveCount <= 0){
					StaticData_LootItem extraAttrPassive = GetRandomItem(EnumDefine.ENUM_ItemType.E_AttrPassive,adjustLevel);
					if(extraAttrPassive != null){
						if(retDic.ContainsKey(extraAttrPassive.itemId)){
							retDic[extraAttrPassive.itemId]++;
						}
						else{
							retDic.Add(extraAttrPassive.itemId,1);
						}
					}
					RuntimeDataManager.combatFieldData.ResetRuntimeAttrPassiveCount();
				}
			}
			else{
				// A null draw ends the random part early and leaves the rest of the budget
				// unspent.
				break;
			}
		}


		// The pairs come out in dictionary enumeration order, not in draw order.
		List<Vector2> retList = new List<Vector2>();
		foreach(KeyValuePair<int,int> kv in retDic){
			retList.Add(new Vector2(kv.Key,kv.Value));
		}

		return retList;
	}

	/// <summary>
	/// weightStr holds entries of the form Type:weight, and a type is chosen with probability
	/// weight over the total. For example, with E_Gold:30,E_Soul:70 and a roll of 45, the roll is
	/// not below 30, so it drops to 15; 15 is below 70, so E_Soul is chosen. A repeated type makes
	/// Add throw.
	/// </summary>
	public StaticData_LootItem GetRandomItem(string weightStr,int adjustLootLevel){
		string[] weightArr = DataUtils.SplitStringToStringList(weightStr);
		int totalWeight = 0;
		Dictionary<EnumDefine.ENUM_ItemType,int> weightDic = new Dictionary<EnumDefine.ENUM_ItemType, int>();
		for(int i=0;i<weightArr.Length;i++){
			string[] weightPack = weightArr[i].Split(':');
			EnumDefine.ENUM_ItemType itemType = (EnumDefine.ENUM_ItemType)System.Enum.Parse(typeof(EnumDefine.ENUM_ItemType),weightPack[0]);
			int weightValue = Fun.GetInt(weightPack[1]);
			weightDic.Add(itemType,weightValue);

			totalWeight += weightValue;
		}
			
		// If every weight is zero, the roll is 0, no entry matches, and the method returns null.
		int randValue = Random.Range(0,totalWeight);
		foreach(KeyValuePair<EnumDefine.ENUM_ItemType,int> kv in weightDic){
			if(randValue < kv.Value){
				// The chosen type can still yield null, for example when no item of that type fits
				// the level window.
				return GetRandomItem(kv.Key,adjustLootLevel);
			}
			randValue -= kv.Value;
		}


		return null;
	}

	/// <summary>
	/// Fixed categories draw from the loaded arrays. Passive, weapon, armor, skill and any unlisted
	/// category use the second branch. An item qualifies when its randWeight is above zero and
	/// curScenePrefixIdx plus adjustLootLevel lies within [minLevel, maxLevel]. For example, scene
	/// index 2 with adjust 1 accepts an item whose range is 3-7.
	/// </summary>
	private StaticData_LootItem GetRandomItem(EnumDefine.ENUM_ItemType category,int adjustLootLevel){
		
		StaticData_LootItem[] itemSource	= null;
		switch(category){
		case EnumDefine.ENUM_ItemType.E_Key:
			itemSource	= itemList_key;
			break;
		case EnumDefine.ENUM_ItemType.E_Gold:
			itemSource	= itemList_gold;
			break;
		case EnumDefine.ENUM_ItemType.E_Soul:
			itemSource	= itemList_soul;
			break;
		case EnumDefine.ENUM_ItemType.E_FoodPick:
			itemSource	= itemList_food_pick;
			break;
		case EnumDefine.ENUM_ItemType.E_FoodUnpick:
			itemSource	= itemList_food_unpick;
			break;
		case EnumDefine.ENUM_ItemType.E_BottleFood:
			itemSource	= itemList_bottlefood;
			break;
		case EnumDefine.ENUM_ItemType.E_Buff:
			itemSource	= itemList_buff;
			break;
		case EnumDefine.ENUM_ItemType.E_Action:
			itemSource	= itemList_action;
			break;
		case EnumDefine.ENUM_ItemType.E_AttrPassive:
			itemSource	= itemList_attrPassive;
			break;
		case EnumDefine.ENUM_ItemType.E_Resource:
			itemSource	= itemList_resource;
			break;
		default:
			break;
		}
		
		if(itemSource != null){
			List<StaticData_LootItem> filterList = new List<StaticData_LootItem>();
			int totalWeight = 0;
			for(int i=0;i<itemSource.Length;i++){
				if(itemSource[i].randWeight > 0 
					&& RuntimeDataManager.combatFieldData.curScenePrefixIdx+adjustLootLevel >= itemSource[i].minLevel 
					&& RuntimeDataManager.combatFieldData.curScenePrefixIdx+adjustLootLevel <= itemSource[i].maxLevel){
					filterList.Add(itemSource[i]);
					totalWeight+= itemSource[i].randWeight;
				}
			}
			// When no item qualifies, totalWeight is 0, the filtered list is empty, and null is
			// returned.
			int randWeight = Random.Range(0,totalWeight);
			for(int i=0;i<filterList.Count;i++){
				if(randWeight < filterList[i].randWeight){
					return filterList[i];
				}
				randWeight -= filterList[i].randWeight;
			}
			
		}
		else{
			List<StaticData_LootItem> itemList	= null;
			switch(category){
			case EnumDefine.ENUM_ItemType.E_Passive:
				itemList	= RuntimeDataManager.combatFieldData.okPassiveList;
				break;
			case EnumDefine.ENUM_ItemType.E_EquipWPN:
				itemList	= RuntimeDataManager.combatFieldData.okWeaponList;
				break;
			case EnumDefine.ENUM_ItemType.E_EquipArmor:
				itemList	= RuntimeDataManager.combatFieldData.okArmorList;
				break;
			case EnumDefine.ENUM_ItemType.E_EquipSkill:
				itemList	= RuntimeDataManager.combatFieldData.okSkillList;
				break;
			default:
				break;
			}
			
			if(itemList != null && itemList.Count >0){
				List<StaticData_LootItem> filterList = new List<StaticData_LootItem>();
				int totalWeight = 0;
				for(int i=0;i<itemList.Count;i++){
					if(itemList[i].randWeight > 0 
						&& RuntimeDataManager.combatFieldData.curScenePrefixIdx+adjustLootLevel >= itemList[i].minLevel 
						&& RuntimeDataManager.combatFieldData.curScenePrefixIdx+adjustLootLevel <= itemList[i].maxLevel){
						
						// Weapons and armor already in spawnedEquipList are left out, so the same
						// piece is not offered again while it stays in that list.
						if(category == EnumDefine.ENUM_ItemType.E_EquipWPN
							|| category == EnumDefine.ENUM_ItemType.E_EquipArmor){
							if(!RuntimeDataManager.combatFieldData.spawnedEquipList.Contains(itemList[i])){
								filterList.Add(itemList[i]);
								totalWeight += itemList[i].randWeight;
							}
						}
						else{
							filterList.Add(itemList[i]);
							totalWeight += itemList[i].randWeight;
						}


					}
				}
				int randWeight = Random.Range(0,totalWeight);
				for(int i=0;i<filterList.Count;i++){
					if(randWeight < filterList[i].randWeight){
						// Only a picked passive is removed from okPassiveList. Weapons and armor
						// are tracked through spawnedEquipList instead, and skills are neither
						// removed nor tracked.
						for(int j=0;j<itemList.Count;j++){
							if(itemList[j] == filterList[i]){//remove from list
								if(category == EnumDefine.ENUM_ItemType.E_Passive){
									itemList.RemoveAt(j);
								}
								break;
							}
						}

						if(category == EnumDefine.ENUM_ItemType.E_EquipWPN
							|| category == EnumDefine.ENUM_ItemType.E_EquipArmor){
							RuntimeDataManager.combatFieldData.spawnedEquipList.Add(filterList[i]);
						}

						return filterList[i];
					}
					randWeight -= filterList[i].randWeight;
				}
			}
			else{
				// A null or empty run-time list, including any category with no case in either
				// switch, falls back to an attribute passive at level adjust 0. A non-empty list
				// whose items all fail the filters returns null and has no fallback.
				return GetRandomItem(EnumDefine.ENUM_ItemType.E_AttrPassive,0); //if pickable passive run out, try to generic atttrPassive
			}
		}

		return null;
	}
}


/// <summary>
/// Holds one loot table row. The underscored name, description and hint fields hold language keys,
/// and the matching properties return text looked up through StaticDataManager.languageLib.
/// </summary>
[System.Serializable]
public class StaticData_LootItem{

	public int itemId;
	public string _itemName;
	public string _itemDes;
	public string _itemLootHint;
	public bool isSecrect;
	public string activeItemStr;
	public int itemRare;
	public EnumDefine.ENUM_ItemSlotType itemSlotType;
	public bool isNeedPick;
	public float disappearTime;
	public EnumDefine.ENUM_ItemType itemType;
	public EnumDefine.ENUM_ItemUseType useType;
	public string resPath;
	public string skinName;
	public string iconName;
	public int iconRareLv;
	public string useAnim;
	public string pickSound;
	public int randWeight;
	public int goldPrice;
	public int soulPrice;
	public int minLevel;
	public int maxLevel;
	public string param1;
	public string param2;

	public string itemName{
		get{
			return StaticDataManager.languageLib.GetLanaguage(_itemName);
		}
	}
	public string itemDes{
		get{
			// Passive items take their description from the passive library instead. The first
			// colon-separated part of param1 is the passive id, so 12:3 reads passive 12.
			if(itemType == EnumDefine.ENUM_ItemType.E_Passive){
				string[] passivePack = param1.Split(':');
				int passiveId = Fun.GetInt(passivePack[0]);
				return StaticDataManager.passiveLib.GetPassiveById(passiveId).passiveDes;
			}
			else{
				return StaticDataManager.languageLib.GetLanaguage(_itemDes);
			}
		}
	}
	public string itemLootHint{
		get{
			return StaticDataManager.languageLib.GetLanaguage(_itemLootHint);
		}
	}
}
