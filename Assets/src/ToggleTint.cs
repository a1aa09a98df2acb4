/*
 * Changes a Toggle's normal and highlighted colours to ToggledColor while it is on, and restores
 * the original colours when it is off.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleTint : MonoBehaviour
{
    // INSPECTOR ONLY
    public Color ToggledColor;
    
    private Color m_originalColor;
    private Color m_originalHighlight;

    private Toggle m_toggle;
	// Use this for initialization
	private void Start ()
    {
	    m_toggle = GetComponent<Toggle>();
        m_originalColor = m_toggle.colors.normalColor;
        m_originalHighlight = m_toggle.colors.highlightedColor;

        m_toggle.onValueChanged.AddListener(ToggleHandler);

        // Applies the starting state, because no change event fires for it.
        ToggleHandler(m_toggle.isOn);
    }

    private void ToggleHandler(bool isToggled)
    {
        // ColorBlock is a struct, so it is copied, changed and then assigned back.
        var colors = m_toggle.colors;
        colors.normalColor = isToggled ? ToggledColor : m_originalColor;
        colors.highlightedColor = isToggled ? ToggledColor : m_originalHighlight;

        m_toggle.colors = colors;
    }
}
