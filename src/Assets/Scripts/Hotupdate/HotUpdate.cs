/*
 * Checks remote data versions, downloads newer spreadsheet and level data packages, and unpacks
 * them into the persistent data folder before asset preloading starts. StartUpdate asks PlayFab
 * for a download URL for ver.txt. LoadVerTxt compares the two version lines in that file with the
 * locally recorded versions, then runs the Excel package, the level package, or both in that
 * order. Each package goes through a PlayFab content URL, a WWW download and a zip extraction,
 * with version strings passed between the steps through fields. Every path ends in
 * OnHotUpdateFinished, which hands off to GameStarter after a short delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using PlayFab.ClientModels;
using PlayFab;
using Bmob;
using Bmob.Events;
using System.IO;
using Bmob.Listener;
using ICSharpCode.SharpZipLib.Zip;


public class HotUpdate : MonoBehaviour {
	/// <summary>
	/// Set in Awake to the component that last awoke, so other scripts can reach UpdateMessage,
	/// LoadExcelData and LoadLevelData.
	/// </summary>
	public static HotUpdate instance;
	public Text logLabel;

	/// <summary>
	/// Set by LoadVerTxt from the version comparison; isLoadLevelData is passed into the Excel step
	/// so the level step can follow it.
	/// </summary>
	public bool isLoadExcelData = false;
	public bool isLoadLevelData = false;

	/// <summary>
	/// Trimmed lines from the server ver.txt, each made of three underscore-separated numbers like
	/// the local default 00_000_00000; the third part names the zip to fetch.
	/// </summary>
	public string excelServerVerStr = string.Empty;
	public string levelServerVerStr = string.Empty;

	/// <summary>
	/// Folder part of both content keys, built in LoadVerTxt from the first two parts of the Excel
	/// server version only.
	/// </summary>
	private string basePrefix = string.Empty;

	void Awake ()
	{
		instance = this;
	}

	/// <summary>
	/// logLabel must be assigned and the language library loaded, because every stage writes a
	/// localized status into the label.
	/// </summary>
	public void StartUpdate ()
	{
		logLabel.gameObject.SetActive (true);
		GetVerText ();
	}


	private void GetVerText ()
	{
		logLabel.text = StaticDataManager.languageLib.GetLanaguage ("uiText_Hotupdate_loadingVerUrl");
		PlayFab.ClientModels.GetContentDownloadUrlRequest requset = new PlayFab.ClientModels.GetContentDownloadUrlRequest ();
		requset.Key = "ver.txt";
		requset.ThruCDN = false;

		PlayFabClientAPI.GetContentDownloadUrl (requset, OnGetVerUrlSuccess, OnGetVerUrlFailed);
	}

	private void OnGetVerUrlSuccess (GetContentDownloadUrlResult result)
	{
		Debug.Log (result.URL);
		StartCoroutine (LoadVerTxt (result.URL));
	}

	private void OnGetVerUrlFailed (PlayFabError error)
	{
		// A failed URL request calls GetVerText again right away.
		GetVerText ();
		Debug.LogError (error.Error);
	}
	private IEnumerator LoadVerTxt (string _verUrl)
	{
		logLabel.text = StaticDataManager.languageLib.GetLanaguage ("uiText_Hotupdate_loadingVerContent");

		WWW www = new WWW (_verUrl);
		yield return www;
		Debug.Log (www.text);
		if (string.IsNullOrEmpty (www.error)) {
			// Without a local version file the version counts as 00_000_00000, so any server
			// version with a nonzero part triggers a download.
			string excelLocalVerStr = "00_000_00000";
			if (File.Exists (Config.PersistentPath + "/excelDataVER.txt")) {
				excelLocalVerStr = File.ReadAllText (Config.PersistentPath + "/excelDataVER.txt").Trim ();
			}
			string levelLocalVerStr = "00_000_00000";
			if (File.Exists (Config.PersistentPath + "/levelDataVER.txt")) {
				levelLocalVerStr = File.ReadAllText (Config.PersistentPath + "/levelDataVER.txt").Trim ();
			}

			// ver.txt needs at least two lines, Excel version first and level version second; Trim
			// also removes a carriage return left by splitting on '\n'.
			string[] serverVer = www.text.Split ('\n');
			excelServerVerStr = serverVer [0].Trim ();
			levelServerVerStr = serverVer [1].Trim ();
			string[] verStr = excelServerVerStr.Split ('_');

			int serverVer1 = Fun.GetInt (verStr [0]);
			int serverVer2 = Fun.GetInt (verStr [1]);
			int serverVer3 = Fun.GetInt (verStr [2]);

			verStr = excelLocalVerStr.Split ('_');
			int localVer1 = Fun.GetInt (verStr [0]);
			int localVer2 = Fun.GetInt (verStr [1]);
			int localVer3 = Fun.GetInt (verStr [2]);


			verStr = levelServerVerStr.Split ('_');
			int levelserverVer1 = Fun.GetInt (verStr [0]);
			int levelserverVer2 = Fun.GetInt (verStr [1]);
			int levelserverVer3 = Fun.GetInt (verStr [2]);

			verStr = levelLocalVerStr.Split ('_');
			int levellocalVer1 = Fun.GetInt (verStr [0]);
			int levellocalVer2 = Fun.GetInt (verStr [1]);
			int levellocalVer3 = Fun.GetInt (verStr [2]);
			Debug.Log ("Excel ver : " + excelLocalVerStr + " :: " + excelServerVerStr);
			Debug.Log ("Level ver : " + levelLocalVerStr + " :: " + levelServerVerStr);

			isLoadExcelData = false;
			// Compares the parts in order, major first: server 01_002_00010 against local
			// 01_002_00009 ties on the first two parts, then 10 > 9 sets the flag; an equal or
			// older server version leaves it false.
			if (serverVer1 > localVer1 || (serverVer1 == localVer1 && (serverVer2 > localVer2 || (serverVer2 == localVer2 && serverVer3 > localVer3)))) {
				isLoadExcelData = true;
			}

			isLoadLevelData = false;
			if (levelserverVer1 > levellocalVer1 || (levelserverVer1 == levellocalVer1 && (levelserverVer2 > levellocalVer2 || (levelserverVer2 == levellocalVer2 && levelserverVer3 > levellocalVer3)))) {
				isLoadLevelData = true;
			}
			// Zero-pads the first two parts of the Excel server version, so 1 and 2 give "01_002".
			basePrefix = string.Format ("{0:D2}", serverVer1) + "_" + string.Format ("{0:D3}", serverVer2);

			// Excel always goes first; when both packages are needed, DoLoadExcelData starts the
			// level step after Excel is unpacked.
			if (isLoadExcelData) {
				logLabel.text = StaticDataManager.languageLib.GetLanaguage ("uiText_Hotupdate_loadingExcelUrl");
				GetExcelDataUrl ();
			} else {
				if (isLoadLevelData) {
					logLabel.text = StaticDataManager.languageLib.GetLanaguage ("uiText_Hotupdate_loadingLevelUrl");
					GetLevelDataUrl ();
				} else {
					OnHotUpdateFinished ();
				}
			}
		} else {
			Debug.LogWarning ("Load ver text failed : " + www.error);
			// A failed version download restarts this coroutine with the same URL.
			StartCoroutine (LoadVerTxt (_verUrl));
		}
	}

	private void GetExcelDataUrl ()
	{
		// Key is basePrefix/excelData_<third part>.zip, so server version 01_002_00010 gives
		// 01_002/excelData_00010.zip.
		string excelversion = excelServerVerStr.Split ('_') [2];
		string key_name = basePrefix + "/excelData_" + excelversion + ".zip";
		PlayFab.ClientModels.GetContentDownloadUrlRequest requset = new PlayFab.ClientModels.GetContentDownloadUrlRequest ();
		requset.Key = key_name;
		PlayFabClientAPI.GetContentDownloadUrl (requset, OnGetExcelDataUrlSuccess, OnGetExcelUrlFailed);
	}

	private void OnGetExcelDataUrlSuccess (GetContentDownloadUrlResult result)
	{
		Debug.Log (result.URL);
		LoadExcelData (result.URL, excelServerVerStr, isLoadLevelData, levelServerVerStr);
	}

	private void OnGetExcelUrlFailed (PlayFabError error)
	{
		// Any data URL failure restarts from GetVerText, which reads ver.txt again and recomputes
		// both flags.
		GetVerText ();
		Debug.LogError (error.Error);
	}

	/// <summary>
	/// When isLoadLevel is true and levelUrl is non-empty, the level package is fetched from that
	/// URL directly instead of asking PlayFab for one.
	/// </summary>
	public void LoadExcelData (string _dataUrl, string excelServerVer, bool isLoadLevel, string levelServerVer, string levelUrl = "")
	{
		StartCoroutine (DoLoadExcelData (_dataUrl, excelServerVer, isLoadLevel, levelServerVer, levelUrl));
	}

	private IEnumerator DoLoadExcelData (string _dataUrl, string excelServerVer, bool isLoadLevel, string levelServerVer, string levelUrl = "")
	{
		logLabel.text = string.Format (StaticDataManager.languageLib.GetLanaguage ("uiText_Hotupdate_loadingExcelContent"), 0);

		WWW www = new WWW (_dataUrl);

		// Polls every frame, and the localized format's {0} receives a percentage from 0 to 100.
		while (!www.isDone) {
			logLabel.text = string.Format (StaticDataManager.languageLib.GetLanaguage ("uiText_Hotupdate_loadingExcelContent"), www.progress * 100f);
			yield return null;
		}
		if (string.IsNullOrEmpty (www.error)) {
			if (!Directory.Exists (Config.PersistentPath + "/tempFolder")) {
				Directory.CreateDirectory (Config.PersistentPath + "/tempFolder");
			}

			// The whole download goes into one temp zip, which the level step later overwrites.
			File.WriteAllBytes (Config.PersistentPath + "/tempFolder/tempFile.zip", www.bytes);

			ZipEntry zip = null;
			ZipInputStream zipInStream = null;
			zipInStream = new ZipInputStream (File.OpenRead (Config.PersistentPath + "/tempFolder/tempFile.zip"));


			int doneCount = 0;
			int randomWhileCount = 10;
			// Yields a frame after batches of entries: the first yield comes at 10 entries, then
			// the batch size becomes a random 7 to 11 checked against the running count, so at 10
			// it may become 8 and the next yield comes at 16.
			while ((zip = zipInStream.GetNextEntry ()) != null) {
				UnzipFile (zip, zipInStream, Config.PersistentPath);
				doneCount++;
				Debug.Log (doneCount);
				if (doneCount % randomWhileCount == 0) {
					randomWhileCount = Random.Range (7, 12);
					yield return new WaitForEndOfFrame ();

				}
			}
			try {
				zipInStream.Close ();
			} catch (System.Exception e) {
				Debug.Log ("UnZip Error");
				throw e;
			}
			// Written only after every entry is extracted, so an interrupted update keeps the old
			// version and the comparison asks for the package again on the next run.
			File.WriteAllText (Config.PersistentPath + "/excelDataVER.txt", excelServerVer);
			if (isLoadLevel) {
				if (string.IsNullOrEmpty (levelUrl)) {
					logLabel.text = StaticDataManager.languageLib.GetLanaguage ("uiText_Hotupdate_loadingLevelUrl");
					GetLevelDataUrl ();
				} else {
					LoadLevelData (levelUrl, levelServerVer);
				}
			} else {
				OnHotUpdateFinished ();
			}


		} else {
			Debug.Log ("On Load Excel Data Failed : " + www.error);
			StartCoroutine (DoLoadExcelData (_dataUrl, excelServerVer, isLoadLevel, levelServerVer, levelUrl));
		}
	}


	private void GetLevelDataUrl ()
	{
		// The level key also uses the Excel prefix, so level version 01_003_00020 with Excel
		// 01_002_00010 gives 01_002/levelData_00020.zip.
		string levelversion = levelServerVerStr.Split ('_') [2];
		string key_name = basePrefix + "/levelData_" + levelversion + ".zip";
		PlayFab.ClientModels.GetContentDownloadUrlRequest requset = new PlayFab.ClientModels.GetContentDownloadUrlRequest ();
		requset.Key = key_name;
		PlayFabClientAPI.GetContentDownloadUrl (requset, OnGetLevelDataUrlSuccess, OnGetLevelUrlFailed);
	}

	private void OnGetLevelDataUrlSuccess (GetContentDownloadUrlResult result)
	{
		Debug.Log (result.URL);
		LoadLevelData (result.URL, levelServerVerStr);
	}

	private void OnGetLevelUrlFailed (PlayFabError error)
	{
		GetVerText ();
		Debug.LogError (error.Error);
	}

	public void LoadLevelData (string _dataUrl, string levelServerVer)
	{
		StartCoroutine (DoLoadLevelData (_dataUrl, levelServerVer));
	}

	/// <summary>
	/// Mirrors DoLoadExcelData, but records levelDataVER.txt and always finishes the update
	/// afterward.
	/// </summary>
	private IEnumerator DoLoadLevelData (string _dataUrl, string lastestVerStr)
	{
		logLabel.text = string.Format (StaticDataManager.languageLib.GetLanaguage ("uiText_Hotupdate_loadingLevelContent"), 0);

		WWW www = new WWW (_dataUrl);

		while (!www.isDone) {
			logLabel.text = string.Format (StaticDataManager.languageLib.GetLanaguage ("uiText_Hotupdate_loadingLevelContent"), www.progress * 100f);
			yield return null;
		}
		if (string.IsNullOrEmpty (www.error)) {
			if (!Directory.Exists (Config.PersistentPath + "/tempFolder")) {
				Directory.CreateDirectory (Config.PersistentPath + "/tempFolder");
			}

			File.WriteAllBytes (Config.PersistentPath + "/tempFolder/tempFile.zip", www.bytes);

			ZipEntry zip = null;
			ZipInputStream zipInStream = new ZipInputStream (File.OpenRead (Config.PersistentPath + "/tempFolder/tempFile.zip"));

			int doneCount = 0;
			int randomWhileCount = 10;
			while ((zip = zipInStream.GetNextEntry ()) != null) {
				UnzipFile (zip, zipInStream, Config.PersistentPath);
				doneCount++;
				if (doneCount % randomWhileCount == 0) {
					randomWhileCount = Random.Range (7, 12);
					yield return new WaitForEndOfFrame ();

				}
			}
			try {
				zipInStream.Close ();
			} catch (System.Exception e) {
				Debug.Log ("UnZip Error");
				throw e;
			}
			File.WriteAllText (Config.PersistentPath + "/levelDataVER.txt", lastestVerStr);
			OnHotUpdateFinished ();
		} else {
			Debug.Log ("On Load Level Data Failed : " + www.error);
			StartCoroutine (DoLoadLevelData (_dataUrl, lastestVerStr));
		}
	}

	private void OnHotUpdateFinished ()
	{
		logLabel.text = StaticDataManager.languageLib.GetLanaguage ("uiText_Hotupdate_loadingLocalContent");
		StartCoroutine (PreloadGameAsset ());
	}

	IEnumerator PreloadGameAsset ()
	{
		// Waits 0.1 seconds after the final status text is set before GameStarter preloads assets.
		yield return new WaitForSeconds (0.1f);

		GameStarter.instance.PreloadGameAsset ();
	}

	public void UpdateMessage (string value)
	{
		logLabel.text = value;
	}

	/// <summary>
	/// Extracts the entry the stream is positioned on and skips entries with empty names.
	/// </summary>
	private static void UnzipFile (ZipEntry zip, ZipInputStream zipInStream, string dirPath)
	{
		if (!string.IsNullOrEmpty (zip.Name)) {
			string destFile = dirPath;
			destFile += "/" + zip.Name;

			//replace window slash to net slash.
			destFile = destFile.Replace ("\\", "/");
			// Skips entries whose resolved path falls outside dirPath, such as names that climb
			// out with "../".
			if (!Path.GetFullPath (destFile).StartsWith (Path.GetFullPath (dirPath + "/"))) {
				return;
			}

			// Names ending in '/' are directory entries and only create the folder.
			if (IsDirectory (destFile)) {
				if (!Directory.Exists (destFile)) {
					Directory.CreateDirectory (destFile);
				}
			} else {


				FileStream file = null;
			
				if (File.Exists (destFile)) {
					File.Delete (destFile);
				}
				// The parent folder is everything before the last '/', and it is created first so
				// nested entries can be written.
				string folderPath = destFile.Remove (destFile.LastIndexOf ('/'));
				if (!Directory.Exists (folderPath)) {
					Directory.CreateDirectory (folderPath);
				}

				file = File.Create (destFile);

			
				int bufferSize = 2048;

				byte[] array = new byte[2048];
				// Read returns 0 at the end of the current entry, which ends the copy in chunks of
				// up to 2048 bytes.
				while (true) {
					bufferSize = zipInStream.Read (array, 0, array.Length);
					if (bufferSize > 0) {
						file.Write (array, 0, bufferSize);
					} else {
						break;
					}
				}
				file.Close ();



			}
		}
	}

	/// <summary>
	/// Checks only the last character; the path is never empty because it always starts with
	/// dirPath plus '/'.
	/// </summary>
	private static bool IsDirectory (string path)
	{
		if (path [path.Length - 1] == '/') {
			return true;
		}
		return false;
	}

}
