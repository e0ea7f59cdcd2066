/*
 * Each frame, while its parent zone is current and the field is active, checks whether the living
 * main player stands inside this object's transform box. On each change it sends the master client
 * an enter or leave RPC carrying selfEntranceIdx.
 */
using UnityEngine;

public class CombatField_ZoneItem_Leave : MonoBehaviour {
	public enum ENUM_LeaveType {
		E_NextLevel,
		E_NextZone,
	}

	public ENUM_LeaveType leaveType;
	public CombatField_Zones nextZone;
	public int entranceIdx;			// entrance of nextZone
	public int selfEntranceIdx;		// entrance of own zone at this exit
	public Vector2 leaveDir = Vector2.right;
	public GameObject treasureExitHint;
	public bool isMainPlayerIn;

	CombatField_Zones zone;

	void Start(){
		zone = GetComponentInParent<CombatField_Zones> ();
	}

	void Update(){
		CombatRole_Player player = CombatFieldInfo.instance.mainPlayer;
		if (CombatFieldInfo.instance.curZone != zone || !CombatFieldInfo.instance.isActive || player == null) {
			return;
		}
		Dest.Math.Box2 box = MathLibUtils.CreateBox2 (transform);
		// A dead player counts as outside, so dying inside the box sends the leave RPC.
		bool isIn = !player.isDie && CombatFieldUtils.IsPointInBox (box, player.positionV2);
		// Only changes are sent, so the RPC fires once per entry or exit rather than every frame.
		if (isIn != isMainPlayerIn) {
			isMainPlayerIn = isIn;
			MultiPlay_Logic.instance.photonView.RPC (isIn ? "Master_OnPlayerMoveIntoLeaveZone" : "Master_OnPlayerLeaveLeaveZone", PhotonTargets.MasterClient, selfEntranceIdx);
		}
	}
}
