/*
 * Runs the combat input panel. It forwards key-button presses and releases to subscribers of
 * Event_OnClickActionBTN. It shows one world-anchored hint at a time next to the pick button: an
 * active object, a loot item or an equipment comparison. It also lays out two rows of usable item
 * slots, each with a cycling selection. The hint methods store a world position and a showIdx
 * mode, and Update re-projects that position every frame so the chosen panel follows it while the
 * other panels sit parked at 10000,10000. The tutorial methods come in pairs: a Prepare step hides
 * specific controls and a matching step re-enables them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class UI_Controller_Input : MonoBehaviour {
	
	/// <summary>
	/// actioOrder receives the pressing key's keyValue; isKeyDown is true on press and false on
	/// release.
	/// </summary>
	public delegate void Delegate_UIController_Input_OnClickActionBTN( string actioOrder , bool isKeyDown );
	public Delegate_UIController_Input_OnClickActionBTN Event_OnClickActionBTN;

	public UI_Controller_Input_MovePad movepad;


	public GameObject pickBTN;

	public Image mainBTNIcon;
	public Image mainBTNIcon2;
	public UI_Controller_Input_Key mainBTNKey;
	public UI_Controller_Input_Key action2BTNKey;
	public UI_Controller_Input_Key action3BTNKey;
	public UI_Controller_Input_Key moveActionBTNKey;
	public Sprite attackIcon;
	public Sprite activeIcon;

	public Text moveActionCooldown;
	public Text action2Cooldown;
	public Text action3Cooldown;
	public Image action3Icon;

	public Image actionSkillIcon;
	public Text actionSkillName;
	//id
	public Image curItem01Icon;
	//selectedBG
	public Image curItem01SelectedBG;
	//all item
	public Image[] item01IconList;

	/// <summary>
	/// Holds the item ids placed in row-1 slots by UpdateUseItem01, in slot order. It can be
	/// shorter than curItem01MaxCount, and slots past its end count as empty.
	/// </summary>
	List<int> curItem01List = new List<int>();
	/// <summary>
	/// Index of the selected row-1 slot. It wraps to 0 once it reaches curItem01MaxCount.
	/// </summary>
	int curItem01Idx;
	int curItem01MaxCount;

	//id
	public Image curItem02Icon;
	//selectedBG
	public Image curItem02SelectedBG;
	//all item
	public Image[] item02IconList;

	List<int> curItem02List = new List<int>();
	int curItem02Idx;
	int curItem02MaxCount;

	//Loot item hint
	public GameObject lootObjPanel;
	public GameObject secretEye;
	public Image lootObjIcon;
	public Text lootObjName;
	public Text lootObjDes;
	public List<Image> starList = new List<Image>();
	public GameObject starGO;
	public GameObject activeObjectPanel;
	public Text activeObjName;

	//HPBottle
	public GameObject hpBottleGameobject;
	public Text hpbottleText;

	//equipment compare
	public UI_Controller_EquipmentCompare equipDetailPanel;

	/// <summary>
	/// World position of the current hint target, re-projected through the combat camera in Update.
	/// </summary>
	Vector3 lastPosition;
	/// <summary>
	/// Hint mode: 0 means no hint, 1 the active-object panel, 2 the loot panel, 3 the equipment
	/// panel. Only the panel matching the mode is moved each frame.
	/// </summary>
	int showIdx;

	public GameObject tutorial_move_attack;
	public GameObject tutorial_skill;
	public GameObject tutorial_hpbottle;



	void OnEnable()
	{
		// Every time this panel is enabled, the HP bottle key is made controllable again.
		hpBottleGameobject.gameObject.GetComponent<UI_Controller_Input_Key>().SetCanControl(true);
	}

	void Update()
	{
		if(showIdx > 0)
		{
			if(showIdx == 1)
			{
				// Projects the stored world point to screen space, then converts it into the
				// panel's anchored coordinates.
				Vector3 position = CameraManager.instance.combatCamera.WorldToScreenPoint(lastPosition);
				position = UIUtils.InputPosToScreenPos(position);
				activeObjectPanel.GetComponent<RectTransform>().anchoredPosition = position;

			}

			if(showIdx == 2)
			{
				Vector3 position = CameraManager.instance.combatCamera.WorldToScreenPoint(lastPosition);
				position = UIUtils.InputPosToScreenPos(position);

				lootObjPanel.GetComponent<RectTransform>().anchoredPosition = position;
			}

			if(showIdx == 3)
			{
				Vector3 position = CameraManager.instance.combatCamera.WorldToScreenPoint(lastPosition);

				position = UIUtils.InputPosToScreenPos(position);

				// Caps y at -128. For example, a projected y of -50 becomes -128, while -300 is
				// left as is.
				position.y = Mathf.Min(position.y , -128 );

				equipDetailPanel.GetComponent<RectTransform>().anchoredPosition = position;
			}
		}

	}

	public void ShowActiveHint( Vector3 position , ActiveObject_Base obj )
	{
		// Each hint first makes the pick button visible and controllable.
		ShowPickItem();
		
		// The other panels are moved far off screen rather than deactivated.
		lootObjPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.one * 10000 ;
		equipDetailPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.one * 10000 ;

		showIdx = 1;
		
		lastPosition = position;
		
		Vector3 spos = CameraManager.instance.combatCamera.WorldToScreenPoint(position);
		
		spos = UIUtils.InputPosToScreenPos(spos);
		
		activeObjectPanel.GetComponent<RectTransform>().anchoredPosition = spos;

		activeObjName.text = StaticDataManager.languageLib.GetLanaguage(obj.activeObjName);

		// Sizes the name's parent background to the text's preferred size plus 100 on each axis.
		activeObjName.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(activeObjName.preferredWidth + 100 , activeObjName.preferredHeight + 100);
	}

	/// <summary>
	/// These remember which loot item and secret flag the loot panel's text and stars currently
	/// show.
	/// </summary>
	int lastLootItem;
	bool lastShowSecret;

	public void ShowPickItemBTN( Vector3 position , StaticData_LootItem data = null , bool showSecret = false )
	{
		ShowPickItem();
		
		activeObjectPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.one * 10000 ;
		equipDetailPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.one * 10000 ;
		
		showIdx = 2;

		lastPosition = position;

		Vector3 spos = CameraManager.instance.combatCamera.WorldToScreenPoint(position);

		spos = UIUtils.InputPosToScreenPos(spos);

		lootObjPanel.GetComponent<RectTransform>().anchoredPosition = spos;

		//no need for update
		if(data == null || (lastLootItem == data.itemId && lastShowSecret == showSecret))
			return;

		// Positioning above runs on every call. Content is rebuilt only when the item id or the
		// secret flag changes, so a repeated call for the same item just moves the panel.
		lastLootItem = data.itemId;
		lastShowSecret = showSecret;

		UIUtils.SetImageLootIcon(lootObjIcon , data , 60);
		

		// A secret item that is not revealed shows placeholder text, with the stars and the eye
		// hidden.
		if(data.isSecrect && !showSecret)
		{
			lootObjName.text = "???";
			lootObjDes.text = "??????";

			starGO.SetActive(false);
			secretEye.SetActive(false);

		}else
		{
			lootObjName.text = data.itemName;
			lootObjDes.text = data.itemDes;

			//passive
			if(data.itemType != EnumDefine.ENUM_ItemType.E_Passive)
			{
				starGO.SetActive(false);

			}else
			{
				starGO.SetActive(true);

				//contains 2 params
				string[] list = data.param1.Split(':');
				// param1 is split on ':' and its first part is parsed as the passive id.
				int id = Fun.GetInt(list[0]);
				
				StaticData_RolePassiveItem passiveData = StaticDataManager.passiveLib.GetPassiveById(id);
				int curLv = RuntimeDataManager.passiveData.GetPassiveLevel(id);

				// Example: curLv 2, maxStar 5 and 6 stars. Stars 0–1 are shown filled, stars 2–4
				// show only their frame, and star 5's frame is hidden.
				for( int i = 0 ; i < Mathf.Min(curLv , starList.Count); i ++ )
				{
					//active
					starList[i].transform.parent.gameObject.SetActive(true);
					starList[i].gameObject.SetActive(true);
				}
				
				for(int i = curLv ; i < passiveData.maxStar; i ++ )
				{
					//active
					starList[i].transform.parent.gameObject.SetActive(true);
					//but disable
					starList[i].gameObject.SetActive(false);			
				}
				
				for(int i = passiveData.maxStar ; i < starList.Count; i ++ )
				{
					starList[i].transform.parent.gameObject.SetActive(false);
				}
			}




			// The eye appears only for a secret item that is being revealed.
			secretEye.SetActive( showSecret && data.isSecrect);
		}
	}

	/// <summary>
	/// Unlike the loot hint, the comparison content is refreshed by UpdateEquipmentCompare on every
	/// call.
	/// </summary>
	public void ShowPickEquipmentBTN( Vector3 position , StaticData_LootItem data , string enchant)
	{
		ShowPickItem();

		lastPosition = position;
		
		activeObjectPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.one * 10000 ;
		lootObjPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.one * 10000 ;
		
		showIdx = 3;
		
		Vector3 spos = CameraManager.instance.combatCamera.WorldToScreenPoint(position);
		
		spos = UIUtils.InputPosToScreenPos(spos);

		// Uses the same -128 cap on y that Update applies in mode 3, so the panel does not jump on
		// the next frame.
		spos.y = Mathf.Min(spos.y , -128 );

		equipDetailPanel.GetComponent<RectTransform>().anchoredPosition = spos;

		equipDetailPanel.UpdateEquipmentCompare( data , enchant);

	

	}

	public void ShowPickItem()
	{
		pickBTN.gameObject.SetActive(true);
		pickBTN.GetComponent<UI_Controller_Input_Key>().SetCanControl(true);

	}

	/// <summary>
	/// Hides the pick button, sets the mode to 0 so Update stops tracking, and parks all three hint
	/// panels off screen.
	/// </summary>
	public void HidePickBTN()
	{
		pickBTN.gameObject.SetActive(false);
		showIdx = 0;

		activeObjectPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.one * 10000 ;
		lootObjPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.one * 10000 ;
		equipDetailPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.one * 10000 ;

	}

	public void UpdateAction3Icon( StaticData_SkillItem skillData )
	{
	}

	public void UpdateActionSkillIcon( StaticData_SkillItem skillData )
	{
	}

	/// <summary>
	/// Each slot below maxCount has the icon's grandparent object shown and is filled in order from
	/// itemList, or gets lootIconNull. Slots at or beyond maxCount are hidden. Example: maxCount 3,
	/// one item and 5 icons gives slot 0 with the item, slots 1–2 with the null icon, and slots 3–4
	/// hidden. A selection that no longer fits under maxCount resets to 0.
	/// </summary>
	public void UpdateUseItem01( ref List<int> itemList , int maxCount )
	{
		curItem01MaxCount = maxCount;
		if(curItem01Idx >= maxCount)
			curItem01Idx = 0;

		curItem01List.Clear();

		for(int i = 0 ; i < item01IconList.Length  ; i ++ )
		{
			//active
			if(i < maxCount)
			{
				item01IconList[i].transform.parent.parent.gameObject.SetActive(true);

				//has item
				if(i < itemList.Count)
				{
					curItem01List.Add(itemList[i]);

					StaticData_LootItem lootItem = StaticDataManager.lootItemLib.GetLootItemById(itemList[i]);

					item01IconList[i].sprite = UIUtils.GetItemIconSprite(lootItem.iconName);

				}else
				{
					//else
					item01IconList[i].sprite = UIUtils.instance.lootIconNull;
				}

				// Resizes the image to the new sprite's native size.
				item01IconList[i].SetNativeSize();
	
			}else
			{
				//else
				item01IconList[i].transform.parent.parent.gameObject.SetActive(false);
			}
			
		}

		UpdateCurrentItem01();
	}

	/// <summary>
	/// Advances the selection with wraparound. With a max count of 3, index 2 goes to 0.
	/// </summary>
	public void BTNCallback_NextItem01Idx()
	{
		

		curItem01Idx ++;

		if(curItem01Idx >= curItem01MaxCount)
		{
			curItem01Idx = 0;
		}

		UpdateCurrentItem01();
	}

	/// <summary>
	/// Shows the selected slot's item icon, or the null icon when that slot is empty. It then moves
	/// the selection background onto that slot's world position.
	/// </summary>
	void UpdateCurrentItem01()
	{
		if(curItem01Idx < curItem01List.Count)
		{
			StaticData_LootItem lootItem = StaticDataManager.lootItemLib.GetLootItemById(curItem01List[curItem01Idx]);
			
			curItem01Icon.sprite = UIUtils.GetItemIconSprite(lootItem.iconName);
			
		}else
		{
			//else
			curItem01Icon.sprite = UIUtils.instance.lootIconNull;
		}
		
		curItem01Icon.SetNativeSize();

		curItem01SelectedBG.transform.position = item01IconList[curItem01Idx].transform.position;
	}

	public void BTNCallback_OnUseItem01()
	{
	}



	/// <summary>
	/// Same layout as UpdateUseItem01, applied to row 2 with its own list, index and max count.
	/// </summary>
	public void UpdateUseItem02( ref List<int> itemList , int maxCount )
	{
		curItem02MaxCount = maxCount;
		if(curItem02Idx >= maxCount)
			curItem02Idx = 0;

		curItem02List.Clear();

		for(int i = 0 ; i < item02IconList.Length  ; i ++ )
		{
			//active
			if(i < maxCount)
			{
				item02IconList[i].transform.parent.parent.gameObject.SetActive(true);


				//has item
				if(i < itemList.Count)
				{
					curItem02List.Add(itemList[i]);

					StaticData_LootItem lootItem = StaticDataManager.lootItemLib.GetLootItemById(itemList[i]);

					item02IconList[i].sprite = UIUtils.GetItemIconSprite(lootItem.iconName);

				}else
				{
					//else
					item02IconList[i].sprite = UIUtils.instance.lootIconNull;
				}
				
				item02IconList[i].SetNativeSize();
				
			}else
			{
				//else
				item02IconList[i].transform.parent.parent.gameObject.SetActive(false);
			}
			
		}
		
		UpdateCurrentItem02();
	}

	/// <summary>
	/// Same wraparound as BTNCallback_NextItem01Idx, using row-2 state.
	/// </summary>
	public void BTNCallback_NextItem02Idx()
	{
		
		curItem02Idx ++;
		
		if(curItem02Idx >= curItem02MaxCount)
		{
			curItem02Idx = 0 ;
		}
		
		UpdateCurrentItem02();
	}
	
	void UpdateCurrentItem02()
	{
		if(curItem02Idx < curItem02List.Count)
		{
			StaticData_LootItem lootItem = StaticDataManager.lootItemLib.GetLootItemById(curItem02List[curItem02Idx]);
			
			curItem02Icon.sprite = UIUtils.GetItemIconSprite(lootItem.iconName);
			
		}else
		{
			//else
			curItem02Icon.sprite = UIUtils.instance.lootIconNull;
		}
		
		curItem02Icon.SetNativeSize();
		
		curItem02SelectedBG.transform.position = item02IconList[curItem02Idx].transform.position;
	}
	
	public void BTNCallback_OnUseItem02()
	{
	}

	public void Event_OnPlayerHPBottleValueChanged(CombatRole_Player role, int curValue , int maxValue)
	{
		// Shows current over max. For example, 2 and 3 display as "2/3".
		hpbottleText.text = string.Empty + curValue + "/" + maxValue;
	}


	/// <summary>
	/// Notifies subscribers of a press with isKeyDown true. While the move/attack tutorial is
	/// showing, any key press also hides its "attack" hint.
	/// </summary>
	public void BTNCallback_OnKeyDown(string keyValue)
	{
		if(Event_OnClickActionBTN != null)
		{


			Event_OnClickActionBTN(keyValue , true);
		}

		if(tutorial_move_attack.gameObject.activeSelf)
		{
			tutorial_move_attack.gameObject.transform.FindChild("attack").gameObject.SetActive(false);
		}
		
	}

	public void BTNCallback_OnKeyUp(string keyValue)
	{
		if(Event_OnClickActionBTN != null)
		{
			Event_OnClickActionBTN(keyValue , false);
		}
	}

	/// <summary>
	/// Hides the first player info entry, the move pad, all four action keys and the HP bottle
	/// ahead of the first tutorial step.
	/// </summary>
	public void PrepareForTutorial_ShowMovePad_Attack()
	{
		UIManager.instance.combatfieldPanel.playerInfoList[0].gameObject.SetActive(false);


		
		movepad.HideMovepad();

		mainBTNKey.gameObject.SetActive(false);

		action2BTNKey.gameObject.SetActive(false);

		action3BTNKey.gameObject.SetActive(false);

		moveActionBTNKey.gameObject.SetActive(false);

		hpBottleGameobject.SetActive(false);
	}
	
	/// <summary>
	/// Restores the move pad at its rest position and only the main key. It then shows the tutorial
	/// and sizes the "move" and "attack" hint boxes to their text plus 100.
	/// </summary>
	public void Tutorial_ShowMovePad_Attack()
	{
		movepad.ResetMovePad();

		mainBTNKey.gameObject.SetActive(true);
		
		
		tutorial_move_attack.gameObject.SetActive(true);
		
		Text text = tutorial_move_attack.transform.FindChild("move/text").GetComponent<Text>();
		
		tutorial_move_attack.transform.FindChild("move").GetComponent<RectTransform>().sizeDelta = new Vector2(text.preferredWidth + 100 , text.preferredHeight + 100);
		
		text = tutorial_move_attack.transform.FindChild("attack/text").GetComponent<Text>();
		
		tutorial_move_attack.transform.FindChild("attack").GetComponent<RectTransform>().sizeDelta = new Vector2(text.preferredWidth + 100 , text.preferredHeight + 100);
	}
	
	/// <summary>
	/// Hides the secondary action keys and the skill tutorial until Tutorial_ShowSkill reveals
	/// them.
	/// </summary>
	public void PrepareForTutorial_Skill()
	{
		action2BTNKey.gameObject.SetActive(false);
		
		moveActionBTNKey.gameObject.SetActive(false);
		
		action3BTNKey.gameObject.SetActive(false);
		
		tutorial_skill.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Brings back the first player info entry that PrepareForTutorial_ShowMovePad_Attack hid,
	/// together with the skill keys and the skill tutorial.
	/// </summary>
	public void Tutorial_ShowSkill()
	{
		UIManager.instance.combatfieldPanel.playerInfoList[0].gameObject.SetActive(true);

		action2BTNKey.gameObject.SetActive(true);
		
		moveActionBTNKey.gameObject.SetActive(true);
		
		action3BTNKey.gameObject.SetActive(true);
		
		tutorial_skill.gameObject.SetActive(true);
	}
	
	public void PrepareForTutorial_HPBottle()
	{
		action3BTNKey.gameObject.SetActive(false);
		
		tutorial_hpbottle.gameObject.SetActive(false);
	}

	/// <summary>
	/// Re-shows action3BTNKey and the HP bottle tutorial hidden by PrepareForTutorial_HPBottle.
	/// </summary>
	public void Tutorial_HPBottle()
	{
		
		action3BTNKey.gameObject.SetActive(true);
		
		tutorial_hpbottle.gameObject.SetActive(true);
	}
}
