/*
 * Implements a virtual joystick. Pointer down stores the event and, unless Config.IsStaticMovePad
 * is set, moves the pad to the touch point. LateUpdate then follows the pointer every frame, keeps
 * the handle within 60 units of the pad centre, and reports the offset divided by 60, a direction
 * of length at most 1. Pointer up clears the event, returns the pad to (320,280) and reports a
 * zero direction.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_Controller_Input_MovePad : MonoBehaviour, IPointerUpHandler , IPointerDownHandler
{

	public delegate void Delegate_UIController_MovePad_OnUpdateMovement(Vector2 moveDir);

	public Delegate_UIController_MovePad_OnUpdateMovement Event_OnUpdateMovement;

	public RectTransform rectTrans;

	public Image movementBG;

	public GameObject movementHandlerGO;

	public Image movementHandler;


	/// <summary>
	/// Non-null while a touch is held; its live position is read every frame in LateUpdate.
	/// </summary>
	PointerEventData eData;


	void Awake()
	{
		rectTrans = GetComponent<RectTransform>();
	}

	void LateUpdate()
	{
		if(eData != null )
		{
			Vector2 fPos = UIUtils.InputPosToScreenPosLeftBottom(eData.position);
			
			//move position to handler
			Vector2 dPos = fPos - rectTrans.anchoredPosition;
			
			if(dPos.magnitude > 60)
			{
				// Example: an offset of (120,0) is clamped to (60,0) and reported as (1,0), while
				// an offset of (30,0) is reported as (0.5,0).
				fPos = rectTrans.anchoredPosition + dPos.normalized * 60;
			}
			
			movementHandlerGO.GetComponent<RectTransform>().anchoredPosition = fPos;


			if(Event_OnUpdateMovement != null)
			{
				
				Vector2 dir = (fPos - rectTrans.anchoredPosition) / 60;
				
				Event_OnUpdateMovement(dir);
			}


		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{

		eData = eventData;
		
		if(!Config.IsStaticMovePad)
		{
			rectTrans.anchoredPosition = UIUtils.InputPosToScreenPosLeftBottom(eventData.position);

			movementHandlerGO.GetComponent<RectTransform>().anchoredPosition = UIUtils.InputPosToScreenPosLeftBottom(eventData.position);
		}

		// The first touch on the pad hides the tutorial's "move" hint.
		if(UIManager.instance.combatfieldPanel.inputPanel.tutorial_move_attack.gameObject.activeSelf)
		{
			UIManager.instance.combatfieldPanel.inputPanel.tutorial_move_attack.gameObject.transform.FindChild("move").gameObject.SetActive(false);
		}




	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		eData = null;

		rectTrans.anchoredPosition = new Vector2(320 , 280);

		movementHandlerGO.GetComponent<RectTransform>().anchoredPosition = rectTrans.anchoredPosition;

		if(Event_OnUpdateMovement != null)
		{
			Event_OnUpdateMovement(Vector2.zero);
		}

	}

	/// <summary>
	/// Hides the pad and its handle. While hidden, the pad cannot be pressed, so no direction is
	/// reported.
	/// </summary>
	public void HideMovepad()
	{
		rectTrans.gameObject.SetActive(false);

		movementHandlerGO.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the pad again, with its handle centred at the rest position used on release.
	/// </summary>
	public void ResetMovePad()
	{
		rectTrans.gameObject.SetActive(true);
		
		movementHandlerGO.gameObject.SetActive(true);
		
		rectTrans.anchoredPosition = new Vector2(320 , 280);
		
		movementHandlerGO.GetComponent<RectTransform>().anchoredPosition = rectTrans.anchoredPosition;
	}

}
