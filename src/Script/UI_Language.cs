/*
 * Switches the UI language from a button, saves the choice to a file and reloads the combat field
 * screen.
 */
using UnityEngine;
using System.IO;

public class UI_Language : MonoBehaviour {
    //切换语言
    public void BTNCallback_ChangeLanguage(string value)
    {
        // Enum.Parse throws on a name that is not an ENUM_Lanaguage member, so button values must
        // match member names exactly.
        EnumDefine.ENUM_Lanaguage langType=(EnumDefine.ENUM_Lanaguage) System.Enum.Parse(typeof(EnumDefine.ENUM_Lanaguage), value);
   
         Config.USERLANGUAGE = langType;
         File.WriteAllText(Config.PersistentPath + "/language.txt",langType.ToString());
    
       //更换完一次后重新加载当前页面
         UIManager.instance.ShowUI_CombatField();
           PlayerInput.EnableInput ();
	}

}
