/*
 * Shows a speech bubble that follows a world transform. UpdateBubbleConversation sets the text,
 * size, full opacity and a hold time. Update projects the target through the combat camera into
 * UI-camera space each frame, counts down the hold, then fades text and background together over
 * one second. Dispose marks the item inactive and hands it back to bubbleConversationManager.
 */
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

	/// <summary>
	/// The state cycles: 0 counts down the hold delay, then 1 fades out using timer as alpha.
	/// </summary>
	int state;//0 preset , 1 disappearing
	float timer;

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

		// Width is set before the text so preferredHeight is measured with wrapping at that width.
		// The measured height is then applied, and the background adds 150 padding.
		contentStr.rectTransform.sizeDelta = new Vector2(length,0);
		contentStr.text = str;
		
		contentStr.rectTransform.sizeDelta = new Vector2(length , contentStr.preferredHeight);

		bubbleBG.rectTransform.sizeDelta = new Vector2(length+150 , contentStr.preferredHeight + 150);

		// Full bubble height including the 150 padding.
		height = contentStr.preferredHeight + 150;

		state = 0;
		timer = delay;
	}

	public void Update()
	{
		if(isActive && followPos != null)
		{
			Vector3 position = CameraManager.instance.combatCamera.WorldToScreenPoint(followPos.position);
			
			position = UIManager.instance.uiCamera.ScreenToWorldPoint(position);

			// Scales offsetY by 0.01 into world units. For example, an offsetY of 100 raises the
			// bubble by 1.
			position.y +=offsetY * 0.01f;

			transform.position = position;

			if(state == 0)
			{
				// Example: a delay of 2 holds for about 2 seconds, then switches to fading with
				// timer set to 1.
				if(timer >= 0)
				{
					timer -= TimeManager.deltaTime;
					
					if(timer <= 0)
					{
						state = 1;
						timer = 1;
					}
				}

			}else if(state == 1)
			{
				if(timer > 0)
				{
					timer -= TimeManager.deltaTime;
					
					// Clamped at 0 so the alpha written below never goes negative; the bubble is
					// disposed on that same frame.
					if(timer < 0)
					{
					  timer = 0;
					}
					{
						Color c = contentStr.color;
						c.a = timer;
						contentStr.color = c;

						c = bubbleBG.color;
						c.a = timer;
						bubbleBG.color = c;
					}

					if(timer <= 0)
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
	
	/// <summary>
	/// Fades the same two alphas from 1 to 0 at one unit per second of TimeManager.deltaTime,
	/// yielding each frame, then disposes.
	/// </summary>
	IEnumerator DoDisappear()
	{
		float alpha = 1;

		while(alpha > 0 )
		{
			alpha -=  TimeManager.deltaTime;

			if(alpha < 0 )
			{
				alpha = 0;
			}
			{
				Color c = contentStr.color;
				c.a = alpha;
				contentStr.color = c;
				
				c = bubbleBG.color;
				c.a = alpha;
				bubbleBG.color = c;
			}


			yield return null;

		}
		
		Dispose();
	}
	
	/// <summary>
	/// Clearing followPos and isActive stops Update from moving or fading this item before the
	/// manager takes it back.
	/// </summary>
	void Dispose()
	{
		isActive = false;
		
		followPos = null;

		UIManager.instance.combatfieldPanel.bubbleConversationManager.DisposeBubbleItem(this);
	}
}
