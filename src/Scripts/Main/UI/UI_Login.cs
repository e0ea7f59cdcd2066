/*
 * Logs in to PlayFab with the device's unique identifier as the custom id, creating an account if
 * needed. Success starts the hot update; failure shows a message and retries after two seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using PlayFab;
using PlayFab.ClientModels;

public class UI_Login : MonoBehaviour {
	public Text infoText;

	public void StartLogin(){
		infoText.text = StaticDataManager.languageLib.GetLanaguage("uiText_Login_Logging");
		LoginWithCustomIDRequest request = new LoginWithCustomIDRequest();
		request.CustomId = SystemInfo.deviceUniqueIdentifier;
		request.CreateAccount = true;
		PlayFabClientAPI.LoginWithCustomID(request, OnLoginSuccess, OnLoginFailed);
	}

	private void OnLoginSuccess(LoginResult result){
		Debug.Log("Login : " + result.PlayFabId);
		HotUpdate.instance.StartUpdate();
	}

	private void OnLoginFailed(PlayFabError error){
		Debug.LogWarning("Login failed : " + error.GenerateErrorReport());
		infoText.text = StaticDataManager.languageLib.GetLanaguage("uiText_Login_Failed");
		StartCoroutine(RetryLogin());
	}

	private IEnumerator RetryLogin(){
		yield return new WaitForSeconds(2f);
		// There is no retry limit, so this keeps trying while login fails.
		StartLogin();
	}
}
