using System.IO;

public class DataManager {
	public static bool isInit = false;

	//the game data is being (re)loaded: isInit is set again once every table and the runtime data are in.
	public static void InitDataManager(){
		isInit = false;
		if(!Directory.Exists(Config.RuntimeData_PersistentPath)){
			Directory.CreateDirectory(Config.RuntimeData_PersistentPath);
		}
	}
}
