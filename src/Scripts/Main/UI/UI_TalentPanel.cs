/*
 * Builds a talent map once from static data: lines placed and rotated in grid units, then one
 * clickable icon with a level label for each map entry. The map is then refreshed from the main
 * player's soul and the runtime talent levels. Init_TalentPanel must run before
 * Update_TalentPanel, because the icon and label lists are filled in map order and are later
 * indexed by that same position. Selecting an icon shows its details. Learning checks the level
 * cap, the prerequisites and the soul, then spends soul, raises the level, saves and redraws.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_TalentPanel : MonoBehaviour {
    public Transform talentMapRoot;
    public Image talentIconPrefab;
    public Text talentLevelPrefab;
    public Image talentLinePrefab;
    public float mapGridSize = 200f;

    public Text soulText;
    public GameObject talentDetailPanel;
    public Text talentNameText;
    public Text talentDesText;
    public Text talentCostText;
    public Text hintText;

    private List<Image> talentIconList = new List<Image>();
    private List<Text> talentLevelTextList = new List<Text>();
    private Dictionary<int, Image> lineDic = new Dictionary<int, Image>();
    private StaticData_TalentMapItem curMapItem;

    public void Init_TalentPanel() {
        StaticData_TalentMapLine[] mapLineList = StaticDataManager.talentMapLib.mapLineList;
        for (int i = 0; i < mapLineList.Length; i++) {
            Image line = Instantiate(talentLinePrefab);
            line.transform.SetParent(talentMapRoot);
            line.transform.localScale = Vector3.one;
            // Example: a line starting at (1,2) with mapGridSize 200 sits at (200,400). An offset
            // of (3,4) gives a length of 5*200 = 1000 and an angle of about 53 degrees.
            line.rectTransform.anchoredPosition = mapLineList[i].lineStartPos * mapGridSize;
            line.rectTransform.sizeDelta = new Vector2(mapLineList[i].lineOffset.magnitude * mapGridSize, line.rectTransform.sizeDelta.y);
            line.transform.localEulerAngles = new Vector3(0, 0, Mathf.Atan2(mapLineList[i].lineOffset.y, mapLineList[i].lineOffset.x) * Mathf.Rad2Deg);
            // Line ids must be unique: a repeated id, or a second Init call, makes Dictionary.Add
            // throw.
            lineDic.Add(mapLineList[i].lineId, line);
        }

        StaticData_TalentMapItem[] mapList = StaticDataManager.talentMapLib.talentMapList;
        for (int i = 0; i < mapList.Length; i++) {
            Image icon = Instantiate(talentIconPrefab);
            icon.transform.SetParent(talentMapRoot);
            icon.transform.localScale = Vector3.one;
            icon.rectTransform.anchoredPosition = new Vector2(mapList[i].mapPos.x, mapList[i].mapPos.y) * mapGridSize;
            icon.sprite = UIUtils.GetTalentIconSprite(StaticDataManager.talentLib.GetTalentById(mapList[i].talentId).talentIcon);
            // The id is copied to a local so each listener captures its own entry's id rather than
            // the shared loop variable.
            int talentMapId = mapList[i].talentMapId;
            icon.GetComponent<Button>().onClick.AddListener(() => OnBTNCallback_SelectTalent(talentMapId));
            talentIconList.Add(icon);

            // The label is parented to the icon so it moves with it, and its list index matches
            // the icon's.
            Text levelText = Instantiate(talentLevelPrefab);
            levelText.transform.SetParent(icon.transform);
            levelText.transform.localScale = Vector3.one;
            talentLevelTextList.Add(levelText);
        }
    }

    public void Update_TalentPanel(bool isResetSelect) {
        soulText.text = "" + CombatFieldInfo.instance.mainPlayer.soul;

        StaticData_TalentMapItem[] mapList = StaticDataManager.talentMapLib.talentMapList;
        for (int i = 0; i < mapList.Length; i++) {
            // Levels are looked up by map id, not by talent id, so two map entries sharing one
            // talent keep separate levels.
            int level = RuntimeDataManager.talentData.GetTalentLv(mapList[i].talentMapId);
            // A talent is open only when every prerequisite is at level 1 or more. Closed ones,
            // and the lines they list, turn gray.
            bool isOpen = IsConditionOk(mapList[i]);
            talentLevelTextList[i].text = level + "/" + StaticDataManager.talentLib.GetTalentById(mapList[i].talentId).talentMaxStack;
            talentIconList[i].color = isOpen ? Color.white : Color.gray;
            for (int j = 0; j < mapList[i].lineIdList.Length; j++) {
                // A line listed by two map entries takes the colour of the later one in map order.
                // An id missing from lineDic throws KeyNotFoundException.
                lineDic[mapList[i].lineIdList[j]].color = isOpen ? Color.white : Color.gray;
            }
        }

        // A reset clears the selection and hides the details. Otherwise an open selection is
        // redrawn, so its level and cost colour reflect the current soul.
        if (isResetSelect) {
            curMapItem = null;
            talentDetailPanel.SetActive(false);
        } else if (curMapItem != null) {
            ShowTalentDetail();
        }
    }

    bool IsConditionOk(StaticData_TalentMapItem mapItem) {
        for (int i = 0; i < mapItem.talentConditionList.Length; i++) {
            // An empty condition list passes. Example: conditions [3,7] with levels 2 and 0 fail
            // on 7.
            if (RuntimeDataManager.talentData.GetTalentLv(mapItem.talentConditionList[i]) <= 0) {
                return false;
            }
        }
        return true;
    }

    void ShowTalentDetail() {
        StaticData_TalentItem talent = StaticDataManager.talentLib.GetTalentById(curMapItem.talentId);
        talentDetailPanel.SetActive(true);
        talentNameText.text = talent.talentName + " " + RuntimeDataManager.talentData.GetTalentLv(curMapItem.talentMapId) + "/" + talent.talentMaxStack;
        talentDesText.text = talent.talentDes;
        talentCostText.text = "" + curMapItem.costValue;
        // Red means the current soul is below the cost, e.g. soul 40 against cost 50.
        talentCostText.color = CombatFieldInfo.instance.mainPlayer.soul < curMapItem.costValue ? Color.red : Color.white;
        // This clears a failure hint left by an earlier learn attempt.
        hintText.text = string.Empty;
    }

    public void OnBTNCallback_SelectTalent(int talentMapId) {
        curMapItem = StaticDataManager.talentMapLib.GetTalentMapById(talentMapId);
        ShowTalentDetail();
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
    }

    public void OnBTNCallback_LearnTalent() {
        // A talent must be selected first: while curMapItem is null, as before any click or after
        // a reset, this line throws.
        StaticData_TalentItem talent = StaticDataManager.talentLib.GetTalentById(curMapItem.talentId);
        int curSoul = CombatFieldInfo.instance.mainPlayer.soul;
        string failKey = null;
        // The checks run in this order, so a maxed talent reports the cap even when soul is also
        // short. Example: level 3 of max 3 gives MaxLevel, and level 1 with an unmet prerequisite
        // gives ConditionNotMet.
        if (RuntimeDataManager.talentData.GetTalentLv(curMapItem.talentMapId) >= talent.talentMaxStack) {
            failKey = "uiText_Talent_MaxLevel";
        } else if (!IsConditionOk(curMapItem)) {
            failKey = "uiText_Talent_ConditionNotMet";
        } else if (curSoul < curMapItem.costValue) {
            failKey = "uiText_Talent_NotEnoughSoul";
        }
        if (failKey != null) {
            hintText.text = StaticDataManager.languageLib.GetLanaguage(failKey);
            SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Error");
            return;
        }

        // The reduced soul goes to both the live player and the world data before the level rises.
        // The panel is then redrawn with the selection kept, so the details show the new level and
        // cost colour.
        curSoul -= curMapItem.costValue;
        CombatFieldInfo.instance.mainPlayer.SetSoul(curSoul);
        RuntimeDataManager.worldData.SetCurSoul(curSoul, true);
        RuntimeDataManager.talentData.Talent_LevelUp(curMapItem.talentMapId);
        RuntimeDataManager.UpdateUserData(true, true, false, false, false, false);
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_CraftEquip_success");
        Update_TalentPanel(false);
    }

    public void BTNCallback_OnClose() {
        UIManager.instance.ShowUI_CombatField();
        PlayerInput.EnableInput();
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
    }
}
