using UnityEngine;

// a shop stand: puts a single item here when the zone starts
public class SceneEdit_StartManager : MonoBehaviour {
	public bool isNeedBuy = true;
	public bool isGoldPrice = true;
	public int adjustLootLevel;
	public string randomItemStr = "[E_EquipWPN:10][E_EquipArmor:10]";
	public bool isAd;

	public void Init_StartManager(){
		MultiPlay_Logic.instance.SpawnSingleItem (isNeedBuy, isGoldPrice, adjustLootLevel, randomItemStr, new Vector2 (transform.position.x, transform.position.y), isAd);
	}
}
