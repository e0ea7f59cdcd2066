/*
 * Serializable group of stat Text references, assigned together as one field in the Inspector.
 */
using UnityEngine.UI;

[System.Serializable]
public class UI_PlayerDetailInfo_DetailAttrTextGroup {
    public Text spdText;
    public Text hpText;
    public Text atkText;
    public Text defText;
    public Text critText;
    public Text critBonusText;
    public Text cdText;
}
