/*
 * Runs the update flow against a plain HTTP file host instead of PlayFab and reports each stage to
 * UIManager's hot update panel. Start reads the bundled apkVersion.txt from StreamingAssets, then
 * fetches androidVer.txt from addressPrefix, whose three lines hold the APK, Excel and level
 * versions. A newer server APK stops the flow at the panel's different-APK screen. Otherwise the
 * Excel and level packages are compared with the local version files, then downloaded, unpacked
 * and recorded in turn, Excel first. The local version fields collect the versions passed to the
 * panel when the flow finishes.
 */
using UnityEngine;
using System.Collections;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using UnityEngine.UI;

public class HotUpdate_AliYun : MonoBehaviour
{


	public bool isNeedUpdate = true;
	public bool isLoadExcelData = false;
	public bool isLoadLevelData = false;
	public string excelServerVerStr = string.Empty;
	public string levelServerVerStr = string.Empty;
	/// <summary>
	/// Must end with '/', since version folders and file names are appended directly.
	/// </summary>
	public string addressPrefix = "https://storage.example/";
	public string verPath;

	/// <summary>
	/// Filled from the local version files in LoadGameVer and replaced with the server versions
	/// after each package is extracted; they are passed to the panel on finish.
	/// </summary>
	public string localExcelVer;
	public string localLevelVer;
	public string localAPKVer;

	void Start ()
	{
		StartCoroutine (LoadLocalAPKVersion ());

		// Keeps the device screen on for the whole session, including long downloads.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	private IEnumerator LoadLocalAPKVersion ()
	{
		// Read through WWW because on some platforms the StreamingAssets path is a URL inside the
		// package rather than a plain file path.
		string path = Application.streamingAssetsPath;
		path += "/apkVersion.txt";
		WWW www = new WWW (path);
		Debug.Log (www.url);
		yield return www;
		if (string.IsNullOrEmpty (www.error)) {
			Debug.Log (www.text);
			StartCoroutine (LoadGameVer (www.text.Trim ()));
		} else {
			Debug.LogError (www.error);
			// Retries immediately if the bundled version file cannot be read.
			StartCoroutine (LoadLocalAPKVersion ());
		}
	}

	private IEnumerator LoadGameVer (string localAPKVersion)
	{
		string url = addressPrefix;

		url += "androidVer.txt";

		WWW www = new WWW (url);
		Debug.Log (www.url);
		yield return www;
		if (string.IsNullOrEmpty (www.error)) {
			// androidVer.txt needs three lines: APK, Excel and level versions, in that order.
			string[] serverVer = www.text.Split ('\n');
			localAPKVer = localAPKVersion;
			string[] verStr = localAPKVersion.Split ('_');
			int localVer1 = Fun.GetInt (verStr [0]);
			int localVer2 = Fun.GetInt (verStr [1]);
			int localVer3 = Fun.GetInt (verStr [2]);

			verStr = serverVer [0].Split ('_');
			int serverVer1 = Fun.GetInt (verStr [0]);
			int serverVer2 = Fun.GetInt (verStr [1]);
			int serverVer3 = Fun.GetInt (verStr [2]);

			// isLoadExcelData first holds the APK comparison and is reset before the Excel
			// comparison below.
			isLoadExcelData = false;
			if (serverVer1 > localVer1 || (serverVer1 == localVer1 && (serverVer2 > localVer2 || (serverVer2 == localVer2 && serverVer3 > localVer3)))) {
				isLoadExcelData = true;
			}
			Debug.Log ("APK ver : " + localAPKVersion + " :: " + serverVer [0]);

			if (isLoadExcelData) {
				// A newer server APK ends the flow here: no data package is fetched and
				// OnHotUpdateFinished is not called.
				UIManager.instance.hotUpdatePanel.OnHotupdateShowDifferentAPK ();
			} else {
				//Apk 版本一致...檢查Excel, leveldata...

				string excelLocalVerStr = "00_000_00000";
				if (File.Exists (Config.PersistentPath + "/excelDataVER.txt")) {
					excelLocalVerStr = File.ReadAllText (Config.PersistentPath + "/excelDataVER.txt").Trim ();
				}
				string levelLocalVerStr = "00_000_00000";
				if (File.Exists (Config.PersistentPath + "/levelDataVER.txt")) {
					levelLocalVerStr = File.ReadAllText (Config.PersistentPath + "/levelDataVER.txt").Trim ();
				}

				// Trim also removes a carriage return left by splitting on '\n'.
				excelServerVerStr = serverVer [1].Trim ();
				levelServerVerStr = serverVer [2].Trim ();
				verStr = excelServerVerStr.Split ('_');

				int serverVer1_excel = Fun.GetInt (verStr [0]);
				int serverVer2_excel = Fun.GetInt (verStr [1]);
				int serverVer3_excel = Fun.GetInt (verStr [2]);

				verStr = excelLocalVerStr.Split ('_');
				localExcelVer = excelLocalVerStr;

				int localVer1_excel = Fun.GetInt (verStr [0]);
				int localVer2_excel = Fun.GetInt (verStr [1]);
				int localVer3_excel = Fun.GetInt (verStr [2]);


				verStr = levelServerVerStr.Split ('_');
				int serverVer1_level = Fun.GetInt (verStr [0]);
				int serverVer2_level = Fun.GetInt (verStr [1]);
				int serverVer3_level = Fun.GetInt (verStr [2]);

				verStr = levelLocalVerStr.Split ('_');
				localLevelVer = levelLocalVerStr;
				int localVer1_level = Fun.GetInt (verStr [0]);
				int localVer2_level = Fun.GetInt (verStr [1]);
				int localVer3_level = Fun.GetInt (verStr [2]);


				Debug.Log ("Excel ver : " + excelLocalVerStr + " :: " + excelServerVerStr);
				Debug.Log ("Level ver : " + levelLocalVerStr + " :: " + levelServerVerStr);

				isLoadExcelData = false;
				if (serverVer1_excel > localVer1_excel || (serverVer1_excel == localVer1_excel && (serverVer2_excel > localVer2_excel || (serverVer2_excel == localVer2_excel && serverVer3_excel > localVer3_excel)))) {
					isLoadExcelData = true;
				}

				isLoadLevelData = false;
				if (serverVer1_level > localVer1_level || (serverVer1_level == localVer1_level && (serverVer2_level > localVer2_level || (serverVer2_level == localVer2_level && serverVer3_level > localVer3_level)))) {
					isLoadLevelData = true;
				}

				if (isLoadExcelData) {
					verStr = excelServerVerStr.Split ('_');
					// The URL reuses the raw version parts, so 01_002_00010 gives addressPrefix +
					// "01_002/excelData_00010.zip".
					string dataUrl = addressPrefix + verStr [0] + "_" + verStr [1] + "/excelData_" + verStr [2] + ".zip";
					StartCoroutine (DoLoadExcelData (dataUrl, excelServerVerStr, isLoadLevelData, levelServerVerStr));
					// Passes the panel flags for the Excel and level downloads.
					UIManager.instance.hotUpdatePanel.StartLoadData (true, isLoadLevelData);
				} else if (isLoadLevelData) {
					verStr = levelServerVerStr.Split ('_');
					// Level packages sit under the first two parts of the level version itself,
					// unlike the PlayFab flow, which uses the Excel prefix.
					string dataUrl = addressPrefix + verStr [0] + "_" + verStr [1] + "/levelData_" + verStr [2] + ".zip";
					StartCoroutine (DoLoadLevelData (dataUrl, levelServerVerStr));
					UIManager.instance.hotUpdatePanel.StartLoadData (false, isLoadLevelData);
				} else {
					OnHotUpdateFinished ();
				}

			}
		} else {
			Debug.LogError (www.error);
			StartCoroutine (LoadGameVer (localAPKVersion));
		}
	}

	private IEnumerator DoLoadExcelData (string _dataUrl, string excelServerVer, bool isLoadLevel, string levelServerVer)
	{
		WWW www = new WWW (_dataUrl);
		Debug.Log ("Start Excel Load : " + _dataUrl);

		// Progress goes to the panel as the raw 0 to 1 fraction on every frame.
		while (!www.isDone) {
			UIManager.instance.hotUpdatePanel.OnUpdateProcess_LoadExcel (www.progress);
			yield return null;
		}
		if (string.IsNullOrEmpty (www.error)) {
			UIManager.instance.hotUpdatePanel.OnUpdateZip ();
			if (!Directory.Exists (Config.PersistentPath + "/tempFolder")) {
				Directory.CreateDirectory (Config.PersistentPath + "/tempFolder");
			}

			File.WriteAllBytes (Config.PersistentPath + "/tempFolder/tempFile.zip", www.bytes);

			ZipEntry zip = null;
			ZipInputStream zipInStream = null;
			zipInStream = new ZipInputStream (File.OpenRead (Config.PersistentPath + "/tempFolder/tempFile.zip"));


			int doneCount = 0;
			int randomWhileCount = 10;
			// Yields a frame after batches of entries: 10 first, then a random 7 to 11 checked
			// against the running count, so the next yield comes at the next multiple of the new
			// size.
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

			// Field and file are updated only after every entry is extracted, so a failed unpack
			// keeps the old recorded version.
			localExcelVer = excelServerVer;
			File.WriteAllText (Config.PersistentPath + "/excelDataVER.txt", excelServerVer);
			if (isLoadLevel) {
				string[] verStr = levelServerVer.Split ('_');
				// The level URL is built here from levelServerVer, using the same layout as in
				// LoadGameVer.
				string dataUrl = addressPrefix + verStr [0] + "_" + verStr [1] + "/levelData_" + verStr [2] + ".zip";
				StartCoroutine (DoLoadLevelData (dataUrl, levelServerVer));
			} else {
				OnHotUpdateFinished ();
			}


		} else {
			Debug.Log ("On Load Excel Data Failed : " + www.error);
			StartCoroutine (DoLoadExcelData (_dataUrl, excelServerVer, isLoadLevel, levelServerVer));
		}
	}

	private IEnumerator DoLoadLevelData (string _dataUrl, string lastestVerStr)
	{
		WWW www = new WWW (_dataUrl);
		Debug.Log ("Start Level Load : " + _dataUrl);

		while (!www.isDone) {
			UIManager.instance.hotUpdatePanel.OnUpdateProcess_LoadLevel (www.progress);
			yield return null;
		}
		if (string.IsNullOrEmpty (www.error)) {
			UIManager.instance.hotUpdatePanel.OnUpdateZip ();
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
			localLevelVer = lastestVerStr;
			File.WriteAllText (Config.PersistentPath + "/levelDataVER.txt", lastestVerStr);
			OnHotUpdateFinished ();
		} else {
			Debug.Log ("On Load Level Data Failed : " + www.error);
			StartCoroutine (DoLoadLevelData (_dataUrl, lastestVerStr));
		}
	}

	private void OnHotUpdateFinished ()
	{
		// Receives the APK version and whichever data versions are current, local or freshly
		// downloaded.
		UIManager.instance.hotUpdatePanel.OnHotupdateFinished (localAPKVer, localExcelVer, localLevelVer);
		Debug.Log ("OnHotUpdateFinished");
	}

	/*
	 * decompress src file, and save it to dest folder
	 */
	private static void UnzipFile (ZipEntry zip, ZipInputStream zipInStream, string dirPath)
	{
		// Works the same way as the PlayFab updater's UnzipFile: it skips empty names and entries
		// that resolve outside dirPath, creates folders for names ending in '/', and overwrites
		// files by copying the current entry.
		if (!string.IsNullOrEmpty (zip.Name)) {
			string destFile = dirPath;
			destFile += "/" + zip.Name;

			//replace window slash to net slash.
			destFile = destFile.Replace ("\\", "/");
			if (!Path.GetFullPath (destFile).StartsWith (Path.GetFullPath (dirPath + "/"))) {
				return;
			}

			if (IsDirectory (destFile)) {
				if (!Directory.Exists (destFile)) {
					Directory.CreateDirectory (destFile);
				}
			} else {


				FileStream file = null;
			
				if (File.Exists (destFile)) {
					File.Delete (destFile);
				}
				// The parent folder is everything before the last '/', and it is created before
				// the file is written.
				string folderPath = destFile.Remove (destFile.LastIndexOf ('/'));
				if (!Directory.Exists (folderPath)) {
					Directory.CreateDirectory (folderPath);
				}

				file = File.Create (destFile);

			
				int bufferSize = 2048;

				byte[] array = new byte[2048];
				while (true) {
					// Read returns 0 at the end of the current entry, which ends the 2048-byte
					// chunk copy.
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
	/// Checks only the last character; the path always starts with dirPath plus '/', so it is never
	/// empty.
	/// </summary>
	private static bool IsDirectory (string path)
	{
		if (path [path.Length - 1] == '/') {
			return true;
		}
		return false;
	}




}
