/*
 * Swaps Spine slot attachments on a character skeleton to dress it in armor skins and to show or
 * hide ear, mouth and hair pieces. InitSkinData must run first to fill the static slot-name lists;
 * InitSetSkin then moves the ear and mouth attachments out of the default skin into per-instance
 * caches. SetSkin_UpdateSkin copies each armor slot's attachments from a named skin into the
 * current skin, then calls RecheckShowMouthAndEar, which puts cached ear and mouth attachments
 * back or hides them according to the show flags. Hair attachments chosen through
 * SetSkin_UpdateSlot are remembered so that the recheck can restore or hide them.
 */
using UnityEngine;
using Spine.Unity;
using System.Collections.Generic;
using Spine;
using Spine.Unity.Modules;
using System;
using Spine.Unity.Modules.AttachmentTools;

public class SetSkin : MonoBehaviour
{
    /// <summary>
    /// Slot names per skin type, filled by InitSkinData; SetSkin_UpdateSkin returns early until the
    /// armor entry exists.
    /// </summary>
    private static Dictionary<EnumDefine.ENUM_SkinType, List<string>> slotDic = new Dictionary<EnumDefine.ENUM_SkinType, List<string>>();

    /// <summary>
    /// Slot names handled by RecheckShowMouthAndEar; they stay empty until InitSkinData runs, so an
    /// earlier InitSetSkin caches nothing.
    /// </summary>
    private static List<string> mouthList = new List<string>();
    private static List<string> earForHairList = new List<string>();
    private static List<string> earForArmorList = new List<string>();
    private SkeletonAnimation _skeletonAnimation;
    private Skeleton _skeleton;

    /// <summary>
    /// Last attachments set on the three hair slots by SetSkin_UpdateSlot, restored by
    /// RecheckShowMouthAndEar when the matching show flag is on.
    /// </summary>
    private Attachment hairMainAttachment;
    private Attachment hairTopAttachment;
    private Attachment hairBackAttachment;

    public bool isShowMouthForHair;
    public bool isShowMouthForArmor;
    public bool isShowEarForHair;
    public bool isShowEarForArmor;

    public bool isShowHairMainForArmor;
    public bool isShowHairTopForArmor;
    public bool isShowHairBackForArmor;

    /// <summary>
    /// Ear and mouth attachments taken out of the default skin by InitSetSkin, keyed by slot index
    /// and attachment name, and put back into the current skin when shown.
    /// </summary>
    Dictionary<Skin.AttachmentKeyTuple, Spine.Attachment> earHairAttachmentDic = new Dictionary<Skin.AttachmentKeyTuple, Spine.Attachment>();
    Dictionary<Skin.AttachmentKeyTuple, Spine.Attachment> earArmorAttachmentDic = new Dictionary<Skin.AttachmentKeyTuple, Spine.Attachment>();
    Dictionary<Skin.AttachmentKeyTuple, Spine.Attachment> mouthAttachmentDic = new Dictionary<Skin.AttachmentKeyTuple, Spine.Attachment>();

    #region Public API
    public void InitSetSkin()
    {
        // Requires a SkeletonAnimation on the same GameObject.
        _skeletonAnimation = this.GetComponent<SkeletonAnimation>();
        _skeleton = _skeletonAnimation.skeleton;

        ExposedList<Slot> slots = this._skeleton.slots;
        for (int i = 0, n = slots.Count; i < n; i++)
        {
            Slot slot = slots.Items[i];
            // Each matching slot's default-skin entries move into a cache: names are collected
            // first, then removed one by one, and because they leave the default skin, a later
            // call finds nothing more for those slots.
            if (earForHairList.Contains(slot.data.name))
            {
                List<string> keys = new List<string>();
                this._skeleton.Data.DefaultSkin.FindNamesForSlot(i, keys);
                for (int j = 0; j < keys.Count; j++)
                {
                    Skin.AttachmentKeyTuple tuple = new Skin.AttachmentKeyTuple(i, keys[j]);
                    earHairAttachmentDic.Add(tuple, this._skeleton.Data.DefaultSkin.GetAttachment(i, keys[j]));
                    this._skeleton.Data.DefaultSkin.Attachments.Remove(tuple);
                }
            }
            if (earForArmorList.Contains(slot.data.name))
            {
                List<string> keys = new List<string>();
                this._skeleton.Data.DefaultSkin.FindNamesForSlot(i, keys);
                for (int j = 0; j < keys.Count; j++)
                {
                    Skin.AttachmentKeyTuple tuple = new Skin.AttachmentKeyTuple(i, keys[j]);
                    earArmorAttachmentDic.Add(tuple, this._skeleton.Data.DefaultSkin.GetAttachment(i, keys[j]));
                    this._skeleton.Data.DefaultSkin.Attachments.Remove(tuple);
                }
            }
            if (mouthList.Contains(slot.data.name))
            {
                List<string> keys = new List<string>();
                this._skeleton.Data.DefaultSkin.FindNamesForSlot(i, keys);
                for (int j = 0; j < keys.Count; j++)
                {
                    Skin.AttachmentKeyTuple tuple = new Skin.AttachmentKeyTuple(i, keys[j]);
                    mouthAttachmentDic.Add(tuple, this._skeleton.Data.DefaultSkin.GetAttachment(i, keys[j]));
                    this._skeleton.Data.DefaultSkin.Attachments.Remove(tuple);
                }
            }
        }
    }
    public void RecheckShowMouthAndEar()
    {
        ExposedList<Slot> slots = this._skeleton.slots;
        for (int i = 0, n = slots.Count; i < n; i++)
        {
            Slot slot = slots.Items[i];
            if (earForHairList.Contains(slot.data.name))
            {
                // Clears this slot from the current skin before deciding visibility, so a hidden
                // part leaves no entry behind.
                this.RemoveAllAttachmentForSlotId(i);
                // The hair-side ear shows only when both the hair and the armor flags allow it.
                if (!isShowEarForHair || !isShowEarForArmor)
                {
                    slot.attachment = null;
                }
                else
                {
                    // Adds every cached entry back to the current skin and shows the one whose
                    // name equals the slot's setup attachment name.
                    foreach (var item in earHairAttachmentDic)
                    {
                        this._skeleton.Skin.Attachments.Add(item.Key, item.Value);
                        if (item.Key.name == slot.data.attachmentName)
                        {
                            slot.Data.AttachmentName = item.Value.Name;
                            slot.attachment = item.Value;
                        }
                    }
                }
            }
            else if (earForArmorList.Contains(slot.data.name))
            {
                this.RemoveAllAttachmentForSlotId(i);
                // The armor-side ear depends on the armor flag alone.
                if (isShowEarForArmor)
                {
                    foreach (var item in earArmorAttachmentDic)
                    {
                        this._skeleton.Skin.Attachments.Add(item.Key, item.Value);
                        if (item.Key.name == slot.data.attachmentName)
                        {
                            slot.Data.AttachmentName = item.Value.Name;
                            slot.attachment = item.Value;
                        }
                    }
                }
                else
                {
                    slot.attachment = null;
                }
            }
            else if (mouthList.Contains(slot.data.name))
            {
                this.RemoveAllAttachmentForSlotId(i);
                // The mouth needs both flags on.
                if (isShowMouthForHair && isShowMouthForArmor)
                {
                    foreach (var item in mouthAttachmentDic)
                    {
                        this._skeleton.Skin.Attachments.Add(item.Key, item.Value);
                        if (item.Key.name == slot.data.attachmentName)
                        {
                            slot.Data.AttachmentName = item.Value.Name;
                            slot.attachment = item.Value;
                        }
                    }
                }
                else
                {
                    slot.attachment = null;
                }
            }
            else
            {
                if (slot.data.name == "HAIR_BACK")
                {
                    // Hidden gives an empty setup name and no attachment; shown gives the
                    // remembered attachment, or an empty name when SetSkin_UpdateSlot never gave
                    // this slot one.
                    slot.Data.AttachmentName = isShowHairBackForArmor == false ? string.Empty : (hairBackAttachment == null ? string.Empty : hairBackAttachment.Name);
                    slot.Attachment = isShowHairBackForArmor == false ? null : hairBackAttachment;
                }
                if (slot.data.name == "HAIR_TOP")
                {
                    slot.Data.AttachmentName = isShowHairTopForArmor == false ? string.Empty : (hairTopAttachment == null ? string.Empty : hairTopAttachment.Name);
                    slot.Attachment = isShowHairTopForArmor == false ? null : hairTopAttachment;
                }
                if (slot.data.name == "HAIR")
                {
                    slot.Data.AttachmentName = isShowHairMainForArmor == false ? string.Empty : (hairMainAttachment == null ? string.Empty : hairMainAttachment.Name);
                    slot.Attachment = isShowHairMainForArmor == false ? null : hairMainAttachment;
                }
            }
        }
    }
    public void SetSkin_UpdateSlotColor(string slotName, Color c)
    {
        ExposedList<Slot> slots = this._skeleton.slots;
        for (int i = 0, n = slots.Count; i < n; ++i)
        {
            if (slots.Items[i].data.name == slotName)
            {
                // Writes the setup colour as well as the current one, so resetting to the setup
                // pose keeps it; only the first slot with the name changes.
                slots.Items[i].Data.R = slots.Items[i].R = c.r;
                slots.Items[i].Data.G = slots.Items[i].G = c.g;
                slots.Items[i].Data.B = slots.Items[i].B = c.b;
                slots.Items[i].Data.A = slots.Items[i].A = c.a;
                break;
            }
        }
    }

    // 同一个战士 相同的slotName只可替换对应的attachmentName.
    public void SetSkin_UpdateSlot(string slotName, string attachmentName)
    {
        ExposedList<Slot> slots = _skeleton.slots;
        for (int i = 0, n = slots.Count; i < n; i++)
        {
            if (slots.Items[i].data.name == slotName)
            {
                // Only names in the default skin are valid here; a name that is not found clears
                // the slot's setup name and attachment.
                List<string> keys = new List<string>();
                this._skeleton.Data.DefaultSkin.FindNamesForSlot(i, keys);
                if (keys.Count > 0)
                {
                    bool find = false;
                    for (int j = 0; j < keys.Count; j++)
                    {
                        if (keys[j] == attachmentName)
                        {
                            slots.Items[i].Data.AttachmentName = attachmentName;
                            slots.Items[i].Attachment = this._skeleton.Data.DefaultSkin.GetAttachment(i, attachmentName);
                            find = true;
                            break;
                        }
                    }
                    if (!find)
                    {
                        slots.Items[i].Data.AttachmentName = string.Empty;
                        slots.Items[i].Attachment = null;
                    }
                }
                else
                {
                    // With no default-skin entries, the setup name is left as it is and only the
                    // shown attachment is cleared.
                    slots.Items[i].Attachment = null;
                }


                // Remember the result for hair slots so RecheckShowMouthAndEar can restore it.
                if (slots.Items[i].data.name == "HAIR_BACK")
                {
                    hairBackAttachment = slots.Items[i].Attachment;
                }
                else if (slots.Items[i].data.name == "HAIR_TOP")
                {
                    hairTopAttachment = slots.Items[i].Attachment;
                }
                else if (slots.Items[i].data.name == "HAIR")
                {
                    hairMainAttachment = slots.Items[i].Attachment;
                }
                break;
            }
        }
    }

    /// <summary>
    /// 替换Skin 
    /// </summary>
    public void SetSkin_UpdateSkin(string skinName, bool isShowMouth, bool isShowEar, bool isShowHairMain, bool isShowHairBack, bool isShowHairTop)
    {
        // Does nothing until InitSkinData has filled the armor slot list.
        if (!slotDic.ContainsKey(EnumDefine.ENUM_SkinType.E_Armor) || slotDic[EnumDefine.ENUM_SkinType.E_Armor].Count == 0)
        {
            return;
        }
        ExposedList<Slot> slots = this._skeleton.slots;
        for (int i = 0, n = slots.Count; i < n; ++i)
        {

            // Only armor slots take attachments from the named skin.
            if (!slotDic[EnumDefine.ENUM_SkinType.E_Armor].Contains(slots.Items[i].data.name))
                continue;

            ReplaceSlotAttachment(i, slots.Items[i], skinName);
        }
        this._skeleton.slots = slots;

        // These ear and mouth flags are the armor halves of the conditions checked in
        // RecheckShowMouthAndEar.
        this.isShowEarForArmor = isShowEar;
        this.isShowMouthForArmor = isShowMouth;

        this.isShowHairMainForArmor = isShowHairMain;
        this.isShowHairBackForArmor = isShowHairBack;
        this.isShowHairTopForArmor = isShowHairTop;

        // Runs after the armor swap, so ear, mouth and hair visibility is reapplied on top of it.
        this.RecheckShowMouthAndEar();
    }
    #endregion Public API

    void ReplaceSlotAttachment(int slotidx, Slot slot, string skinName)
    {
        // Drops the slot's old entries from the current skin before copying the new ones in.
        RemoveAllAttachmentForSlotId(slotidx);

        List<string> nameList = new List<string>();
        List<Attachment> attachmentList = new List<Attachment>();
        LGetAttachment(slotidx, skinName, nameList, attachmentList);
        Attachment attachment = null;
        // nameList and attachmentList are parallel; the attachment whose name equals the slot's
        // setup attachment name becomes visible, and if none matches, the slot shows nothing.
        for (int i = 0; i < nameList.Count; i++)
        {
            if (attachmentList[i] != null)
            {
                _skeleton.Skin.Attachments.Add(new Skin.AttachmentKeyTuple(slotidx, nameList[i]), attachmentList[i]);
            }
            if (nameList[i] == slot.data.attachmentName)
            {
                attachment = attachmentList[i];
            }
        }

        slot.Attachment = attachment;
    }

    void RemoveAllAttachmentForSlotId(int slotidx)
    {
        List<string> nameList = new List<string>();
        // Names are gathered before any removal, so the dictionary is not changed while it is
        // being searched.
        _skeleton.Skin.FindNamesForSlot(slotidx, nameList);
        for (int i = 0; i < nameList.Count; i++)
        {
            _skeleton.Skin.Attachments.Remove(new Skin.AttachmentKeyTuple(slotidx, nameList[i]));
        }
    }

    private void LGetAttachment(int slotIndex, string skinName, List<string> nameList, List<Attachment> attachmentList)
    {
        // Fills the two parallel lists, cleared first, with every entry of the named skin that
        // belongs to this slot index.
        Skin skin = this._skeleton.data.FindSkin(skinName);
        Dictionary<Skin.AttachmentKeyTuple, Attachment> dic = skin.Attachments;
        nameList.Clear();
        attachmentList.Clear();
        foreach (KeyValuePair<Skin.AttachmentKeyTuple, Attachment> item in dic)
        {
            if (item.Key.slotIndex == slotIndex)
            {
                nameList.Add(item.Key.name);
                attachmentList.Add(item.Value);
            }
        }
    }

    #region InitSkinData

    public static void InitSkinData()
    {
        // Clearing first lets this run again without duplicate-key errors from Add; the three
        // lists are replaced, not appended to.
        slotDic.Clear();
        earForHairList = new List<string> { "EAR" };
        earForArmorList = new List<string> { "HAIR_EAR" };
        mouthList = new List<string> { "MOUTH 1" };

        // Slot names per skin type; the E_Armor list decides which slots SetSkin_UpdateSkin
        // replaces.
        slotDic.Add(EnumDefine.ENUM_SkinType.E_HAIR, new List<string>{
				"HAIR_BACK",
				"HAIR_TOP",
				"HAIR",
				"BEARD",
                "HAIR_EAR"

			});

        slotDic.Add(EnumDefine.ENUM_SkinType.E_Armor, new List<string>()
			{
				"R_SHOULDER_CLOTH",
				"R_UNDERARM_CLOTH",
				"R_UPPERARM_CLOTH",
				"R_HAND",
				"R_UNDERARM",
				"R_UPPERARM",
				"RING",
				"Helmet",
				"MOUSE_COVER",
				"HEAD",
				"HELMET_BACK",
				"TORSO_CLOTH_UP",
				"BELT",
				"TORSO_CLOTH",
				"R_SHOE",
				"R_UPPERLEG_CLOTH",
				"R_UNDERLEG",
				"R_UPPERLEG",
				"L_SHOE",
				"L_UPPERLEG_CLOTH",
				"L_UNDERLEG",
				"L_UPPERLEG",
				"TORSO_CLOTH_BACK",
				"L_FINGERS",
				"L_SHOULDER_CLOTH",
				"L_UNDERARM_CLOTH",
				"L_HAND",
				"L_UNDERARM",
				"L_UPPERARM_CLOTH",
				"L_UPPERARM",
				"CLOAK",
				"TORSO",
				"L_FOOT",
				"R_FOOT",
			}
        );
    }
    #endregion
}
