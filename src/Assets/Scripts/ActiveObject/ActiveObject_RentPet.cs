/*
 * Pet-rental NPC: the local main player's activation opens the rent-pet UI unless that player
 * already follows a pet.
 */
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;

public class ActiveObject_RentPet : ActiveObject_Base {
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
			// With a followPetId above zero, only a bubble is shown and input stays enabled.
			if (role.GetComponent<CombatRole_Player> ().followPetId > 0) {
				UIManager.instance.combatfieldPanel.bubbleConversationManager.AddBubbleForRole(this, StaticDataManager.languageLib.GetLanaguage("uiText_alreadyhaspet"), 500, 2.0f);
				return;
			}

			PlayerInput.DisableInput ();
			UIManager.instance.ShowUI_RentPet ();
		}
	}
}
