/*
 * A debug component that tests value and reference behaviour and effect slots. On Start it copies
 * a Box2 into a second variable, changes the copy's Center and logs both, so the output shows
 * whether Box2 assignment copies or shares. In Update, key 1 moves the main player to a random
 * spot and adds a fire effect at the waist. Key 2 swaps the weapon effect between two paths, with
 * resPath holding the one currently attached.
 */
using UnityEngine;
using Dest.Math;

public class TestRef : MonoBehaviour {
	Transform testTran;
	string resPath = string.Empty;
	// Use this for initialization
	void Start () {
        Box2 a = new Box2();
        Box2 b = a;
        b.Center= new Vector2(0.1f, 0.1f);
        Debug.Log(a.Center);
        Debug.Log(b.Center);
    }

    /// <summary>
    /// Vector2 is a value type, so assigning to the parameter changes only the local copy and the
    /// caller's vector stays as it was.
    /// </summary>
    public void Test1(Vector2 v2)
    {
        v2 = new Vector2(0.1f, 0.1f);
    }
    // Update is called once per frame
    void Update () {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            if (testTran != null)
            {
                CombatFieldInfo.instance.mainPlayer.modelManager.RemoveEffect("Effects/Buff/Debuff_Fire", false);
            }
            // Each axis is drawn from -3 to 3, so every press places the player somewhere in a 6
            // by 6 square around the origin.
            CombatFieldInfo.instance.mainPlayer.transform.position = new Vector3(Random.Range(-3.0f, 3.0f), Random.Range(-3.0f, 3.0f), 0);
            CombatFieldInfo.instance.mainPlayer.modelManager.AddEffect(EnumDefine.ENUM_RoleEffectSlotType.E_Waist, "Effects/Buff/Debuff_Fire");
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            // On the first press resPath is empty, so nothing is removed; after that, the effect
            // added by the previous press is removed before the other one is added.
            if (resPath.Length > 0)
            {
                CombatFieldInfo.instance.mainPlayer.modelManager.RemoveEffect(resPath, false);
            }
            if (resPath == "Effects/WeaponEffect/Effect_Weapon_Fire01")
            {
                resPath = "Effects/WeaponEffect/Effect_Weapon_Poison01";
            }
            else
            {
                resPath = "Effects/WeaponEffect/Effect_Weapon_Fire01";
            }
            CombatFieldInfo.instance.mainPlayer.modelManager.AddEffect(EnumDefine.ENUM_RoleEffectSlotType.E_Weapon, resPath);
        }
    }
}
