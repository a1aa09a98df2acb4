/*
 * Binds a list of strings to the Dropdown on the same GameObject and keeps a selected string in
 * step with it. Setting ItemsSource rebuilds the options, setting SelectedItem moves the dropdown
 * to the matching option, and a user's choice flows back through SelectedItem. Both setters use
 * the dropdown found in Start, so Start must have run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DropdownBinder : MonoBehaviour
{
    private Dropdown m_dropdown;
    private string m_selectedItem;
    private List<string> m_itemsSource = new List<string>();

    public List<string> ItemsSource
    {
        get
        {
            return m_itemsSource;
        }
        set
        {
            // A null list becomes an empty one, so the rebuild loop never sees null.
            m_itemsSource = value ?? new List<string>();
            ItemsSourceUpdated();
        }
    }

    public string SelectedItem
    {
        get
        {
            return m_selectedItem;
        }
        set
        {
            m_selectedItem = value;
            SelectedItemUpdated();
        }
    }

    private void Start()
    {
        m_dropdown = GetComponent<Dropdown>();
        m_dropdown.onValueChanged.AddListener(OnValueChanged);
        ItemsSourceUpdated();
    }

    private void OnValueChanged(int index)
    {
        Dropdown.OptionData option = m_dropdown.options[index];
        SelectedItem = option.text;
    }

    private void ItemsSourceUpdated()
    {
        m_dropdown.ClearOptions();

        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        foreach(var item in m_itemsSource)
        {
            options.Add(new Dropdown.OptionData() { text = item });
        }

        m_dropdown.AddOptions(options);
    }

    private void SelectedItemUpdated()
    {
        // If no text matches, FindIndex gives -1 and the dropdown is left as it is; if several texts
        // match, the first one wins.
        int selectedIndex = m_dropdown.options.FindIndex((t) => { return t.text == m_selectedItem; });
        if (selectedIndex >= 0)
        {
            m_dropdown.value = selectedIndex;
        }
    }
}
