/*
 * Keeps one persistent UI controller that switches the game between full-screen panels and shows a
 * viewer for captured log entries. Each ShowUI_ method sets the active flag of every panel and of
 * logPanel, turns on exactly one panel, and then calls that panel's own setup method with any
 * arguments it was given. InitUI prepares some panels ahead of time. BTNCallback_ShowLog reads the
 * error, warning and normal lists of LogCather.instance and lays them out as stacked rows. Those
 * rows come from a pool that GetLogText reuses or grows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned unconditionally in Awake, so if a second UIManager wakes, it replaces this
    /// reference. Code that needs to switch screens reaches the panels through it.
    /// </summary>
    public static UIManager instance;

    public Camera uiCamera;
    /// <summary>
    /// No panel reference is ever assigned in this class, so all of them must be linked on the
    /// component before any ShowUI_ method runs. Every ShowUI_ method touches every one of them, so
    /// one missing reference makes every screen switch throw a NullReferenceException.
    /// </summary>
    public UI_HotUpdate hotUpdatePanel;
    public UI_Login loginPanel;
    public UI_Title titlePanel;
    public UI_Loading loadingPanel;
    public UI_CombatField combatfieldPanel;
    public UI_Pause pasuePanel;
    public UI_Finished finishePanel;
    public UI_TalentPanel talentPanel;
    public UI_EquipUpgradePanel equipUpgradepanel;
    public UI_AdLoading adloadingPanel;
    public UI_Language languagePanel;
    public UI_MultiPlay multiPlayPanel;
    public UI_WheelLottery wheelLotteryPanel;
    public UI_ShowBoss showBossPanel;
    public UI_AdActiveObject_Confirm adConfirmPanel;
    public UI_MonsterLib_Manager monsterLibPanel;
    public UI_PassiveUpgradePanel passiveUpgradePanel;
    public UI_RentPetManager rentPetPanel;
    public UI_Donate donatePanel;

    /// <summary>
    /// The ShowUI_ methods switch logPanel on only for the title, loading and pause screens.
    /// logShowPanel, the log viewer, is switched only by the two BTNCallback_ log methods and is
    /// left alone by screen changes.
    /// </summary>
    public GameObject logPanel;
    public GameObject logShowPanel;
    /// <summary>
    /// Serves as the template that new log rows are cloned from. Its parent is where the clones are
    /// placed, and BTNCallback_ShowLog sets that parent's height to fit all rows.
    /// </summary>
    public GameObject logTextPrefab;
    /// <summary>
    /// Pool of log rows, where an inactive row counts as free. Rows are hidden but never destroyed
    /// or removed, so the list only grows, up to the largest number of entries shown at once.
    /// </summary>
    public List<Image> logTextList;
 
    public Text preloadtext;
    private void Awake()
    {
        // Awake runs before any Start method, so other components can use UIManager.instance from
        // their own Start.
        instance = this;
        // Keeps this object and its child hierarchy alive across scene loads, so the panel
        // references stay valid after a scene change. Unity applies this only to root objects.
        DontDestroyOnLoad(this.gameObject);
    }
    public void InitUI()
    {
        // The talent panel is initialized only here. The monster library is initialized here and
        // again each time ShowUI_MonsterLib opens it.
        talentPanel.Init_TalentPanel();
        // A TextAsset named InitLanguage must exist under a Resources folder. Otherwise the
        // as-cast yields null and reading .text throws, which stops InitUI before the monster
        // library is initialized.
        preloadtext.text = (Resources.Load("InitLanguage", typeof(TextAsset)) as TextAsset).text;
        monsterLibPanel.Init_UIMonsterLib();
    }
    /// <summary>
    /// Because each ShowUI_ method writes every panel's flag explicitly, the result never depends
    /// on which screen was showing before. A newly added panel field must be added to every one of
    /// these methods, or it will keep whatever state the previous screen left it in.
    /// </summary>
    public void ShowUI_Hotupdate(bool isStartInTestMode)
    {
        hotUpdatePanel.gameObject.SetActive(true);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        combatfieldPanel.gameObject.SetActive(false);
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);

        // The panel is activated before its setup call, so the setup runs on an active object.
        // This matters if it starts coroutines, which Unity refuses on inactive objects. The
        // test-mode flag is passed through unchanged.
        hotUpdatePanel.InitUI_HotUpdate(isStartInTestMode);
    }
    /// <summary>
    /// 显示登录界面
    /// </summary>
    public void ShowUI_Login()
    {
        // Shows only the login panel, with the log button hidden. StartLogin is called after
        // activation, in the same order as the other screens.
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(true);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        combatfieldPanel.gameObject.SetActive(false);
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);

        loginPanel.StartLogin();

    }
    /// <summary>
    /// 显示主界面
    /// </summary>
    public void ShowUI_Title()
    {
        // The title screen is one of the three screens that turn logPanel on, so the log viewer
        // can be opened from here. InitTitlePanel refreshes the panel each time it is shown.
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(true);
        loadingPanel.gameObject.SetActive(false);
        combatfieldPanel.gameObject.SetActive(false);
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(true);
        titlePanel.InitTitlePanel();
    }
    /// <summary>
    /// 显示Loading
    /// </summary>
    public void ShowUI_Loading()
    {
        // Loading also keeps logPanel visible. InitLoading runs on every call, so the loading
        // panel is reset each time it is entered.
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(true);
        combatfieldPanel.gameObject.SetActive(false);
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(true);
        loadingPanel.InitLoading();
    }
    /// <summary>
    /// 显示战斗场界面
    /// </summary>
    public void ShowUI_CombatField()
    {
        // The combat field gets no setup call, unlike most screens, so its contents stay as they
        // were when it was last hidden. This also holds after returning from the pause panel.
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        combatfieldPanel.gameObject.SetActive(true);
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// 显示暂停界面
    /// </summary>
    public void ShowUI_Pause()
    {
        // The pause panel replaces the combat field rather than overlaying it, because
        // combatfieldPanel is switched off here. Going back means calling ShowUI_CombatField
        // again. logPanel is shown here as well.
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        combatfieldPanel.gameObject.SetActive(false);
        pasuePanel.gameObject.SetActive(true);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(true);
        pasuePanel.InitUI_Pause();
    }

    public void ShowUI_Talent()
    {
        // Switches to the talent panel and refreshes it with Update_TalentPanel(true). The meaning
        // of the flag is defined by that panel.
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        combatfieldPanel.gameObject.SetActive(false);
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(true);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        talentPanel.Update_TalentPanel(true);
    }

     /// <summary>
    /// 显示装备升级
    /// </summary>
    public void ShowUI_EquipUpgrade()
    {
        // Only the equipment upgrade panel is shown. Its OpenEquipUpgradePanel call runs on every
        // entry.
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        combatfieldPanel.gameObject.SetActive(false);
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(true);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        equipUpgradepanel.OpenEquipUpgradePanel();
    }

     /// <summary>
    /// 显示广告读取界面
    /// </summary>
    public void ShowUI_AdLoading(ActiveObject_Base activeObj)
    {
        // The ad loading panel receives the active object that requested it and gets it unchanged
        // through Init_ADLoading.
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        combatfieldPanel.gameObject.SetActive(false);
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(true);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        adloadingPanel.Init_ADLoading(activeObj);
    }
     /// <summary>
    /// 显示语言界面
    /// </summary>
    public void ShowUI_Language()
    {
        // Only activates the language panel and calls no setup on it, so any refresh must happen
        // inside that panel.
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        combatfieldPanel.gameObject.SetActive(false);
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(true);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);

    }

    /// <summary>
    /// 显示多人匹配
    /// </summary>
    public void ShowUI_MultiPlay()
    {
        // Shows the multiplayer panel without a setup call, just as the language and combat field
        // screens do.
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        combatfieldPanel.gameObject.SetActive(false);
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(true);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
    }
     /// <summary>
    /// 显示抽奖
    /// </summary>
    public void ShowUI_WheelLottery()
    {
        // Init_WheelLottery runs after activation on every entry, so the lottery panel is rebuilt
        // each time it is opened.
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        combatfieldPanel.gameObject.SetActive(false);
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(true);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        wheelLotteryPanel.Init_WheelLottery();

    }

    /// <summary>
    /// 显示Boss界面
    /// </summary>
    public void ShowUI_ShowBoss(StaticData_RoleItem bossData)
    {
        // The boss data is handed straight to UpdateShowBoss, so the panel shows whichever boss
        // the caller passes.
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        combatfieldPanel.gameObject.SetActive(false);
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(true);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        showBossPanel.UpdateShowBoss(bossData);

    }

    /// <summary>
    /// The finish panel is told through isWin which outcome to display. All other panels, including
    /// the combat field, are hidden.
    /// </summary>
    public void ShowUI_Finish(bool isWin)
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        combatfieldPanel.gameObject.SetActive(false);
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(true);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        finishePanel.Update_FinishedPanel(isWin);
    }

    /// <summary>
    /// The player, the price and the callback are all forwarded to the confirmation panel, which
    /// from then on holds the callback. This method neither invokes it nor waits for a result.
    /// </summary>
    public void ShowUI_ADConfirm(CombatRole_Player player, int price,Action<bool> resultcb)
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        combatfieldPanel.gameObject.SetActive(false);
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(true);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);

        adConfirmPanel.Init_AdActiveObject_Confirm(player, price, resultcb);
    }

    /// <summary>
    /// 显示怪物图鉴
    /// </summary>
    public void ShowUI_MonsterLib()
    {
        // The monster library is re-initialized here even though InitUI already did so once, so it
        // reflects data that changed since startup.
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        combatfieldPanel.gameObject.SetActive(false);
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(true);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        monsterLibPanel.Init_UIMonsterLib();
    }

    /// <summary>
    /// 显示被动升级界面
    /// </summary>
    public void ShowUI_PassiveUpgrade()
    {
        // Update_PassiveUpgradePanel refreshes the passive upgrade panel each time it is opened.
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        combatfieldPanel.gameObject.SetActive(false);
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(true);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        passiveUpgradePanel.Update_PassiveUpgradePanel();
    }

    /// <summary>
    /// 显示租宠界面
    /// </summary>
    public void ShowUI_RentPet()
    {
        // The rent-pet panel is set up with Init_UIRentPet after it is activated.
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        combatfieldPanel.gameObject.SetActive(false);
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(true);
        donatePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        rentPetPanel.Init_UIRentPet();
    }

    /// <summary>
    /// 显示捐献界面
    /// </summary>
    public void ShowUI_Donate(ActiveObject_Donate donateNPC)
    {
        // The donation panel is updated with the specific donate object that triggered it.
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        combatfieldPanel.gameObject.SetActive(false);
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(true);
        logPanel.gameObject.SetActive(false);
        donatePanel.Update_Donate(donateNPC);
    }

    /// <summary>
    /// 关闭日志
    /// </summary>
    public void BTNCallback_CloseLog()
    {
        // Only hides the viewer. The pooled rows keep their text and active state until the next
        // BTNCallback_ShowLog resets them.
        logShowPanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// 显示日志
    /// </summary>
    public void BTNCallback_ShowLog()
    {

        // Rebuilds the whole list on each call, in three passes: errors, then warnings, then
        // normal entries. Rows are placed by explicit positions rather than by a layout component.
        logShowPanel.gameObject.SetActive(true);

        // Hiding every row first marks the whole pool free, so GetLogText hands rows out again
        // from the start of the list. It also keeps rows from an earlier, longer listing from
        // staying visible.
        for (int i = 0; i < logTextList.Count; i++)
        {
            logTextList[i].gameObject.SetActive(false);
        }

        // Running total of vertical space used. Each row is placed at minus this value, and after
        // the three passes it becomes the content height.
        float offsetY = 0;

        //显示错误日志
        for (int i = 0; i < LogCather.instance.errorOutput.Count; i++)
        {
            // Each entry gets its own row. When no inactive row is left, GetLogText clones a new
            // one, so any number of entries can be shown.
            Image logText = GetLogText();
            // Error rows get their own tint, and warning rows below get a different one. Normal
            // rows set no color.
            logText.color = new Color(1, 0.5921569f, 0.5921569f, 1);
            // The row text is the message, then the count in square brackets, then a blank line,
            // then the stack. For example, a message "X" with count 3 becomes "X[3]", a blank
            // line, then the stack lines.
            logText.GetComponentInChildren<Text>().text = LogCather.instance.errorOutput[i].log + "[" + LogCather.instance.errorOutput[i].count + "]" + "\n\n" + LogCather.instance.errorOutput[i].stack;


            // Only the stack's lines are counted for the height. The message line and the blank
            // separator are covered by the fixed 40 added below. A trailing newline still produces
            // an extra empty element, so it adds one line of height.
            string[] strs = LogCather.instance.errorOutput[i].stack.Split('\n');

            //把文字尺寸先设置为显示区域，设置文字后，自动调整尺寸
            logText.rectTransform.sizeDelta = new Vector2(1700, 1000);
            // Height is 20 per stack line plus 40. A stack split into 4 parts gives 4*20+40 = 120,
            // and an empty stack still gives 1 part and 60.
            logText.rectTransform.sizeDelta = new Vector2(1700, strs.Length * 20 + 40);
            // Negative offsets place each row below the one before it. The first row sits at 0.
            logText.rectTransform.anchoredPosition = new Vector2(0, -offsetY);
            // Advances by the row's height plus a 10-unit gap. After rows of 120 and 60, offsetY
            // is 130 and then 200.
            offsetY += strs.Length * 20 + 40 + 10;
        }
        //显示警告日志
        for (int i = 0; i < LogCather.instance.warningOutput.Count; i++)
        {
            // Warnings continue from the offset where the errors ended, so they always appear
            // below every error row.
            Image logText = GetLogText();
            logText.color = new Color(1, 0.972549f, 0.5803922f, 1);
            logText.GetComponentInChildren<Text>().text = LogCather.instance.warningOutput[i].log + "[" + LogCather.instance.warningOutput[i].count + "]" + "\n\n" + LogCather.instance.warningOutput[i].stack;

            // Uses the same line-count rule as the error rows, so the two kinds of rows size
            // alike.
            string[] strs = LogCather.instance.warningOutput[i].stack.Split('\n');

            //把文字尺寸先设置为显示区域，设置文字后，自动调整尺寸
            logText.rectTransform.sizeDelta = new Vector2(1700, 1000);
            // Same height formula as for errors: 20 per stack line plus 40.
            logText.rectTransform.sizeDelta = new Vector2(1700, strs.Length * 20 + 40);
            logText.rectTransform.anchoredPosition = new Vector2(0, -offsetY);
            offsetY += strs.Length * 20 + 40 + 10;
        }
        //显示普通日志
        for (int i = 0; i < LogCather.instance.logOutput.Count; i++)
        {
            // Normal entries come last and leave the row's color untouched.
            Image logText = GetLogText();
            logText.GetComponentInChildren<Text>().text = LogCather.instance.logOutput[i].log + "[" + LogCather.instance.logOutput[i].count + "]" + "\n\n" + LogCather.instance.logOutput[i].stack;

            // The stack is split on newlines just as in the two passes above.
            string[] strs = LogCather.instance.logOutput[i].stack.Split('\n');

            //把文字尺寸先设置为显示区域，设置文字后，自动调整尺寸
            logText.rectTransform.sizeDelta = new Vector2(1700, 1000);
            // Height follows the same 20-per-line plus 40 rule as in the other two passes.
            logText.rectTransform.sizeDelta = new Vector2(1700, strs.Length * 20 + 40);
            logText.rectTransform.anchoredPosition = new Vector2(0, -offsetY);
            // After this pass, offsetY includes the 10-unit gap after the last row of all three
            // lists.
            offsetY += strs.Length * 20 + 40 + 10;
        }

        //设置content区域
        logTextPrefab.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1700, offsetY);
    }
    /// <summary>
    /// 获取一个未使用的日志文本
    /// </summary>
    public Image GetLogText()
    {
        // Linear scan in list order, so the earliest free row is always reused first.
        for (int i = 0; i < logTextList.Count; i++)
        {
            if (!logTextList[i].gameObject.activeSelf)
            {
                // The row is activated before it is returned, so the next call will not hand out
                // the same row again during one listing.
                logTextList[i].gameObject.SetActive(true);
                return logTextList[i];
            }
        }

        // Reached only when every pooled row is active.
        GameObject obj = Instantiate(logTextPrefab);
        // The clone goes under the template's parent, so it sits in the same content area that
        // BTNCallback_ShowLog sizes.
        obj.transform.SetParent(logTextPrefab.transform.parent);
        // SetParent keeps the world transform by default, which can leave an odd local scale.
        // Resetting it to one makes the clone match the template's size.
        obj.transform.localScale = Vector3.one;
        // GetComponentInChildren looks at the clone's root first and then its children. The Image
        // it finds is what the pool stores, and that Image's own active flag is what marks the row
        // as used.
        Image logText = obj.GetComponentInChildren<Image>();
        // The new row is not activated here, so it keeps the active state copied from the template
        // when it was cloned.
        logTextList.Add(logText);
        return logText;
    }
}
