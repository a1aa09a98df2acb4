/*
 * Builds the lobby's list of adventures and tracks which character is selected and which adventure
 * that character has in progress. The constructor fills AdventureCatalogs with local preview
 * adventures. For admin users it then appends shared adventures asynchronously, and it merges
 * store catalog items at the front once the store has loaded, either at once or through the
 * StoreLoaded signal. Signal listeners registered in the constructor keep the list, the selected
 * character and the online flag current afterwards. Every path that changes the selected character
 * or its in-progress adventure ends in UpdateInProgressAdventures, and clicking an entry selects
 * it and opens its details screen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Assets.Scripts.Interfaces;
using Assets.ViewModels.AdventureRunner;
using Assets.ViewModels.ChooseAdventure;
using Assets.ViewModels.CharacterCreation;
using Assets.ViewModels.Common;
using Assets.ViewModels.Dialogs;
using Assets.ViewModels.Settings;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.CloudDataManagement;
using NortaTec.Adventures.Data.CloudDataManagement.Models;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.ErrorHandling;
using NortaTec.Core.Services;
using Assets.Signals;
using AzureStorageClient.Shared;
using UnityEngine;

namespace Assets.ViewModels
{
	public class ChooseAdventureViewModel : AbstactNavigationContainer
	{
		private readonly IStoreManager m_storeManager;
		/// <summary>
		/// Stays null for non-admin users, because LoadSharedAdventures returns before resolving
		/// it.
		/// </summary>
		private SharedAdventuresManager m_sharedAdventuresManager;

		public ChooseAdventureViewModel ()
		{
			ProfileTimer.Mark ("ChooseAdventureViewModel.Constructor - Start");

			// Cached profile; UserLoggedInHandler re-reads it on each login, and
			// LoadSharedAdventures checks its admin flag.
			User = Provider.Get<IUserSystem> ().CurrentUserProfile;

			UserSignals.UserLoggedIn.AddListener (UserLoggedInHandler);
			UserSignals.SelectedCharacterChanged.AddListener (LoadCurrentSelectedCharacter);
			UserSignals.AllCharactersReset.AddListener (t => ReloadCurrentCharacter ());
			CharacterSignals.AdventurePointsSpent.AddListener (AdventurePointsSpentHandler);
			AdventureSignals.AdventureImported.AddListener (AdventureImportedHandler);
			AdventureSignals.AdventurePaused.AddListener (AdventurePausedHandler);
			AdventureSignals.AdventureAbandoned.AddListener (AdventureAbandonedHandler);
			NavigationSignals.AbandonPausedAdventure.AddListener (AbandonPausedAdventure);
			HeartbeatSignals.HeartbeatOnlineUpdated.AddListener (HeartbeatOnlineUpdatedHandler);

			m_storeManager = Provider.Get<IStoreManager> ();

			// IsDoingInitialLoad stays true until StoreLoadedHandler finishes merging the store
			// catalog. IsOnline starts as true and is overwritten by the store's online state and
			// by heartbeat updates.
			IsDoingInitialLoad = true;
			IsOnline = true;
			var previewAdventures = Provider.Get<IDataPersistanceSystem> ().LoadPreviewAdventures ();

			// Previews form the starting list; store items are later inserted ahead of them at
			// index 0, and shared adventures are appended after them.
			AdventureCatalogs = new ObservableCollection<SelectableViewModel<CatalogItemModel>> (previewAdventures.Select (t => new SelectableViewModel<CatalogItemModel> (BuildPreviewCatalogItemModel (t), OnAdventureCatalogClicked)));

			LoadSharedAdventures ();

			// If the store has already loaded, merge now; otherwise merge when StoreLoaded fires.
			if (m_storeManager.IsStoreLoaded)
				StoreLoadedHandler ();
			else
				StoreSignals.StoreLoaded.AddListener (StoreLoadedHandler);

			ProfileTimer.Mark ("ChooseAdventureViewModel.Constructor - Complete");
		}

		#region Properties
		public SelectableViewModel<CatalogItemModel> SelectedAdventure { get; set; }
		public ObservableCollection<SelectableViewModel<CatalogItemModel>> AdventureCatalogs { get; set; }
		public UserProfile User { get; set; }
		public bool IsDoingInitialLoad { get; set; }
		public bool IsOnline { get; set; }
		public Character SelectedCharacter { get; set; }
		public string SelectedCharacterLevel { get; set; }
		#endregion Properties

		#region Private Methods
		/// <summary>
		/// Only admin users get shared adventures. The list request answers through a callback, so
		/// entries can arrive after the constructor returns and are appended after whatever the
		/// list already holds; a failed call or a null result adds nothing.
		/// </summary>
		private void LoadSharedAdventures ()
		{
			if (!User.IsAdmin)
				return;

			m_sharedAdventuresManager = Provider.Get<SharedAdventuresManager> ();

			if (m_sharedAdventuresManager != null)
			{
				m_sharedAdventuresManager.ListPlayerAdventures (r =>
				{
					if (r.Status == CallBackResult.Success && r.Result != null)
					{
						foreach (var adventure in r.Result)
							AdventureCatalogs.Add (new SelectableViewModel<CatalogItemModel> (BuildSharedCatalogItemModel (adventure), OnAdventureCatalogClicked));
					}

					ProfileTimer.Mark ("ChooseAdventureViewModel.LoadSharedAdventures - Callback Complete");
				});
			}
		}

		private void HeartbeatOnlineUpdatedHandler (bool isOnline)
		{
			IsOnline = isOnline;
		}

		/// <summary>
		/// Reconciles preview entries with the previews now stored. Example: the list holds
		/// previews P1 and P2 and storage now has P2 and P3; P2 is matched and dropped from
		/// missingPreviews, P3 is appended, and P1, left over in missingPreviews, is removed from
		/// the list.
		/// </summary>
		private void AdventureImportedHandler ()
		{
			var previews = Provider.Get<IDataPersistanceSystem> ().LoadPreviewAdventures ();
			// Starts as every current preview entry; each match removes one, so whatever remains
			// after the loop has no stored preview behind it.
			var missingPreviews = AdventureCatalogs.Where (t => t.Data.IsPreview).ToList ();

			foreach (var preview in previews)
			{
				var existingPreview = missingPreviews.FirstOrDefault (t => t.Data.StoreItemId == preview.Id);

				if (existingPreview == null)
					AdventureCatalogs.Add (new SelectableViewModel<CatalogItemModel> (BuildPreviewCatalogItemModel (preview), OnAdventureCatalogClicked));
				else
					missingPreviews.Remove (existingPreview);
			}

			foreach (var orphanedPreview in missingPreviews)
				AdventureCatalogs.Remove (orphanedPreview);
		}

		private void UserLoggedInHandler (bool autoLogin)
		{
			ProfileTimer.Mark ("ChooseAdventureViewModel.UserLoggedInHandler");
			// Refresh user profile
			User = Provider.Get<IUserSystem> ().CurrentUserProfile;

			if (User.CurrentCharacterGuid == Guid.Empty)
				User.CurrentCharacterGuid = Guid.Empty;

			LoadSharedAdventures ();
		}

		/// <summary>
		/// Needs both a chosen adventure and a selected character; otherwise nothing happens.
		/// </summary>
		public void GotoDetails ()
		{
			if (SelectedAdventure != null && SelectedCharacter != null)
			{
				// The character qualifies when it has no adventure in progress or its in-progress
				// adventure is this one. Example: a character partway through adventure A that
				// opens adventure B gives false, so the details view receives true as its last
				// argument.
				bool isQualifiedForLevel = string.IsNullOrEmpty (SelectedCharacter.InProgressAdventureStoreId) || SelectedCharacter.InProgressAdventureStoreId == SelectedAdventure.Data.StoreItemId;
				var vm = new AdventureDetailsViewModel (SelectedAdventure.Data, this, SelectedCharacter, SelectedAdventure.Data.IsInProgress, !isQualifiedForLevel);
				GoForward (vm);
			}
		}

		public void ShowCharacterSelect ()
		{
			NavigationSignals.ChooseExistingCharacter.Dispatch ();
		}

		public void ShowCharacterDetail ()
		{
			if (SelectedCharacter == null)
				return;

			var detailsVm = new OutOfAdventureCharacterDetailsViewModel ();
			// The callback puts the lobby back at the top level when the details screen is done.
			detailsVm.Initialize (SelectedCharacter, () => NavigationSignals.SetTopLevelViewModel.Dispatch (this));
			NavigationSignals.SetTopLevelViewModel.Dispatch (detailsVm);
		}

		public void ShowSetting() {
			NavigationSignals.SetTopLevelViewModel.Dispatch (new SettingsViewModel ("Back to Lobby", () => NavigationSignals.SetTopLevelViewModel.Dispatch (this)));
		}
		
		public void ShowTrophyRoom ()
		{
			GoForward (new TrophyRoomViewModel (null, null, this));
		}

		/// <summary>
		/// While IsOnline is false, a dialog is shown instead of the store; IsOnline comes from the
		/// store load and from heartbeat signals.
		/// </summary>
		public void ShowStore ()
		{
			if (IsOnline)
				NavigationSignals.SetTopLevelViewModel.Dispatch (new StoreViewModel ("Buy Hearts and Gems", () => NavigationSignals.SetTopLevelViewModel.Dispatch (this)));
			else
				ViewSignals.ShowDialog.Dispatch (new OkDialogViewModel ("Currently Offline", "You appear to be offline, in order to successfully complete this activity, you must be online.", () => { }));
		}

		/// <summary>
		/// Preview entries are free and owned (GemCost 0, PlayerOwned true) and keep the full
		/// Adventure object. StoreItemId is the adventure's Id, which AdventureImportedHandler and
		/// StoreLoadedHandler match on.
		/// </summary>
		private CatalogItemModel BuildPreviewCatalogItemModel (Adventure adventure)
		{

			return new CatalogItemModel
			{
				CoverImage = adventure.CoverImage,
				CoverImagePath = adventure.CoverImage,
				TitleImage = adventure.TitleImage,
				Title = adventure.Name,
				Description = adventure.Description,
				Author = adventure.Author,
				AdditionalInfo = adventure.AdditionalInfo,
				StoreItemId = adventure.Id,
				IpId = adventure.IpId,
				GemCost = 0,
				PlayerOwned = true,
				IsPreview = true,
				Adventure = adventure,
				IsInProgress = false,
			};
		}

		/// <summary>
		/// Shared entries carry the PlayerAdventureIndex instead of an Adventure, are flagged
		/// IsShared and are never previews.
		/// </summary>
		private CatalogItemModel BuildSharedCatalogItemModel (PlayerAdventureIndex adventureIndex)
		{
			Debug.Log ("CoverImage: " + adventureIndex.CoverImage);
			return new CatalogItemModel
			{
				CoverImage = adventureIndex.CoverImage,
				CoverImagePath = adventureIndex.CoverImage,
				TitleImage = adventureIndex.TitleImage,
				Title = adventureIndex.Name,
				Description = adventureIndex.Description,
				Author = adventureIndex.Author,
				AdditionalInfo = adventureIndex.AdditionalInfo,
				StoreItemId = adventureIndex.Id,
				IpId = adventureIndex.IpId,
				GemCost = 0,
				PlayerOwned = true,
				IsPreview = false,
				IsInProgress = false,
				IsShared = true,
				PlayerAdventureIndex = adventureIndex,
			};
		}

		/// <summary>
		/// Merges the store catalog into the list. Items are walked in reverse and each new one is
		/// inserted at index 0, so the store's own order ends up at the front: store items A, B, C
		/// are visited as C, B, A, and the list then starts A, B, C. An existing entry with the
		/// same StoreItemId is updated in place rather than duplicated, but only when the incoming
		/// store item is not a preview.
		/// </summary>
		private void StoreLoadedHandler ()
		{
			ProfileTimer.Mark ("ChooseAdventureViewModel.StoreLoadedHandler - Start");
			IsOnline = m_storeManager.IsStoreOnline;

			foreach (var catalogItemModel in m_storeManager.Adventures.Reverse ())
			{
				var existingItem = AdventureCatalogs.FirstOrDefault (t => t.Data.StoreItemId == catalogItemModel.StoreItemId && catalogItemModel.IsPreview == false);

				if (existingItem == null)
				{
					AdventureCatalogs.Insert (0, new SelectableViewModel<CatalogItemModel> (catalogItemModel, OnAdventureCatalogClicked));
				}
				else
				{
					existingItem.UpdateData (catalogItemModel);
				}
			}

			// New store entries keep whatever IsInProgress value they arrived with, so the flags
			// are recomputed over the whole list.
			UpdateInProgressAdventures ();

			IsDoingInitialLoad = false;
			ProfileTimer.Mark ("ChooseAdventureViewModel.StoreLoadedHandler - Complete");
		}

		/// <summary>
		/// An entry counts as in progress only when a character is selected, its
		/// InProgressAdventureStoreId is non-empty and that id equals the entry's StoreItemId. With
		/// no character selected, every flag is cleared.
		/// </summary>
		private void UpdateInProgressAdventures ()
		{
			if (AdventureCatalogs != null)
			{
				foreach (var catalog in AdventureCatalogs)
				{
					catalog.Data.IsInProgress = SelectedCharacter != null && !string.IsNullOrEmpty (SelectedCharacter.InProgressAdventureStoreId) && SelectedCharacter.InProgressAdventureStoreId == catalog.Data.StoreItemId;

				}
			}
		}

		/// <summary>
		/// The previous selection is unmarked before the new one is marked, and then the details
		/// screen is opened for the new one.
		/// </summary>
		private void OnAdventureCatalogClicked (SelectableViewModel<CatalogItemModel> selectable)
		{
			if (SelectedAdventure != null)
				SelectedAdventure.IsSelected = false;

			SelectedAdventure = selectable;

			if (SelectedAdventure != null)
				SelectedAdventure.IsSelected = true;

			GotoDetails ();
		}

		/// <summary>
		/// The dispatch must come first because it reads the in-progress id that the next line
		/// clears. Clearing and saving the character afterwards makes the lobby stop flagging that
		/// entry.
		/// </summary>
		private void AbandonPausedAdventure ()
		{
			AdventureSignals.AbandonPausedAdventure.Dispatch (SelectedCharacter.InProgressAdventureStoreId, SelectedCharacter.Guid.ToString ());
			SelectedCharacter.InProgressAdventureStoreId = string.Empty;
			Provider.Get<IDataPersistanceSystem> ().Save (SelectedCharacter);
			UpdateInProgressAdventures ();
		}

		private void AdventurePausedHandler (IAdventureContext context)
		{
			UpdateInProgressAdventures ();
		}

		/// <summary>
		/// Performs the same clearing, saving and flag refresh as AbandonPausedAdventure, but
		/// dispatches no abandon signal.
		/// </summary>
		private void AdventureAbandonedHandler (IAdventureContext context)
		{
			SelectedCharacter.InProgressAdventureStoreId = string.Empty;
			Provider.Get<IDataPersistanceSystem> ().Save (SelectedCharacter);
			UpdateInProgressAdventures ();
		}

		/// <summary>
		/// With a non-empty guid, looks the character up among the manager's characters, shows its
		/// "LVL" attribute as text, saves the user profile and refreshes the in-progress flags. If
		/// no character matches, the selection becomes null and the level string becomes empty.
		/// </summary>
		private void LoadCurrentSelectedCharacter (Guid selectedCharacterGuid)
		{
			if (selectedCharacterGuid != Guid.Empty)
			{
				SelectedCharacter = Provider.Get<ICharacterManager> ().Characters.FirstOrDefault (t => t.Guid == selectedCharacterGuid);
				SelectedCharacterLevel = SelectedCharacter != null ? string.Format ("{0}", SelectedCharacter.GetAttributeValueOrZero ("LVL")) : string.Empty;
				Provider.Get<IUserSystem> ().SaveUserProfile ();
				UpdateInProgressAdventures ();
			}
			else
			{
				// With Guid.Empty, clears the selection and points the profile at the first
				// available character, if any, without loading that character here.
				SelectedCharacter = null;
				SelectedCharacterLevel = string.Empty;
				var character = Provider.Get<ICharacterManager> ().Characters.FirstOrDefault ();

				if (character != null)
					User.CurrentCharacterGuid = character.Guid;
			}
		}

		/// <summary>
		/// Prefers the selected character's guid. With none selected, it falls back to the
		/// profile's current character guid, and a Guid.Empty there takes the clearing branch.
		/// </summary>
		private void ReloadCurrentCharacter ()
		{
			LoadCurrentSelectedCharacter (SelectedCharacter != null ? SelectedCharacter.Guid : Provider.Get<IUserSystem> ().CurrentUserProfile.CurrentCharacterGuid);
		}

		/// <summary>
		/// Only spending by the selected character triggers a reload, which recomputes its shown
		/// level.
		/// </summary>
		private void AdventurePointsSpentHandler (Character character)
		{
			if (SelectedCharacter != null && character.Guid == SelectedCharacter.Guid)
				ReloadCurrentCharacter ();
		}
		#endregion Private Methods

		#region Overrides
		/// <summary>
		/// On each return to the lobby, clears the chosen adventure, recomputes the in-progress
		/// flags and reloads the character, so the level and in-progress state reflect changes made
		/// on other screens.
		/// </summary>
		public override void NavigatedTo ()
		{
			ProfileTimer.Mark ("ChooseAdventureViewModel.NavigatedTo");
			base.NavigatedTo ();
			SelectedAdventure = null;
			UpdateInProgressAdventures ();
			ReloadCurrentCharacter ();
		}
		#endregion Overrides
	}
}
