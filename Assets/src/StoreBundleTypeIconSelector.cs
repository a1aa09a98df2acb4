/*
 * Picks the store bundle icon by name: "Hearts" and "Gems" map to their own sprites, and any other
 * value, null included, falls back to VanityIcon rather than a blank.
 */
using System.CodeDom;
using SimpleBind.DataBinding;
using SimpleBind.EventBinding;
using UnityEngine;
using UnityEngine.UI;

public class StoreBundleTypeIconSelector : MonoBehaviour
{
    public Image StoreBundleImage;

    public Sprite HeartIcon;
    public Sprite GemIcon;
    public Sprite VanityIcon;

    public string SelectedIcon
    {
        get { return string.Empty; }
        set
        {
            if (value == "Hearts")
            {
                StoreBundleImage.sprite = HeartIcon;
            }
            else if (value == "Gems")
            {
                StoreBundleImage.sprite = GemIcon;
            }
            else
            {
                StoreBundleImage.sprite = VanityIcon;
            }
        }
    }
}
