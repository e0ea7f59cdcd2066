/*
 * Sets up a loot chest whose contents are rolled when it initializes and spawned when it is
 * opened. InitObject builds lootList from the loot tables and tops it up. Activation opens a plain
 * chest at once, and an ad chest only after its ad is watched. Opening sends OnOpenChest to the
 * master client. MasterOpenChest spawns the loot and then plays the opening, and ClientOpenChest
 * is the per-client animation and state change. If the chest is disposed while still unopened, the
 * passive items in its loot are added to okPassiveList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;
using Spine;
using UnityEngine.Advertisements;
using Spine.Unity;

public class ActiveObject_Chest : ActiveObject_Base {
	/// <summary>
	/// Default loot table id; SetChestData or InitSceneChestNetwork replace it, and InitObject
	/// reads it.
	/// </summary>
	public int lootId = Config.CHEST_LOOTID_NORMAL_02;
	public bool isAdChest;
	bool isOpened;
	/// <summary>
	/// Each entry holds an item id in x and a count in y.
	/// </summary>
	public List<UnityEngine.Vector2> lootList = new List<UnityEngine.Vector2>();
	float vol = 0;
    CombatRole watchingRole;

    #region - Photon function -
    [PunRPC]
	public void SetChestData(int lId, bool isAd){
		lootId = lId;
		isAdChest = isAd;
	}

	[PunRPC]
	public void InitSceneChestNetwork(bool isBossChest){
		lootId = isBossChest? Config.CHEST_LOOTID_BOSS : Config.CHEST_LOOTID_NORMAL_02;
		InitObject ();
		modelManager.aniController.state.SetAnimation (0, "Spawn", false);
		// Advancing the track by 0.0001 seconds and applying it puts the skeleton in the Spawn
		// pose at once, instead of on the next frame update.
		modelManager.aniController.state.Update (0.0001f);
		modelManager.aniController.state.Apply (modelManager.aniController.Skeleton);
		modelManager.aniController.state.EventApply ();
	}
    #endregion


    [PunRPC]
	public override void InitObject(){
		base.InitObject ();
		SetActive (true);
		modelManager.RecalculateBodyBox ();
		StaticData_LootWeightItem lootItem = StaticDataManager.lootWeightLib.GetLootWeightItemById (lootId);
		List<Vector2> lootArr = StaticDataManager.lootItemLib.GetRandomItems (lootItem.staticStr, lootItem.randStr, lootItem.GetLootValue(), lootItem.adjustLootLevel);
        int itemCount = 0;
        for (int i = 0; i < lootArr.Count; i++)
        {
            itemCount += Fun.GetInt(lootArr[i].y);
        }

        // Tops the chest up toward eight items. Half the shortfall bounds goldCount and the rest
        // goes to mediCount. Example: itemCount 3 gives remainItemCount 5 and a bound of 2.
        // Random.Range(0, 2) with int bounds yields 0 or 1, so mediCount is 5 or 4.
        if (itemCount < 8)
        {
            int remainItemCount = 8 - itemCount;
            int goldCount = remainItemCount / 2;
            goldCount = UnityEngine.Random.Range(0, goldCount);
            if (goldCount > 0)
            {
                lootArr.Add(new Vector2(1012001, goldCount));
            }
            int mediCount = remainItemCount - goldCount;
            if (mediCount > 0)
            {
                lootArr.Add(new UnityEngine.Vector2(1011001, mediCount));
            }
        }
		for (int i = 0; i < lootArr.Count; i++) {
			lootList.Add (lootArr [i]);
		}
		modelManager.aniController.state.Event += new Spine.AnimationState.TrackEntryEventDelegate (ActiveObject_aniController_state_Event);
		isOpened = false;
	}

	public override void OnRoleActive (CombatRole role)
	{	
		base.OnRoleActive (role);
        Debug.Log("role active chest : " + isActive);
		if (!isActive) {
			return;
		}

		// Ad chests open only after OnVundleAdFinished is called back from the ad confirmation UI.
		if (!isAdChest) {
			OpenChest ();
		} else {
			UIManager.instance.ShowUI_ADConfirm ((CombatRole_Player)role, 10, OnVundleAdFinished);
		}
	}

	/// <summary>
	/// Restores input, time scale, music and the combat UI whatever the result; only a watched ad
	/// opens the chest.
	/// </summary>
	public void OnVundleAdFinished(bool isWatched) {
		Debug.Log ("OnVungleAdFinshed" + isWatched);
		PlayerInput.EnableInput ();
		TimeManager.SetTimeScale (1);
		BGMManager.instance.FadeBGM (1, 0.2f);
		UIManager.instance.ShowUI_CombatField ();
		if (isWatched) {
			OpenChest ();
		}
	}

	void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			OpenChest ();
			break;
		case ShowResult.Skipped:
            OpenChest();
            break;
		case ShowResult.Failed:
			if (watchingRole != null) {
				UIManager.instance.combatfieldPanel.bubbleConversationManager.AddBubbleForRole (watchingRole, "Ad is broken", 500, 2.0f);
			}
			break;
		}
        watchingRole = null;
	}

	void OpenChest(){
		// Opening is routed through the master client, which is given this chest's view id.
		MultiPlay_Logic.instance.photonView.RPC ("OnOpenChest", PhotonTargets.MasterClient, new object[]{ photonView.viewID });
	}

	public void MasterOpenChest() {
		// Spawns every lootList entry at the chest's 2D position, then runs the opening locally as
		// well.
		CombatFieldUtils.SpawnLootsAtPos (lootList, new UnityEngine.Vector2(transform.position.x, transform.position.y));
		ClientOpenChest ();
	}

	[PunRPC]
	public void ClientOpenChest() {
		modelManager.aniController.state.SetAnimation (0, "Open", false);
		isOpened = true;
		SetActive (false);
		Debug.Log ("Chest close");
	}

	void ActiveObject_aniController_state_Event (TrackEntry trackEntry, Spine.Event e){
		if(e.Data.Name == "OnHitGround") {
			SoundCue.PlayPrefabAndDestroy ("SFX/SFX_Chest_hitGround_01");
			CameraManager.instance.effectControl.StartCameraShake (0.05f, 0.05f, 0.1f);
		}
	}

	public override void OnDispose() {
		base.OnDispose ();
		// Only an unopened chest reports the passive items in its loot to okPassiveList.
		if (!isOpened) {
			for (int i = 0; i < lootList.Count; i++) {
				int itemId = Fun.GetInt (lootList [i].x);
				StaticData_LootItem lItem = StaticDataManager.lootItemLib.GetLootItemById (itemId);
				if (lItem.itemType == EnumDefine.ENUM_ItemType.E_Passive) {
					RuntimeDataManager.combatFieldData.okPassiveList.Add (lItem);
				}
			}
		}
	}
}
