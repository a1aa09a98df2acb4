/*
 * Shows a selection state by painting an optional Image and Text with one of two inspector
 * colours.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorValue : MonoBehaviour
{
    private bool m_isSelected;

    [SerializeField]
    public Color Normal;
    [SerializeField]
    public Color Selected;

    public Image Image;
    public Text Text;

    public bool IsSelected
    {
        get { return m_isSelected; }
        // Every assignment repaints at once, even when the value is the same; an unassigned Image
        // or Text is skipped, and the stored flag is kept either way.
        set
        {
            m_isSelected = value;
            if (m_isSelected)
            {
                if(Image != null)
                {
                    Image.color = Selected;
                }

                if (Text != null)
                {
                    Text.color = Selected;
                }
            }
            else
            {
                if(Image != null)
                {
                    Image.color = Normal;
                }

                if (Text != null)
                {
                    Text.color = Normal;
                }
            }
        }
    }
}
