/*
 * Provides the advanced settings commands: resetting the user profile or all characters, importing
 * adventure packages from zip archives and deleting preview adventures. The constructor reads the
 * user settings, advertising id and PlayFab title id, and subscribes to the profile reset signal
 * so the reset button can be disabled after a reset; Back removes that listener before running the
 * back action. Import and delete both work on the Adventures folder under the persistence data
 * path and report failures through the error signal.
 */
using Assets.Signals;
using Assets.ViewModels.Dialogs;

using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Settings;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core;
using NortaTec.Core.Services;
using NortaTec.Core.Extentions;
using NortaTec.Core.ErrorHandling;

using PlayFab;

using SFB;

using SimpleBind.EventBinding;

using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Assets.ViewModels.Settings
{
	public class AdvancedSettingsViewModel
	{
		private readonly Action m_backAction;

		//- constructor -------------------------------
		public AdvancedSettingsViewModel(Action backAction)
		{
			m_backAction = backAction;
			ResetUserDataEnabled = true;
			ResetCharactersEnabled = true;
			Settings = Provider.Get<UserSettings>();
			UserSignals.ProfileReset.AddListener(ProfileResetHandler);
			AdvertisingId = Provider.Get<IAdManager>().AdvertisingId;
			TitleId = PlayFabSettings.TitleId;
		}

		//- properties -------------------------------
		public bool ResetUserDataEnabled { get; private set; }
		public bool ResetCharactersEnabled { get; private set; }
		public UserSettings Settings { get; private set; }
		public string AdvertisingId { get; private set; }
		public string TitleId { get; private set; }

		//- methods ----------------------------------
		//--- commands ---
		public void ResetUserData()
		{
			// The button is disabled later by ProfileResetHandler when the profile reset signal
			// fires, not here.
			Provider.Get<IUserSystem>().ResetUserProfile();
		}

		public void ResetAllCharacters()
		{
			// True is passed so local character data is removed too; the same flag is forwarded in
			// AllCharactersReset.
			var deleteLocalCharacters = true;
			var result = Provider.Get<IDataPersistanceSystem>().ResetAllCharacters(deleteLocalCharacters);
			// Follow-up work runs only when the persistence system reports success; on failure the
			// button stays enabled.
			if (result)
			{
				Provider.Get<ICharacterManager>().ReloadAllCharacters();
				// Guid.Empty clears the selected character, since the previous one was removed by
				// the reset.
				UserSignals.SelectedCharacterChanged.Dispatch(Guid.Empty);
				UserSignals.AllCharactersReset.Dispatch(deleteLocalCharacters);
				ResetCharactersEnabled = false;
			}
		}

		public void ImportAdventurePackage()
		{
			var extensions = new[]
			{
				new ExtensionFilter("Adventure Packages", "adventurepkg")
			};
			var paths = StandaloneFileBrowser.OpenFilePanel("Choose Adventure Package", string.Empty, extensions, false);
			// Proceeds only when exactly one non-empty path comes back; a cancelled panel gives
			// nothing to import.
			if (paths.Length == 1 && !string.IsNullOrEmpty(paths[0]))
			{
				if (ImportAdventurePackage(paths[0]))
				{
					AdventureSignals.AdventureImported.Dispatch();
					ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Import Successful", "Adventure Imported"));
				}
			}
		}
		
		public void DeleteAllPreviewAdventures()
		{
			ViewSignals.ShowDialog.Dispatch(new YesNoDialogViewModel("Delete Previews?", "Delete all Preview Adventures?", () =>
			{
				try
				{
					var dataPersistanceSystem = Provider.Get<IDataPersistanceSystem>();
					string destinationFolder = Path.Combine(dataPersistanceSystem.PersistanceDataPath, "Adventures");
					// Recursive delete removes the folder with all its contents; a missing folder
					// throws and is handled in the catch.
					Directory.Delete(destinationFolder, true);

					AdventureSignals.AdventureImported.Dispatch();
					ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Delete Successful", "Preview Adventures Deleted"));
				}
				catch (Exception ex)
				{
					Console.WriteLine("Failed to Delete: " + ex);
					ErrorSignals.Error.Dispatch("Delete Failed: " + ex.Message);
				}
			}));
		}
		
		public void Back()
		{
			UserSignals.ProfileReset.RemoveListener(ProfileResetHandler);
			m_backAction.TryExecute();
		}

		//--- local functions ---
		private bool ImportAdventurePackage(string path)
		{
			try
			{
				var dataPersistanceSystem = Provider.Get<IDataPersistanceSystem>();
				string destinationFolder = Path.Combine(dataPersistanceSystem.PersistanceDataPath, "Adventures");

				ZipStrings.CodePage = 0;

				// Extracts every entry of the package into the Adventures folder; the empty filter
				// string applies no file filter.
				new FastZip().ExtractZip(path, destinationFolder, string.Empty);

				return true;
			}
			catch (Exception ex)
			{
				// Any failure is logged, reported through the error signal and turned into false,
				// so the caller shows no success dialog.
				Console.WriteLine("Failed to import: " + ex);
				ErrorSignals.Error.Dispatch("Import Failed: " + ex.Message);
			}

			return false;
		}

		//--- event handlers ---
		private void ProfileResetHandler()
		{
			ResetUserDataEnabled = false;
		}
	}
}
