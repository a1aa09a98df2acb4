/*
 * Represents one saved character in the selection list and exposes its level line, stat strings
 * and whether an in-progress adventure can be continued. The constructor subscribes to the
 * character's AttributeModified event and to the CharacterSignals.ReInitialized signal, and both
 * of them refresh the strings through UpdateStats. Cleanup undoes both subscriptions. The other
 * public methods are user actions. They record the character on the current profile, navigate
 * through NavigationSignals, or show a confirmation dialog before deleting the character.
 */
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Services;

using SimpleBind;
using SimpleBind.EventBinding;

using System;

using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using Assets.ViewModels.CharacterCreation;
using Assets.ViewModels.Dialogs;
using Assets.Signals;
using NortaTec.Adventures.Systems.Templatization.Interfaces;
using Assets.ViewModels.ExistingCharacters;

namespace Assets.ViewModels
{
    public class AvailableCharacterViewModel : SelectableViewModel<Character>
    {
        public AvailableCharacterViewModel(Character data,  Action<SelectableViewModel<Character>> onSelectedAction) : base(data, onSelectedAction)
        {
            // The handler is attached to the character object itself. Until Cleanup runs, the
            // character keeps this view model reachable and it keeps refreshing.
            Data.AttributeModified += AttributeModifiedHandler;
            CharacterSignals.ReInitialized.AddListener(CharacterReInitializedHandler);
            UpdateStats();
            StartButtonText = "Choose A New Adventure";
        }

        public string SubTitle { get; private set; }
        public bool CanContinue { get; private set; }
        public string StartButtonText { get; private set; }

        public string Str { get; private set; }
        public string Con { get; private set; }
        public string Dex { get; private set; }
        public string Lck { get; private set; }
        public string Int { get; private set; }
        public string Chr { get; private set; }
        public string Adds { get; private set; }

        public void Cleanup()
        {
            // When Data is null neither subscription is removed, including the global signal
            // listener.
            if (Data != null)
            {
                Data.AttributeModified -= AttributeModifiedHandler;
                CharacterSignals.ReInitialized.RemoveListener(CharacterReInitializedHandler);
            }
        }

        private void AttributeModifiedHandler(object sender, AttributeModifiedEventArgs e)
        {
            UpdateStats();
        }

        private void CharacterReInitializedHandler(Character character)
        {
            // The signal is raised for any character, so only a re-initialization of this view
            // model's own character (compared with ==) refreshes the strings.
            if (character == Data)
            {
                UpdateStats();
            }
        }

        public void UpdateStats()
        {
            // A null or empty store id means there is no adventure in progress, which turns
            // Continue off.
            CanContinue = !string.IsNullOrEmpty(Data.InProgressAdventureStoreId);
            // Example: LVL 3, race name Elf and type name Warrior produce "Level 3 Elf Warrior".
            SubTitle = string.Format("Level {0} {1} {2}", Data.GetAttributeValueOrZero("LVL"), Data.Race.Name, Data.Type.Name);

            Str = Data.GetAttributeValueOrZero("STR").ToString();
            Con = Data.GetAttributeValueOrZero("CON").ToString();
            Dex = Data.GetAttributeValueOrZero("DEX").ToString();
            Lck = Data.GetAttributeValueOrZero("LK").ToString();
            Int = Data.GetAttributeValueOrZero("INT").ToString();
            Chr = Data.GetAttributeValueOrZero("CHR").ToString();
            Adds = Data.GetAttributeValueOrZero("ADDS").ToString();
        }

        public void StartNewAdventure()
        {
            // Records this character as the profile's current one before navigating. With no
            // current profile, the selection is silently skipped.
            SetCurrentCharacterSelection();
            NavigationSignals.SetTopLevelView.Dispatch(NavigationViewNames.ChooseAdventure);
        }

        public void ContinueLastAdventure()
        {
            SetCurrentCharacterSelection();
            // The adventure is resumed by the current templatization IP id plus the character's
            // stored adventure id, and the character itself is passed along.
            string ipId = Provider.Get<ITemplatizationManager>().CurrentIpId;
            NavigationSignals.ContinueLastAdventureAttemptByIpAndId.Dispatch(ipId,Data.InProgressAdventureStoreId, Data);
        }

        public void SpendCharacterAdventurePoints()
        {
            // Finishing here returns to the whole character list view by name, not to this view
            // model instance; ShowDetails does the same.
            var viewModel = new SpendCharacterAdventurePointsViewModel(Data, () =>
            {
                NavigationSignals.SetTopLevelView.Dispatch(NavigationViewNames.ChooseExistingCharacter);
            });
            NavigationSignals.SetTopLevelViewModel.Dispatch(viewModel);
        }

        public void ShowDetails()
        {
            var viewModel = new AdventureRunner.OutOfAdventureCharacterDetailsViewModel();
            viewModel.Initialize(Data, () =>
            {
                NavigationSignals.SetTopLevelView.Dispatch(NavigationViewNames.ChooseExistingCharacter);
            });
            NavigationSignals.SetTopLevelViewModel.Dispatch(viewModel);
        }

        public void Delete()
        {
            // Deletion happens only in the yes callback; the no callback does nothing.
            var viewModel = new AdventureFrameYesNoDialogViewModel("Delete Character",
                "Are you sure you want to permanently delete this character?  This action cannot be reversed!",
                () =>
                {
                    Provider.Get<ICharacterManager>().DeleteCharacter(Data);
                },
                 () =>
                 {
                     
                 });
            ViewSignals.ShowDialog.Dispatch(viewModel);
        }

        private void SetCurrentCharacterSelection()
        {
            var currentProfile = Provider.Get<IUserSystem>().CurrentUserProfile;
            if (currentProfile != null)
            {
                currentProfile.CurrentCharacterGuid = Data.Guid;
            }
        }
    }
}
