/*
 * Sets up a role's model under its owner, plays its animations and hangs pooled effect objects on
 * its attachment points. SetRoleOwner scales the model, ties the body boxes to their roots and
 * initialises the animation and skin controllers, so it runs before the model is used. AddEffect
 * and RemoveEffect share effectList, which records each effect with its resource path. Several
 * copies of one path can then be removed one at a time or together.
 */
using UnityEngine;
using System.Collections.Generic;
using EnumDefine;

//the model of a role: its spine animation, skins, body boxes and the effects on its slots.
public class RoleModelManager : ActiveObject_ModelManager_NPC
{
    public CombatRole roleOwner;
    public float size = 1;
    public float effectSize = 1;
    public RoleAniManager aniManager = new RoleAniManager();
    public Transform waistPoint;
    public Transform weaponPoint;

    private List<KeyValuePair<string, Transform>> effectList = new List<KeyValuePair<string, Transform>>();

    public void SetRoleOwner(CombatRole role, float modelSize, float effSize)
    {
        roleOwner = role;
        size = modelSize;
        effectSize = effSize;
        aniManager = new RoleAniManager();
        // Only x and y are scaled; RoleMovement.UpdateFacing later flips the sign of x while
        // keeping this size.
        transform.localScale = new Vector3(size, size, 1);
        bodyBox.rootTrans = bodyBox.transform;
        bodySize.rootTrans = role.transform;
        bodyBox.ResetBodyBox();
        bodySize.ResetBodyBox();
        if (topPoint == null)
        {
            topPoint = transform;
        }
        aniController.Initialize(true);
        setSkinController.InitSetSkin();
    }

    public Spine.TrackEntry PlayAnimation(string animName, bool loop)
    {
        // Setting track 0 replaces whatever animation is playing there.
        return aniController.state.SetAnimation(0, animName, loop);
    }

    public void AddEffect(ENUM_RoleEffectSlotType slotType, string resPath)
    {
        // E_Root, or any value other than waist and weapon, falls back to the model's own
        // transform.
        Transform slot = slotType == ENUM_RoleEffectSlotType.E_Waist ? waistPoint : slotType == ENUM_RoleEffectSlotType.E_Weapon ? weaponPoint : transform;
        Transform effect = ObjectPool.instance.GetObjectByResPath(resPath);
        effect.SetParent(slot);
        effect.localPosition = Vector3.zero;
        // Effects scale by effectSize separately from the model's own size.
        effect.localScale = Vector3.one * effectSize;
        effectList.Add(new KeyValuePair<string, Transform>(resPath, effect));
    }

    //removes the latest effect of that path, or all of them.
    public void RemoveEffect(string resPath, bool isRemoveAll)
    {
        // Searching from the end removes the most recently added copy first, and walking backwards
        // keeps indices valid while removing.
        for (int i = effectList.Count - 1; i >= 0; i--)
        {
            if (effectList[i].Key == resPath)
            {
                ObjectPool.instance.RecycleObject(effectList[i].Value);
                effectList.RemoveAt(i);
                if (!isRemoveAll)
                {
                    return;
                }
            }
        }
    }
}
