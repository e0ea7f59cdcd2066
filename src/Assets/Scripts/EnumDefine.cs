//the game's enums; numbers are what the data tables hold.
namespace EnumDefine {

	public enum ENUM_Lanaguage {
		E_EN			= 0,
		E_ZHCN			= 1,
	}

	/// <summary>
	/// Only E_Enemy roles leave a chest when they die, in CombatFieldUtils.OnRoleDie.
	/// </summary>
	public enum ENUM_TeamType {
		E_Ally			= 0,
		E_Enemy			= 1,
		E_Neutral		= 2,
	}

	/// <summary>
	/// ActiveLootItemForRole switches on these; E_Gold and E_Soul show no loot hint, and
	/// E_AttrPassive and E_Passive both add a passive.
	/// </summary>
	public enum ENUM_ItemType {
		E_Gold			= 0,
		E_Soul			= 1,
		E_FoodPick		= 2,
		E_FoodUnpick	= 3,
		E_BottleFood	= 4,
		E_Buff			= 5,
		E_Action		= 6,
		E_AttrPassive	= 7,
		E_Passive		= 8,
		E_EquipWPN		= 9,
		E_EquipArmor	= 10,
		E_EquipSkill	= 11,
		E_Resource		= 12,
		E_Key			= 13,
	}

	public enum ENUM_ItemUseType {
		E_None			= 0,
		E_Soul			= 1,
		E_AttrPassive	= 2,
	}

	public enum ENUM_ItemSlotType {
		E_None			= 0,
		E_Weapon		= 1,
		E_Armor			= 2,
		E_Skill			= 3,
	}

	/// <summary>
	/// A weapon's equipType is also looked up as its weapon animation id.
	/// </summary>
	public enum ENUM_EquipType {
		E_Weapon_Sword		= 0,
		E_Weapon_TwoHand	= 1,
		E_Weapon_Bow		= 2,
		E_Weapon_Spear		= 3,
		E_Weapon_Staff		= 4,
		E_Armor				= 5,
	}

	public enum ENUM_SceneThemeType {
		E_Forest		= 0,
		E_Cave			= 1,
		E_Graveyard		= 2,
		E_Final			= 3,
	}

	public enum ENUM_SceneFuncType {
		E_Common		= 0,
		E_Treasure		= 1,
		E_Shop			= 2,
		E_Boss			= 3,
	}

	/// <summary>
	/// E_BaseDEF from an enchant goes to RoleEquipManager.baseDef, not into the attribute.
	/// </summary>
	public enum ENUM_CombatFieldAttrType {
		E_MoveSpeed		= 0,
		E_MaxHPValue	= 1,
		E_MaxHPPercent	= 2,
		E_BaseATK		= 3,
		E_PercentATK	= 4,
		E_BaseDEF		= 5,
		E_PercentDEF	= 6,
		E_Crit			= 7,
		E_CritBonus		= 8,
		E_Cooldown		= 9,
	}

	/// <summary>
	/// Only E_AttrChange buffs feed attributes in RoleBuffManager.AddBuffAttr.
	/// </summary>
	public enum ENUM_CombatFieldBuffType {
		E_AttrChange	= 0,
	}

	/// <summary>
	/// E_Revive passives are built as RolePassiveItem_Revive; every other type as a plain
	/// RolePassiveItem.
	/// </summary>
	public enum ENUM_RolePassiveType {
		E_None				= 0,
		E_ExtraAttrImprove	= 1,
		E_Revive			= 2,
	}

	public enum ENUM_RolePassiveTriggerType {
		E_None			= 0,
	}

	/// <summary>
	/// E_Root and any unlisted value attach effects to the model's own transform.
	/// </summary>
	public enum ENUM_RoleEffectSlotType {
		E_Root			= 0,
		E_Waist			= 1,
		E_Weapon		= 2,
	}

	public enum ENUM_ProjectileType {
		E_Line			= 0,
	}

	public enum ENUM_TalentType {
		E_Attr_Boost	= 0,
	}

	public enum ENUM_SkinType {
		E_HAIR			= 0,
		E_Armor			= 1,
	}
}
