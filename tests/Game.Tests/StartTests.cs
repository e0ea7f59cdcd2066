/*
 * Boots to the title and checks the result: the downloaded data version and static text files are
 * on disk, DataManager is initialised with 20 data tables, the field exists and only the title
 * panel shows.
 */
using System.IO;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void BootsToTheTitleWithTheDownloadedData()
	{
		BootToTitle();

		Assert.Equal(StartScene.DataVersion, File.ReadAllText(Path.Combine(persistentPath, "excelDataVER.txt")));
		Assert.True(File.Exists(Path.Combine(persistentPath, "StaticDataTXT", "LootItemLib.txt")));
		Assert.True(DataManager.isInit);
		Assert.Equal(20, StaticDataManager.gameDataList.Count);
		Assert.NotNull(StaticDataManager.roleLib.GetRoleItemById(1001));
		Assert.NotNull(CombatFieldInfo.instance);
		Assert.True(UIManager.instance.titlePanel.gameObject.activeSelf);
		Assert.False(UIManager.instance.hotUpdatePanel.gameObject.activeSelf);
		Assert.False(UIManager.instance.loadingPanel.gameObject.activeSelf);
	}
}
