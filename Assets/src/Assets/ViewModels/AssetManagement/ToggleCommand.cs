/*
 * Holds an on/off flag and reports each real change of it to an optional group, so the group can
 * react when a member turns on or off.
 */
namespace Assets.ViewModels.AssetManagement
{
    /// <summary>
    /// An on/off command that reports each change of IsOn to its ToggleCommandGroup.
    /// </summary>
    public class ToggleCommand
    {
        private bool m_isOn;

        public ToggleCommandGroup ToggleCommandGroup { get; set; }

        public bool IsOn
        {
            get { return m_isOn; }
            set
            {
                // Assigning the value it already has returns early, so the group hears only actual
                // changes.
                if (m_isOn == value)
                {
                    return;
                }

                // The field is updated before the group is called, so the group already reads the
                // new IsOn.
                m_isOn = value;

                if (ToggleCommandGroup != null)
                {
                    if (m_isOn)
                    {
                        ToggleCommandGroup.ToggledOn(this);
                    }
                    else
                    {
                        ToggleCommandGroup.ToggledOff(this);
                    }
                }
            }
        }
    }
}
