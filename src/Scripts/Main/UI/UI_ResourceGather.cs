/*
 * Shows a gathered loot icon with a "+count" label, moves it toward the soul text of the player
 * info entry owned by the gathering role, and then returns the icon to the object pool.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UI_ResourceGather : MonoBehaviour {
    public Image icon;
    public Text countText;
    public float flyTime = 0.8f;

    //flies from where the resource was got to the info bar of the role that got it
    public void Update_ResourceGather(StaticData_LootItem lootData, CombatRole role) {
        UIUtils.SetImageLootIcon(icon, lootData, 60);
        countText.text = "+" + lootData.param1;
        Transform target = null;
        for (int i = 0; i < UIManager.instance.combatfieldPanel.playerInfoList.Count; i++) {
            if (UIManager.instance.combatfieldPanel.playerInfoList[i].ownerPlayer == role) {
                target = UIManager.instance.combatfieldPanel.playerInfoList[i].soulText.transform;
                break;
            }
        }
        // With no matching info entry, the target stays null and the icon keeps its place for the
        // whole flight before it is recycled.
        StartCoroutine(Do_Gather(target));
    }

    IEnumerator Do_Gather(Transform target) {
        Vector3 startPos = transform.position;
        float t = 0;
        while (t < 1f) {
            // t rises by deltaTime/flyTime each frame, so with flyTime 0.8 at 60 frames per second
            // the flight lasts about 48 frames.
            t += Time.deltaTime / flyTime;
            if (target != null) {
                transform.position = Vector3.Lerp(startPos, target.position, t);
            }
            yield return null;
        }
        ObjectPool.instance.RecycleObject(transform);
    }
}
