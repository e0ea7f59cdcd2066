/*
 * A loot item that also carries an enchant string and a skill time, both set on clients through an
 * RPC.
 */
using UnityEngine;

public class LootItem_Equipment : LootItem
{
    public string enchant;
    public float lastSkillTime;

    public override void OnRoleActive(CombatRole role)
    {
        base.OnRoleActive(role);
    }

    [PunRPC]
    public void SetEnchantAndSkillTime(string value, float time)
    {
        enchant = value;
        lastSkillTime = time;
    }
}
