/*
 * Holds the UI sprite tables and screen-coordinate helpers behind a static instance set in Awake.
 * Awake indexes loot and skill icons by sprite name, and the static getters look sprites up
 * through that instance, falling back to lootIconNull when a name is unknown. The coordinate
 * helpers rescale device pixels to a 1080-pixel-high reference space.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIUtils : MonoBehaviour {
	public static UIUtils instance;
	public Sprite lootIconNull;
	public Sprite[] lootBGIconList;
	public Sprite[] lootIconList;
	public Sprite[] skillIconList;
	public Sprite[] talentIconList;
	private Dictionary<string, Sprite> lootIconDic = new Dictionary<string, Sprite>();
	private Dictionary<string, Sprite> skillIconDic = new Dictionary<string, Sprite>();
	/// <summary>
	/// Dictionary.Add throws on duplicate sprite names, so each icon name in a list must be unique.
	/// </summary>
	void Awake() {
		instance = this;
		for (int i = 0; i < lootIconList.Length; i++) {
			lootIconDic.Add(lootIconList[i].name, lootIconList[i]);
		}
		for (int i = 0; i < skillIconList.Length; i++) {
			skillIconDic.Add(skillIconList[i].name, skillIconList[i]);
		}
	}
	public static UI_LootItemIcon GetLootItem() {
		Transform objTran = ObjectPool.instance.GetObjectByResPath("UI/ItemIcon", false);
		if (objTran != null) {
			return objTran.GetComponent<UI_LootItemIcon>();
		}
		return null;
	}
	
	/// <summary>
	/// Maps to a fixed 1920×1080 space. Example: on 1280×720, (640, 360) becomes (960, 540).
	/// </summary>
	public static Vector2 DeviceScreenPosToScreenPos(Vector2 pos){
			float posX = pos.x * 1920f / Screen.width;
			float posY = pos.y * 1080f / Screen.height;
			return new Vector2(posX, posY);
	}
	                                   
	/// <summary>
	/// Result is centred on the screen middle and both axes use the same 1080/height factor.
	/// Example: on 1280×720, input (1280, 720) becomes (960, 540).
	/// </summary>
	public static Vector2 InputPosToScreenPos(Vector2 inputPos){
		float scaledWidth = (1080f / Screen.height) * Screen.width;
		float posX = (inputPos.x - Screen.width/2f) * scaledWidth / Screen.width;
		float posY = (inputPos.y - Screen.height/2f) * 1080f / Screen.height;
		return new Vector2(posX, posY);
	}

	/// <summary>
	/// Same scaling as InputPosToScreenPos but keeps the bottom-left origin.
	/// </summary>
	public static Vector2 InputPosToScreenPosLeftBottom(Vector2 inputPos){
		float scaledWidth = (1080f / Screen.height) * Screen.width;
		float posX = inputPos.x * scaledWidth / Screen.width;
		float posY = inputPos.y * 1080f / Screen.height;
		return new Vector2(posX, posY);
	}
	
	/// <summary>
	/// 不强制用 物品的配置静态表的图片大小作为 图片大小
	/// </summary>
	/// <param name="img">Image name="ItemIcon"</param>
	/// <param name="lootData">有配派iconName 的 静态表ITEM </param>
	/// <param name="sizepixel">实际像素大小，大于图片大小会导致放大</param>
	public static void SetImageLootIcon(Image img, StaticData_LootItem lootData, float sizepixel, float scale = 1f) {
		img.sprite = GetItemIconSprite(lootData.iconName);
		img.SetNativeSize();
		// Scales so the sprite's longer side equals sizepixel. Example: a 160×80 sprite with
		// sizepixel 80 gets scale 0.5.
		img.transform.localScale = (Vector3.one) * sizepixel / (Mathf.Max(img.sprite.rect.width, img.sprite.rect.height));
	}
	
	public static Sprite GetItemBGIconSprite(int itemRareLv) {
		// Rarity levels past the end of the list fall back to the first background.
		if (itemRareLv < instance.lootBGIconList.Length) {
			return instance.lootBGIconList[itemRareLv];
		}
		return instance.lootBGIconList[0];
	}
	public static Sprite GetItemIconSprite(string iconName) {
		if (instance.lootIconDic.ContainsKey(iconName)) {
			return instance.lootIconDic[iconName];
		}
		return instance.lootIconNull;
	}
	public static Sprite GetSkillIconSprite(string iconName) {
		if (instance.skillIconDic.ContainsKey(iconName)) {
			return instance.skillIconDic[iconName];
		}
		return instance.lootIconNull;
	}
	/// <summary>
	/// Talent icons are searched linearly by name, and the first match wins.
	/// </summary>
	public static Sprite GetTalentIconSprite(string iconName) {
		for (int i=0; i<instance.talentIconList.Length; i++) {
			if (instance.talentIconList[i].name == iconName) {
				return instance.talentIconList[i];
			}
		}
		return instance.lootIconNull;
	}
}
