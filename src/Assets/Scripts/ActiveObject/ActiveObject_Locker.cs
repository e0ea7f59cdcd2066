/*
 * A lock that opens its paired SceneObject_Blocker when a player holding a key activates it.
 * SetBlocker must run first, since it stores the blocker and activates the lock.
 */
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;

public class ActiveObject_Locker : ActiveObject_Base {
	private SceneObject_Blocker blocker;

	[PunRPC]
	public override void InitObject(){
		base.InitObject ();
	}

	public override void OnRoleActive (CombatRole role)
	{
		if (role is CombatRole_Player) {
			
			if (role.GetComponent<CombatRole_Player> ().key > 0 || role.GetComponent<CombatRole_Player> ().hasKey >= 100) {
				// A normal key costs one (value -1), while a hasKey of 100 or more opens the lock
				// without spending, sending 0.
				int value = -1;
				if (role.GetComponent<CombatRole_Player> ().hasKey >= 100) {
					value = 0;
				}
				role.photonView.RPC ("AdjustKeyNetwork", PhotonTargets.All, new object[]{ value });

				modelManager.aniController.state.SetAnimation (0, "Open", false);
				SetActive (false);
				blocker.SetBlockerActive (false, true, true);
				base.OnRoleActive (role);
			} else {
				// Without a key the player gets a bubble and a locked sound, and base.OnRoleActive
				// is not called.
				UIManager.instance.combatfieldPanel.bubbleConversationManager.AddBubbleForRole (role, StaticDataManager.languageLib.GetLanaguage ("uiText_System_NoKey"), 500, 2.0f);
				SoundCue.PlayPrefabAndDestroy ("SFX/SFX_ActiveObject_Locked_01");
			}
		}

	}

	public void SetBlocker(SceneObject_Blocker value){
		blocker = value;
		SetActive (true);
	}


}
