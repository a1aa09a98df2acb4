/*
 * One flag that notifies through OnChanged only when its value actually changes.
 */
namespace NortaTec.Adventures.Settings
{
    public class DownloadWifiOnlySetting : Setting
    {
        private bool m_isOn;
        public bool IsOn { get { return m_isOn; } set { if (m_isOn != value) { m_isOn = value; OnChanged(); } } }
    }
}
