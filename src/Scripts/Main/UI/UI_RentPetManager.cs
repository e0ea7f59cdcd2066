/*
 * Fills a list of pet rows from the static follow-pet library. Rows made on earlier calls are
 * reused, and new ones are created only when the library has more entries. Rows past the library's
 * count are disposed and hidden. Closing returns to the combat field and re-enables input.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_RentPetManager : MonoBehaviour {
    public Transform petItemRoot;
    public UI_RentPetItem petItemPrefab;
    public List<UI_RentPetItem> petItemList = new List<UI_RentPetItem>();

    public void Init_UIRentPet() {
        StaticData_FollowPetItem[] petList = StaticDataManager.followpetLib.petList;
        for (int i = 0; i < petList.Length; i++) {
            if (i >= petItemList.Count) {
                UI_RentPetItem tItem = Instantiate(petItemPrefab);
                tItem.transform.SetParent(petItemRoot);
                tItem.transform.localScale = Vector3.one;
                petItemList.Add(tItem);
            }
            petItemList[i].gameObject.SetActive(true);
            petItemList[i].Update_RentPetItem(petList[i]);
        }
        // Rows left over from a longer earlier list are kept for later reuse, not destroyed.
        for (int i = petList.Length; i < petItemList.Count; i++) {
            petItemList[i].Dispose();
            petItemList[i].gameObject.SetActive(false);
        }
    }

    public void BTNCallback_OnClose() {
        UIManager.instance.ShowUI_CombatField();
        PlayerInput.EnableInput();
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
    }
}
