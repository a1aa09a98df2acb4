/*
 * Colors saving-throw result text green for "SUCCESS", red for "FAILURE" and white otherwise, only
 * when the text has a ResourceBinding. The setter stores the status and colors the text at once,
 * and Update re-applies the color from the stored status every frame.
 */
using System.CodeDom;
using SimpleBind.DataBinding;
using SimpleBind.EventBinding;
using UnityEngine;
using UnityEngine.UI;

public class SavingThrowResultColorSelector : MonoBehaviour
{
    public Text CurrentSaveStatus;

    private string m_status;

    public string SavingRollStatus
    {
        get { return string.Empty; }
        set
        {
            m_status = value;
            SetColor(value);
        }
    }

    /// <summary>
    /// Re-runs every binding on the text when this component is enabled.
    /// </summary>
    void OnEnable()
    {
        BindingBehaviour[] components = CurrentSaveStatus.GetComponents<BindingBehaviour>();
        foreach (BindingBehaviour component in components)
        {
            component.Binding.Update(true);
        }
    }

    private void SetColor(string data)
    {
        ResourceBinding controlledgraphic = CurrentSaveStatus.GetComponent<ResourceBinding>();
        // Without a ResourceBinding on the text, neither this method nor Update changes its color.
        if (controlledgraphic == null) return;
            
        // Exact, case-sensitive comparison, so "success" or null give white.
        if (data == "SUCCESS")
        {
            if (controlledgraphic != null) CurrentSaveStatus.color = Color.green;
        }     
        else if (data == "FAILURE")
        {
            if (controlledgraphic != null) CurrentSaveStatus.color = Color.red;
        }
        else
        {
            if (controlledgraphic != null) CurrentSaveStatus.color = Color.white;
        }
    }
    /// <summary>
    /// Re-applying each frame means any other change to the text's color lasts at most one frame.
    /// </summary>
    void Update()
    {
        ResourceBinding controlledgraphic = CurrentSaveStatus.GetComponent<ResourceBinding>();
        if (controlledgraphic == null) return;

        if (m_status == "SUCCESS")
        {
            if (controlledgraphic != null) CurrentSaveStatus.color = Color.green;
        }
        else if (m_status == "FAILURE")
        {
            if (controlledgraphic != null) CurrentSaveStatus.color = Color.red;
        }
        else
        {
            if (controlledgraphic != null) CurrentSaveStatus.color = Color.white;
        }

    }
}
