/*
 * After ActiveTrap, waits one interval, then on every interval plays Attack and damages each
 * living role in its transform box whose team differs. With the neutral default it hits both
 * enemies and players.
 */
using UnityEngine;
using EnumDefine;

// a trap hurting the roles standing in its box every interval
public class TrapEmitter : MonoBehaviour {
	public float damage = 5;
	public float interval = 2;
	public DMGResult.ENUM_DMG_Type dmgType = DMGResult.ENUM_DMG_Type.E_Melee;
	public ENUM_TeamType teamType = ENUM_TeamType.E_Neutral;
	public Spine.Unity.SkeletonAnimation aniController;
	public bool isActive;
	float nextTime;

	public void ActiveTrap(){
		isActive = true;
		nextTime = interval;
	}

	void Update(){
		if (!isActive) {
			return;
		}
		// Runs on TimeManager.deltaTime; a frame step longer than the interval still fires only
		// once.
		nextTime -= TimeManager.deltaTime;
		if (nextTime > 0) {
			return;
		}
		nextTime = interval;
		aniController.state.SetAnimation (0, "Attack", false);
		Dest.Math.Box2 box = MathLibUtils.CreateBox2 (transform);
		// Only the current zone's roles are hit, and a snapshot keeps the loop stable if damage
		// changes roleList.
		foreach (CombatRole role in CombatFieldInfo.instance.curZone.roleList.ToArray()) {
			if (role != null && !role.isDie && role.teamType != teamType && CombatFieldUtils.IsPointInBox (box, role.positionV2)) {
				// The damage is passed negated; the direction runs from the trap centre to the
				// role, e.g. trap (0,0) and role (1,2) give (1,2).
				role.TakeDamage (-damage, DMGResult.Enum_DMG_HitType.E_Hit, dmgType, role.positionV2 - new Vector2 (transform.position.x, transform.position.y), false, false);
			}
		}
	}
}
