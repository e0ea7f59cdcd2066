/*
 * Runs the pause menu: audio and move-pad toggles that write straight to Config, closing back to
 * play, exiting to the title, and a viewer for captured error, warning and log entries. Closing
 * and exiting both set Time.timeScale back to 1. Exit stops the player, makes it unhittable,
 * disables input and BGM, and destroys the current zone before showing the title screen. The three
 * log viewers share one pool of entry images handed out by GetLogText.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class UI_Pause : MonoBehaviour {
	public Sprite toggle_on;
	public Sprite toggle_off;

	public Toggle bgmToggle;
	public Image bgmToggleImage;
	public Toggle sfxToggle;
	public Image sfxToggleImage;

	public Toggle movePadToggle;
	public Image lockPadImage;
	public Text movepadText;

	public GameObject logPanel;
	public GameObject logTextPrefab;
	public List<Image> logTextList;

	/// <summary>
	/// Syncs each control from Config when the menu opens, so the toggles, icons and label match
	/// the stored settings.
	/// </summary>
	public void InitUI_Pause(){
		bgmToggle.isOn = Config.IsMusic;
		bgmToggleImage.sprite = Config.IsMusic ? toggle_on : toggle_off;
		sfxToggle.isOn = Config.IsSFX;
		sfxToggleImage.sprite = Config.IsSFX ? toggle_on : toggle_off;

		movePadToggle.isOn = Config.IsStaticMovePad;
		lockPadImage.gameObject.SetActive(Config.IsStaticMovePad);

		movepadText.text = StaticDataManager.languageLib.GetLanaguage(Config.IsStaticMovePad ? "uiText_Pause_StaticMovePad" : "uiText_Pause_MoveableMovePad");
	}


	public void BTNCallback_OnToggle_BGM(bool value){
		Config.IsMusic = value;
		bgmToggleImage.sprite = Config.IsMusic ? toggle_on : toggle_off;
		SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
	}

	public void BTNCalblack_OnToggle_SFX(bool value){
		Config.IsSFX = value;
		sfxToggleImage.sprite = Config.IsSFX ? toggle_on : toggle_off;
		SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
	}

	/// <summary>
	/// lockPadImage is visible only while the static pad is on, and the label switches between the
	/// static and moveable texts.
	/// </summary>
	public void BTNCallback_OnToggle_StaticMovePad(bool value){
		Config.IsStaticMovePad = value;
		lockPadImage.gameObject.SetActive(value);
		SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
		movepadText.text = StaticDataManager.languageLib.GetLanaguage(Config.IsStaticMovePad ? "uiText_Pause_StaticMovePad" : "uiText_Pause_MoveableMovePad");
	}

	public void BTNCallback_OnClose(){
		UIManager.instance.ShowUI_CombatField();
		Time.timeScale = 1.0f;
		SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
	}

	public void BTNCallback_Exit(){
		Time.timeScale = 1.0f;
		CombatFieldInfo.instance.mainPlayer.curMoveDir = Vector2.zero;
		CombatFieldInfo.instance.mainPlayer.roleStatus.canBeHit.curStatus = false;
		PlayerInput.DisableInput();
		BGMManager.instance.StopBGM();
		SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");

		GameObject.Destroy(CombatFieldInfo.instance.curZone.gameObject);

		UIManager.instance.ShowUI_Title();

	}

	/// <summary>
	/// Unloads the level scene named by the last path segment of currentLevelName (for example,
	/// "Levels/Cave" gives "Cave") and waits frame by frame until that finishes. It then unloads
	/// the treasure scene if one is named, and only then shows the title.
	/// </summary>
	private IEnumerator UnloadScene(){
		string[] levelString = GameStarter.instance.currentLevelName.Split('/');
		Scene scene = SceneManager.GetSceneByName(levelString[levelString.Length - 1]);
		Debug.LogError(scene.name);
		AsyncOperation loadProcess = SceneManager.UnloadSceneAsync(scene);
		while(!loadProcess.isDone){
			yield return null;
		}

		if(!string.IsNullOrEmpty(GameStarter.instance.currentTreasureName)){
			loadProcess = SceneManager.UnloadSceneAsync(GameStarter.instance.currentTreasureName);
			while(!loadProcess.isDone){
				yield return null;
			}
		}

		UIManager.instance.ShowUI_Title();
	}

	public void BTNCallback_CloseLog(){
		logPanel.gameObject.SetActive(false);
	}
	public void BTNCallback_ShowLogError(){
		logPanel.gameObject.SetActive(true);
		// All pooled entries are hidden first, so GetLogText hands them out again from the start
		// of the list.
		for(int i = 0; i < logTextList.Count; i++){
			logTextList[i].gameObject.SetActive(false);
		}
		float height = 0;
		for(int i = 0 ; i < LogCather.instance.errorOutput.Count; i ++){
			Image logText = GetLogText();
			logText.GetComponentInChildren<Text>().text = LogCather.instance.errorOutput[i].log 
				+ "[" + LogCather.instance.errorOutput[i].count + "]\n\n" 
					+ LogCather.instance.errorOutput[i].stack;
			string[] stackLines = LogCather.instance.errorOutput[i].stack.Split('\n');
			logText.rectTransform.sizeDelta = new Vector2(1700, 1000);
			// Entry height is 20 per stack line plus 40, and entries stack downward with a 10-unit
			// gap. A 3-line stack takes 100, so the next entry starts at y -110.
			logText.rectTransform.sizeDelta = new Vector2(1700, stackLines.Length * 20 + 40);
			logText.rectTransform.anchoredPosition = new Vector2(0, -height);
			height += (stackLines.Length * 20 + 40) + 10;
			
		}
		// Content height is the sum of all entries and gaps, including the gap after the last
		// entry.
		logTextPrefab.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1700, height);

	}

	/// <summary>
	/// Same layout as the error view, fed from the warning list.
	/// </summary>
	public void BTNCallback_ShowLogWarning(){
		logPanel.gameObject.SetActive(true);
		for(int i = 0; i < logTextList.Count; i++){
			logTextList[i].gameObject.SetActive(false);
		}
		float height = 0;
		for(int i = 0 ; i < LogCather.instance.warningOutput.Count; i ++){
			Image logText = GetLogText();
			logText.GetComponentInChildren<Text>().text = LogCather.instance.warningOutput[i].log 
				+ "[" + LogCather.instance.warningOutput[i].count + "]\n\n" 
					+ LogCather.instance.warningOutput[i].stack;
			string[] stackLines = LogCather.instance.warningOutput[i].stack.Split('\n');
			logText.rectTransform.sizeDelta = new Vector2(1700, 1000);
			logText.rectTransform.sizeDelta = new Vector2(1700, stackLines.Length * 20 + 40);
			logText.rectTransform.anchoredPosition = new Vector2(0, -height);
			height += (stackLines.Length * 20 + 40) + 10;

		}
		logTextPrefab.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1700, height);
		
	}

	/// <summary>
	/// Same layout as the error view, fed from the plain log list.
	/// </summary>
	public void BTNCallback_ShowLog(){
		logPanel.gameObject.SetActive(true);
		for(int i = 0; i < logTextList.Count; i++){
			logTextList[i].gameObject.SetActive(false);
		}
		float height = 0;
		for(int i = 0 ; i < LogCather.instance.logOutput.Count; i ++){
			Image logText = GetLogText();
			logText.GetComponentInChildren<Text>().text = LogCather.instance.logOutput[i].log 
				+ "[" + LogCather.instance.logOutput[i].count + "]\n\n" 
					+ LogCather.instance.logOutput[i].stack;
			string[] stackLines = LogCather.instance.logOutput[i].stack.Split('\n');
			logText.rectTransform.sizeDelta = new Vector2(1700, 1000);
			logText.rectTransform.sizeDelta = new Vector2(1700, stackLines.Length * 20 + 40);
			logText.rectTransform.anchoredPosition = new Vector2(0, -height);
			height += (stackLines.Length * 20 + 40) + 10;
			
		}
		logTextPrefab.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1700, height);
		
	}

	/// <summary>
	/// Returns the first inactive pooled entry after activating it. When all entries are in use, it
	/// clones the prefab under the same parent and adds the clone's Image to the pool.
	/// </summary>
	public Image GetLogText(){
		for(int i = 0; i < logTextList.Count; i ++){
			if(!logTextList[i].gameObject.activeSelf){
				logTextList[i].gameObject.SetActive(true);
				return logTextList[i];
			}
		}
		GameObject go = GameObject.Instantiate(logTextPrefab);
		go.transform.SetParent(logTextPrefab.transform.parent);
		go.transform.localScale = Vector3.one;
		Image image = go.GetComponentInChildren<Image>();
		logTextList.Add(image);
		return image;
	}
}
