/*
 * Shows a horizontally scrolling gallery of the roles flagged for the library. Awake creates a
 * pool of hidden item views in advance. Init_UIMonsterLib fills the pool in role order, adds items
 * when it runs short, hides the leftovers and sizes the scroll content to fit. Each frame, Update
 * hides any in-use item that has scrolled out of a fixed horizontal window and shows it again when
 * it returns.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_MonsterLib_Manager : MonoBehaviour {

	

	public UI_MonsterLib_Item itemPrefab;
	public Transform itemRoot;

	public GameObject ruleGO;

	public List<UI_MonsterLib_Item> itemList = new List<UI_MonsterLib_Item>();

	public void Awake()
	{
		UI_MonsterLib_Item tItem = null;
		// Twenty hidden items are created up front, so a list of up to twenty roles needs no
		// instantiation when the gallery is filled.
		for(int i = 0; i < 20; i++)
		{
			tItem = GameObject.Instantiate(itemPrefab);
			tItem.transform.SetParent(itemRoot);
			tItem.transform.localScale = Vector3.one;
			tItem.transform.SetAsLastSibling();
			itemList.Add(tItem);
			tItem.gameObject.SetActive(false);
		}
	}

	public void Init_UIMonsterLib(){
		
		int idx = 0;
		for(int i = 0 ; i < StaticDataManager.roleLib.roleList.Length; i++){
			if(StaticDataManager.roleLib.roleList[i].isShowInLib){
				UI_MonsterLib_Item tItem = null;
				// Pooled items are reused in order; past the end of the pool tItem stays null and
				// a new item is created and added.
				if(idx < itemList.Count){
					tItem = itemList[idx];
					tItem.gameObject.SetActive(true);
				}
				if(tItem == null){
					tItem = GameObject.Instantiate(itemPrefab);
					tItem.transform.SetParent(itemRoot);
					tItem.transform.localScale = Vector3.one;
					tItem.transform.SetAsLastSibling();
					itemList.Add(tItem);
				}
				// Items sit in one row, each 400 wide with a 10-unit gap: slot 0 at x 200, slot 1
				// at 610, slot 2 at 1020. initx keeps that base x for the culling in Update.
				tItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(200 + idx * 410, -400);
				tItem.GetComponent<RectTransform>().sizeDelta = new Vector2(400,800);
				tItem.initx = 200 + idx * 410;
				tItem.Init_MonsterLibItem_ByItemData(StaticDataManager.roleLib.roleList[i]);
				idx ++;
			}
		}
		// Content width is 410 per shown item but never below 1313; for example, 5 items give 2050
		// and 2 items give 1313.
		itemRoot.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(Mathf.Max(1313, 410 * idx), 800);
		// Pooled items past the last shown role are marked unused, so Update no longer toggles
		// them.
		for(int i = idx; i < itemList.Count; i++){
			itemList[i].isUsing = false;
			itemList[i].gameObject.SetActive(false);
		}
	}


	public void BTNCallback_Close()
	{
		
		UIManager.instance.ShowUI_CombatField();
		
		PlayerInput.EnableInput();
		
		SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
	}

	private void Update()
	{
		for(int i = 0; i < itemList.Count; i++)
		{
			if(itemList[i].isUsing)
			{
				// The item's grandparent is the scrolled content, so adding its x gives the item's
				// visible x. For example, initx 200 scrolled to -1000 gives -800, which is below
				// -315, so the item is hidden.
				float totalX = itemList[i].initx + itemList[i].transform.parent.parent.GetComponent<RectTransform>().anchoredPosition.x;
				
				if(totalX < -315 || totalX > 2125)
				{
					itemList[i].gameObject.SetActive(false);
				}
				else
				{
					itemList[i].gameObject.SetActive(true);
				}
			}
		}
	}

	public void OnBTNCallback_ShowRule(){
		ruleGO.gameObject.SetActive(true);
		SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
	}

	public void OnBTNCallback_HideRule(){
		ruleGO.gameObject.SetActive(false);
		SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
	}

}
