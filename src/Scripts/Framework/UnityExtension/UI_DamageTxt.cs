/*
 * Fills a pooled floating text with its string and colour, then restarts one of three pop
 * animations. OnAniCallback_RecycleSelf hands it back to the combat field panel, which deactivates
 * it so the pool can reuse it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_DamageTxt : MonoBehaviour {
    public Text dmgStr;
    public Animator aniController;

    public void Update_DamageTxt(string str,Color c,int animIdx) {
        dmgStr.text = str;
        dmgStr.color = c;
        // Play with layer 0 and normalized time 0 restarts the clip even on a reused object; any
        // animIdx other than 0 to 2 plays nothing.
        switch (animIdx) {
            case 0:
                aniController.Play("UI_DamageTxt_Pop_Normal", 0, 0);
                break;
            case 1:
                aniController.Play("UI_DamageTxt_Pop_Element_Left", 0, 0);
                break;
            case 2:
                aniController.Play("UI_DamageTxt_Pop_Element_Right", 0, 0);
                break;
        }
    }

    public void OnAniCallback_RecycleSelf() {
        UIManager.instance.combatfieldPanel.OnRecycleDamageTxt(this);
    }
}
