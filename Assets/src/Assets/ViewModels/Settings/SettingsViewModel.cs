/*
 * Drives the settings screen: user settings are loaded from a Lua file in Unity's persistent data
 * path, registered with the Provider and broadcast, and saved back when the header's back command
 * runs. It also shows account state from the login manager and user profile, and opens dialogs to
 * log in, register, log out or send a recovery email, refreshing the shown fields through
 * UpdateDisplayFields. Online status follows the heartbeat signal, and admin profiles get the
 * advanced settings view, which navigates back to this same instance.
 */
using Assets.Scripts.Interfaces;
using Assets.Signals;
using Assets.ViewModels.Common;
using Assets.ViewModels.Dialogs;

using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Settings;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core;
using NortaTec.Core.Services;
using NortaTec.Core.Extentions;
using NortaTec.Core.Threading;

using SimpleBind.EventBinding;

using System;
using System.IO;

using UnityEngine;

namespace Assets.ViewModels.Settings
{
	public class SettingsViewModel
	{
		public const string SettingsFileName = "Settings.lua";

		private readonly LuaLoadItem<UserSettings> m_settingsLoader;
		private readonly string m_fullSettingsPath;
		private ILoginManager m_loginManager;
		private IUserSystem m_userSystem;

		//- constructor -------------------------------
		public SettingsViewModel(string backLabel, Action backAction)
		{
			m_settingsLoader = new LuaLoadItem<UserSettings>("settings", Provider.Get<IDataLoader>());
			// LoadSettings and SaveSettings both use this full path to Settings.lua.
			m_fullSettingsPath = Path.Combine(Application.persistentDataPath, SettingsFileName);
			Header = new CommonHeaderViewModel
			{
				Title = "Settings",
				BackCommand = new Command(backLabel, () =>
				{
					// Saving happens before the caller's back action, so leaving by this command
					// writes the settings to disk.
					ExecuteBack();
					backAction.TryExecute();
				})
			};

			// LoadSettings must run first, since Initialize, the change hook and Provider
			// registration all act on the Settings it assigns.
			LoadSettings();
			Settings.Initialize();
			// Each change to a setting is only rebroadcast through ChangedHandler; writing to disk
			// happens only on back.
			Settings.ChangedAction = ChangedHandler;
			IsOnline = Provider.Get<IStoreManager>().IsStoreOnline;
			IsAdvancedMode = false;

			// AdvancedSettingsViewModel reads UserSettings from the Provider, so it gets what is
			// registered here.
			Provider.Register(Settings);
			SettingsSignals.SettingChanged.Dispatch(Settings);
			HeartbeatSignals.HeartbeatOnlineUpdated.AddListener(HeartbeatOnlineUpdatedHandler);

			// Both managers must be set before UpdateDisplayFields, which reads from each.
			m_loginManager = Provider.Get<ILoginManager>();
			m_userSystem = Provider.Get<IUserSystem>();
			UpdateDisplayFields();
		}

		//- properties -------------------------------
		public CommonHeaderViewModel Header { get; private set; }
		public UserSettings Settings { get; private set; }
		public bool IsOnline { get; private set; }
		public bool IsAdvancedMode { get; private set; }

		//- event handlers --------------------------
		private void HeartbeatOnlineUpdatedHandler(bool isOnline)
		{
			IsOnline = isOnline;
		}

		//- methods ----------------------------------
		//--- menus ---
		public void AdvancedSettings()
		{
			// The back action given to the advanced view puts this same instance back as the
			// top-level view, keeping its state.
			NavigationSignals.SetTopLevelViewModel.Dispatch(new AdvancedSettingsViewModel(() =>
			{
				NavigationSignals.SetTopLevelViewModel.Dispatch(this);
			}));
		}
		//--- commands ---
		public void ClickOffline()
		{
			ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Currently Offline", "You appear to be offline, in order to successfully complete this activity, you must be online.", () => { }));
		}

		private void ChangedHandler()
		{
			SettingsSignals.SettingChanged.Dispatch(Settings);
		}

		private void ExecuteBack()
		{	
			SaveSettings();
		}

		private void LoadSettings()
		{
			// When the loader returns null, default settings are used instead.
			Settings = m_settingsLoader.Load(m_fullSettingsPath) ?? new UserSettings();
		}

		private void SaveSettings()
		{
			m_settingsLoader.Save("settings", Settings, m_fullSettingsPath, new LuaObjectToStringMapping());
			SettingsSignals.SettingChanged.Dispatch(Settings);
		}


		public bool IsRegisteredUser { get; private set; }
		public string LoginButtonText { get; private set; }

		public bool IsGoogleAllowed { get; private set;  }
		public string GoogleButtonText { get; private set; }
		
		public bool IsFacebookAllowed { get; private set; }
		public string FacebookButtonText { get; private set; }

		public string DisplayName { get; private set; }
		public string Username { get; private set; }
		public string AccountId { get; private set; }
		public string EmailAddress { get; private set; }

		public void ConnectWithGoogle()
		{
			ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Coming Soon", "Google integration coming soon!"));
		}

		public void ConnectWithFacebook()
		{
			ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Coming Soon", "Facebook integration coming soon!"));
		}

		private void UpdateLoginText()
		{
			LoginButtonText = m_loginManager.IsRegisteredUser ? "Logout from NortaTec Account" : "Login to NortaTec Account";
		}

		private void UpdateGoogleConnectText()
		{
			GoogleButtonText = m_userSystem.CurrentUserProfile.IsGoogleConnected ? "Disconnect from Google" : "Connect with Google";
		}		

		private void UpdateFacebookConnectText()
		{
			FacebookButtonText = m_userSystem.CurrentUserProfile.IsFacebookConnected ? "Disconnect from Facebook" : "Connect with Facebook";
		}

		public void Register()
		{
			ViewSignals.ShowDialog.Dispatch(new UserRegisterOnlyViewModel((r) =>
			{
				// Display fields refresh only on success; a failed or dismissed dialog leaves them
				// as they were.
				if (r.Success)
				{
					UpdateDisplayFields();
				}
			}));
		}

		public void LoginToggle()
		{
			// Chooses by current registration state: registered users get the logout confirmation,
			// others the login dialog.
			if (m_loginManager.IsRegisteredUser)
			{
				Logout();
			}
			else
			{
				Login();
			}
		}

		public void Login()
		{
			ViewSignals.ShowDialog.Dispatch(new UserLoginOnlyViewModel((r) =>
			{
				if (r.Success)
				{
					UpdateDisplayFields();
				}
			}));
		}

		private void UpdateDisplayFields()
		{
			IsRegisteredUser = m_loginManager.IsRegisteredUser;
			IsGoogleAllowed = m_loginManager.IsGooglePlayServicesAvailable;
			// Facebook is always offered here; Google depends on Play Services availability.
			IsFacebookAllowed = true;
			DisplayName = m_userSystem.CurrentUserProfile.DisplayName;
			Username = m_userSystem.CurrentUserProfile.Name;
			AccountId = m_userSystem.CurrentUserProfile.AccountId;
			EmailAddress = m_userSystem.CurrentUserProfile.EmailAddress;
			// Replaces the false set in the constructor with the profile's admin flag.
			IsAdvancedMode = m_userSystem.CurrentUserProfile.IsAdmin;
			UpdateLoginText();
			UpdateGoogleConnectText();
			UpdateFacebookConnectText();
		}

		public void Logout()
		{
			ViewSignals.ShowDialog.Dispatch(new YesNoDialogViewModel("Logout?", "Are you sure you want to logout from your NortaTec Account?", "Logout", "Cancel", () =>
			{				
				// Display fields refresh after the logout callback, whatever its result.
				m_loginManager.Logout((r) =>
				{
					UpdateDisplayFields();
				});
			}));
		}

		public void ResetPassword()
		{
			// Sent at once without confirmation; either outcome is reported in a dialog.
			m_loginManager.SendAccountRecoveryEmail((r) =>
			{
				if (r.Success)
				{
					ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Password Reset", "Account Recovery Email has been sent"));
				}
				else
				{
					ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Password Reset", "Error sending Account Recovery Email"));
				}
			});
		}
	}
}
