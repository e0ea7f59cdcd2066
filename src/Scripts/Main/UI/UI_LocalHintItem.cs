/*
 * Shows one hint marker by mapping the hint type to the sprite assigned for it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LocalHintItem:MonoBehaviour
{
    public enum ENUM_LocalHintType
    {
        E_Exit,
        E_Treasure,
        E_Chest,
    }
    public Sprite exitIcon;
    public Sprite treasureIcon;
    public Sprite chestIcon;
    public Image hintIcon;

    public void UpdateIcon(ENUM_LocalHintType type)
    {
        switch (type)
        {
            case ENUM_LocalHintType.E_Exit:
                hintIcon.sprite = exitIcon;
                break;
            case ENUM_LocalHintType.E_Treasure:
                hintIcon.sprite = treasureIcon;
                break;
            case ENUM_LocalHintType.E_Chest:
                hintIcon.sprite = chestIcon;
                break;
        }
        // Resizes the image to the chosen sprite's native size; a type outside the three cases
        // keeps the previous sprite but is still resized.
        hintIcon.SetNativeSize();
    }
}
