/*
 * Maps an action name bound to SelectedIcon onto one of the assigned sprites and shows it on the
 * image. Writing the property is its only effect, and the getter returns an empty string whatever
 * was set.
 */
using System.CodeDom;
using SimpleBind.DataBinding;
using SimpleBind.EventBinding;
using UnityEngine;
using UnityEngine.UI;

public class InventoryItemButtonIconSelector : MonoBehaviour
{
    public Image InventoryItemButtonImage;

    public Sprite EquipIcon;
    public Sprite UnequipIcon;
    public Sprite SellIcon;
    public Sprite DropIcon;
    public Sprite EmptyIcon;

    public string SelectedIcon
    {
        get { return string.Empty; }
        set
        {
            // Matches are exact and case-sensitive, so "equip", null or any name not listed here
            // falls through to EmptyIcon.
            if (value == "Equip")
            {
                InventoryItemButtonImage.sprite = EquipIcon;
            }
            else if (value == "Unequip")
            {
                InventoryItemButtonImage.sprite = UnequipIcon;
            }
            else if (value == "Sell")
            {
                InventoryItemButtonImage.sprite = SellIcon;
            }
            else if (value == "Drop")
            {
                InventoryItemButtonImage.sprite = DropIcon;
            }
            else
            {
                InventoryItemButtonImage.sprite = EmptyIcon;
            }
        }
    }
}
