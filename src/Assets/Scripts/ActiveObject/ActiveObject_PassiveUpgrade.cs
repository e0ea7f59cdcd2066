/*
 * Activates on init and, when the local main player triggers it, disables input and opens the
 * passive-upgrade UI; it uses no NPC skin.
 */
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;

public class ActiveObject_PassiveUpgrade : ActiveObject_Base {

	[PunRPC]
	public override void InitObject(){
		base.InitObject ();
		SetActive (true);
	}

	public override void OnRoleActive (CombatRole role)
	{
		base.OnRoleActive (role);
		if (role == CombatFieldInfo.instance.mainPlayer) {
			PlayerInput.DisableInput ();
			UIManager.instance.ShowUI_PassiveUpgrade ();
		}
	}
}
