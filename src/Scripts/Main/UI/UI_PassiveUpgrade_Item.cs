/*
 * Renders one passive as a card, either locked (name masked, unknown icon) or unlocked with its
 * icon, level description and star row, and decides whether the card shows its can-upgrade mark.
 * Update_PassiveUpgradeItem picks the state from the runtime lock. CheckCanUpgrade must run after
 * it because it reads curData. A click forwards curData to the panel's confirm view.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_PassiveUpgrade_Item : MonoBehaviour {

	public Image passiveBGIcon;
	public Image passiveIcon;
	public Text passiveNameText;
	public Text passiveDesText;
	public Text passiveLockDesText;

	public GameObject startGO;
	[HideInInspector]public StaticData_RolePassiveItem curData;

	private bool canUpgrade;
	public Image canUpgradeIcon;

	public List<Image> passiveStarList = new List<Image>();

	public void Update_PassiveUpgradeItem(StaticData_RolePassiveItem passiveData, bool isForceShow = false){
		curData = passiveData;

		int showLevel = RuntimeDataManager.passiveData.GetPassiveLevel(passiveData.passiveId);

		// isForceShow skips the lock check and always shows the unlocked view.
		if(isForceShow){
			SetItemUnlock(passiveData, showLevel);
			return;
		}

		bool locked = RuntimeDataManager.passiveData.GetPassiveLocked(passiveData.passiveId);
		if(!locked){
			SetItemUnlock(passiveData, showLevel);
		}else{
			SetItemLock(passiveData);
		}

	}
	private void SetItemLock(StaticData_RolePassiveItem passiveData){
		string lockedString = string.Empty;
		// Writes one question mark per character, so a 5-letter name shows as "?????".
		for(int i = 0 ; i < passiveData.passiveName.Length; i ++){
			lockedString += "?";
		}
		passiveNameText.text = lockedString;
		passiveDesText.text = passiveData.passiveLockDes;
		passiveLockDesText.gameObject.SetActive(false);
		passiveBGIcon.sprite = UIUtils.GetItemBGIconSprite(0);
		passiveIcon.sprite = UIUtils.GetItemIconSprite("equipIcon_unkown");
		
		startGO.SetActive(false);
	}

	public void SetItemUnlock(StaticData_RolePassiveItem passiveData, int showLevel){
		passiveNameText.text = passiveData.passiveName;
		passiveDesText.text = passiveData.GetPassiveDesByLevel(showLevel);
		passiveLockDesText.gameObject.SetActive(true);
		passiveLockDesText.text = passiveData.passiveLockDes;

		StaticData_LootItem passiveLootItem = StaticDataManager.lootItemLib.GetLootItemById(passiveData.passiveResId);
		passiveBGIcon.sprite = UIUtils.GetItemBGIconSprite(passiveLootItem.iconRareLv);
		passiveIcon.sprite = UIUtils.GetItemIconSprite(passiveLootItem.iconName);
		passiveIcon.SetNativeSize();
		startGO.SetActive(true);

		// Stars up to showLevel are filled, those up to maxStar are shown empty, and slots past
		// maxStar are hidden. For example, with 5 slots, maxStar 3 and level 1, star 0 is filled,
		// stars 1 and 2 are empty, and stars 3 and 4 are hidden.
		for(int i = 0 ; i < Mathf.Min(showLevel, passiveStarList.Count); i++){
			passiveStarList[i].transform.parent.gameObject.SetActive(true);
			passiveStarList[i].gameObject.SetActive(true);
		}
		for(int i = showLevel ; i < passiveData.maxStar; i++){
			passiveStarList[i].transform.parent.gameObject.SetActive(true);
			passiveStarList[i].gameObject.SetActive(false);
		}
		for(int i = passiveData.maxStar; i < passiveStarList.Count; i ++){
			passiveStarList[i].transform.parent.gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// Clearing curData also makes the panel's post-upgrade loop skip this card.
	/// </summary>
	public void Dispose_PassiveUpgrade_Item(){
		curData = null;
	}

	public void OnBTNCalback_ConfirmUpgrade(){
		if(canUpgrade){
			UIManager.instance.passiveUpgradePanel.ShowItemUpgradePanel(curData);
			SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
		}else{
			SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Error");
		}
	}

	public void CheckCanUpgrade(){
		// Checks the lock, the max level, each material in the current level's list and the soul
		// price for that level.
		bool locked = RuntimeDataManager.passiveData.GetPassiveLocked(curData.passiveId);

		if(locked){
			canUpgrade = false;
		}else{
			canUpgrade = true;
			
			int curLevel = RuntimeDataManager.passiveData.GetPassiveLevel(curData.passiveId);
			if(curLevel >= curData.maxStar){
				canUpgrade = false;
			}else{
				string[] needMaterials = DataUtils.SplitStringToStringList(curData.upgradeMaterialList[curLevel]);
				for(int i = 0 ; i < needMaterials.Length; i ++){
					string[] needInfo = needMaterials[i].Split(':');
					int itemId = Fun.GetInt(needInfo[0]);
					int needCount = Fun.GetInt(needInfo[1]);
					int curCount = RuntimeDataManager.resouceItemData.GetResourceCount(itemId);
					if(curCount < needCount){
						canUpgrade = false;
					}
				}
				
				if(CombatFieldInfo.instance.mainPlayer.soul < curData.upgradePriceList[curLevel]){
					canUpgrade = false;
				}
				
			}

		}

		// The icon shows the full result, but the stored flag below keeps only the unlock state.
		// Clicking any unlocked card therefore opens the confirm panel, whose own check then
		// decides.
		canUpgradeIcon.gameObject.SetActive(canUpgrade);

		canUpgrade = !locked;

	}

}
