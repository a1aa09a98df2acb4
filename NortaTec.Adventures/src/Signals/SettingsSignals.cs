/*
 * Declares two static signals: one carries the UserSettings that changed, and the other carries a
 * bool about whether a video ad is available.
 */
using NortaTec.Adventures.Settings;
using NortaTec.Core.Signals;

namespace NortaTec.Adventures.Signals
{
	public static class SettingsSignals
	{
		#region Signals
        public static Signal<UserSettings> SettingChanged = new Signal<UserSettings>();//self
        public static Signal<bool> VideoAdAvailable = new Signal<bool>();//enabled
		#endregion
	}
}
