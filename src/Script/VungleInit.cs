/*
 * Wraps the Vungle ad SDK. Start initializes it with appId, and DisplayAd plays an ad and hands
 * the one pending callback whether the view was completed.
 */
using UnityEngine;
using System;

public class VungleInit : MonoBehaviour {
	public string appId;

	static Action<bool> adFinishedCallback;

	void Start(){
		Vungle.init(appId);
	}

	public static bool IsAdOK(){
		return Vungle.isAdvertAvailable();
	}

	public static void DisplayAd(Action<bool> onFinished){
		adFinishedCallback = onFinished;
		// Unsubscribing first means repeated calls never register the handler twice.
		Vungle.onAdFinishedEvent -= OnAdFinished;
		Vungle.onAdFinishedEvent += OnAdFinished;
		Vungle.playAd();
	}

	static void OnAdFinished(AdFinishedEventArgs args){
		Vungle.onAdFinishedEvent -= OnAdFinished;
		Action<bool> callback = adFinishedCallback;
		adFinishedCallback = null;
		if(callback != null){
			callback(args.IsCompletedView);
		}
	}
}
