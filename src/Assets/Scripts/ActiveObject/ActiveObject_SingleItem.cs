/*
 * Presents one item on a pedestal; the item is free, bought with gold or soul, or unlocked by
 * watching an ad. On the master client, InitObject picks the loot by itemId or else at random from
 * randomItemStr. It then broadcasts InitSingleItem, so every client builds the same pooled item
 * model and price display. Activation goes to GetSingleItem, either directly or after an ad
 * confirmation. GetSingleItem checks the player's funds, notifies the master client through
 * OnActiveSingleItem and broadcasts the price deduction. Dispose marks a bought item as SOLD and
 * returns the model to the pool.
 */
using UnityEngine;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;
using Spine.Unity;
using UnityEngine.Advertisements;

public class ActiveObject_SingleItem : ActiveObject_Base {
	public bool isNeedBuy;
	public bool isGoldPrice;
	public int adjustLootLevel;
	public int itemId;
	public StaticData_LootItem itemData;
	public string param;
	public GameObject priceGo;
	public TextMesh priceText;
	public GameObject goldIcon;
	public GameObject soulIcon;
    public GameObject adGo;
    public bool isAdSingleItem;
	/// <summary>
	/// Used only when itemId has no loot entry, and passed to GetRandomItem with adjustLootLevel.
	/// </summary>
	public string randomItemStr = "[E_EquipWPN:10][E_EquipArmor:10]";
	ActiveObject_ModelManager itemModel;
	CombatRole role;

	#region - Photon network -
	[PunRPC]
	public void SetSingleItemData(bool isBuy, bool isGold, int adjustLv, string strValue, bool isAD, int iId){
		isNeedBuy = isBuy;
		isGoldPrice = isGold;
		adjustLootLevel = adjustLv;
		randomItemStr = strValue;
        isAdSingleItem = isAD;
        itemId = iId;
	}
    #endregion

	[PunRPC]
	public override void InitObject() {
		base.InitObject ();
		objType = ActiveObject_Base.Enum_ActiveObjectType.E_SingleItem;
		modelManager.RecalculateBodyBox ();
		// Only the master rolls the item and its enchantment, and the InitSingleItem broadcast
		// gives every client the same result.
		if (PhotonNetwork.isMasterClient) {
			StaticData_LootItem lootData = StaticDataManager.lootItemLib.GetLootItemById (itemId);
            if(lootData == null)
            {
                lootData = StaticDataManager.lootItemLib.GetRandomItem(randomItemStr, adjustLootLevel);
            }
			// Weapons and armor get a random enchantment; other items send an empty string, which
			// InitSingleItem stores in param.
			string enchantMent = string.Empty;
			if (lootData.itemType == EnumDefine.ENUM_ItemType.E_EquipWPN || lootData.itemType == EnumDefine.ENUM_ItemType.E_EquipArmor) {
				enchantMent = StaticDataManager.equipmentEnchantLib.GetRandomEnchant ();
			}
			photonView.RPC ("InitSingleItem", PhotonTargets.All, new object[]{ lootData.itemId, enchantMent });
		}
	}

	[PunRPC]
	public void PlaySpawnAnimation(){
		modelManager.aniController.state.SetAnimation (0, "Spawn", false);
		// A tiny update plus Apply shows the Spawn pose immediately; the item model stays hidden
		// until an animation completes.
		modelManager.aniController.state.Update (0.0001f);
		modelManager.aniController.state.Apply (modelManager.aniController.Skeleton);
		modelManager.aniController.state.EventApply ();
		if (itemModel != null) {
			itemModel.gameObject.SetActive (false);
		}
		modelManager.aniController.state.Complete += ModelManager_aniController_state_Complete;
	}

	void ModelManager_aniController_state_Complete (Spine.TrackEntry trackEntry)
	{
		Debug.Log ("end");
		// The handler removes itself, so it runs only once per PlaySpawnAnimation.
		modelManager.aniController.state.Complete -= ModelManager_aniController_state_Complete;
		if (itemModel != null) {
			itemModel.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	[PunRPC]
	public void InitSingleItem(int lootId, string p) {
		itemData = StaticDataManager.lootItemLib.GetLootItemById (lootId);
		ObjectPool.instance.AddRemain ("LootItem/" + itemData.resPath, 1);
		Transform lootItemModel = ObjectPool.instance.GetObjectByResPath ("LootItem/" + itemData.resPath, true);
		lootItemModel.SetParent (transform);
		// The model is offset 0.263 up and -0.01 in z from the pedestal.
		lootItemModel.position = this.transform.position + new Vector3 (0, 0.263f, -0.0100f);
		itemModel = lootItemModel.GetComponent<ActiveObject_ModelManager> ();
		// The skin name is set before Initialize(true), so the rebuilt skeleton starts with that
		// skin.
		itemModel.aniController.initialSkinName = itemData.skinName;
		itemModel.aniController.Initialize (true);
		itemModel.aniController.state.SetAnimation (0, "Idle", true);
		itemModel.SetOwner (this);
		// Runs after SetOwner, so it sets this object's z to its own y.
		itemModel.OnYChanged (transform.position.y);
		actionType = ActiveObject_Base.Enum_ActiveActionType.E_BtnClick;
		activeSound = itemData.pickSound;
		param = p;
		SetActive (true);
		// ResetPrice, called next, decides the final visibility of priceGo.
		priceGo.SetActive (isNeedBuy);
        ResetPrice();
	}

    public void ResetPrice()
    {
        priceGo.SetActive(!isAdSingleItem);
        adGo.SetActive(isAdSingleItem);
        if (!isAdSingleItem)
        {
            if (isNeedBuy)
            {
                goldIcon.SetActive(isGoldPrice);
                soulIcon.SetActive(!isGoldPrice);
                // Prices are scaled by the main player's shopDiscount as a percentage with integer
                // division. Example: goldPrice 150 at discount 80 shows 150*80/100 = 120.
                priceText.text = string.Empty + (isGoldPrice ? itemData.goldPrice : itemData.soulPrice) * CombatFieldInfo.instance.mainPlayer.shopDiscount / 100;
                // The price text draws on the same sorting layer and order as the pedestal.
                priceText.GetComponent<Renderer>().sortingLayerName = modelManager.aniController.GetComponent<Renderer>().sortingLayerName;
                priceText.GetComponent<Renderer>().sortingOrder = modelManager.aniController.GetComponent<Renderer>().sortingOrder;
            }
            else
            {
                priceGo.SetActive(false);
            }
        }
    }

	/// <summary>
	/// Raises the role active event.
	/// </summary>
	/// <param name="r">The role.</param>
	public override void OnRoleActive (CombatRole r) {
		base.OnRoleActive (r);
		// The role is kept for GetSingleItem, which may run later from the ad callback.
		role = r;

        if (!isAdSingleItem) {
            GetSingleItem();
        }
        else
        {
            // The ad confirmation gets half the gold price, rounded down by integer division.
            UIManager.instance.ShowUI_ADConfirm((CombatRole_Player)r, itemData.goldPrice / 2, OnVundleAdFinished);
        }
	}

    public void OnVundleAdFinished(bool isWatched)
    {
        Debug.Log("OnVungleAdFinshed :: " + isWatched);
        if (isWatched)
        {
            GetSingleItem();
        }
    }

    public void GetSingleItem()
    {
        // Dead roles and non-player roles get nothing.
        if (role != null && !role.isDie && role is CombatRole_Player)
        {
            CombatRole_Player player = ((CombatRole_Player)role);
            // Ad items and free items always pass; otherwise the player's gold or soul must cover
            // the discounted price. Example: goldPrice 99 at discount 90 needs 8910/100 = 89.
            if (isAdSingleItem || 
                !isNeedBuy || 
                (isGoldPrice && player.gold >= itemData.goldPrice * CombatFieldInfo.instance.mainPlayer.shopDiscount / 100) || 
                (!isGoldPrice && player.soul >= itemData.soulPrice * CombatFieldInfo.instance.mainPlayer.shopDiscount / 100))
            {
                SetActive(false);
                MultiPlay_Logic.instance.photonView.RPC("OnActiveSingleItem", PhotonTargets.MasterClient, new object[]{ 
					this.role.photonView.viewID, 
					this.photonView.viewID, 
					player.shopDiscount
				});
                
                // adjust gold and soul
                if (isNeedBuy)
                {
                    if (isGoldPrice)
                    {
                        // The negation applies before the division, and C# truncates toward zero.
                        // So 99 at discount 90 deducts -8910/100 = -89, the same amount checked
                        // above.
                        this.role.photonView.photonView.RPC("AdjustGoldNetwork", PhotonTargets.All, new object[]{ -itemData.goldPrice * CombatFieldInfo.instance.mainPlayer.shopDiscount / 100 });
                    }
                    else
                    {
                        this.role.photonView.photonView.RPC("AdjustSoulNetwork", PhotonTargets.All, new object[]{ -itemData.soulPrice * CombatFieldInfo.instance.mainPlayer.shopDiscount / 100 });
                    }
                }
            }
        }
    }

	[PunRPC]
	public void Dispose(){
		// Bought items keep their price panel with SOLD text centred on x. Price and ad markers
		// are then hidden and the item model returns to the pool, so InitSingleItem must have run
		// first.
		if (isNeedBuy) {
			priceText.text = "SOLD";
			priceText.transform.localPosition = new Vector3(0, priceText.transform.localPosition.y, 0);
			goldIcon.SetActive (false);
			soulIcon.SetActive (false);
		}
        priceGo.SetActive(false);
        adGo.SetActive(false);
		ObjectPool.instance.RecycleObject (itemModel.transform);
	}
}
