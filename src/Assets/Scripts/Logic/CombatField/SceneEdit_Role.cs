/*
 * Inspector data for one role placed in a zone: ids, team (enemy by default), loot entries and
 * start flags.
 */
using UnityEngine;
using EnumDefine;

public class SceneEdit_Role : MonoBehaviour {
	public int roleId;
	public int roleAiId;
	public int roleAttrId;
	public int roleMissionId;
	public ENUM_TeamType teamType = ENUM_TeamType.E_Enemy;
	public Vector2[] roleLootList = new Vector2[0];
	public bool isAiWorking = true;
	public bool isFacingRight;
	public bool isShowBossHP;
}
