/*
 * Shows a type icon on the assigned image from a code bound to SelectedIcon; only writes have an
 * effect, and reads return an empty string.
 */
using System.CodeDom;
using SimpleBind.DataBinding;
using SimpleBind.EventBinding;
using UnityEngine;
using UnityEngine.UI;

public class InventoryItemTypeIconSelector : MonoBehaviour
{
    public Image InventoryItemImage;

    public Sprite WeaponIcon;
    public Sprite ArmorIcon;
    public Sprite TreasureIcon;

    public string SelectedIcon
    {
        get { return string.Empty; }
        set
        {
            // Only "WEPN" and "ARMR" are matched exactly; every other value, null included, shows
            // TreasureIcon.
            if (value == "WEPN")
            {
                InventoryItemImage.sprite = WeaponIcon;
            }
            else if (value == "ARMR")
            {
                InventoryItemImage.sprite = ArmorIcon;
            }
            else
            {
                InventoryItemImage.sprite = TreasureIcon;
            }
        }
    }
}
