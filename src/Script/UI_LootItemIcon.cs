/*
 * Fills a loot icon cell with the item's sprite, shown 80 pixels on its longer side, and its name.
 * Three variants show either the stored count, a have/need ratio or a count supplied by the
 * caller.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LootItemIcon : MonoBehaviour {
	public Image icon;
	public Text nameText;
	public Text storageCountText;
	public void UpdateLootItem(int itemId, bool showCount){
		StaticData_LootItem lootItem = StaticDataManager.lootItemLib.GetLootItemById(itemId);
		UIUtils.SetImageLootIcon(icon, lootItem, 80, 1f);
		nameText.text = lootItem.itemName;
		storageCountText.gameObject.SetActive(showCount);
		storageCountText.color = Color.white;
		// Shows the player's stored amount of this item.
		storageCountText.text = "" + RuntimeDataManager.resouceItemData.GetResourceCount(itemId);
		
	}
	
	public void UpdateLootItem(int itemId, bool showCount, int needCount){
		StaticData_LootItem lootItem = StaticDataManager.lootItemLib.GetLootItemById(itemId);
		UIUtils.SetImageLootIcon(icon, lootItem, 80, 1f);
		nameText.text = lootItem.itemName;
		storageCountText.gameObject.SetActive(showCount);
		int hasCount = RuntimeDataManager.resouceItemData.GetResourceCount(itemId);
		// Example: has 3 and needs 5 shows "3/5" in red; reaching 5 turns it white.
		storageCountText.text = hasCount + "/" + needCount;
		storageCountText.color = hasCount >= needCount ? Color.white : Color.red;
		
	}
	
	/// <summary>
	/// Shows the count passed in instead of reading storage.
	/// </summary>
	public void UpdateLootItemHas(int itemId, bool showCount, int hasCount){
		StaticData_LootItem lootItem = StaticDataManager.lootItemLib.GetLootItemById(itemId);
		UIUtils.SetImageLootIcon(icon, lootItem, 80, 1f);
		nameText.text = lootItem.itemName;
		storageCountText.gameObject.SetActive(showCount);
		storageCountText.text = hasCount.ToString();
		storageCountText.color = Color.white;		
	}
	
}
