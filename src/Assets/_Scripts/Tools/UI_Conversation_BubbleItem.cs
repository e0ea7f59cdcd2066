using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UI_Conversation_BubbleItem : MonoBehaviour {

	public bool isActive ;

	public Text contentStr;

	public Image bubbleBG;

	public Transform followPos;
	public float height;
	public float offsetY;

	int state;//0 preset , 1 disappearing
	float tempFloat;

	public void UpdateBubbleConversation( Transform pos , string str , int length , float delay)
	{
		isActive = true;

		followPos = pos;

		offsetY = 0;

		{
			Color c = contentStr.color;
			c.a = 1;
			contentStr.color = c;

			c = bubbleBG.color;
			c.a = 1;
			bubbleBG.color = c;

		}

		contentStr.rectTransform.sizeDelta = new Vector2(length,0);
		contentStr.text = str;
		
		contentStr.rectTransform.sizeDelta = new Vector2(length , contentStr.preferredHeight);

		bubbleBG.rectTransform.sizeDelta = new Vector2(length+150 , contentStr.preferredHeight + 150);

		height = contentStr.preferredHeight + 150;

		state = 0;
		tempFloat = delay;
	}

	public void Update()
	{
		if(isActive && followPos != null)
		{
			Vector3 position = CameraManager.instance.combatCamera.WorldToScreenPoint(followPos.position);
			
			position = UIManager.instance.uiCamera.ScreenToWorldPoint(position);

			position.y +=offsetY * 0.01f;

			transform.position = position;

			if(state == 0)
			{
				if(tempFloat >= 0)
				{
					tempFloat -= TimeManager.deltaTime;
					
					if(tempFloat <= 0)
					{
						state = 1;
						tempFloat = 1;
					}
				}

			}else if(state == 1)
			{
				if(tempFloat > 0)
				{
					tempFloat -= TimeManager.deltaTime;
					
					if(tempFloat < 0)
					{
					  tempFloat = 0;
					}
					{
						Color c = contentStr.color;
						c.a = tempFloat;
						contentStr.color = c;

						c = bubbleBG.color;
						c.a = tempFloat;
						bubbleBG.color = c;
					}

					if(tempFloat <= 0)
					{
						Dispose();
					}
				}
			}

		}
	}
	
	IEnumerator StartDelyDisappear(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		base.StartCoroutine(DoDisappear());
	}
	
	IEnumerator DoDisappear()
	{
		float tempC = 1;

		while(tempC > 0 )
		{
			tempC -=  TimeManager.deltaTime;

			if(tempC < 0 )
			{
				tempC = 0;
			}
			{
				Color c = contentStr.color;
				c.a = tempC;
				contentStr.color = c;
				
				c = bubbleBG.color;
				c.a = tempC;
				bubbleBG.color = c;
			}


			yield return null;

		}
		
		Dispose();
	}
	
	void Dispose()
	{
		isActive = false;
		
		followPos = null;

		UIManager.instance.combatfieldPanel.bubbleConversationManager.DisposeBubbleItem(this);
	}
}
