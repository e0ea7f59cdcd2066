/*
 * Donation window opened by a donate NPC. It lists every store product as a text button, reusing
 * entries already made and hiding extras. A tap starts a store purchase whose result goes to that
 * NPC's callback. Closing returns to the combat field UI and re-enables input.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_Donate : MonoBehaviour {
    public Transform productItemRoot;
    public Text productItemPrefab;
    public List<Text> productItemList = new List<Text>();

    private ActiveObject_Donate donateNPC;

    public void Update_Donate(ActiveObject_Donate npc) {
        donateNPC = npc;
        StaticData_ProductItem[] productList = StaticDataManager.storeProductLib.productList;
        for (int i = 0; i < productList.Length; i++) {
            // Entries are only created when the pool is short; existing ones keep the listener
            // they got for the same index.
            if (i >= productItemList.Count) {
                Text tItem = Instantiate(productItemPrefab);
                tItem.transform.SetParent(productItemRoot);
                tItem.transform.localScale = Vector3.one;
                // A copy of i is captured, because the lambda would otherwise share the loop
                // variable and every button would buy the index left after the loop.
                int productIdx = i;
                tItem.GetComponent<Button>().onClick.AddListener(() => OnBTNCallback_Buy(productIdx));
                productItemList.Add(tItem);
            }
            productItemList[i].gameObject.SetActive(true);
            productItemList[i].text = productList[i].productName + "\n" + productList[i].productDes;
        }
        for (int i = productList.Length; i < productItemList.Count; i++) {
            productItemList[i].gameObject.SetActive(false);
        }
    }

    public void OnBTNCallback_Buy(int productIdx) {
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
        // The purchase uses donateNPC, so Update_Donate must run before any button is pressed.
        Store.AppStore.Purchase(StaticDataManager.storeProductLib.productList[productIdx].netProductId.ToString(), donateNPC.OnCallback_PayFinished);
    }

    public void BTNCallback_OnClose() {
        UIManager.instance.ShowUI_CombatField();
        PlayerInput.EnableInput();
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
    }
}
