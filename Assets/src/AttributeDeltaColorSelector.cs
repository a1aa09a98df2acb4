/*
 * Colors an attribute value by the sign of Delta. If the text carries a ResourceBinding, its
 * resource name switches to the up, down or plain key; otherwise the text turns green, red or
 * white. Enabling the component re-runs every binding on the text.
 */
using System.CodeDom;
using SimpleBind.DataBinding;
using SimpleBind.EventBinding;
using UnityEngine;
using UnityEngine.UI;

public class AttributeDeltaColorSelector : MonoBehaviour
{
    public Text CurrentAttributeValue;
    public int Delta { get { return 0; } set { SetColor(value); } }


    void OnEnable()
    {
        BindingBehaviour[] components = CurrentAttributeValue.GetComponents<BindingBehaviour>();
        foreach (BindingBehaviour component in components)
        {
            component.Binding.Update(true);
        }
    }

    private void SetColor(int delta)
    {
        ResourceBinding controlledgraphic = CurrentAttributeValue.GetComponent<ResourceBinding>();
            
        // e.g. Delta 3 selects the up resource or green, -2 the down resource or red, and 0 the
        // plain resource or white.
        if (delta > 0)
        {
            if (controlledgraphic != null) controlledgraphic.ChangeResourceName("in_adventure_character_attr_value_up");
            else CurrentAttributeValue.color = Color.green;
        }     
        else if (delta < 0)
        {
            if (controlledgraphic != null) controlledgraphic.ChangeResourceName("in_adventure_character_attr_value_down");
            else CurrentAttributeValue.color = Color.red;
        }
        else
        {
            if (controlledgraphic != null) controlledgraphic.ChangeResourceName("in_adventure_character_attr_value");
            else CurrentAttributeValue.color = Color.white;
        }
    }
}
