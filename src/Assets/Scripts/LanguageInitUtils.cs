/*
 * Fills the attached Text with the localized string for languageKey on each enable or
 * ResetLanguage call.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageInitUtils : MonoBehaviour {

	public string languageKey;

	void OnEnable () {
		ResetLanguage ();
	}
	

	public void ResetLanguage ()
	{
		if (GetComponent<Text> ()) {
			GetComponent<Text>().text = StaticDataManager.languageLib.GetLanaguage (languageKey);
		}
	}
}
