/*
 * Lists every item passive as an upgrade card and runs the confirm-and-pay upgrade for one of
 * them. Awake creates a card pool, and Update_PassiveUpgradePanel fills it and sizes the scroll
 * area. A card click calls ShowItemUpgradePanel, which previews the next level, lists the needed
 * materials and soul price, and records whether the player can afford them. BTNCallback_OnUpgrade
 * then spends soul and materials, raises the level, saves and plays a star animation on the
 * matching card. isEnableBTN keeps the confirm panel from reopening while it is shown or while an
 * animation runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_PassiveUpgradePanel : MonoBehaviour {


	public Transform passiveItemRoot;
	public UI_PassiveUpgrade_Item passiveItemPrefab;
	public List<UI_PassiveUpgrade_Item> passiveItemList;

	public GameObject passiveUpgradeConfirmPanel;
	public UI_PassiveUpgrade_Item upgradeConfirmItem;
	public Transform itemIconRoot;
	public Text upgradePriceText;
	public GameObject passiveUpgradeBTN;
	public Text designerText;
	public Text maxLevelText;

	private bool isEnableBTN;
	private bool canUpgrade;

	private StaticData_RolePassiveItem curPassiveData;
	private List<UI_LootItemIcon> upgradeItems = new List<UI_LootItemIcon>();

	private void Awake(){
		UI_PassiveUpgrade_Item tItem = null;
		for(int i = 0 ; i < 30; i++){
			tItem = Object.Instantiate(passiveItemPrefab);
			tItem.transform.SetParent(passiveItemRoot);
			tItem.transform.localScale = Vector3.one;
			passiveItemList.Add(tItem);
		}
	}

	/// <summary>
	/// Update_PassiveUpgradePanel does not hide cards beyond the count it fills, so this reset is
	/// what hides them before the next fill.
	/// </summary>
	private void OnDisable(){
		for(int i = 0; i < passiveItemList.Count; i++){
			passiveItemList[i].Dispose_PassiveUpgrade_Item();
			passiveItemList[i].gameObject.SetActive(false);
		}
		upgradeConfirmItem.Dispose_PassiveUpgrade_Item();
	}

	public void Update_PassiveUpgradePanel(){
		int idx = 0;
		for(int i = 0 ; i < StaticDataManager.passiveLib.passiveList.Length; i ++){
			if(StaticDataManager.passiveLib.passiveList[i].isItemPassive){
				UI_PassiveUpgrade_Item tItem = null;
				if(idx < passiveItemList.Count){
					tItem = passiveItemList[idx];
					tItem.gameObject.SetActive(true);
				}else{
					tItem = Object.Instantiate(passiveItemPrefab);
					tItem.transform.SetParent(passiveItemRoot);
					tItem.transform.localScale = Vector3.one;
					passiveItemList.Add(tItem);
				}
				idx ++;
				tItem.Update_PassiveUpgradeItem(StaticDataManager.passiveLib.passiveList[i]);
				tItem.CheckCanUpgrade();
			}
		}
		// Height counts two cards per row at 230 per row plus 40, with a minimum of 842. For
		// example, 7 cards give 4 rows and 960, while 5 cards give 730 and are raised to 842.
		passiveItemRoot.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1312, Mathf.Max(842, ((idx % 2 == 0 ? (idx / 2) : (idx / 2 + 1)) * 230 + 40)));

		isEnableBTN = true;
	}

	public void BTNCallback_OnClose(){
		UIManager.instance.ShowUI_CombatField();
		PlayerInput.EnableInput();
		SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
	}


	public void ShowItemUpgradePanel(StaticData_RolePassiveItem passiveData){
		if(!isEnableBTN) return;
		isEnableBTN = false;
		curPassiveData = passiveData;

		// Material icons from the previous opening go back to the object pool before new ones are
		// taken.
		for(int i = 0; i < upgradeItems.Count; i++){
			ObjectPool.instance.RecycleObject(upgradeItems[i].transform);
		}
		upgradeItems.Clear();

		passiveUpgradeConfirmPanel.gameObject.SetActive(true);
		int curLevel = RuntimeDataManager.passiveData.GetPassiveLevel(passiveData.passiveId);
		// Previews the next level, capped at maxStar. Level 1 of 3 shows 2, while level 3 of 3
		// stays at 3 and takes the max-level branch below.
		int showLevel = Mathf.Min(curLevel + 1, passiveData.maxStar);
		upgradeConfirmItem.SetItemUnlock(passiveData, showLevel);

		if(string.IsNullOrEmpty(passiveData.passiveDesigner)){
			designerText.text = string.Empty;
		}else{
			designerText.text = string.Format(StaticDataManager.languageLib.GetLanaguage("uiText_passiveDesigner"), passiveData.passiveDesigner);
		}

		canUpgrade = true;

		if(curLevel >= passiveData.maxStar){
			passiveUpgradeBTN.gameObject.SetActive(false);
			upgradePriceText.transform.parent.gameObject.SetActive(false);
			maxLevelText.gameObject.SetActive(true);
			canUpgrade = false;
		}else{
			passiveUpgradeBTN.gameObject.SetActive(true);
			upgradePriceText.transform.parent.gameObject.SetActive(true);
			maxLevelText.gameObject.SetActive(false);

			// Both upgrade lists are indexed by the current level, so entry 0 is the cost of going
			// from level 0 to 1. Each material entry is split on ':' into an item id and a count.
			string[] needMaterials = DataUtils.SplitStringToStringList(passiveData.upgradeMaterialList[curLevel]);

			for(int i = 0 ; i < needMaterials.Length; i ++){
				string[] needInfo = needMaterials[i].Split(':');
				int itemId = Fun.GetInt(needInfo[0]);
				int needCount = Fun.GetInt(needInfo[1]);
				UI_LootItemIcon uiIcon = UIUtils.GetLootItem();
				uiIcon.UpdateLootItem(itemId, true, needCount);
				upgradeItems.Add(uiIcon);
				
				uiIcon.transform.SetParent(itemIconRoot);
				uiIcon.transform.localScale = Vector3.one;
				
				int curCount = RuntimeDataManager.resouceItemData.GetResourceCount(itemId);
				// Any material that is short, or too little soul below, leaves canUpgrade false;
				// the icons and price are still shown.
				if(curCount < needCount){
					canUpgrade = false;
				}
			}
			upgradePriceText.text = CombatFieldInfo.instance.mainPlayer.soul + "/" + passiveData.upgradePriceList[curLevel].ToString();
			// The price reads "soul/price" and turns red when the player's soul is below the
			// price.
			upgradePriceText.color = CombatFieldInfo.instance.mainPlayer.soul < passiveData.upgradePriceList[curLevel] ? Color.red : Color.white;

			if(CombatFieldInfo.instance.mainPlayer.soul < passiveData.upgradePriceList[curLevel]){
				canUpgrade = false;
			}
		}

	}



	public void BTNCallback_OnCloseUpgradePanel(){
		passiveUpgradeConfirmPanel.gameObject.SetActive(false);
		upgradeConfirmItem.Dispose_PassiveUpgrade_Item();
		isEnableBTN = true;
		SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
	}

	public void BTNCallback_OnUpgrade(){
		Debug.Log("on upgrade");
		// canUpgrade is the panel's own result from ShowItemUpgradePanel, not the card's flag.
		if(!canUpgrade){
			SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Error");
			return;
		}

		// The level is read before Passive_LevelUp, so the price, the materials and the star index
		// all refer to the step shown in the panel.
		int curLevel = RuntimeDataManager.passiveData.GetPassiveLevel(curPassiveData.passiveId);
		int curSoul = CombatFieldInfo.instance.mainPlayer.soul;
		// Soul is clamped at zero rather than going negative.
		curSoul = System.Math.Max(0, curSoul - curPassiveData.upgradePriceList[curLevel]);
		CombatFieldInfo.instance.mainPlayer.SetSoul(curSoul);
		RuntimeDataManager.worldData.SetCurSoul(curSoul, true);

		string[] needMaterials = DataUtils.SplitStringToStringList(curPassiveData.upgradeMaterialList[curLevel]);

		List<Vec2> addedMaterialList = new List<Vec2>();

		for(int i = 0 ; i < needMaterials.Length; i ++){
			string[] needInfo = needMaterials[i].Split(':');
			int itemId = Fun.GetInt(needInfo[0]);
			int needCount = Fun.GetInt(needInfo[1]);
			// Materials are spent by adding negative counts; for example, "5:3" becomes (5, -3).
			addedMaterialList.Add(new Vec2(itemId, -needCount));
			
		}
		RuntimeDataManager.resouceItemData.AddResource(addedMaterialList);

		RuntimeDataManager.passiveData.Passive_LevelUp(curPassiveData.passiveId);

		RuntimeDataManager.UpdateUserData(false, true, false, true, false, true);

		for(int i = 0 ; i < passiveItemList.Count; i++){
			if(passiveItemList[i].curData != null && passiveItemList[i].curData.passiveId == curPassiveData.passiveId){
				// Star index curLevel is the one just earned: going from level 1 to 2 lights star
				// 1, counting from zero.
				passiveItemList[i].passiveStarList[curLevel].gameObject.SetActive(true);
				StartCoroutine(Do_PlayStarAnimAtIdx(passiveItemList[i].passiveStarList[curLevel].transform, passiveItemList[i].transform));

				passiveItemList[i].Update_PassiveUpgradeItem(curPassiveData);
				passiveItemList[i].CheckCanUpgrade();
			}
		}

		// isEnableBTN is not reset here; the star animation sets it back to true when it ends.
		passiveUpgradeConfirmPanel.gameObject.SetActive(false);
		upgradeConfirmItem.Dispose_PassiveUpgrade_Item();
	}

	/// <summary>
	/// Shrinks the new star from 10x to normal size in about 0.27 seconds (9 units at 33.3 per
	/// second). It then shakes the card by up to 5 degrees, with the shake fading to zero over 0.2
	/// seconds. isEnableBTN stays false until both phases finish.
	/// </summary>
	IEnumerator Do_PlayStarAnimAtIdx(Transform star, Transform starPanel){
		SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_CraftEquip_success");
		isEnableBTN = false;
		float scale = 10.0f;
		star.localScale = Vector3.one * scale;
		while(scale > 1f){
			scale -= (TimeManager.deltaTime * 10.0f)/0.3f;
			star.transform.localScale = Vector3.one * scale;
			yield return null;
		}
		star.transform.localScale = Vector3.one;

		float shakingDuration = 0.2f;
		while(shakingDuration > 0){
			starPanel.localEulerAngles = new Vector3(0,0,Random.Range(-5f,5f) * shakingDuration/(0.2f));
			shakingDuration -= TimeManager.deltaTime;
			yield return null;
		}
		starPanel.localEulerAngles = Vector3.zero;

		isEnableBTN = true;

	}

}
