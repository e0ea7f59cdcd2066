/*
 * Extends the model manager with skin control for NPC models. SetOwner also initializes
 * setSkinController. The setters swap Spine slot attachments and colors for hair, armor and
 * weapon. SetArmorSkin applies the armor skin first and the hair style after it, so the hair slots
 * and their visibility flags are set last.
 */
using UnityEngine;
using System;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;
using UnityEngine.Profiling;
using DEngine;
using Dest.Math;
using Spine.Unity;

public class ActiveObject_ModelManager_NPC : ActiveObject_ModelManager {

    public SetSkin setSkinController;

    public override void SetOwner(ActiveObject_Base o)
    {
        base.SetOwner(o);
        setSkinController.InitSetSkin();
    }

    public void SetHairStyle(int hairId, Color c) {
        StaticData_HairStyleItem item = StaticDataManager.hairStyleLib.GetHairStyleDataById(hairId);
        // Unknown hair ids or a missing controller leave the model untouched.
        if (item == null || setSkinController == null)
        {
            return;
        }
        // Attachment paths follow Hair/{id}/{id}_part, so hairId 101001 gives
        // Hair/101001/101001_hairBack.
        setSkinController.SetSkin_UpdateSlot("HAIR_BACK", "Hair/" + hairId + "/" + hairId + "_hairBack");
        setSkinController.SetSkin_UpdateSlot("HAIR_TOP", "Hair/" + hairId + "/" + hairId + "_hairTop");
        setSkinController.SetSkin_UpdateSlot("HAIR", "Hair/" + hairId + "/" + hairId + "_hairMain");
        setSkinController.SetSkin_UpdateSlot("HAIR_EAR", "Hair/" + hairId + "/" + hairId + "_ear");

        setSkinController.SetSkin_UpdateSlotColor("HAIR_BACK", c);
        setSkinController.SetSkin_UpdateSlotColor("HAIR_TOP", c);
        setSkinController.SetSkin_UpdateSlotColor("HAIR", c);
        // Eyebrows and beard take the same tint as the hair.
        setSkinController.SetSkin_UpdateSlotColor("EYEBOWS", c);
        setSkinController.SetSkin_UpdateSlotColor("BEARD", c);

        setSkinController.isShowEarForHair = item.isShowEar;
        setSkinController.isShowMouthForHair = item.isShowMouth;

        // Ear and mouth visibility is re-evaluated after the hair's flags change.
        setSkinController.RecheckShowMouthAndEar();
    }

	public void SetArmorSkin(string skinName, bool isShowMouth, bool isShowEar, bool isShowHairMain, bool isShowHairBack, bool isShowHairTop, int hairId, Color c){
        if (setSkinController != null)
        {
            setSkinController.SetSkin_UpdateSkin(skinName, isShowMouth, isShowEar, isShowHairMain, isShowHairBack, isShowHairTop);
        }
        // Runs even without a controller; SetHairStyle then returns early on its own check.
        SetHairStyle(hairId, c);
	}

	/// <summary>
	/// Sets the skin work for.
	/// </summary>
	/// <param name="skinStr">Skin string.</param>
	public void SetWeaponSkin(string skinStr){
        if (setSkinController != null)
        {
			// Each entry is slot:attachment. Entries without a colon are skipped and text after a
			// second colon is ignored, so A:B:C sets slot A to B.
			string[] slotList = DataUtils.SplitStringToStringList (skinStr);
			for (int i = 0; i < slotList.Length; i++) {
				string[] strSlot = slotList [i].Split (':');
				if (strSlot.Length > 1) {
					setSkinController.SetSkin_UpdateSlot (strSlot [0], strSlot [1]);
				}
			}
        }
	}
}
