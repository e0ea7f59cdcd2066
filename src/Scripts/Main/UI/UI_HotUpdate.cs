/*
 * Startup update screen. It shows version-check, progress, unzip and finish messages on a text and
 * a fill bar. When updating ends it hands over to GameStarter.PreloadGameAsset, or does so at once
 * in test mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_HotUpdate : MonoBehaviour {
	public Text infoText;
	public Text versionText;
	public Image processBar;

	public void InitUI_HotUpdate(bool isStartInTestMode){
		processBar.fillAmount = 0;
		versionText.text = string.Empty;
		if(isStartInTestMode){
			//no download in test mode.
			HotUpdate_AliYun hotUpdate = GetComponent<HotUpdate_AliYun>();
			// The update component's coroutines are stopped and it is disabled, so no update runs
			// while assets preload.
			hotUpdate.StopAllCoroutines();
			hotUpdate.enabled = false;
			GameStarter.instance.PreloadGameAsset();
		}else{
			infoText.text = StaticDataManager.languageLib.GetLanaguage("uiText_Hotupdate_CheckVersion");
		}
	}

	public void StartLoadData(bool isLoadExcel, bool isLoadLevel){
		infoText.text = StaticDataManager.languageLib.GetLanaguage(isLoadExcel ? "uiText_Hotupdate_LoadExcel" : "uiText_Hotupdate_LoadLevel");
		processBar.fillAmount = 0;
	}

	public void OnUpdateProcess_LoadExcel(float process){
		UpdateProcess("uiText_Hotupdate_LoadExcel", process);
	}

	public void OnUpdateProcess_LoadLevel(float process){
		UpdateProcess("uiText_Hotupdate_LoadLevel", process);
	}

	void UpdateProcess(string key, float process){
		// Progress from 0 to 1 is shown as a truncated percent: 0.456 gives "45%".
		infoText.text = StaticDataManager.languageLib.GetLanaguage(key) + " " + (int)(process * 100) + "%";
		processBar.fillAmount = process;
	}

	public void OnUpdateZip(){
		infoText.text = StaticDataManager.languageLib.GetLanaguage("uiText_Hotupdate_Unzip");
		processBar.fillAmount = 1;
	}

	public void OnHotupdateShowDifferentAPK(){
		infoText.text = StaticDataManager.languageLib.GetLanaguage("uiText_Hotupdate_NewAPK");
	}

	public void OnHotupdateFinished(string apkVer, string excelVer, string levelVer){
		infoText.text = StaticDataManager.languageLib.GetLanaguage("uiText_Hotupdate_Finished");
		// Shows the app, table and level versions as "a / b / c".
		versionText.text = apkVer + " / " + excelVer + " / " + levelVer;
		processBar.fillAmount = 1;
		GameStarter.instance.PreloadGameAsset();
	}
}
