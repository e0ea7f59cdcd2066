/*
 * Dresses an NPC model from equipment ids. ResetSkin clears and rebuilds the Spine skeleton and
 * rebinds the owner. It then applies the weapon skin with its looping idle animation, and finally
 * the armor skin together with hairId and hairColor. The owner's modelManager must carry an
 * ActiveObject_ModelManager_NPC component.
 */
using UnityEngine;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;
using Spine.Unity;

public class ActiveObject_PlayerSkin : MonoBehaviour {
    public int wpnId;
    public int armorId;
    public int hairId = 101001;
    public Color hairColor = Color.white;
    public void ResetSkin(ActiveObject_Base owner)
    {
        // release atlas and sprites
        SkeletonRenderer renderer = owner.modelManager.aniController;
        // The atlas and skeleton data assets are cleared before Initialize(true), so the skeleton
        // is rebuilt from reloaded data.
        if (renderer.skeletonDataAsset != null)
        {
            foreach (AtlasAsset asset in renderer.skeletonDataAsset.atlasAssets)
            {
                if (asset != null)
                {
                    asset.Clear();
                }
            }
            renderer.skeletonDataAsset.Clear();
        }
        // end release

        owner.modelManager.aniController.Initialize(true);
        owner.modelManager.SetOwner(owner);

        // set weapon skin
        StaticData_EquipItem equipData = StaticDataManager.equipmentLib.GetEquipmentById(wpnId);
        owner.modelManager.GetComponent<ActiveObject_ModelManager_NPC>().SetWeaponSkin(equipData.skin);

        // play weapon idle animation
        StaticData_WeaponAnimItem weaponAni = StaticDataManager.weaponAnimLib.GetWeaponAnimById(equipData.equipType);
        // The looping idle animation is taken from the weapon-animation entry keyed by the
        // weapon's equipType.
        owner.modelManager.aniController.state.SetAnimation(0, weaponAni.idle, true);

        // set armor skin
        equipData = StaticDataManager.equipmentLib.GetEquipmentById(armorId);
        // The armor skin string must split into at least six fields: skin name, then the mouth,
        // ear, hair main, hair back and hair top flags.
        string[] armorInfo = DataUtils.SplitStringToStringList(equipData.skin);
        owner.modelManager.GetComponent<ActiveObject_ModelManager_NPC>().SetArmorSkin(armorInfo[0], Fun.GetBool(armorInfo[1]), Fun.GetBool(armorInfo[2]), Fun.GetBool(armorInfo[3]), 
            Fun.GetBool(armorInfo[4]), Fun.GetBool(armorInfo[5]), hairId, hairColor);
    }

}
