using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine and its own persistent data folder.
public abstract class GameTest : IDisposable
{
	protected readonly string persistentPath;
	protected readonly string serverPath;

	protected GameTest()
	{
		// Reset before the static state below is set, so nothing an earlier test left in the
		// engine reaches this one.
		Engine.Reset();
		// static state as a new process starts with it
		Config.USERLANGUAGE = EnumDefine.ENUM_Lanaguage.E_EN;
		PlayerInput.EnableInput();
		Store.AppStore.SetPaidForTest(false);
		UnityEngine.Advertisements.Advertisement.SetReadyForTest(false);
		Vungle.SetAdAvailableForTest(false);
		// A fresh folder for every test, so files written by one test never show up in another;
		// the persistent and server folders share this root.
		string root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		persistentPath = Path.Combine(root, "persistent");
		serverPath = Path.Combine(root, "server");
		Directory.CreateDirectory(persistentPath);
		// The engine reads its persistent data path from this variable.
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", persistentPath);
	}

	public void Dispose()
	{
		Engine.Reset();
		// Deleting the parent of persistentPath takes the server folder with it.
		Directory.Delete(Path.GetDirectoryName(persistentPath), true);
	}

	// The data tables as the hot update leaves them in the persistent folder.
	protected void CopyDataTables()
	{
		string target = Path.Combine(persistentPath, "StaticDataTXT");
		Directory.CreateDirectory(target);
		// Copies from the data folder beside the test build; existing files are overwritten.
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data", "StaticDataTXT")))
		{
			File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
		}
	}

	// Every table loaded as GameStarter loads them.
	protected void LoadGameData()
	{
		CopyDataTables();
		InitGameData();
	}

	// Every table in the persistent folder loaded as GameStarter loads them.
	protected void InitGameData()
	{
		StaticDataManager.InitLanguage();
		StaticDataManager.InitStaticData();
		foreach (GameData data in StaticDataManager.gameDataList)
		{
			data.InitGameData();
		}
	}

	// The start as the example runs it: the start scene against a local server, stepped to the title screen.
	protected void BootToTitle()
	{
		StartScene.Build(StartScene.PrepareServer(serverPath));
		Engine.Step();
		Assert.True(Engine.StepUntil(() => UIManager.instance.titlePanel.gameObject.activeInHierarchy, 3000), "the title screen did not show");
	}
}
