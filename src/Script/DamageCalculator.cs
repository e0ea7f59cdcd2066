/*
 * Computes combat damage into pooled DMGResult objects. Both CalculateDMG overloads take a result
 * from GetAResult, apply attack times skill factor, optional crit multiplier and the defender's
 * percentage defence, and then record a hit, crit or miss. Results stay marked in use until
 * RecycleDamageResult frees them for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class DMGResult {
	public enum Enum_DMG_HitType {
		NONE,
		E_Hit,
		E_Miss,
		E_Crit,
		E_Parry,
		E_Block,
		E_Dodge,
		MAX,
	}
	
	public enum ENUM_DMG_Type {
		E_Melee=0,
		E_Heal=1,
		E_Fire=2,
		E_Poison=3,
		E_Electirc=4,
		E_Ice=5,
		E_Dark=6,
		E_Normal=7,
	}

	/// <summary>
	/// Marks a pooled result as taken; GetAResult hands out only results where this is false.
	/// </summary>
	public bool isInUse;
	public float damageValue;
	public Enum_DMG_HitType hitType;
	public ENUM_DMG_Type damageType;
	/// <summary>
	/// A reset result reads as a zero-damage melee miss, which is what a same-team call returns
	/// untouched.
	/// </summary>
	public void Reset() {
		isInUse = false;
		damageValue = 0;
		hitType = Enum_DMG_HitType.E_Miss;
		damageType = ENUM_DMG_Type.E_Melee;
	}
}

public class DamageCalculator {

	/// <summary>
	/// Shared pool of results; it only grows, so every caller must recycle its result or a new
	/// object is added per call.
	/// </summary>
	public static List<DMGResult> dmgResultList = new List<DMGResult>();

	/// <summary>
	/// Example: atk 50, skillAdjust 1.2, no crit gives 60; defBase 20 with defPer 0.5 gives 30,
	/// plus baseDef 10 gives 40; 60 × 60/100 = 36.
	/// </summary>
	public static DMGResult CalculateDMG(CombatRole atk, CombatRole def, float skillAdjust, bool isCrit) {
		DMGResult result = GetAResult();
		result.isInUse = true;
		if (atk.teamType != def.teamType) {
			result.hitType = DMGResult.Enum_DMG_HitType.E_Hit;
			float realDamage = atk.atk;
			realDamage *= skillAdjust;
			if (isCrit) {
				result.hitType = DMGResult.Enum_DMG_HitType.E_Crit;
				realDamage *= atk.roleAttr.critBonus.current;
			}
			// Total defence acts as a percentage cut; at 100 or more the factor is clamped to 0,
			// and the floor of 1 below still lets 1 damage through.
			float defPer = def.roleAttr.defBase.current * (1f + def.roleAttr.defPer.current);
			defPer += def.equipManager.baseDef;
			realDamage *= Mathf.Max(0, 100 - defPer)/100;
			realDamage = Mathf.FloorToInt(realDamage);
			realDamage = Mathf.Max(1, realDamage);
			// The miss check runs after the floor of 1, so a miss always ends at 0 damage and
			// overrides a crit.
			if (def.roleAttr.isMiss)
			{
				result.hitType = DMGResult.Enum_DMG_HitType.E_Miss;
				realDamage = 0;
			}
			result.damageValue = realDamage;
			result.damageType = DMGResult.ENUM_DMG_Type.E_Melee;
		
		}
		return result;
	}

	/// <summary>
	/// Same formula as the role overload, but attack, crit bonus and damage type come from the
	/// projectile and its data.
	/// </summary>
	public static DMGResult CalculateDMG(BaseProjectile atk, CombatRole def, float skillAdjust, bool isCrit) {
		DMGResult result = GetAResult();
		result.isInUse = true;
		if (atk.teamType != def.teamType) {
			result.hitType = DMGResult.Enum_DMG_HitType.E_Hit;
			float realDamage = atk.baseATK;
			realDamage *= skillAdjust;
			if (isCrit) {
				result.hitType = DMGResult.Enum_DMG_HitType.E_Crit;
				realDamage *= atk.critBonus;
			}
			float defPer = def.roleAttr.defBase.current * (1f + def.roleAttr.defPer.current);
			defPer += def.equipManager.baseDef;
			realDamage *= Mathf.Max(0, 100 - defPer)/100;
			realDamage = Mathf.FloorToInt(realDamage);
			realDamage = Mathf.Max(1, realDamage);
			if (def.roleAttr.isMiss)
			{
				result.hitType = DMGResult.Enum_DMG_HitType.E_Miss;
				realDamage = 0;
			}
			result.damageValue = realDamage;
			result.damageType = atk.projData.dmgType;
		}
		return result;
	}

	public static void RecycleDamageResult(DMGResult result) {
		result.isInUse = false;
	}

	/// <summary>
	/// Reuses the first free pooled result (resetting it first) and appends a new one only when all
	/// are in use.
	/// </summary>
	public static DMGResult GetAResult() {
		for (int i=0; i<dmgResultList.Count; i++){
			if (!dmgResultList[i].isInUse) {
				dmgResultList[i].Reset();
				return dmgResultList[i];
			}
		}
		DMGResult aResult = new DMGResult();
		aResult.Reset();
		dmgResultList.Add(aResult);
		return aResult;
	}
}
