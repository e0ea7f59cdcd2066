/*
 * Runs the start scene against a local folder serving as the update server and checks the hot
 * update that reads its version file and fetches data tables or level zips before the title
 * screen. Start writes the language file, builds the scene and may switch off the storage-address
 * updater so the PlayFab content path runs after ShowUI_Login. Title steps frames while recording
 * every distinct text the panel and log label show, so tests can check which stages ran. Dispose
 * clears the PlayFab settings before the base cleanup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using PlayFab;
using UnityEngine;
using Xunit;

public class HotUpdateTests : GameTest, IDisposable
{
	/// <summary>
	/// Every distinct text seen while stepping, in first-seen order.
	/// </summary>
	readonly List<string> shown = new List<string>();
	string server;

	/// <summary>
	/// Because the class lists IDisposable again, the interface call goes to this method, which
	/// resets PlayFab and then runs the base cleanup.
	/// </summary>
	public new void Dispose()
	{
		PlayFabSettings.TitleId = null;
		PlayFabSettings.ContentUrl = null;
		base.Dispose();
	}

	// the start scene in the chosen language, its storage address at the local server
	void Start(string language = "E_EN", bool storage = true)
	{
		File.WriteAllText(Path.Combine(persistentPath, "language.txt"), language);
		server = StartScene.PrepareServer(serverPath);
		StartScene.Build(server);
		// Switching the storage-address updater off leaves the update to the PlayFab content path.
		UIManager.instance.hotUpdatePanel.GetComponent<HotUpdate_AliYun>().enabled = storage;
		Engine.Step();
	}

	bool Title(int frames = 300)
	{
		return Engine.StepUntil(() =>
		{
			// Texts are sampled once a frame, so a stage shown for only a frame or two is still
			// caught.
			foreach (string text in new[] { UIManager.instance.hotUpdatePanel.infoText.text, HotUpdate.instance.logLabel.text })
				if (!shown.Contains(text)) shown.Add(text);
			return UIManager.instance.titlePanel.gameObject.activeSelf;
		}, frames);
	}

	string Lang(string key)
	{
		return StaticDataManager.languageLib.GetLanaguage(key);
	}

	void AssertDataLoaded()
	{
		// The stored data version must equal the server's, and the tables must be readable.
		Assert.Equal(StartScene.DataVersion, File.ReadAllText(Path.Combine(persistentPath, "excelDataVER.txt")));
		Assert.True(File.Exists(Path.Combine(persistentPath, "StaticDataTXT", "Config.txt")));
		Assert.NotNull(StaticDataManager.sceneLib.GetSceneDataById(101));
	}

	[Fact]
	public void StorageAddressDownloadsNewerDataThenShowsTheTitle()
	{
		Start("E_ZHCN");
		Assert.True(Title(), "the title screen did not show");

		AssertDataLoaded();
		Assert.Equal("正在下载数据...", Lang("uiText_Hotupdate_LoadExcel"));
		Assert.Contains(Lang("uiText_Hotupdate_CheckVersion"), shown);
		Assert.Contains(Lang("uiText_Hotupdate_LoadExcel"), shown);
		Assert.Contains(Lang("uiText_Hotupdate_Finished"), shown);
		// The version text reads app / data / level versions.
		Assert.Equal("0_1_1708010000 / 01_000_00001 / 00_000_00000", UIManager.instance.hotUpdatePanel.versionText.text);
	}

	[Fact]
	public void PlayFabContentDownloadsNewerDataThenShowsTheTitle()
	{
		Start("E_ZHCN", false);
		PlayFabSettings.ContentUrl = server;
		UIManager.instance.ShowUI_Login();
		Assert.True(Title(), "the title screen did not show");

		AssertDataLoaded();
		Assert.Equal("正在检查版本...", Lang("uiText_Hotupdate_loadingVerContent"));
		foreach (string key in new[] { "loadingVerUrl", "loadingVerContent", "loadingExcelUrl", "loadingLocalContent" })
			Assert.Contains(Lang("uiText_Hotupdate_" + key), shown);
		Assert.Contains(shown, s => s.StartsWith("正在下载数据..."));
	}

	[Fact]
	public void SameVersionsDownloadNothing()
	{
		CopyDataTables();
		// Local versions equal to the server's, so nothing should be fetched.
		File.WriteAllText(Path.Combine(persistentPath, "excelDataVER.txt"), StartScene.DataVersion);
		File.WriteAllText(Path.Combine(persistentPath, "levelDataVER.txt"), StartScene.LevelVersion);
		Start();
		Assert.True(Title(), "the title screen did not show");

		Assert.False(Directory.Exists(Path.Combine(persistentPath, "tempFolder")));
		Assert.DoesNotContain(Lang("uiText_Hotupdate_LoadExcel"), shown);
		Assert.Equal("0_1_1708010000 / 01_000_00001 / 00_000_00000", UIManager.instance.hotUpdatePanel.versionText.text);
	}

	[Fact]
	public void NewerAppVersionAsksToInstallAndLoadsNothing()
	{
		Start();
		// The server's version file lists app, data and level versions. An app version of 0_2
		// against the running 0_1 stops the update before any data loads.
		File.WriteAllText(Path.Combine(serverPath, "androidVer.txt"), "0_2_1708010000\n" + StartScene.DataVersion + "\n" + StartScene.LevelVersion);
		Assert.False(Title(100));

		Assert.Equal(Lang("uiText_Hotupdate_NewAPK"), UIManager.instance.hotUpdatePanel.infoText.text);
		Assert.False(File.Exists(Path.Combine(persistentPath, "excelDataVER.txt")));
		Assert.False(Directory.Exists(Path.Combine(persistentPath, "StaticDataTXT")));
		Assert.True(UIManager.instance.hotUpdatePanel.gameObject.activeSelf);
	}

	[Fact]
	public void UnreachableAddressIsLoggedAndTriedAgainUntilItAnswers()
	{
		Start();
		// Moving the folder leaves the address unreachable. A logged error count above 1 shows the
		// request was retried.
		Directory.Move(serverPath, serverPath + "_off");
		Engine.Step(20);
		Assert.Contains(LogCather.instance.errorOutput, l => l.log.Contains("androidVer.txt") && l.count > 1);
		Assert.True(UIManager.instance.hotUpdatePanel.gameObject.activeSelf);

		Directory.Move(serverPath + "_off", serverPath);
		Assert.True(Title(), "the title screen did not show once the address answered");
		AssertDataLoaded();
	}

	[Fact]
	public void NewerLevelVersionDownloadsTheLevelZip()
	{
		CopyDataTables();
		File.WriteAllText(Path.Combine(persistentPath, "excelDataVER.txt"), StartScene.DataVersion);
		Start();
		// Only the level version is newer. It splits into folder "00_000" and zip
		// "levelData_00002.zip", the path created next.
		File.WriteAllText(Path.Combine(serverPath, "androidVer.txt"), "0_1_1708010000\n" + StartScene.DataVersion + "\n00_000_00002");
		Directory.CreateDirectory(Path.Combine(serverPath, "00_000"));
		using (ZipOutputStream zip = new ZipOutputStream(File.Create(Path.Combine(serverPath, "00_000", "levelData_00002.zip"))))
		{
			zip.PutNextEntry(new ZipEntry("LevelData/Level_101.txt"));
			zip.Write(new byte[] { 49 }, 0, 1);
			// an entry naming a place outside the persistent folder is not written
			zip.PutNextEntry(new ZipEntry("../Level_101.txt"));
			zip.Write(new byte[] { 50 }, 0, 1);
		}
		Assert.True(Title(), "the title screen did not show");

		Assert.Equal("00_000_00002", File.ReadAllText(Path.Combine(persistentPath, "levelDataVER.txt")));
		Assert.Equal("1", File.ReadAllText(Path.Combine(persistentPath, "LevelData", "Level_101.txt")));
		// The entry pointing above the persistent folder left nothing outside it.
		Assert.False(File.Exists(Path.Combine(persistentPath, "..", "Level_101.txt")));
		Assert.Contains(Lang("uiText_Hotupdate_LoadLevel"), shown);
		Assert.DoesNotContain(Lang("uiText_Hotupdate_LoadExcel"), shown);
		Assert.EndsWith(" / 00_000_00002", UIManager.instance.hotUpdatePanel.versionText.text);
	}

	[Fact]
	public void EmptyPlayFabContentAddressFailsAndIsTriedAgain()
	{
		Start("E_EN", false);
		// With an empty address, the content request fails with ServiceUnavailable and is tried
		// again on later frames.
		PlayFabSettings.ContentUrl = "";
		UIManager.instance.ShowUI_Login();
		Assert.False(Title(20));
		Assert.Contains(LogCather.instance.errorOutput, l => l.log == "ServiceUnavailable" && l.count > 1);
		Assert.Equal(Lang("uiText_Hotupdate_loadingVerUrl"), HotUpdate.instance.logLabel.text);

		// Once the address is set, the next retry succeeds without a restart.
		PlayFabSettings.ContentUrl = server;
		Assert.True(Title(), "the title screen did not show once the content address was set");
		AssertDataLoaded();
	}
}
