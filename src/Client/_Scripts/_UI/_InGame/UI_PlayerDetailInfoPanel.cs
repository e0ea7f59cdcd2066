/*
 * Fills an in-game player detail panel from a CombatRole_Player and breaks the player's stats down
 * by where they come from. UpdatePlayerDetail stores the player and fills the summary view: final
 * stats, equipment, passive stack counters, passive detail rows and loot icons.
 * BTNCallback_OnShowAttrDetail then reads that stored player to fill six breakdown columns: base
 * values, equipment with enchantments, fixed-id passives, other passives, talents plus weapon
 * adjustment, and buffs plus temporary passives. Dispose_PlayerDetailInfoPanel destroys or
 * recycles the created rows and icons and clears the stored player, so the breakdown can only be
 * shown between an update and a dispose.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using EnumDefine;

/// <summary>
/// Every public reference below is assigned in the Unity inspector, and the methods use them
/// without null checks.
/// </summary>
public class UI_PlayerDetailInfoPanel : MonoBehaviour
{
    /// <summary>
    /// Child panel holding the summary view. UpdatePlayerDetail shows it and
    /// Dispose_PlayerDetailInfoPanel hides it, while the component's own GameObject is hidden by
    /// BTNCallback_OnHideDetail.
    /// </summary>
    public GameObject detailPanel;
    public Text hpText;
    public Text spdText;
    public Text atkText;
    public Text defText;
    public Text crtText;
    public Text critBonusText;
    public Text cdText;
    /// <summary>
    /// Weapon and armor slots are filled with each item's data, level and enchantment string, and
    /// are reset through Dispose_EquipUpgradeItem when the panel is disposed.
    /// </summary>
    public UI_EquipUpgrade_Item wpnInfo;
    public UI_EquipUpgrade_Item armorInfo;
    /// <summary>
    /// Parent for passive rows, which are cloned from the prefab below. Its height is recomputed
    /// from the number of rows built in each update.
    /// </summary>
    public Transform detail_PassiveRoot;
    public UI_PlayerInfo_Detail_PassiveItem detail_PassiveItemPrefab;
    /// <summary>
    /// Counters showing the summed stacks of the five passive ids that UpdatePlayerDetail tallies
    /// instead of listing them as rows.
    /// </summary>
    public Text hpPassiveCountText;
    public Text atkPassiveCountText;
    public Text defPassiveCountText;
    public Text crtPassiveCountText;
    public Text heartPassiveCountText;
    /// <summary>
    /// Parent for loot icons. The icons come from UIUtils.GetLootItem and are returned to
    /// ObjectPool on dispose.
    /// </summary>
    public Transform lootItemRoot;
    public Text lootItemCountText;
    /// <summary>
    /// Inventory container that is shown or hidden by the inventory toggle. It starts hidden again
    /// after BTNCallback_OnHideDetail.
    /// </summary>
    public GameObject lootItemGO;
    /// <summary>
    /// Attribute breakdown popup. It is filled only in BTNCallback_OnShowAttrDetail.
    /// </summary>
    public GameObject attrDetailPanelGO;

    /// <summary>
    /// The six breakdown columns. Each one exposes speed, HP, attack, defense, crit, crit bonus and
    /// cooldown Text fields, written by one Show method apiece.
    /// </summary>
    public UI_PlayerDetailInfo_DetailAttrTextGroup baseGroup;
    public UI_PlayerDetailInfo_DetailAttrTextGroup equipGroup;
    public UI_PlayerDetailInfo_DetailAttrTextGroup attrPassiveGroup;
    public UI_PlayerDetailInfo_DetailAttrTextGroup passiveGroup;
    public UI_PlayerDetailInfo_DetailAttrTextGroup talnentGroup;
    public UI_PlayerDetailInfo_DetailAttrTextGroup buffGroup;
    /// <summary>
    /// Green used for positive values on Text components: 41/255 and 112/255 correspond to the 0x29
    /// and 0x70 bytes of greenColorStr.
    /// </summary>
    public static Color greenColor = new Color(41f / 255f, 112f / 255f, 0f, 1);
    /// <summary>
    /// The same green as a hex string for rich-text color tags inside a single Text. Change it
    /// together with greenColor so the two kinds of output keep matching.
    /// </summary>
    public static string greenColorStr = "#297000FF";
    /// <summary>
    /// Player captured by UpdatePlayerDetail and read by every Show method. It is null again after
    /// Dispose_PlayerDetailInfoPanel.
    /// </summary>
    private CombatRole_Player player;
    /// <summary>
    /// Tracks whether the inventory container is open. BTNCallback_OnToggleInventory flips it, and
    /// hiding the panel resets it to false.
    /// </summary>
    private bool isOpenInventory;
    /// <summary>
    /// Passive rows created with Instantiate. They are destroyed, not pooled, both when trimmed and
    /// on dispose.
    /// </summary>
    private List<UI_PlayerInfo_Detail_PassiveItem> detail_PassiveItemList = new List<UI_PlayerInfo_Detail_PassiveItem>();
    /// <summary>
    /// Loot icons taken from the pool during the last update, kept so dispose can recycle each one.
    /// </summary>
    private List<UI_LootItemIcon> lootItemList = new List<UI_LootItemIcon>();

    /// <summary>
    /// Fills the summary view for the given player and makes the panel visible. It is the entry
    /// point that must run before any attribute breakdown, because it sets the stored player.
    /// </summary>
    public void UpdatePlayerDetail(CombatRole_Player ownerPlayer)
    {
        // Stored for the Show methods called later from the breakdown button.
        player = ownerPlayer;

        gameObject.SetActive(true);
        detailPanel.SetActive(true);
        hpText.text = ownerPlayer.roleAttr.curMaxHP.ToString();
        // Move speed is shown as a truncated percentage, so 112.7 becomes "112%".
        spdText.text = ((int)ownerPlayer.roleAttr.moveSpeed.current) + "%";
        atkText.text = "" + Mathf.FloorToInt(ownerPlayer.atk);
        // Defense is the flat equipment defense plus the current base defense, scaled by one plus
        // the defense percent. For example, (10 + 20) * (1 + 0.5) = 45, and the cast truncates
        // toward zero.
        defText.text = "" + (int)((ownerPlayer.equipManager.baseDef + ownerPlayer.roleAttr.defBase.current)
                                                               * (1f + ownerPlayer.roleAttr.defPer.current));
        // Crit is shown as stored, with no scaling, before the percent sign.
        crtText.text = "" + ownerPlayer.roleAttr.crit.current + "%";
        // Crit bonus is kept as a fraction, so 0.5 shows as "50%" after multiplying by 100 and
        // truncating.
        critBonusText.text = "" + (int)(ownerPlayer.roleAttr.critBonus.current * 100) + "%";
        // Cooldown is shown relative to 100, so a current value of -20 shows as "80%".
        float cooldown = 100f + ownerPlayer.roleAttr.cooldown.current;
        cdText.text = ((int)cooldown) + "%";

        // The level is passed twice, presumably as both the current and target level, so the
        // upgrade item shows no change. The trailing false is handed through unchanged.
        wpnInfo.Update_EquipUpgradeItem(ownerPlayer.equipManager.weaponData, ownerPlayer.equipManager.wpnLevel,
                                                      ownerPlayer.equipManager.wpnLevel, ownerPlayer.equipManager.wpnEnchant, false);
        armorInfo.Update_EquipUpgradeItem(ownerPlayer.equipManager.armorData, ownerPlayer.equipManager.armorLevel,
                                                        ownerPlayer.equipManager.armorLevel, ownerPlayer.equipManager.armorEnchant, false);

        // Stacks of passives with these exact ids are summed into the counters instead of becoming
        // detail rows. The trailing notes on each line give the id each counter matches.
        int hpPassiveCount = 0; //3012002
        int atkPassiveCount = 0; //3012000
        int defPassiveCount = 0; //3012001
        int crtPassiveCount = 0; //3012003
        int heartPassiveCount = 0; //3990001

        // Counts only rows created in this call. It drives the scroll height below, so rows kept
        // from an earlier call do not add to it.
        int detail_PassiveItemCount = 0;
        // An if/else chain routes each passive either into a counter, adding its currentStack, or
        // to the detail row branch.
        for (int i = 0; i < ownerPlayer.passiveManager.passiveList.Count; i++)
        {
            if (ownerPlayer.passiveManager.passiveList[i].passiveData.passiveId == 3012002)
            {
                hpPassiveCount += ownerPlayer.passiveManager.passiveList[i].currentStack;
            }
            else if (ownerPlayer.passiveManager.passiveList[i].passiveData.passiveId == 3012000)
            {
                atkPassiveCount += ownerPlayer.passiveManager.passiveList[i].currentStack;
            }
            else if (ownerPlayer.passiveManager.passiveList[i].passiveData.passiveId == 3012001)
            {
                defPassiveCount += ownerPlayer.passiveManager.passiveList[i].currentStack;
            }
            else if (ownerPlayer.passiveManager.passiveList[i].passiveData.passiveId == 3012003)
            {
                crtPassiveCount += ownerPlayer.passiveManager.passiveList[i].currentStack;
            }
            else if (ownerPlayer.passiveManager.passiveList[i].passiveData.passiveId == 3990001)
            {
                heartPassiveCount += ownerPlayer.passiveManager.passiveList[i].currentStack;
            }
            else
            {
                // Uses the passive list index, not the row count, to decide whether a new row is
                // needed. Rows already held for lower indexes are left as they are and not
                // refreshed.
                if (i >= detail_PassiveItemList.Count)
                {
                    UI_PlayerInfo_Detail_PassiveItem detailPassiveItem = GameObject.Instantiate(detail_PassiveItemPrefab);
                    // SetParent keeps world space by default, which can change the clone's scale
                    // under a scaled canvas. Resetting localScale to one keeps rows at their
                    // prefab size.
                    detailPassiveItem.transform.SetParent(detail_PassiveRoot);
                    detailPassiveItem.transform.localScale = Vector3.one;
                    string passiveName = ownerPlayer.passiveManager.passiveList[i].passiveData.passiveName;
                    string passiveDes = ownerPlayer.passiveManager.passiveList[i].passiveData.passiveDes;
                    // A revive passive that has already been used gets a localized "isUsed" suffix
                    // in parentheses appended to its description.
                    if (ownerPlayer.passiveManager.passiveList[i] is RolePassiveItem_Revive)
                    {
                        RolePassiveItem_Revive revive = (RolePassiveItem_Revive)ownerPlayer.passiveManager.passiveList[i];
                        if (revive.isUsedRevive)
                        {
                            passiveDes = passiveDes + "(" + StaticDataManager.languageLib.GetLanaguage("isUsed") + ")";
                        }
                    }
                    detailPassiveItem.UpdatePassiveItem(passiveName,passiveDes);
                    detail_PassiveItemList.Add(detailPassiveItem);
                    // Incremented only when a row is actually built, for the height calculation.
                    detail_PassiveItemCount += 1;
                }
            }
        }

        // Removes rows at indexes at or past the current passive count. Walking backwards means
        // each RemoveAt only shifts entries that have already been visited.
        for (int i = detail_PassiveItemList.Count - 1; i >= ownerPlayer.passiveManager.passiveList.Count; i--)
        {
            Destroy(detail_PassiveItemList[i].gameObject);
            detail_PassiveItemList.RemoveAt(i);
        }

        atkPassiveCountText.text = "" + atkPassiveCount;
        defPassiveCountText.text = "" + defPassiveCount;
        crtPassiveCountText.text = "" + crtPassiveCount;
        hpPassiveCountText.text = "" + hpPassiveCount;
        heartPassiveCountText.text = "" + heartPassiveCount;

        // sizeDelta is read, changed and written back because Vector2 is a value type. Only the
        // height changes.
        Vector2 size = detail_PassiveRoot.GetComponent<RectTransform>().sizeDelta;
        // The height is the larger of 700 (28 * 25) and 200 per new row. For example, 2 rows give
        // max(700, 400) = 700, and 5 rows give 1000.
        size.y = Mathf.Max(28f * 25, detail_PassiveItemCount * 200);
        detail_PassiveRoot.GetComponent<RectTransform>().sizeDelta = size;

        // Empties the tracking list before it is refilled with icons for the current inventory.
        lootItemList.Clear();
        int count = 0;
        int allLootCount = 0;
        // Each dictionary entry is keyed by item id with the held count as its value, giving one
        // icon per distinct item.
        foreach (KeyValuePair<int, int> kv in ownerPlayer.inventory.inventoryDic)
        {
            // Icons come from a shared pool. Dispose_PlayerDetailInfoPanel recycles those tracked
            // in lootItemList into ObjectPool.
            UI_LootItemIcon lootItem = UIUtils.GetLootItem();
            lootItem.transform.SetParent(lootItemRoot);
            lootItem.transform.localScale = Vector3.one;
            lootItem.UpdateLootItemHas(kv.Key, true, kv.Value);
            // The text shows total item quantity, summed over stacks, not the number of distinct
            // items.
            allLootCount += kv.Value;
            lootItemList.Add(lootItem);
            count += 1;
        }
        lootItemCountText.text = "" + allLootCount;
        // Width is fixed at 535. Height is 120 * count / 4 in integer math, with a floor of 650.
        // For example, 30 items give 3600 / 4 = 900, and 10 items give 300, so the height is 650.
        lootItemRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(535f, Mathf.Max(120 * count / 4, 650));
    }

    /// <summary>
    /// Releases everything UpdatePlayerDetail created and clears the stored player. After this, the
    /// Show methods would dereference null until the next update.
    /// </summary>
    public void Dispose_PlayerDetailInfoPanel()
    {
        for (int i = 0; i < detail_PassiveItemList.Count; i++)
        {
            // Passive rows were cloned with Instantiate, so they are destroyed rather than
            // returned to a pool.
            GameObject.Destroy(detail_PassiveItemList[i].gameObject);
        }
        detail_PassiveItemList.Clear();

        for (int i = 0; i < lootItemList.Count; i++)
        {
            // Loot icons go back to the pool through their transforms. This must pair with
            // UIUtils.GetLootItem used in the update.
            ObjectPool.instance.RecycleObject(lootItemList[i].transform);
        }
        lootItemList.Clear();

        wpnInfo.Dispose_EquipUpgradeItem();
        armorInfo.Dispose_EquipUpgradeItem();

        detailPanel.SetActive(false);
        player = null;
    }

    /// <summary>
    /// Close button for the whole panel. It disposes the content first, then hides the panel, the
    /// breakdown popup and the inventory, so the next open starts in the default state.
    /// </summary>
    public void BTNCallback_OnHideDetail()
    {
        Dispose_PlayerDetailInfoPanel();
        gameObject.SetActive(false);
        attrDetailPanelGO.SetActive(false);
        isOpenInventory = false;
        // Forces the inventory container closed so it matches the reset flag.
        OnCloseInventory();
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
    }

    /// <summary>
    /// Flips the flag first and then applies it, so successive clicks alternate between open and
    /// closed, starting from closed.
    /// </summary>
    public void BTNCallback_OnToggleInventory()
    {
        isOpenInventory = !isOpenInventory;
        if (isOpenInventory)
        {
            OnOpenInventory();
        }
        else
        {
            OnCloseInventory();
        }
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
    }

    /// <summary>
    /// Both helpers only toggle the container's visibility. The icons inside are created and
    /// released by the update and dispose methods.
    /// </summary>
    private void OnOpenInventory()
    {
        lootItemGO.gameObject.SetActive(true);
    }

    private void OnCloseInventory()
    {
        lootItemGO.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the breakdown popup and fills all six columns. It requires the player stored by
    /// UpdatePlayerDetail, and every Show method dereferences it without a check.
    /// </summary>
    public void BTNCallback_OnShowAttrDetail()
    {
        attrDetailPanelGO.SetActive(true);
        ShowBaseString();
        ShowEquipString();
        ShowPassiveAttrInfo();
        ShowTalentAttrInfo();
        ShowBuffAttrInfo();
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
    }

    /// <summary>
    /// Hides only the popup and leaves the summary panel and its content in place.
    /// </summary>
    public void BTNCallback_OnHideAttrDetail(int attrType)
    {
        attrDetailPanelGO.SetActive(false);
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
    }

    /// <summary>
    /// Shows the player's unmodified base values in white, since this column is the baseline and
    /// has no sign to color.
    /// </summary>
    private void ShowBaseString()
    {
        float speed = player.roleAttr.moveSpeed.basic;
        float hp = player.roleAttr.maxHP.basic;
        float atk = player.roleAttr.atkBase.basic;
        float def = player.roleAttr.defBase.basic;
        float crit = player.roleAttr.crit.basic;
        float critBonus = player.roleAttr.critBonus.basic;
        // Cooldown is offset by 100 like the summary, so a basic value of 0 shows as 100.
        float cd = player.roleAttr.cooldown.basic + 100f;

        baseGroup.spdText.text = "" + speed;
        baseGroup.hpText.text = "" + hp;
        baseGroup.atkText.text = "" + atk;
        baseGroup.defText.text = "" + def;
        baseGroup.critText.text = "" + crit;
        // The crit bonus fraction is converted to percentage points, so 0.25 shows as 25.
        baseGroup.critBonusText.text = "" + (critBonus * 100f);
        baseGroup.cdText.text = "" + cd;
        baseGroup.spdText.color = Color.white;
        baseGroup.hpText.color = Color.white;
        baseGroup.atkText.color = Color.white;
        baseGroup.defText.color = Color.white;
        baseGroup.critText.color = Color.white;
        baseGroup.critBonusText.color = Color.white;
        baseGroup.cdText.color = Color.white;
    }

    /// <summary>
    /// Sums the stat contributions of the equipped weapon and armor at their stored enhancement
    /// levels, plus their ATTR enchantments, and shows them with sign-based colors.
    /// </summary>
    private void ShowEquipString()
    {
        int cgSpeed = 0;
        float cgHpValue = 0f;
        float cgAtkValue = 0f;
        float cgDefValue = 0f;
        int cgCrit = 0;
        float cgCritBonus = 0f;
        int cgCd = 0;

        // An empty weapon slot contributes nothing, and the sums stay at zero.
        if (player.equipManager.weaponData != null)
        {
            // The level is looked up by equipment id in runtime data rather than taken from
            // equipManager.wpnLevel. It then indexes every per-level stat array below, so it must
            // be within each array's length.
            int enhanceLevel = RuntimeDataManager.equipData.GetEquipLevel(player.equipManager.weaponData.equipId);

            cgSpeed += player.equipManager.weaponData.baseSpeed[enhanceLevel];
            cgHpValue += player.equipManager.weaponData.baseHP[enhanceLevel];
            cgAtkValue += player.equipManager.weaponData.baseAtk[enhanceLevel];
            cgDefValue += player.equipManager.weaponData.baseDef[enhanceLevel];
            cgCrit += player.equipManager.weaponData.baseCrit[enhanceLevel];
            cgCd += player.equipManager.weaponData.baseCooldown[enhanceLevel];

            if (player.equipManager.wpnEnchant != null)
            {
                // The enchantment string is split into entries. Each entry is then split on ':'
                // into a type tag, an attribute name and a value, such as ATTR:E_Crit:5.
                string[] enchantStrArr = DataUtils.SplitStringToStringList(player.equipManager.wpnEnchant);
                for (int j = 0; j < enchantStrArr.Length; j++)
                {
                    string[] strSplitArr = enchantStrArr[j].Split(':');
                    // Only entries tagged ATTR add stats. Entries with any other tag are skipped
                    // here.
                    if (strSplitArr[0] == "ATTR")
                    {
                        // Enum.Parse throws ArgumentException when the name is not a member of
                        // ENUM_CombatFieldAttrType, so the enchantment data must use exact enum
                        // names.
                        ENUM_CombatFieldAttrType attrType = (ENUM_CombatFieldAttrType)System.Enum.Parse(typeof(ENUM_CombatFieldAttrType), strSplitArr[1]);
                        int attrValue = Fun.GetInt(strSplitArr[2]);
                        switch (attrType)
                        {
                            // Crit bonus enchantments add nothing to this column. Matching this,
                            // its crit bonus text is written as a constant "0" below.
                            case ENUM_CombatFieldAttrType.E_CritBonus:
                                break;
                            case ENUM_CombatFieldAttrType.E_MoveSpeed:
                                cgSpeed += attrValue;
                                break;
                            case ENUM_CombatFieldAttrType.E_MaxHPValue:
                                cgHpValue += attrValue;
                                break;
                            case ENUM_CombatFieldAttrType.E_BaseATK:
                                cgAtkValue += attrValue;
                                break;
                            case ENUM_CombatFieldAttrType.E_BaseDEF:
                                cgDefValue += attrValue;
                                break;
                            case ENUM_CombatFieldAttrType.E_Crit:
                                cgCrit += attrValue;
                                break;
                            case ENUM_CombatFieldAttrType.E_Cooldown:
                                cgCd += attrValue;
                                break;
                        }
                    }
                }
            }
        }

        // The armor slot repeats the weapon logic, adding into the same sums, so the column shows
        // the combined total of both slots.
        if (player.equipManager.armorData != null)
        {
            int enhanceLevel = RuntimeDataManager.equipData.GetEquipLevel(player.equipManager.armorData.equipId);

            cgSpeed += player.equipManager.armorData.baseSpeed[enhanceLevel];
            cgHpValue += player.equipManager.armorData.baseHP[enhanceLevel];
            cgAtkValue += player.equipManager.armorData.baseAtk[enhanceLevel];
            cgDefValue += player.equipManager.armorData.baseDef[enhanceLevel];
            cgCrit += player.equipManager.armorData.baseCrit[enhanceLevel];
            cgCd += player.equipManager.armorData.baseCooldown[enhanceLevel];
            if (player.equipManager.armorEnchant != null)
            {
                string[] enchantStrArr = DataUtils.SplitStringToStringList(player.equipManager.armorEnchant);
                for (int j = 0; j < enchantStrArr.Length; j++)
                {
                    string[] strSplitArr = enchantStrArr[j].Split(':');
                    if (strSplitArr[0] == "ATTR")
                    {
                        ENUM_CombatFieldAttrType attrType = (ENUM_CombatFieldAttrType)System.Enum.Parse(typeof(ENUM_CombatFieldAttrType), strSplitArr[1]);
                        int attrValue = Fun.GetInt(strSplitArr[2]);
                        switch (attrType)
                        {
                            case ENUM_CombatFieldAttrType.E_CritBonus:
                                break;
                            case ENUM_CombatFieldAttrType.E_MoveSpeed:
                                cgSpeed += attrValue;
                                break;
                            case ENUM_CombatFieldAttrType.E_MaxHPValue:
                                cgHpValue += attrValue;
                                break;
                            case ENUM_CombatFieldAttrType.E_BaseATK:
                                cgAtkValue += attrValue;
                                break;
                            case ENUM_CombatFieldAttrType.E_BaseDEF:
                                cgDefValue += attrValue;
                                break;
                            case ENUM_CombatFieldAttrType.E_Crit:
                                cgCrit += attrValue;
                                break;
                            case ENUM_CombatFieldAttrType.E_Cooldown:
                                cgCd += attrValue;
                                break;
                        }
                    }
                }
            }
        }

        // Values are written raw, with no percent scaling, because equipment stats and
        // enchantments are summed in their stored units.
        equipGroup.spdText.text = "" + cgSpeed;
        equipGroup.hpText.text = "" + cgHpValue;
        equipGroup.atkText.text = "" + cgAtkValue;
        equipGroup.defText.text = "" + cgDefValue;
        equipGroup.critText.text = "" + cgCrit;
        equipGroup.critBonusText.text = "0";
        // Cooldown is displayed negated, while its color below follows the sign of the sum. So a
        // sum of 10 shows as "-10" in green.
        equipGroup.cdText.text = "" + (-cgCd);
        // White means zero, green means a positive sum and red a negative one.
        equipGroup.spdText.color = cgSpeed == 0 ? Color.white : cgSpeed > 0 ? greenColor : Color.red;
        equipGroup.hpText.color = cgHpValue == 0 ? Color.white : cgHpValue > 0 ? greenColor : Color.red;
        equipGroup.atkText.color = cgAtkValue == 0 ? Color.white : cgAtkValue > 0 ? greenColor : Color.red;
        equipGroup.defText.color = cgDefValue == 0 ? Color.white : cgDefValue > 0 ? greenColor : Color.red;
        equipGroup.critText.color = cgCrit == 0 ? Color.white : cgCrit > 0 ? greenColor : Color.red;
        equipGroup.critBonusText.color = Color.white;
        equipGroup.cdText.color = cgCd == 0 ? Color.white : cgCd > 0 ? greenColor : Color.red;
    }

    /// <summary>
    /// Sums passive contributions into two columns. Passives with the five tallied ids feed
    /// attrPassiveGroup, limited to HP, attack, defense and crit. Other passives feed passiveGroup
    /// only when their type is E_ExtraAttrImprove.
    /// </summary>
    public void ShowPassiveAttrInfo()
    {
        float bg_maxHpValue = 0;
        float bg_atkValue = 0f;
        float bg_defValue = 0f;
        float bg_critValue = 0f;
        float maxSpeedPer = 0f;
        float maxHpValue = 0f;
        float maxHpPer = 0f;
        float atkValue = 0f;
        float atkPer = 0f;
        float defValue = 0f;
        float defPer = 0f;
        float critValue = 0f;
        float critBonusValue = 0f;
        float cdValue = 0f;
        // 常驻BUFF
        for (int i = 0; i < player.passiveManager.passiveList.Count; i++)
        {
            StaticData_RolePassiveItem passiveData = player.passiveManager.passiveList[i].passiveData;
            // Passives without static data are skipped entirely.
            if (passiveData != null)
            {
                // These are the same five ids that UpdatePlayerDetail counts instead of listing as
                // rows.
                if (passiveData.passiveId == 3012002 || passiveData.passiveId == 3012000 ||
                   passiveData.passiveId == 3012001 || passiveData.passiveId == 3012003
                   || passiveData.passiveId == 3990001)
                {
                    // The runtime passive level selects which parameter string applies, so it must
                    // be a valid index into paramList.
                    int passiveLevel = RuntimeDataManager.passiveData.GetPassiveLevel(passiveData.passiveId);
                    string[] attrStrArr = DataUtils.SplitStringToStringList(passiveData.paramList[passiveLevel]);
                    for (int j = 0; j < attrStrArr.Length; j++)
                    {
                        string[] strSplitArr = attrStrArr[j].Split(':');
                        // Passive parameter entries have no ATTR tag, so the attribute name comes
                        // first and the value second, and names must exactly match the enum or
                        // Parse throws.
                        ENUM_CombatFieldAttrType attrType = (ENUM_CombatFieldAttrType)System.Enum.Parse(typeof(ENUM_CombatFieldAttrType), strSplitArr[0]);
                        switch (attrType)
                        {
                            case ENUM_CombatFieldAttrType.E_MaxHPValue:
                                // Each entry is multiplied by the passive's stack count. For
                                // example, a value of 20 with 3 stacks adds 60.
                                bg_maxHpValue += player.passiveManager.passiveList[i].currentStack * Fun.GetFloat(strSplitArr[1]);
                                break;
                            case ENUM_CombatFieldAttrType.E_BaseATK:
                                bg_atkValue += player.passiveManager.passiveList[i].currentStack * Fun.GetFloat(strSplitArr[1]);
                                break;
                            case ENUM_CombatFieldAttrType.E_BaseDEF:
                                bg_defValue += player.passiveManager.passiveList[i].currentStack * Fun.GetFloat(strSplitArr[1]);
                                break;
                            case ENUM_CombatFieldAttrType.E_Crit:
                                bg_critValue += player.passiveManager.passiveList[i].currentStack * Fun.GetFloat(strSplitArr[1]);
                                break;
                            // For the tallied passives, speed, percent, crit bonus and cooldown
                            // entries are ignored. Their columns are written as constants "0"
                            // below.
                            default:
                                break;
                        }
                    }
                }
                else
                {
                    // Passives of any other type contribute nothing to either column.
                    if (passiveData.passiveType == ENUM_RolePassiveType.E_ExtraAttrImprove)
                    {
                        int passiveLevel = RuntimeDataManager.passiveData.GetPassiveLevel(passiveData.passiveId);
                        string[] attrStrArr = DataUtils.SplitStringToStringList(passiveData.paramList[passiveLevel]);
                        for (int j = 0; j < attrStrArr.Length; j++)
                        {
                            string[] strSplitArr = attrStrArr[j].Split(':');
                            ENUM_CombatFieldAttrType attrType = (ENUM_CombatFieldAttrType)System.Enum.Parse(typeof(ENUM_CombatFieldAttrType), strSplitArr[0]);
                            switch (attrType)
                            {
                                case ENUM_CombatFieldAttrType.E_MoveSpeed:
                                    maxSpeedPer += player.passiveManager.passiveList[i].currentStack * Fun.GetFloat(strSplitArr[1]);
                                    break;
                                case ENUM_CombatFieldAttrType.E_MaxHPValue:
                                    maxHpValue += player.passiveManager.passiveList[i].currentStack * Fun.GetFloat(strSplitArr[1]);
                                    break;
                                case ENUM_CombatFieldAttrType.E_MaxHPPercent:
                                    // Percent entries are stored as fractions and converted to
                                    // points per entry. For example, 0.1 with 2 stacks adds 20.
                                    maxHpPer += player.passiveManager.passiveList[i].currentStack * (Fun.GetFloat(strSplitArr[1]) * 100f);
                                    break;
                                case ENUM_CombatFieldAttrType.E_BaseATK:
                                    atkValue += player.passiveManager.passiveList[i].currentStack * Fun.GetFloat(strSplitArr[1]);
                                    break;
                                case ENUM_CombatFieldAttrType.E_PercentATK:
                                    atkPer += player.passiveManager.passiveList[i].currentStack * (Fun.GetFloat(strSplitArr[1]) * 100f);
                                    break;
                                case ENUM_CombatFieldAttrType.E_BaseDEF:
                                    defValue += player.passiveManager.passiveList[i].currentStack * Fun.GetFloat(strSplitArr[1]);
                                    break;
                                case ENUM_CombatFieldAttrType.E_PercentDEF:
                                    defPer += player.passiveManager.passiveList[i].currentStack * (Fun.GetFloat(strSplitArr[1]) * 100f);
                                    break;
                                case ENUM_CombatFieldAttrType.E_Crit:
                                    critValue += player.passiveManager.passiveList[i].currentStack * Fun.GetFloat(strSplitArr[1]);
                                    break;
                                case ENUM_CombatFieldAttrType.E_CritBonus:
                                    critBonusValue += player.passiveManager.passiveList[i].currentStack * Fun.GetFloat(strSplitArr[1]);
                                    break;
                                case ENUM_CombatFieldAttrType.E_Cooldown:
                                    cdValue += player.passiveManager.passiveList[i].currentStack * Fun.GetFloat(strSplitArr[1]);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }

        // This column has no percent parts, so each field is a plain number colored by its own
        // sign.
        attrPassiveGroup.spdText.text = "0";
        attrPassiveGroup.hpText.text = "" + bg_maxHpValue;
        attrPassiveGroup.atkText.text = "" + bg_atkValue;
        attrPassiveGroup.defText.text = "" + bg_defValue;
        attrPassiveGroup.critText.text = "" + bg_critValue;
        attrPassiveGroup.critBonusText.text = "0";
        attrPassiveGroup.cdText.text = "0";
        attrPassiveGroup.spdText.color = Color.white;
        attrPassiveGroup.hpText.color = bg_maxHpValue == 0f ? Color.white : bg_maxHpValue > 0f ? greenColor : Color.red;
        attrPassiveGroup.atkText.color = bg_atkValue == 0f ? Color.white : bg_atkValue > 0f ? greenColor : Color.red;
        attrPassiveGroup.defText.color = bg_defValue == 0f ? Color.white : bg_defValue > 0f ? greenColor : Color.red;
        attrPassiveGroup.critText.color = bg_critValue == 0f ? Color.white : bg_critValue > 0f ? greenColor : Color.red;
        attrPassiveGroup.critBonusText.color = Color.white;
        attrPassiveGroup.cdText.color = Color.white;
        
        // Flat values are colored by the Text color, while a nonzero percent is appended through
        // rich-text tags with its own sign color.
        passiveGroup.spdText.text = "" + maxSpeedPer;
        string colorStr = maxHpPer == 0f ? "#FFFFFFFF" : maxHpPer > 0f ? greenColorStr : "#FF0000FF";
        // For example, a flat 120 and a percent of 15 produce "120<color=white> :
        // </color><color=#297000FF>15%</color>". With a zero percent only "120" is shown.
        passiveGroup.hpText.text = "" + maxHpValue
            + (maxHpPer != 0f ? "<color=white> : </color>" + "<color=" + colorStr + ">" + maxHpPer.ToString() + "%</color>" : string.Empty);
        colorStr = atkPer == 0f ? "#FFFFFFFF" : atkPer > 0f ? greenColorStr : "#FF0000FF";
        passiveGroup.atkText.text = "" + atkValue
            + (atkPer != 0f ? "<color=white> : </color>" + "<color=" + colorStr + ">" + atkPer.ToString() + "%</color>" : string.Empty);
        colorStr = defPer == 0f ? "#FFFFFFFF" : defPer > 0f ? greenColorStr : "#FF0000FF";
        passiveGroup.defText.text = "" + defValue
            + (defPer != 0f ? "<color=white> : </color>" + "<color=" + colorStr + ">" + defPer.ToString() + "%</color>" : string.Empty);
        passiveGroup.critText.text = "" + critValue;
        // Crit bonus sums are fractions and are shown in points, so 0.3 shows as 30.
        passiveGroup.critBonusText.text = "" + (critBonusValue * 100f);
        passiveGroup.cdText.text = "" + cdValue;

        passiveGroup.spdText.color = maxSpeedPer == 0f ? Color.white : maxSpeedPer > 0f ? greenColor : Color.red;
        passiveGroup.hpText.color = maxHpValue == 0f ? Color.white : maxHpValue > 0f ? greenColor : Color.red;
        passiveGroup.atkText.color = atkValue == 0f ? Color.white : atkValue > 0f ? greenColor : Color.red;
        passiveGroup.defText.color = defValue == 0f ? Color.white : defValue > 0f ? greenColor : Color.red;
        passiveGroup.critText.color = critValue == 0f ? Color.white : critValue > 0f ? greenColor : Color.red;
        passiveGroup.critBonusText.color = critBonusValue == 0f ? Color.white : critBonusValue > 0f ? greenColor : Color.red;
        // Cooldown colors are reversed from the other stats: a negative sum is green and a
        // positive sum red.
        passiveGroup.cdText.color = cdValue == 0f ? Color.white : cdValue < 0f ? greenColor : Color.red;
        
    }

    /// <summary>
    /// Adds up attribute-boost talents from the player's talent string, then adds the weapon-type
    /// attack adjustment, and fills the talent column.
    /// </summary>
    public void ShowTalentAttrInfo()
    {
        float maxSpeedPer = 0f;
        float maxHpValue = 0f;
        float maxHpPer = 0f;
        float atkValue = 0f;
        float atkPer = 0f;
        float defValue = 0f;
        float defPer = 0f;
        float critValue = 0f;
        float critBonusValue = 0f;
        float cdValue = 0f;
        Dictionary<int, int> talentSkillDic = new Dictionary<int, int>();
        // An empty or null talent string leaves the dictionary empty, so every value stays at zero
        // apart from the weapon adjustment.
        if (!string.IsNullOrEmpty(player.curTalentStr))
        {
            string[] talentStrArr = DataUtils.SplitStringToStringList(player.curTalentStr);
            for (int t = 0; t < talentStrArr.Length; t++)
            {
                // Each entry has the form "id:count". The id is resolved through the talent map
                // below.
                string[] talentSplitStr = talentStrArr[t].Split(':');
                int talentId = Fun.GetInt(talentSplitStr[0]);
                int talnetCount = Fun.GetInt(talentSplitStr[1]);
                // Repeated ids are merged by adding their counts. For example, "7:1" and "7:2"
                // give 3.
                if (talentSkillDic.ContainsKey(talentId))
                {
                    talentSkillDic[talentId] += talnetCount;
                }
                else
                {
                    talentSkillDic.Add(talentId, talnetCount);
                }
            }
        }
        foreach (KeyValuePair<int, int> kv in talentSkillDic)
        {
            if (kv.Value > 0)
            {
                // The id in the string is a talent map id, which the map lookup turns into the
                // talent id used for the talent data.
                StaticData_TalentMapItem talentMapData = StaticDataManager.talentMapLib.GetTalentMapById(kv.Key);
                StaticData_TalentItem talentData = StaticDataManager.talentLib.GetTalentById(talentMapData.talentId);
                // Talents without data, and entries whose count is zero or less (handled above),
                // add nothing.
                if (talentData != null)
                {
                    // The count is capped at the talent's max stack. For example, 5 with a max of
                    // 3 counts as 3.
                    int talentLevel = Mathf.Clamp(kv.Value, 0, talentData.talentMaxStack);
                    // Only E_Attr_Boost talents change attributes. Other talent types are skipped
                    // here.
                    if (talentData.talentType == ENUM_TalentType.E_Attr_Boost)
                    {
                        string[] attrUpStrArr = DataUtils.SplitStringToStringList(talentData.param1);
                        for (int i = 0; i < attrUpStrArr.Length; i++)
                        {
                            string[] splitAttrArr = attrUpStrArr[i].Split(':');
                            ENUM_CombatFieldAttrType attrType = (ENUM_CombatFieldAttrType)System.Enum.Parse(typeof(ENUM_CombatFieldAttrType), splitAttrArr[0]);
                            // Each entry's value is scaled by the clamped level before it is
                            // added.
                            float attrValue = Fun.GetFloat(splitAttrArr[1]) * talentLevel;
                            switch (attrType)
                            {
                                case ENUM_CombatFieldAttrType.E_MoveSpeed:
                                    maxSpeedPer += attrValue;
                                    break;
                                case ENUM_CombatFieldAttrType.E_MaxHPValue:
                                    maxHpValue += attrValue;
                                    break;
                                case ENUM_CombatFieldAttrType.E_MaxHPPercent:
                                    maxHpPer += attrValue;
                                    break;
                                case ENUM_CombatFieldAttrType.E_BaseATK:
                                    atkValue += attrValue;
                                    break;
                                case ENUM_CombatFieldAttrType.E_PercentATK:
                                    atkPer += attrValue;
                                    break;
                                case ENUM_CombatFieldAttrType.E_BaseDEF:
                                    defValue += attrValue;
                                    break;
                                case ENUM_CombatFieldAttrType.E_PercentDEF:
                                    defPer += attrValue;
                                    break;
                                case ENUM_CombatFieldAttrType.E_Crit:
                                    critValue += attrValue;
                                    break;
                                case ENUM_CombatFieldAttrType.E_CritBonus:
                                    critBonusValue += attrValue;
                                    break;
                                case ENUM_CombatFieldAttrType.E_Cooldown:
                                    cdValue += attrValue;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }
        // Only the attack percent is turned from a fraction into points, and this must happen
        // before the weapon adjustment, which is already in points. The HP and defense percents
        // are shown as summed.
        atkPer *= 100f;
        
        //武器系数计算
        if (player.equipManager.weaponData != null)
        {
            if(player.equipManager.weaponData.equipType == ENUM_EquipType.E_Weapon_Sword || player.equipManager.weaponData.equipType == ENUM_EquipType.E_Weapon_Spear)
            {
                // Sword and spear share one adjustment. For example, a value of 110 adds 10
                // points, and 90 subtracts 10.
                atkPer += player.wpnadjust_sword - 100;
            }
            else if(player.equipManager.weaponData.equipType == ENUM_EquipType.E_Weapon_TwoHand)
            {
                atkPer += player.wpnadjust_twohand - 100;
            }
            else if(player.equipManager.weaponData.equipType == ENUM_EquipType.E_Weapon_Bow || player.equipManager.weaponData.equipType == ENUM_EquipType.E_Weapon_Staff)
            {
                atkPer += player.wpnadjust_bow - 100;
            }
        }

        // The output follows the passive column's format: a flat value plus an optional colored
        // percent suffix, with crit bonus in points.
        this.talnentGroup.spdText.text = "" + maxSpeedPer;
        string colorStr = maxHpPer == 0f ? "#FFFFFFFF" : maxHpPer > 0f ? greenColorStr : "#FF0000FF";
        this.talnentGroup.hpText.text = "" + maxHpValue 
            + (maxHpPer != 0f ? "<color=white> : </color>" + "<color="+ colorStr +">"+ maxHpPer.ToString() + "%</color>" : string.Empty);
        colorStr = atkPer == 0f ? "#FFFFFFFF" : atkPer > 0f ? greenColorStr : "#FF0000FF";
        this.talnentGroup.atkText.text = "" + atkValue
            + (atkPer != 0f ? "<color=white> : </color>" + "<color="+ colorStr +">"+ atkPer.ToString() + "%</color>" : string.Empty);
        colorStr = defPer == 0f ? "#FFFFFFFF" : defPer > 0f ? greenColorStr : "#FF0000FF";
        this.talnentGroup.defText.text = "" + defValue
            + (defPer != 0f ? "<color=white> : </color>" + "<color="+ colorStr +">"+ defPer.ToString() + "%</color>" : string.Empty);
        this.talnentGroup.critText.text = "" + critValue;
        this.talnentGroup.critBonusText.text = "" + (critBonusValue * 100f);
        this.talnentGroup.cdText.text = "" + cdValue;

        this.talnentGroup.spdText.color = maxSpeedPer == 0f ? Color.white : maxSpeedPer > 0f ? greenColor : Color.red;
        this.talnentGroup.hpText.color = maxHpValue == 0f ? Color.white : maxHpValue > 0f ? greenColor : Color.red;
        this.talnentGroup.atkText.color = atkValue == 0f ? Color.white : atkValue > 0f ? greenColor : Color.red;
        this.talnentGroup.defText.color = defValue == 0f ? Color.white : defValue > 0f ? greenColor : Color.red;
        this.talnentGroup.critText.color = critValue == 0f ? Color.white : critValue > 0f ? greenColor : Color.red;
        this.talnentGroup.critBonusText.color = critBonusValue == 0f ? Color.white : critBonusValue > 0f ? greenColor : Color.red;
        // As in the passive column, negative cooldown is green.
        this.talnentGroup.cdText.color = cdValue == 0f ? Color.white : cdValue < 0f ? greenColor : Color.red;
    }

    /// <summary>
    /// Sums attribute-change buffs and temporary passives into the buff column.
    /// </summary>
    public void ShowBuffAttrInfo()
    {
        float maxSpeedPer = 0f;
        float maxHpValue = 0f;
        float maxHpPer = 0f;
        float atkValue = 0f;
        float atkPer = 0f;
        float defValue = 0f;
        float defPer = 0f;
        float critValue = 0f;
        float critBonusValue = 0f;
        float cdValue = 0f;
        for (int i = 0; i < player.buffManager.buffList.Count; i++)
        {
            // Only E_AttrChange buffs contribute. Each entry's value is multiplied by the buff's
            // current stack.
            if (player.buffManager.buffList[i].buffData.buffType == ENUM_CombatFieldBuffType.E_AttrChange)
            {
                string[] attrUpStrArr = DataUtils.SplitStringToStringList(player.buffManager.buffList[i].buffData.param1);
                for (int j = 0; j < attrUpStrArr.Length; j++)
                {
                    string[] splitAttrArr = attrUpStrArr[j].Split(':');
                    ENUM_CombatFieldAttrType attrType = (ENUM_CombatFieldAttrType)System.Enum.Parse(typeof(ENUM_CombatFieldAttrType), splitAttrArr[0]);
                    float attrValue = Fun.GetFloat(splitAttrArr[1]) * player.buffManager.buffList[i].currentStack;
                    switch (attrType)
                    {
                        case ENUM_CombatFieldAttrType.E_MoveSpeed:
                            maxSpeedPer += attrValue;
                            break;
                        case ENUM_CombatFieldAttrType.E_MaxHPValue:
                            maxHpValue += attrValue;
                            break;
                        case ENUM_CombatFieldAttrType.E_MaxHPPercent:
                            maxHpPer += attrValue;
                            break;
                        case ENUM_CombatFieldAttrType.E_BaseATK:
                            atkValue += attrValue;
                            break;
                        case ENUM_CombatFieldAttrType.E_PercentATK:
                            atkPer += attrValue;
                            break;
                        case ENUM_CombatFieldAttrType.E_BaseDEF:
                            defValue += attrValue;
                            break;
                        case ENUM_CombatFieldAttrType.E_PercentDEF:
                            defPer += attrValue;
                            break;
                        case ENUM_CombatFieldAttrType.E_Crit:
                            critValue += attrValue;
                            break;
                        case ENUM_CombatFieldAttrType.E_CritBonus:
                            critBonusValue += attrValue;
                            break;
                        case ENUM_CombatFieldAttrType.E_Cooldown:
                            cdValue += attrValue;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        // Temporary passives are read from a separate list and added into the same sums as buffs,
        // but only when their type is E_ExtraAttrImprove.
        for (int i = 0; i < player.passiveManager.tempPassiveList.Count; i++)
        {
            StaticData_RolePassiveItem passiveData = player.passiveManager.tempPassiveList[i].passiveData;
            if (passiveData.passiveType == ENUM_RolePassiveType.E_ExtraAttrImprove)
            {
                // As with permanent passives, the runtime level indexes paramList and must be in
                // range.
                int passiveLevel = RuntimeDataManager.passiveData.GetPassiveLevel(passiveData.passiveId);
                string[] attrStrArr = DataUtils.SplitStringToStringList(passiveData.paramList[passiveLevel]);
                for (int j = 0; j < attrStrArr.Length; j++)
                {
                    string[] strSplitArr = attrStrArr[j].Split(':');
                    ENUM_CombatFieldAttrType attrType = (ENUM_CombatFieldAttrType)System.Enum.Parse(typeof(ENUM_CombatFieldAttrType), strSplitArr[0]);
                    switch (attrType)
                    {
                        case ENUM_CombatFieldAttrType.E_MoveSpeed:
                            maxSpeedPer += player.passiveManager.tempPassiveList[i].currentStack * Fun.GetFloat(strSplitArr[1]);
                            break;
                        case ENUM_CombatFieldAttrType.E_MaxHPValue:
                            maxHpValue += player.passiveManager.tempPassiveList[i].currentStack * Fun.GetFloat(strSplitArr[1]);
                            break;
                        case ENUM_CombatFieldAttrType.E_MaxHPPercent:
                            // HP and defense percents from temporary passives are converted to
                            // points per entry. The same percents from buffs are added as given.
                            maxHpPer += player.passiveManager.tempPassiveList[i].currentStack * (Fun.GetFloat(strSplitArr[1]) * 100f);
                            break;
                        case ENUM_CombatFieldAttrType.E_BaseATK:
                            atkValue += player.passiveManager.tempPassiveList[i].currentStack * Fun.GetFloat(strSplitArr[1]);
                            break;
                        case ENUM_CombatFieldAttrType.E_PercentATK:
                            // Attack percent is left as a fraction here because the multiplication
                            // after both loops converts buff and temporary passive attack percents
                            // together.
                            atkPer += player.passiveManager.tempPassiveList[i].currentStack * Fun.GetFloat(strSplitArr[1]);
                            break;
                        case ENUM_CombatFieldAttrType.E_BaseDEF:
                            defValue += player.passiveManager.tempPassiveList[i].currentStack * Fun.GetFloat(strSplitArr[1]);
                            break;
                        case ENUM_CombatFieldAttrType.E_PercentDEF:
                            defPer += player.passiveManager.tempPassiveList[i].currentStack * (Fun.GetFloat(strSplitArr[1]) * 100f);
                            break;
                        case ENUM_CombatFieldAttrType.E_Crit:
                            critValue += player.passiveManager.tempPassiveList[i].currentStack * Fun.GetFloat(strSplitArr[1]);
                            break;
                        case ENUM_CombatFieldAttrType.E_CritBonus:
                            critBonusValue += player.passiveManager.tempPassiveList[i].currentStack * Fun.GetFloat(strSplitArr[1]);
                            break;
                        case ENUM_CombatFieldAttrType.E_Cooldown:
                            cdValue += player.passiveManager.tempPassiveList[i].currentStack * Fun.GetFloat(strSplitArr[1]);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        // Converts the combined attack percent to points. For example, a buff of 0.05 with 2
        // stacks gives 0.1, which shows as 10.
        atkPer *= 100f;
        
        // The output follows the same format as the passive and talent columns.
        this.buffGroup.spdText.text = "" + maxSpeedPer;
        string colorStr = maxHpPer == 0f ? "#FFFFFFFF" : maxHpPer > 0f ? greenColorStr : "#FF0000FF";
        this.buffGroup.hpText.text = "" + maxHpValue 
            + (maxHpPer != 0f ? "<color=white> : </color>" + "<color="+ colorStr +">"+ maxHpPer.ToString() + "%</color>" : string.Empty);
        colorStr = atkPer == 0f ? "#FFFFFFFF" : atkPer > 0f ? greenColorStr : "#FF0000FF";
        this.buffGroup.atkText.text = "" + atkValue
            + (atkPer != 0f ? "<color=white> : </color>" + "<color="+ colorStr +">"+ atkPer.ToString() + "%</color>" : string.Empty);
        colorStr = defPer == 0f ? "#FFFFFFFF" : defPer > 0f ? greenColorStr : "#FF0000FF";
        this.buffGroup.defText.text = "" + defValue
            + (defPer != 0f ? "<color=white> : </color>" + "<color="+ colorStr +">"+ defPer.ToString() + "%</color>" : string.Empty);
        this.buffGroup.critText.text = "" + critValue;
        this.buffGroup.critBonusText.text = "" + (critBonusValue * 100f);
        this.buffGroup.cdText.text = "" + cdValue;

        this.buffGroup.spdText.color = maxSpeedPer == 0f ? Color.white : maxSpeedPer > 0f ? greenColor : Color.red;
        this.buffGroup.hpText.color = maxHpValue == 0f ? Color.white : maxHpValue > 0f ? greenColor : Color.red;
        this.buffGroup.atkText.color = atkValue == 0f ? Color.white : atkValue > 0f ? greenColor : Color.red;
        this.buffGroup.defText.color = defValue == 0f ? Color.white : defValue > 0f ? greenColor : Color.red;
        this.buffGroup.critText.color = critValue == 0f ? Color.white : critValue > 0f ? greenColor : Color.red;
        this.buffGroup.critBonusText.color = critBonusValue == 0f ? Color.white : critBonusValue > 0f ? greenColor : Color.red;
        // As in the other columns, negative cooldown is shown green and positive red.
        this.buffGroup.cdText.color = cdValue == 0f ? Color.white : cdValue < 0f ? greenColor : Color.red;
    }
}
