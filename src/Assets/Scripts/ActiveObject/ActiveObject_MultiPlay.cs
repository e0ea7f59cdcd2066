/*
 * Multiplayer NPC: InitObject activates and dresses it, and the local main player's activation
 * disables input, opens the multiplayer UI and switches it straight to the room view.
 */
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;

public class ActiveObject_MultiPlay : ActiveObject_Base {
    public ActiveObject_PlayerSkin npcSkin;
	[PunRPC]
	public override void InitObject(){
		base.InitObject ();
		SetActive (true);
		npcSkin.ResetSkin (this);
	}

	public override void OnRoleActive (CombatRole role)
	{
		base.OnRoleActive (role);
		if (role == CombatFieldInfo.instance.mainPlayer) {
			PlayerInput.DisableInput ();
			UIManager.instance.ShowUI_MultiPlay ();
			UIManager.instance.multiPlayPanel.ShowMultiPlay_Room ();
		}
	}

	private void Update(){
		
	}

}
