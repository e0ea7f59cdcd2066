/*
 * Represents one on-screen action key. Pointer down and up are passed to the input panel with this
 * key's keyValue, but only while canControl is set. The key also mirrors the owning role's MP and
 * rage against the bound skill's costs. UpdateInputKeyForAction binds a role and a skill, calling
 * DisposeInputKey first to drop the previous role's subscriptions, so switching roles does not
 * leave stale handlers. Cooldown fill is pushed in from outside through OnUpdateCooldown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_Controller_Input_Key : MonoBehaviour, IPointerUpHandler , IPointerDownHandler
{

	public Image cooldownImage;
	public Text cooldownValue;

	bool canControl;


	public string keyValue = string.Empty;


	public void OnPointerDown(PointerEventData eventData)
	{
		if(canControl)
			UIManager.instance.combatfieldPanel.inputPanel.BTNCallback_OnKeyDown(keyValue);
	}
	public void OnPointerUp(PointerEventData eventData)
	{
		if(canControl)
			UIManager.instance.combatfieldPanel.inputPanel.BTNCallback_OnKeyUp(keyValue);
	}

	public Image[] mgList;
	int curNeedMG;

	public GameObject rageGO;
	public Image rageImage;
	public Image rageCostImage;
	int curNeedRage;

	CombatRole ownerRole;

	bool isMPLeak;

	/// <summary>
	/// canControl is always overwritten. With a null role, the previous binding and its
	/// subscriptions stay, and only the skill display is refreshed.
	/// </summary>
	public void UpdateInputKeyForAction(CombatRole role , StaticData_SkillItem skillitem , bool updateIcon = true , bool canControl = true)
	{
		this.canControl = canControl;

		if(role != null )
		{
			DisposeInputKey(updateIcon);
			
			ownerRole = role;
			
			Debug.Log(role.name);
			
			//register event
			role.roleAttr.Event_OnMPChanged += Role_roleAttr_Event_OnMPChanged;
			
			role.roleAttr.Event_OnRageChanged += Role_roleAttr_Event_OnRageChanged;
		}

		// Shows one MP pip per point of skillMP. For example, skillMP 2 with 4 pips shows pips 0–1
		// and hides pips 2–3.
		curNeedMG = skillitem.skillMP;
		
		for(int i = 0 ; i < curNeedMG ; i ++)
		{
			mgList[i].gameObject.SetActive(true);
		}
		
		for(int i = curNeedMG; i < mgList.Length ; i ++)
		{
			mgList[i].gameObject.SetActive(false);
		}

		if(updateIcon)
		{
			//action icon
			cooldownImage.sprite = UIUtils.GetSkillIconSprite(skillitem.skillIcon);
			
			cooldownImage.transform.parent.GetComponent<Image>().sprite = cooldownImage.sprite;
		}
		
		//rage cost

		curNeedRage = skillitem.skillRage;

		//disable rage cost
		rageGO.gameObject.SetActive(curNeedRage > 0);

		// Rotates the cost marker clockwise, treating 100 rage as a full turn. A cost of 25 gives
		// -90 degrees.
		rageCostImage.rectTransform.localEulerAngles = new Vector3(0 , 0 , -1 * ( (float) curNeedRage / 100)  * 360);

		// Sets the initial MP shortage flag from the role's current MP. Later changes arrive
		// through the MP event.
		if(role != null)
			isMPLeak = role.roleAttr.curMP < curNeedMG;
	}

	public void SetCanControl(bool value)
	{
		canControl = value;
	}

	public void DisposeInputKey(bool cleanIcons)
	{
		//unreg event
		if(ownerRole != null )
		{
			ownerRole.roleAttr.Event_OnMPChanged -= Role_roleAttr_Event_OnMPChanged;
			
			ownerRole.roleAttr.Event_OnRageChanged -= Role_roleAttr_Event_OnRageChanged;
			
			ownerRole = null;

		}

		for(int i = 0 ; i < mgList.Length ; i ++)
		{
			mgList[i].gameObject.SetActive(false);
		}

		if(cleanIcons)
		{

			cooldownImage.sprite = null;
			
			cooldownImage.transform.parent.GetComponent<Image>().sprite = cooldownImage.sprite;
		}
		
		rageGO.gameObject.SetActive(false);
		



	}
	
	void Role_roleAttr_Event_OnMPChanged(int curMP, int maxMP)
	{
		
		
		// Pips below curMP are opaque and the rest are dimmed to alpha 0.2. For example, curMP 1
		// with 3 pips gives one bright pip and two dim ones.
		for(int i = 0 ; i < Mathf.Min(curMP , mgList.Length); i ++)
		{
			mgList[i].color = new Color(1 , 1, 1, 1);
		}
		
		for(int i = curMP ; i < mgList.Length ; i ++ )
		{
			mgList[i].color = new Color(1 , 1, 1, 0.2f);
		}


		isMPLeak = curMP < curNeedMG;
		
	}

	public void OnUpdateCooldown( float cooldownPer )
	{
		cooldownImage.fillAmount = cooldownPer;


		// A shortage of MP overrides the cooldown, so the icon shows no fill.
		if(isMPLeak)
		{
			cooldownImage.fillAmount = 0;

		}
	}
	
	void Role_roleAttr_Event_OnRageChanged(int curRage, int maxRage)
	{
		if(curNeedRage > 0)
		{
			// Updates the fill only for skills that cost rage. For example, 30 of 60 rage gives
			// 0.5.
			rageImage.fillAmount = (float)curRage / (float)maxRage;
		}

	}

}
