/*
 * Lists the user's characters for selection. The list is built from the character manager on the
 * first navigation or when all characters finish loading, grows when a character is created and
 * shrinks when one is deleted. Each rebuild or removal calls Cleanup on the discarded entries.
 * Selecting an entry unmarks all the others, marks it and opens its details. Deleting a character
 * dispatches SelectedCharacterChanged with Guid.Empty, which the lobby's
 * LoadCurrentSelectedCharacter handles by clearing its selection and pointing the profile at the
 * first remaining character.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Assets.ViewModels.AdventureRunner;
using Assets.ViewModels.CharacterCreation;
using Assets.ViewModels.Common;
using Assets.ViewModels.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Services;
using Assets.Signals;

namespace Assets.ViewModels
{
	public class ExistingCharactersViewModel : INavigatable
	{
		private readonly ICharacterManager m_characterManager;
		private Character m_selectedCharacter;

		public ExistingCharactersViewModel()
		{
			m_characterManager = Provider.Get<ICharacterManager>();

			Header = new CommonHeaderViewModel()
			{
				Title = "Choose your Character",
				BackCommand = new SimpleBind.EventBinding.Command("Back to Main Menu", () => NavigationSignals.SetTopLevelView.Dispatch(NavigationViewNames.ChooseAdventure))
			};
                

			CharacterSignals.AllCharactersLoaded.AddListener(AllCharactersLoadedHandler);
			CharacterSignals.CharacterCreated.AddListener(CharacterCreatedHandler);
			CharacterSignals.CharacterDeleted.AddListener(CharacterDeletedHandler);
		}

		public INavigationContainer Parent { get; private set; }
		public CommonHeaderViewModel Header { get; private set; }
		public ObservableCollection<AvailableCharacterViewModel> AvailableCharacters { get; private set; }

		/// <summary>
		/// The first visit builds the list; later visits keep the existing entries and only refresh
		/// their stats.
		/// </summary>
		public void NavigatedTo()
		{
			if (AvailableCharacters == null)
				RefreshAllCharacters();
			else
			{
				foreach (var availableCharacter in AvailableCharacters)
					availableCharacter.UpdateStats();
			}
		}

		public void CreateCharacter()
		{
			NavigationSignals.SetTopLevelView.Dispatch(NavigationViewNames.CreateCharacter);
		}

		/// <summary>
		/// Cleanup runs on every old entry before the collection is replaced with a fresh one built
		/// from the manager's current characters.
		/// </summary>
		public void RefreshAllCharacters()
		{
			// Cleanup old view models
			if (AvailableCharacters != null)
			{
				foreach (var availableCharacter in AvailableCharacters)
					availableCharacter.Cleanup();
			}

			AvailableCharacters = new ObservableCollection<AvailableCharacterViewModel>(m_characterManager.Characters.Select(t => new AvailableCharacterViewModel(t, OnCharacterSelected)));
		}

		private void AllCharactersLoadedHandler()
		{
			RefreshAllCharacters();
		}

		private void CharacterCreatedHandler(Character character)
		{
			AvailableCharacters.Add(new AvailableCharacterViewModel(character, OnCharacterSelected));
		}

		private void CharacterDeletedHandler(Character character)
		{
			// Finds the entry whose Data equals the deleted character. When there is no such
			// entry, the removal is skipped but the selection change is still dispatched.
			var existingCharacter = AvailableCharacters.FirstOrDefault(t => t.Data == character);

			if (existingCharacter != null)
			{
				AvailableCharacters.Remove(existingCharacter);
				existingCharacter.Cleanup();
			}

			UserSignals.SelectedCharacterChanged.Dispatch(Guid.Empty);
		}

		/// <summary>
		/// Every entry is unmarked first. A null selectable then leaves nothing marked and clears
		/// the stored selection.
		/// </summary>
		private void OnCharacterSelected(SelectableViewModel<Character> selectable)
		{
			foreach (var vm in AvailableCharacters)
				vm.IsSelected = false;

			if (selectable != null)
			{
					selectable.IsSelected = true;
					m_selectedCharacter = selectable.Data;

					((AvailableCharacterViewModel)selectable).ShowDetails ();
			}
			else
				m_selectedCharacter = null;
		}

		public void NavigatedAway()
		{
		}
	}
}
