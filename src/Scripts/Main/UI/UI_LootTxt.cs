/*
 * Shows a loot pickup popup with icon and hint text, then hands itself back to the combat field
 * panel for recycling.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LootTxt:MonoBehaviour
{
    public Image icon;
    public Text lootHintText;

    public Animator aniController;

    public void UpdateLootData(StaticData_LootItem lootData)
    {
        UIUtils.SetImageLootIcon(icon, lootData, 72f, 2f);
        lootHintText.text = lootData.itemLootHint;

        // Layer 0 at normalized time 0 restarts the pop animation from its start on every update.
        aniController.Play("UI_DamageTxt_Pop_Normal", 0, 0);
    }

    public void OnAniCallback_RecycleSelf()
    {
        UIManager.instance.combatfieldPanel.OnRecycleLootTxt(this);
    }
}
