/*
 * Pools conversation bubbles shown above roles and active objects. A bubble is reused from the
 * free list if one is there, otherwise it is instantiated under this object. It is then activated
 * and given its follow point, text, length and delay. DisposeBubbleItem hides a bubble and returns
 * it to the pool, which only grows.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Conversation_BubbleManager : MonoBehaviour {
	public UI_Conversation_BubbleItem bubbleItemPrefab;

	List<UI_Conversation_BubbleItem> freeList = new List<UI_Conversation_BubbleItem>();

	public void AddBubbleForRole(CombatRole role, string text, int length, float delay){
		AddBubble(role.modelManager.topPoint, text, length, delay);
	}

	public void AddBubbleForRole(ActiveObject_Base obj, string text, int length, float delay){
		AddBubble(obj.modelManager.topPoint, text, length, delay);
	}

	void AddBubble(Transform followPos, string text, int length, float delay){
		UI_Conversation_BubbleItem item;
		if(freeList.Count > 0){
			item = freeList[freeList.Count - 1];
			freeList.RemoveAt(freeList.Count - 1);
		}else{
			item = Instantiate(bubbleItemPrefab);
			item.transform.SetParent(transform);
			item.transform.localScale = Vector3.one;
		}
		item.gameObject.SetActive(true);
		// The bubble is moved to the last sibling so it draws above the others.
		item.transform.SetAsLastSibling();
		item.UpdateBubbleConversation(followPos, text, length, delay);
	}

	public void DisposeBubbleItem(UI_Conversation_BubbleItem item){
		item.gameObject.SetActive(false);
		freeList.Add(item);
	}
}
