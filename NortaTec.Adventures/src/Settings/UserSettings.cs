/*
 * Groups the individual settings and funnels each one's change notification into one
 * ChangedAction.
 */
using NortaTec.Adventures.Signals;
using System;
using System.Runtime.Serialization;

namespace NortaTec.Adventures.Settings
{
	public class UserSettings
	{
        [IgnoreDataMember]
        public Action ChangedAction { get; set; }
		public BackgroundMusicSetting BackgroundMusic { get; set; }
        public EditorSetting Editor { get; set; }
        public DownloadWifiOnlySetting DownloadWifiOnly { get; set; }

		/// <summary>
		/// Fills any missing setting with defaults and rewires each child's ChangedAction,
		/// replacing any handler already there. Handlers are not serialized, so a deserialized
		/// instance reports no changes until this runs.
		/// </summary>
		public void Initialize()
		{
			if(BackgroundMusic == null)
			{
                // Volume 50 differs from the default 0 and triggers OnChanged, but no
                // ChangedAction is attached yet, so no notification goes out.
                BackgroundMusic = new BackgroundMusicSetting() { IsOn = false, Volume = 50.0f };
			}
            if(Editor == null)
            {
                Editor = new EditorSetting() { IsOn = false };
            }
            if(DownloadWifiOnly == null)
            {
                DownloadWifiOnly = new DownloadWifiOnlySetting() { IsOn = false };
            }

			BackgroundMusic.ChangedAction = ChangedHandler;
            Editor.ChangedAction = ChangedHandler;
            DownloadWifiOnly.ChangedAction = ChangedHandler;
		}

		private void ChangedHandler()
		{
			if(ChangedAction != null)
			{
				ChangedAction();
			}
		}
	}
}
