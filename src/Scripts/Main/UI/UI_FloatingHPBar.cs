/*
 * Keeps a bar's width in step with a combat role's HP through its HP-changed and death events;
 * Dispose_FloatingHPBar unsubscribes from the stored ownerRole.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_FloatingHPBar:MonoBehaviour
{
    public Image hpbar;

    public CombatRole ownerRole;

    public void InitFloatingHPBar(CombatRole role)
    {
        ownerRole = role;
        role.roleAttr.Event_OnHPChanged += UpdateHPBar;
        role.Event_OnDie += OnRoleDie;
    }

    public void Dispose_FloatingHPBar()
    {
        ownerRole.roleAttr.Event_OnHPChanged -= UpdateHPBar;
        ownerRole.Event_OnDie -= OnRoleDie;
    }
    public void UpdateHPBar(float curHP,float maxHP)
    {
        // Width is the HP fraction times 100 at a fixed height of 10, e.g. 30 of 120 HP gives 25.
        hpbar.rectTransform.sizeDelta = new Vector2(curHP/maxHP*100, 10);
    }

    private void OnRoleDie(CombatRole role,Vector2 hitDir)
    {
        UIManager.instance.combatfieldPanel.RemoveFloatingHPBar(this);
    }
}
