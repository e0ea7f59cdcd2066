/*
 * The combat HUD. It owns pools of floating texts for damage, crits, gold, soul, resists and loot,
 * plus player info bars, boss panels and floating HP bars. The Spawn methods turn a world position
 * into canvas coordinates through Camera.main and InputPosToScreenPos, take an inactive item from
 * the matching pool or create one, and start it. Items return to their pool by being deactivated
 * through OnRecycleDamageTxt or OnRecycleLootTxt. Each frame, Update refreshes the player bars and
 * moves every floating HP bar over its role. ResetUI destroys the boss and player panels between
 * runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Dest.Math;
using Dest.Collision;

public class UI_CombatField : MonoBehaviour {
    public List<UI_PlayerInfo> playerInfoList = new List<UI_PlayerInfo>();
    private List<UI_BossInfo> bossInfoList = new List<UI_BossInfo>();
    public UI_Controller_Input inputPanel;

    /// <summary>
    /// Pools: an entry is free when its GameObject is inactive in the hierarchy, and the Get
    /// methods add an entry whenever none is free.
    /// </summary>
    private List<UI_DamageTxt> dmgTxtList = new List<UI_DamageTxt>();
    private List<UI_DamageTxt> critdmgTxtList = new List<UI_DamageTxt>();
    private List<UI_DamageTxt> goldTxtList = new List<UI_DamageTxt>();
    private List<UI_DamageTxt> soulTxtList = new List<UI_DamageTxt>();
    private List<UI_DamageTxt> resistTxtList = new List<UI_DamageTxt>();
    private List<UI_LootTxt> lootTxtList = new List<UI_LootTxt>();
    public List<UI_FloatingHPBar> floatingHPList = new List<UI_FloatingHPBar>();
    private List<UI_LocalHintItem> localHintList = new List<UI_LocalHintItem>();

    public UI_DamageTxt dmgTxtPrefab;
    public UI_DamageTxt critdmgTxtPrefab;
    public UI_DamageTxt goldTxtPrefab;
    public UI_DamageTxt soulTxtPrefab;
    public UI_DamageTxt resistTxtPrefab;
    public UI_LootTxt lootTxtPrefab;
    public string resourceGatherPrefabPath;
    public Transform dmgTxtRoot;
    public UI_PlayerInfo playerInfoPrefab;
    public UI_BossInfo bossInfoPrefab;
    public UI_UnlockEquipment unlockEquipmentPanel;
    public UI_PlayerDetailInfoPanel playerDetailPanel;
    public UI_Conversation_BubbleManager bubbleConversationManager;
    public UI_FloatingHPBar floatingHPPrefab;
    public Transform floatingHPRoot;

    public Transform localHintRoot;
    public GameObject bloodFrameGO;
    public GameObject blackFrameGO;

    void Awake() {
        // The first loop takes items without releasing any, so the Get methods cannot hand back an
        // earlier one. The second loop indexes 0 to 9 and so relies on each list having reached
        // ten entries; deactivating them leaves them all free.
        for (int i = 0; i < 10; i++) {
            GetDamageGO();
            GetCritDamageGO();
            GetGoldTxtGO();
            GetSoulTxtGO();
            GetResistTxtGO();
            GetLootTxtGO();
        }
        for (int i = 0; i < 10; i++) {
            OnRecycleDamageTxt(dmgTxtList[i]);
            OnRecycleDamageTxt(critdmgTxtList[i]);
            OnRecycleDamageTxt(goldTxtList[i]);
            OnRecycleDamageTxt(soulTxtList[i]);
            OnRecycleDamageTxt(resistTxtList[i]);
            OnRecycleLootTxt(lootTxtList[i]);
        }
    }

    // Use this for initialization
    void Start () {
        // The detail panel starts hidden and anchored at the canvas centre.
        playerDetailPanel.gameObject.SetActive(false);
        playerDetailPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    public void InitUI() {
    }

    public void ResetUI() {
        Debug.LogError("reset ui");
        List<int> emptyItemList = new List<int>();

        // Both use-item displays get an empty list, so no items show after a reset.
        inputPanel.UpdateUseItem01(ref emptyItemList, 4);
        inputPanel.UpdateUseItem02(ref emptyItemList, 4);

        // Boss and player panels are destroyed rather than pooled. Dispose runs first so that no
        // role event still points at a destroyed panel.
        for (int i = 0; i < bossInfoList.Count; i++) {
            bossInfoList[i].Dispose();
            GameObject.Destroy(bossInfoList[i].gameObject);
        }
        bossInfoList.Clear();
        if (CombatFieldInfo.instance.mainPlayer != null) {
            CombatFieldInfo.instance.mainPlayer.CleanHPBottleEvent();
        }
        for (int i = 0; i < playerInfoList.Count; i++) {
            playerInfoList[i].Dispose();
            GameObject.Destroy(playerInfoList[i].gameObject);
        }
        playerInfoList.Clear();
        bloodFrameGO.gameObject.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
        // Player bars refresh before the CombatFieldInfo check, so they update even when there is
        // no combat field instance.
        for(int i = 0; i < playerInfoList.Count; i++) {
            playerInfoList[i].UpdatePlayerInfo();
        }
        if(CombatFieldInfo.instance == null) {
            return;
        }
        for (int i = 0; i < floatingHPList.Count; i++) {
            // WorldToScreenPoint gives pixels from the bottom-left corner. Subtracting half the
            // screen moves the origin to the centre: on 1920x1080, pixel (960,540) becomes (0,0)
            // before UIUtils converts it to canvas units.
            Vector3 pos = CameraManager.instance.combatCamera.WorldToScreenPoint(floatingHPList[i].ownerRole.position);
            pos.x -= UnityEngine.Screen.width / 2f;
            pos.y -= UnityEngine.Screen.height / 2f;
            Vector2 screenpos = UIUtils.DeviceScreenPosToScreenPos(new Vector2(pos.x, pos.y));
            floatingHPList[i].GetComponent<RectTransform>().anchoredPosition = screenpos;
        }

    }

    public void SpawnDamageTxtAtPos(string str,bool isCrit, DMGResult.ENUM_DMG_Type dmgType, Vector3 pos) {
        Color c = Color.white;
        int animIdx = 0;
        // Types not listed here, Normal among them, stay white; Heal and Poison are both green.
        switch (dmgType) {
            case DMGResult.ENUM_DMG_Type.E_Fire:
                c = Color.red;
                break;
            case DMGResult.ENUM_DMG_Type.E_Heal:
                c = Color.green;
                break;
            case DMGResult.ENUM_DMG_Type.E_Poison:
                c = Color.green;
                break;
            case DMGResult.ENUM_DMG_Type.E_Ice:
                c = Color.blue;
                break;
        }
        // Types other than Normal and Heal pop left or right at random: Random.Range with int
        // bounds excludes the upper bound, so animIdx is 1 or 2.
        if (dmgType != DMGResult.ENUM_DMG_Type.E_Normal && dmgType != DMGResult.ENUM_DMG_Type.E_Heal) {
            animIdx = UnityEngine.Random.Range(1, 3);
        }
        SpawnTxtAtPos(str, isCrit,pos, c, animIdx);
    }

    public void SpawnGoldTxtAtPos(string str,Vector3 pos) {
        UI_DamageTxt dmgTxt = GetGoldTxtGO();
        // InputPosToScreenPos takes and returns a Vector2, so z is dropped and the reused pos ends
        // with z 0.
        Vector3 vec3 = Camera.main.WorldToScreenPoint(pos);
        pos = InputPosToScreenPos(vec3);
        dmgTxt.GetComponent<RectTransform>().anchoredPosition = pos;
        dmgTxt.Update_DamageTxt(str, Color.yellow, 0);
    }

    public void SpawnSoulTxtAtPos(string str, Vector3 pos) {
        UI_DamageTxt dmgTxt = GetSoulTxtGO();
        Vector3 vec3 = Camera.main.WorldToScreenPoint(pos);
        pos = InputPosToScreenPos(vec3);
        dmgTxt.GetComponent<RectTransform>().anchoredPosition = pos;
        dmgTxt.Update_DamageTxt(str, Color.white, 0);
    }

    public void SpawnResistTxtAtPos(Vector3 pos) {
        UI_DamageTxt dmgTxt = GetResistTxtGO();
        Vector3 vec3 = Camera.main.WorldToScreenPoint(pos);
        pos = InputPosToScreenPos(vec3);
        dmgTxt.GetComponent<RectTransform>().anchoredPosition = pos;
        // The resist text is always the localized resist string in white, using the left pop
        // animation.
        dmgTxt.Update_DamageTxt(StaticDataManager.languageLib.GetLanaguage("uiText_Resist"), Color.white, 1);
    }

    public void SpawnLootTxtAtPos(StaticData_LootItem lootData, Vector3 pos) {
        UI_LootTxt lootTxt = GetLootTxtGO();
        Vector3 vec3 = Camera.main.WorldToScreenPoint(pos);
        pos = InputPosToScreenPos(vec3);
        lootTxt.GetComponent<RectTransform>().anchoredPosition = pos;
        lootTxt.UpdateLootData(lootData);
    }

    public void SpawnResouceGatherAtPos(StaticData_LootItem lootData, Vector3 pos, CombatRole role) {
        Vector3 vec3 = Camera.main.WorldToScreenPoint(pos);
        pos = InputPosToScreenPos(vec3);
        // The resource gather comes from ObjectPool rather than this panel's lists. It is parented
        // under the panel itself, not dmgTxtRoot, and its scale is reset because SetParent keeps
        // world scale by default.
        Transform tf = ObjectPool.instance.GetObjectByResPath(resourceGatherPrefabPath, false);
        UI_ResourceGather resourceGather = tf.GetComponent<UI_ResourceGather>();
        resourceGather.transform.SetParent(transform);
        resourceGather.GetComponent<RectTransform>().anchoredPosition = pos;
        resourceGather.transform.localScale = Vector3.one;
        resourceGather.Update_ResourceGather(lootData, role);
    }

    void SpawnTxtAtPos(string str, bool isCrit,Vector3 pos,Color c,int animIdx) {
        // Crits use their own pool and prefab; everything else here uses the normal damage pool.
        UI_DamageTxt dmgTxt = isCrit?GetCritDamageGO() : GetDamageGO();
        Vector3 vec3 = Camera.main.WorldToScreenPoint(pos);
        pos = InputPosToScreenPos(vec3);
        dmgTxt.GetComponent<RectTransform>().anchoredPosition = pos;
        dmgTxt.Update_DamageTxt(str, c, animIdx);
    }

    /// <summary>
    /// Recycling only deactivates the object; the next Get call for that pool finds it inactive and
    /// reuses it.
    /// </summary>
    public void OnRecycleDamageTxt(UI_DamageTxt dmgTxt) {
        dmgTxt.gameObject.SetActive(false);
    }

    public void OnRecycleLootTxt(UI_LootTxt lootTxt) {
        lootTxt.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// create player info bar and bind to player
    /// </summary>
    public void AddPlayerInfo(CombatRole_Player player) {
        // playerInfo starts as null, so the branch below always runs and each call creates a new
        // bar.
        UI_PlayerInfo playerInfo = null;

        if (playerInfo == null) {
            playerInfo = Instantiate(playerInfoPrefab);
            playerInfo.transform.SetParent(transform.FindChild("playerGroupRoot"));
            playerInfo.transform.localScale = Vector3.one;
            playerInfoList.Add(playerInfo);
        }
        playerInfo.gameObject.SetActive(true);
        // Count-1 is read after the Add, so bars sit 450 units apart: the first at x 0, the third
        // at x 900.
        playerInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2((playerInfoList.Count-1) * 450, 0);
        playerInfo.InitPlayerInfo(player);
    }
    
    public void ShowLootHint(CombatRole role, StaticData_LootItem lootData) {
        // Only the first bar whose owner matches the role gets the hint.
        for (int i = 0; i < playerInfoList.Count; i++) {
            if (playerInfoList[i].ownerPlayer == role) {
                playerInfoList[i].AddLootHint(lootData);
                break;
            }
        }
    }

    public void SubmitBossInfo(CombatRole role) {
        UI_BossInfo bossInfo = null;
        // The loop does not break, so when several panels are inactive the last one found is
        // reused.
        for (int i = 0; i < bossInfoList.Count; i++) {
            if (!bossInfoList[i].gameObject.activeSelf) {
                bossInfo = bossInfoList[i];
            }
        }

        if (bossInfo == null) {
            bossInfo = Instantiate(bossInfoPrefab);
            bossInfo.transform.SetParent(transform.FindChild("bossGroupRoot"));
            bossInfo.transform.localScale = Vector3.one;
            bossInfoList.Add(bossInfo);
        }
        bossInfo.gameObject.SetActive(true);
        // Moving the panel to the last sibling draws it over the other boss panels.
        bossInfo.transform.SetAsLastSibling();
        bossInfo.InitBossInfo(role);

    }

    public void ShowUnlockEquipment(StaticData_EquipItem equipData) {
        // While the combat panel is hidden, unlock notices are not shown.
        if (gameObject.activeInHierarchy) { 
            unlockEquipmentPanel.gameObject.SetActive(true);
            unlockEquipmentPanel.ShowUnlockEquipment(equipData);
        }
    }

    public void ShowUnlockPassive(StaticData_RolePassiveItem passiveData) {
        if (gameObject.activeInHierarchy) {
            unlockEquipmentPanel.gameObject.SetActive(true);
            unlockEquipmentPanel.ShowUnlockPassive(passiveData);
        }
    }

    /// <summary>
    /// Each Get method scans its pool for an inactive entry and reactivates it; otherwise it
    /// creates one under dmgTxtRoot and adds it to that pool.
    /// </summary>
    UI_DamageTxt GetDamageGO() {
        int i;
        for (i = 0; i < dmgTxtList.Count; i++) {
            if (!dmgTxtList[i].gameObject.activeInHierarchy) {
                dmgTxtList[i].gameObject.SetActive(true);
                return dmgTxtList[i];
            }
        }
        UI_DamageTxt dmgTxt = Instantiate<UI_DamageTxt>(dmgTxtPrefab);
        dmgTxt.transform.SetParent(dmgTxtRoot);
        // SetParent keeps world position, so only the local z is forced to 0, keeping x and y.
        dmgTxt.transform.localPosition = new Vector3(dmgTxt.transform.localPosition.x, dmgTxt.transform.localPosition.y, 0);
        dmgTxt.transform.localScale = Vector3.one;
        dmgTxtList.Add(dmgTxt);
        return dmgTxt;
    }

    UI_DamageTxt GetCritDamageGO() {
        int i;
        for (i = 0; i < critdmgTxtList.Count; i++) {
            if (!critdmgTxtList[i].gameObject.activeInHierarchy) {
                critdmgTxtList[i].gameObject.SetActive(true);
                return critdmgTxtList[i];
            }
        }
        UI_DamageTxt dmgTxt = Instantiate<UI_DamageTxt>(critdmgTxtPrefab);
        dmgTxt.transform.SetParent(dmgTxtRoot);
        dmgTxt.transform.localPosition = new Vector3(dmgTxt.transform.localPosition.x, dmgTxt.transform.localPosition.y, 0);
        dmgTxt.transform.localScale = Vector3.one;
        critdmgTxtList.Add(dmgTxt);
        return dmgTxt;
    }

    UI_DamageTxt GetGoldTxtGO() {
        int i;
        for (i = 0; i < goldTxtList.Count; i++) {
            if (!goldTxtList[i].gameObject.activeInHierarchy) {
                goldTxtList[i].gameObject.SetActive(true);
                return goldTxtList[i];
            }
        }
        UI_DamageTxt dmgTxt = Instantiate<UI_DamageTxt>(goldTxtPrefab);
        dmgTxt.transform.SetParent(dmgTxtRoot);
        dmgTxt.transform.localPosition = new Vector3(dmgTxt.transform.localPosition.x, dmgTxt.transform.localPosition.y, 0);
        dmgTxt.transform.localScale = Vector3.one;
        goldTxtList.Add(dmgTxt);
        return dmgTxt;
    }

    UI_DamageTxt GetSoulTxtGO() {
        int i;
        for (i = 0; i < soulTxtList.Count; i++) {
            if (!soulTxtList[i].gameObject.activeInHierarchy) {
                soulTxtList[i].gameObject.SetActive(true);
                return soulTxtList[i];
            }
        }
        UI_DamageTxt dmgTxt = Instantiate<UI_DamageTxt>(soulTxtPrefab);
        dmgTxt.transform.SetParent(dmgTxtRoot);
        dmgTxt.transform.localPosition = new Vector3(dmgTxt.transform.localPosition.x, dmgTxt.transform.localPosition.y, 0);
        dmgTxt.transform.localScale = Vector3.one;
        soulTxtList.Add(dmgTxt);
        return dmgTxt;
    }

    UI_DamageTxt GetResistTxtGO() {
        int i;
        for (i = 0; i < resistTxtList.Count; i++) {
            if (!resistTxtList[i].gameObject.activeInHierarchy) {
                resistTxtList[i].gameObject.SetActive(true);
                return resistTxtList[i];
            }
        }
        UI_DamageTxt dmgTxt = Instantiate<UI_DamageTxt>(resistTxtPrefab);
        dmgTxt.transform.SetParent(dmgTxtRoot);
        dmgTxt.transform.localPosition = new Vector3(dmgTxt.transform.localPosition.x, dmgTxt.transform.localPosition.y, 0);
        dmgTxt.transform.localScale = Vector3.one;
        resistTxtList.Add(dmgTxt);
        return dmgTxt;
    }

    UI_LootTxt GetLootTxtGO() {
        int i;
        for (i = 0; i < lootTxtList.Count; i++) {
            if (!lootTxtList[i].gameObject.activeInHierarchy) {
                lootTxtList[i].gameObject.SetActive(true);
                return lootTxtList[i];
            }
        }
        UI_LootTxt lootTxt = Instantiate<UI_LootTxt>(lootTxtPrefab);
        lootTxt.transform.SetParent(dmgTxtRoot);
        lootTxt.transform.localPosition = new Vector3(lootTxt.transform.localPosition.x, lootTxt.transform.localPosition.y, 0);
        lootTxt.transform.localScale = Vector3.one;
        lootTxtList.Add(lootTxt);
        return lootTxt;
    }

    /// <summary>
    /// Maps pixel coordinates to a 1920x1080 reference with the origin at the centre. On a 1280x720
    /// screen, pixel (1280,720) becomes ((1280-640)*1920/1280, (720-360)*1080/720) = (960,540).
    /// </summary>
    Vector2 InputPosToScreenPos(Vector2 inputPos) {
        float nx = (inputPos.x - Screen.width / 2f) * 1920f / UnityEngine.Screen.width;
        float ny = (inputPos.y - Screen.height / 2f) * 1080f / UnityEngine.Screen.height;
        return new Vector2(nx, ny);
    }

    public void ShowFailedPanel() {
        // The input panel is hidden so the end-of-run panel cannot be played through; UI_Failed
        // re-enables it on restart.
        inputPanel.gameObject.SetActive(false);
        UIManager.instance.ShowUI_Finish(false);
    }
    public void ShowVictoryPanel() {
        inputPanel.gameObject.SetActive(false);
        UIManager.instance.ShowUI_Finish(true);
    }

    /// <summary>
    /// At most one bar per role is kept: a repeat submit for a role that already has a bar returns
    /// without doing anything.
    /// </summary>
    public void SubmitFloatingHPBar(CombatRole role) {
        for (int i = 0; i < floatingHPList.Count; i++) {
            if (floatingHPList[i].ownerRole == role) {
                return;
            }
        }
        UI_FloatingHPBar bar = Instantiate(floatingHPPrefab);
        bar.transform.SetParent(floatingHPRoot);
        bar.transform.localScale = Vector3.one;
        bar.InitFloatingHPBar(role);
        floatingHPList.Add(bar);
    }

    public void RemoveFloatingHPBar(UI_FloatingHPBar hpbar) {
        // Only the first match is handled. The bar is disposed before its object is destroyed and
        // its entry removed, so Update no longer moves it.
        for (int i = floatingHPList.Count-1; i >= 0; i--) {
            if (floatingHPList[i] == hpbar) {
                floatingHPList[i].Dispose_FloatingHPBar();
                Destroy(floatingHPList[i].gameObject);
                floatingHPList.RemoveAt(i);
                break;
            }
        }
    }

    #region UI hand events
    public void OnBTNCallback_Pause() {
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");

        UIManager.instance.ShowUI_Pause();
        // Pausing sets Time.timeScale to 0 directly, not through TimeManager.
        Time.timeScale = 0;
    }
    #endregion
}
