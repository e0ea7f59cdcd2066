/*
 * Loading screen bar and text; raises Event_OnLoadingFinished when a level load reports full
 * progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Loading : MonoBehaviour {
	public delegate void Delegate_UILoading_OnLoadingFinished();
	public event Delegate_UILoading_OnLoadingFinished Event_OnLoadingFinished;

	public Image processBar;
	public Text processText;
	public GameObject mainHomeIcon;

	public void InitLoading(){
		processBar.fillAmount = 0;
		processText.text = string.Empty;
		mainHomeIcon.SetActive(false);
	}

	public void UpdateProcess(float process, string text, bool isLevel){
		processBar.fillAmount = process;
		processText.text = text;
		// Raised on every level call at or above 1, so repeated full reports raise it again;
		// non-level progress never does.
		if(isLevel && process >= 1f && Event_OnLoadingFinished != null){
			Event_OnLoadingFinished();
		}
	}

	public void UpdateString(string text){
		processText.text = text;
	}

	public void ShowMainHomeIcon(){
		mainHomeIcon.SetActive(true);
	}
}
