/*
 * NPC that hands the local main player one loot item on the first activation after InitObject, and
 * afterwards only talks.
 */
using System;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;

public class ActiveObject_YeMing : ActiveObject_Base {
	bool isSendHeartItem;

	[PunRPC]
	public override void InitObject(){
		base.InitObject ();
		SetActive (true);
		isSendHeartItem = false;
	}

	public override void OnRoleActive (CombatRole role)
	{
		base.OnRoleActive (role);
		if (role == CombatFieldInfo.instance.mainPlayer) {
			if (isSendHeartItem) {
				// Random.Range with int bounds excludes the maximum, so the key ends in 1, 2 or 3.
				string conversationKey = "uiText_YeMing_Conversation" + UnityEngine.Random.Range (1, 4);
				UIManager.instance.combatfieldPanel.bubbleConversationManager.AddBubbleForRole(this, StaticDataManager.languageLib.GetLanaguage(conversationKey), 500, 2.0f);
			} else {
				UIManager.instance.combatfieldPanel.bubbleConversationManager.AddBubbleForRole(this, StaticDataManager.languageLib.GetLanaguage("uiText_YeMing_Conversation0"), 500, 2.0f);
				StaticData_LootItem lItem = StaticDataManager.lootItemLib.GetLootItemById(1069901);
				CombatFieldInfo.instance.AddLoot(lItem, 1, new UnityEngine.Vector2(transform.position.x, transform.position.y));
				// The flag is kept per instance and reset by InitObject.
				isSendHeartItem = true;
			}
		}
	}
}
