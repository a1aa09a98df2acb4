/*
 * Swaps the cost icon by name: "Dollars" and "Gems" pick their own sprites, and any other value,
 * including null or a different letter case, shows BlankIcon.
 */
using System.CodeDom;
using SimpleBind.DataBinding;
using SimpleBind.EventBinding;
using UnityEngine;
using UnityEngine.UI;

public class CostTypeIconSelector : MonoBehaviour
{
    public Image CostTypeImage;

    public Sprite DollarsIcon;
    public Sprite GemsIcon;
    public Sprite BlankIcon;

    public string SelectedIcon
    {
        get { return string.Empty; }
        set
        {
            if (value == "Dollars")
            {
                CostTypeImage.sprite = DollarsIcon;
            }
            else if (value == "Gems")
            {
                CostTypeImage.sprite = GemsIcon;
            }
            else
            {
                CostTypeImage.sprite = BlankIcon;
            }
        }
    }
}
