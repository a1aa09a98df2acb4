/*
 * Shows a character's details outside an adventure and routes to its sub-screens. Initialize loads
 * the character through the base class and builds a header whose back command saves the character
 * before running the caller's back action. ShowInventory and ShowUpgradeAttributes make a child
 * view model the top-level view. Each child gets a callback that dispatches this same instance
 * again, so returning restores this screen with its state. Delete asks for confirmation in a
 * yes/no dialog, and the character is removed only on the yes path.
 */
using System;
using Assets.Signals;
using Assets.ViewModels.Common;
using Assets.ViewModels.Dialogs;
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Core.Services;
using SimpleBind.EventBinding;

namespace Assets.ViewModels.AdventureRunner
{
	public class OutOfAdventureCharacterDetailsViewModel : CharacterDetailsViewModel
	{
		public OutOfAdventureCharacterDetailsViewModel()
		{

		}

		/// <summary>
		/// Returns this so construction and setup can be chained in one expression. The header is
		/// built here rather than in the constructor because it needs the character and the back
		/// action.
		/// </summary>
		public OutOfAdventureCharacterDetailsViewModel Initialize(Character character, Action backAction)
		{
		    InitializeCharacter(character);

		    Header = new CommonHeaderViewModel()
		    {
                Title = character.Name + " Information",
		        BackCommand = new Command("Return to Adventure", () =>
		        {
		            // Saving runs before backAction so the character's changes are persisted
		            // before the previous screen takes over.
		            Provider.Get<IDataPersistanceSystem>().Save(character);
                    backAction();
		        })
		    };

		    return this;
		}

        public void ShowInventory()
        {
            var nextViewModel = new OutOfAdventureCharacterInventoryViewModel().Initialize(Character, () =>
                {
                    NavigationSignals.SetTopLevelViewModel.Dispatch(this);
                }
            );
            NavigationSignals.SetTopLevelViewModel.Dispatch(nextViewModel);
        }

        public void ShowUpgradeAttributes()
        {
            var nextViewModel = new ExistingCharacters.SpendCharacterAdventurePointsViewModel(Character, () =>
            {
                NavigationSignals.SetTopLevelViewModel.Dispatch(this);
            }
            );
            NavigationSignals.SetTopLevelViewModel.Dispatch(nextViewModel);
        }

        public void Delete()
        {
            var yesNoDialogViewModel = new YesNoDialogViewModel(
                "Delete Character",
                "Are you sure you want to permanently delete this character?  This action cannot be reversed!",
                DeleteExecuted,
                () => {}
            );

            ViewSignals.ShowDialog.Dispatch(yesNoDialogViewModel);
        }

	    private void DeleteExecuted()
	    {
            // Selection is cleared and navigation happens only when the manager reports success;
            // on false nothing further happens and this screen stays shown.
            if (Provider.Get<NortaTec.Adventures.Data.DataPersistance.ICharacterManager>().DeleteCharacter(Character))
            {
                // Guid.Empty announces that no character is selected any more, since the selected
                // one was just deleted.
                NortaTec.Adventures.Data.AdventureSignals.UserSignals.SelectedCharacterChanged.Dispatch(Guid.Empty);
                NavigationSignals.ChooseExistingCharacter.Dispatch();
            } 

        }
	}
}
