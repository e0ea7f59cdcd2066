/*
 * Runs the donation NPC. When Config.CANDONATE allows it, the local main player's activation opens
 * the donate UI. The pay callback then restores control and, on success, grants a soul reward read
 * from the language table.
 */
using UnityEngine;

public class ActiveObject_Donate : ActiveObject_Base {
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
        // Roles other than the local main player get no reaction.
        if (role == CombatFieldInfo.instance.mainPlayer)
        {
            if (Config.CANDONATE)
            {
                // Input stays disabled until OnCallback_PayFinished runs.
                PlayerInput.DisableInput();
                UIManager.instance.ShowUI_Donate(this);
            }
            else
            {
                UIManager.instance.combatfieldPanel.bubbleConversationManager.AddBubbleForRole(this, StaticDataManager.languageLib.GetLanaguage("uiText_npc_donate_fail"), 500, 2.0f);
            }
        }
	}

	public void OnCallback_PayFinished(bool suc)
	{
		PlayerInput.EnableInput ();
		UIManager.instance.ShowUI_CombatField ();
		if (suc) {
			UIManager.instance.combatfieldPanel.bubbleConversationManager.AddBubbleForRole (this, StaticDataManager.languageLib.GetLanaguage ("uiText_npc_donate_suc"), 500, 2.0f);
			// The reward amount is parsed with Fun.GetInt from the text stored under
			// uiText_donate_reward.
			int reward = Fun.GetInt (StaticDataManager.languageLib.GetLanaguage ("uiText_donate_reward"));
			// finalSoul is computed before the RPC adds the reward, so soul 50 with reward 20
			// stores 70 through SetCurSoul.
			int finalSoul = CombatFieldInfo.instance.mainPlayer.soul + reward;
			CombatFieldInfo.instance.mainPlayer.photonView.photonView.RPC ("AdjustSoulNetwork", PhotonTargets.All, new object[]{ reward });
			RuntimeDataManager.worldData.SetCurSoul (finalSoul, true);
			RuntimeDataManager.UpdateUserData (false, true, false, false, true, false);
		    StaticData_LootItem lootItem = StaticDataManager.lootItemLib.GetLootItemById (1012002);
		    if (lootItem != null) {
		        UIManager.instance.combatfieldPanel.SpawnResouceGatherAtPos (lootItem, CombatFieldInfo.instance.mainPlayer.modelManager.topPoint.position, CombatFieldInfo.instance.mainPlayer);
		    } else {
		        Debug.Log ("There is no data for : 1012002");
		    }
		} else {
			UIManager.instance.combatfieldPanel.bubbleConversationManager.AddBubbleForRole (this,  StaticDataManager.languageLib.GetLanaguage ("uiText_npc_donate_fail"), 500, 2.0f);
		}

	}

}
