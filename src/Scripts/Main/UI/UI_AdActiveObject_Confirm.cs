/*
 * A dialog that lets the player pay for something either by watching an ad or by spending soul.
 * Init stores the player, price and result callback, and shows the ad button only when VungleInit
 * reports an ad is ready. Watching an ad stops input, time and music, and shows a loading view
 * that an ad-start event hides. If the ad never starts, a countdown ends the wait. Closing, timing
 * out and finishing the ad all go through OnVundleAdFinished, which restores that state, reports
 * the result and clears the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UI_AdActiveObject_Confirm : MonoBehaviour {
	public GameObject confirmRoot;
	public GameObject loadingRoot;
	public Text soulPriceText;
	public GameObject adEnableGO;
	public GameObject adDisableGO;
	private int soulPrice;
	private CombatRole_Player activePlayer;
	private System.Action<bool> resultCallback;
	private float loadingADDelay = 10;
	private float curLoadingDelay = 10;

	void Update(){
		// The countdown runs only while the loading view is shown; HideLoadingAD turns that view
		// off, which stops it. If the countdown drops below zero, the ad counts as not watched.
		if(loadingRoot.activeInHierarchy && curLoadingDelay>0){
			curLoadingDelay-= Time.deltaTime;
			if(curLoadingDelay<0){
				OnVundleAdFinished(false);
			}
		}
	}

	public void Init_AdActiveObject_Confirm(CombatRole_Player player, int price, System.Action<bool> resultcb){
		activePlayer = player;
		soulPrice = price;
		resultCallback = resultcb;
		confirmRoot.SetActive(true);
		loadingRoot.SetActive(false);
		soulPriceText.text = soulPrice.ToString();
		adEnableGO.SetActive(VungleInit.IsAdOK());
		adDisableGO.SetActive(!VungleInit.IsAdOK());
	}

	public void ONBTNCallback_WatchAD(){
		VungleInit.DisplayAd(OnVundleAdFinished);
		PlayerInput.DisableInput();
		TimeManager.SetTimeScale(0);
		BGMManager.instance.FadeBGM(0,0.2f);
		ShowLoadingAD();
		// HideLoadingAD unsubscribes itself, so the handler fires at most once per ad.
		Vungle.onAdStartedEvent += HideLoadingAD;

		SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
	}

	public void ONBTNCallback_PaySoul(){
		// Soul is spent only if the balance covers the price. The deduction goes out as an RPC to
		// every client, and the callback gets the outcome either way.
		bool paySucc = activePlayer.soul>= soulPrice;
		if(paySucc){
			activePlayer.photonView.photonView.RPC("AdjustSoulNetwork",PhotonTargets.All,-soulPrice);
		}
		if(resultCallback!=null){
			resultCallback(paySucc);
		}
		DisposeUI_AdActiveObject_Confirm();
		UIManager.instance.ShowUI_CombatField();
		if(!paySucc){
			UIManager.instance.combatfieldPanel.bubbleConversationManager.AddBubbleForRole(activePlayer, StaticDataManager.languageLib.GetLanaguage("uiText_System_NotEnoughSoul"), 500, 2f);
		}

		SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
	}

	public void ONBTNCallback_Close(){
		OnVundleAdFinished(false);

		SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
	}

	// watch ads finished, return ads watched result
	public void OnVundleAdFinished(bool isWatched){
		Debug.Log("OnVungleAdFinshed :: "+ isWatched);
		// Unsubscribing here covers the close and timeout paths, where the ad never started and
		// HideLoadingAD never ran; removing a handler that is not attached does nothing.
		Vungle.onAdStartedEvent -= HideLoadingAD;
		PlayerInput.EnableInput();
		TimeManager.SetTimeScale(1);
		BGMManager.instance.FadeBGM(1,0.2f);
		UIManager.instance.ShowUI_CombatField();

		if(resultCallback!=null){
			resultCallback(isWatched);
		}
		DisposeUI_AdActiveObject_Confirm();
		UIManager.instance.ShowUI_CombatField();
	}

	void DisposeUI_AdActiveObject_Confirm(){
		// Dropping the callback means a later button press or timeout cannot report to a caller
		// that has already had its result.
		soulPrice = 9999999;
		resultCallback = null;
	}

	void ShowLoadingAD(){
		confirmRoot.gameObject.SetActive(false);
		loadingRoot.gameObject.SetActive(true);
		curLoadingDelay = loadingADDelay;
	}

	private void HideLoadingAD(){
		Vungle.onAdStartedEvent-=HideLoadingAD;
		loadingRoot.gameObject.SetActive(false);
	}
}
