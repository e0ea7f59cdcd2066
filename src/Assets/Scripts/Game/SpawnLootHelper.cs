/*
 * Spawns a queued list of loot at this object's position, where each Vector2 holds a loot id in x
 * and a rarity in y, and weapons and armor get a random enchant. Update takes one entry per frame
 * while nextSpawn is non-negative and destroys this object after the last one. StartSpawnLoot
 * instead spawns every entry at once and sets nextSpawn to -1, which stops Update from spawning.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnLootHelper : MonoBehaviour {

    public List<Vector2> loots = new List<Vector2>();
    /// <summary>
    /// At 0, the first Update subtracts deltaTime and spawns immediately, even when deltaTime is 0.
    /// </summary>
    float nextSpawn = 0f;

	// Update is called once per frame
	void Update () {
		if(nextSpawn >= 0){
            nextSpawn -= TimeManager.deltaTime;
            if(nextSpawn <= 0){
                // With an empty queue nextSpawn goes negative and Update does nothing more.
                if(loots.Count > 0){
                    int lootId = Fun.GetInt(loots[0].x);
                    int lootRarity = Fun.GetInt(loots[0].y);
                    StaticData_LootItem loot = StaticDataManager.lootItemLib.GetLootItemById(lootId);
                   
                    if(loot.itemType == EnumDefine.ENUM_ItemType.E_EquipWPN 
                        ||  loot.itemType == EnumDefine.ENUM_ItemType.E_EquipArmor){
                        string enchant = StaticDataManager.equipmentEnchantLib.GetRandomEnchant();
                        CombatFieldInfo.instance.AddLootEquipment(loot,transform.position,enchant,0);
                    }else{
                        CombatFieldInfo.instance.AddLoot(loot,lootRarity,transform.position);
                    }
                    
                    loots.RemoveAt(0);
                    if(loots.Count > 0){
                        // Kept at zero so the next entry spawns on the following frame.
                        nextSpawn = 0f;
                    }else{
                        Destroy(gameObject);
                    }
                }
            }
        }
	}

    public void StartSpawnLoot(List<Vector2> lts){
        // Spawning here does not touch the loots queue being cleared, so Update finds it empty.
        loots.Clear();
        for(int i=0;i<lts.Count;i++){
            int lootId = Fun.GetInt(lts[i].x);
            int lootRarity = Fun.GetInt(lts[i].y);
            StaticData_LootItem loot = StaticDataManager.lootItemLib.GetLootItemById(lootId);

            if(loot.itemType == EnumDefine.ENUM_ItemType.E_EquipWPN 
                ||  loot.itemType == EnumDefine.ENUM_ItemType.E_EquipArmor){
                string enchant = StaticDataManager.equipmentEnchantLib.GetRandomEnchant();
                CombatFieldInfo.instance.AddLootEquipment(loot,transform.position,enchant,0);
            }else{
                CombatFieldInfo.instance.AddLoot(loot,lootRarity,transform.position);
            }

        }

        nextSpawn = -1f;
    }
}
