/*
 * Colors combat status text green for "WON", red for "LOST" and white for anything else, but only
 * while the text has a ResourceBinding component. The setter stores the status and applies the
 * color at once, and Update re-applies it every frame from the stored value.
 */
using System.CodeDom;
using SimpleBind.DataBinding;
using SimpleBind.EventBinding;
using UnityEngine;
using UnityEngine.UI;

public class CombatStatusPanelColorSelector : MonoBehaviour
{
    public Text CurrentCombatStatus;

    private string m_status;

    public string CombatRoundStatus
    {
        get { return string.Empty; }
        set
        {
            m_status = value;
            SetColor(value);
        }
    }

    void OnEnable()
    {
        BindingBehaviour[] components = CurrentCombatStatus.GetComponents<BindingBehaviour>();
        foreach (BindingBehaviour component in components)
        {
            component.Binding.Update(true);
        }
    }

    private void SetColor(string data)
    {
        ResourceBinding controlledgraphic = CurrentCombatStatus.GetComponent<ResourceBinding>();
        // Without a ResourceBinding on the text, the color is left as it is.
        if (controlledgraphic == null) return;
            
        // Matching is exact and case-sensitive, so "won" or null fall through to white.
        if (data == "WON")
        {
            if (controlledgraphic != null) CurrentCombatStatus.color = Color.green;
        }     
        else if (data == "LOST")
        {
            if (controlledgraphic != null) CurrentCombatStatus.color = Color.red;
        }
        else
        {
            if (controlledgraphic != null) CurrentCombatStatus.color = Color.white;
        }
    }

    /// <summary>
    /// Re-applying each frame means any other change to the text's color lasts at most one frame.
    /// </summary>
    void Update()
    {
        ResourceBinding controlledgraphic = CurrentCombatStatus.GetComponent<ResourceBinding>();
        if (controlledgraphic == null) return;

        if (m_status == "WON")
        {
            if (controlledgraphic != null) CurrentCombatStatus.color = Color.green;
        }
        else if (m_status == "LOST")
        {
            if (controlledgraphic != null) CurrentCombatStatus.color = Color.red;
        }
        else
        {
            if (controlledgraphic != null) CurrentCombatStatus.color = Color.white;
        }

    }
}
