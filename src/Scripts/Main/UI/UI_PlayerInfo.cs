/*
 * HUD for one player. InitPlayerInfo binds the player and hides the loot hint. UpdatePlayerInfo
 * copies HP, MP, rage, bottle count, gold, soul and key into bars and texts, and it also counts
 * down the loot hint, so the hint only hides through repeated calls. AddLootHint shows an item's
 * icon and hint text for lootHintTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PlayerInfo : MonoBehaviour {
    public Text nameText;
    public Image hpBar;
    public Text hpText;
    public Image mpBar;
    public Image rageBar;
    public Text hpCountText;
    public Text goldText;
    public Text soulText;
    public Text keyText;

    public GameObject lootHintGO;
    public Image lootHintIcon;
    public Text lootHintText;
    public float lootHintTime = 2f;

    [HideInInspector] public CombatRole_Player ownerPlayer;
    private float lootHintTimer;

    public void InitPlayerInfo(CombatRole_Player player) {
        ownerPlayer = player;
        nameText.text = player.roleName;
        lootHintGO.SetActive(false);
        lootHintTimer = 0;
        UpdatePlayerInfo();
    }

    public void UpdatePlayerInfo() {
        // Before InitPlayerInfo or after Dispose there is no player, and nothing is updated.
        if (ownerPlayer == null) {
            return;
        }
        hpBar.fillAmount = ownerPlayer.roleAttr.curHP / ownerPlayer.roleAttr.curMaxHP;
        hpText.text = (int)ownerPlayer.roleAttr.curHP + "/" + (int)ownerPlayer.roleAttr.curMaxHP;
        // A role with no MP shows an empty bar instead of dividing by zero.
        mpBar.fillAmount = ownerPlayer.roleAttr.maxMP > 0 ? (float)ownerPlayer.roleAttr.curMP / ownerPlayer.roleAttr.maxMP : 0f;
        rageBar.fillAmount = (float)ownerPlayer.roleAttr.curRage / ownerPlayer.roleAttr.maxRage;
        hpCountText.text = "X" + ownerPlayer.roleAttr.curHPCount;
        goldText.text = "" + ownerPlayer.gold;
        soulText.text = "" + ownerPlayer.soul;
        keyText.text = "" + ownerPlayer.key;

        if (lootHintTimer > 0) {
            // Counts down with Time.deltaTime, not with TimeManager.timeScale as movement and
            // tweens do.
            lootHintTimer -= Time.deltaTime;
            if (lootHintTimer <= 0) {
                lootHintGO.SetActive(false);
            }
        }
    }

    public void AddLootHint(StaticData_LootItem lootData) {
        lootHintGO.SetActive(true);
        UIUtils.SetImageLootIcon(lootHintIcon, lootData, 60);
        lootHintText.text = lootData.itemLootHint;
        // Each new loot restarts the full timer and replaces the previous hint.
        lootHintTimer = lootHintTime;
    }

    public void OnBTNCallback_ShowPlayerDetail() {
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
        UIManager.instance.combatfieldPanel.playerDetailPanel.UpdatePlayerDetail(ownerPlayer);
    }

    public void Dispose() {
        ownerPlayer = null;
    }
}
