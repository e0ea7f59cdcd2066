/*
 * Shows one boss's name, HP bar and remaining bar count. InitBossInfo detaches from any earlier
 * role, subscribes to the new role's HP, HP-count and death events, then draws the current values
 * once. Dispose removes those subscriptions. On death the panel disposes and hides itself, and
 * UI_CombatField reuses inactive panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_BossInfo : MonoBehaviour {
    public Image protraitIcon;
    public Text nameStr;
    public Text hpText;
    public Image[] hpCountImage;
    public Image hpbar;
    public GameObject hpbarCountRoot;
    public Text hpbarCountText;
    private CombatRole ownerRole;

    public void InitBossInfo(CombatRole role) {
        // Without this, the panel would stay subscribed to the old role and show both roles'
        // changes.
        if (ownerRole != null) {
            Dispose();
        }
        ownerRole = role;
        ownerRole.roleAttr.Event_OnHPChanged += UpdateHPBar;
        ownerRole.roleAttr.Event_OnHPCountChanged += UpdateHPCount;
        ownerRole.Event_OnDie += OnRoleDie;

        nameStr.text = ownerRole.roleName;

        UpdateHPBar(ownerRole.roleAttr.curHP,ownerRole.roleAttr.curMaxHP);
        UpdateHPCount(ownerRole.roleAttr.curHPCount, ownerRole.roleAttr.maxHPCount);
    }

    public void Dispose() {
        if (ownerRole != null) {
            ownerRole.roleAttr.Event_OnHPChanged -= UpdateHPBar;
            ownerRole.roleAttr.Event_OnHPCountChanged -= UpdateHPCount;
            ownerRole.Event_OnDie -= OnRoleDie;
            ownerRole = null;
        }
    }

    public void UpdateHPBar(float curHP, float maxHP) {
        // The fill is a plain ratio: 250 of 1000 gives 0.25. The int casts truncate, so 99.7 shows
        // as 99; a maxHP of 0 gives a division by zero in the float fill.
        hpbar.fillAmount = curHP / maxHP;
        hpText.text = string.Empty + (int)curHP +"/"+(int)maxHP;
    }

    public void UpdateHPCount(int curCount, int maxCount) {
        // The xN counter is shown only when more than one HP bar remains.
        hpbarCountRoot.gameObject.SetActive(curCount>1);
        hpbarCountText.text = "X" + curCount;
    }

    private void OnRoleDie(CombatRole role, Vector2 hitDir) {
        // Dispose removes this same handler again; removing it twice is harmless.
        role.Event_OnDie -= OnRoleDie;
        Dispose();
        gameObject.SetActive(false);
    }

}
