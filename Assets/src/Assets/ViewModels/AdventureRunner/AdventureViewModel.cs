/*
 * Decides which view model the adventure screen shows, reacting to the navigation, adventure,
 * combat and character signals subscribed in the constructor. CurrentRoomViewModel is the visible
 * panel. Opening party details, inventory, attribute upgrades, combat or full-inventory management
 * pushes the current panel onto m_viewModelStack, and the matching close handler pops it back.
 * Starting or resuming discards the room view model, reuses or creates the side panels and binds
 * them to the new context, rebuilds the editor view model from user settings, then navigates to
 * the context's current room. A user interaction request looks up a builder by the current event's
 * exact type and places the result as an overlay on the room view model.
 */
using Assets.ViewModels.AdventureRunner;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Settings;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.Combat;
using NortaTec.Adventures.Systems.Combat.Interfaces;
using NortaTec.Core.Services;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.ViewModels.AdventureRunner
{
    public partial class AdventureViewModel
    {
        #region Variables

        /// <summary>
        /// Taken from the service provider. The navigation handlers forward start and continue
        /// requests to it.
        /// </summary>
        private readonly IAdventureRunnerSystem m_adventureSystem;

        /// <summary>
        /// Room change, interaction and completion-of-interaction signals are ignored unless their
        /// context is this exact instance.
        /// </summary>
        private IAdventureContext m_currentAdventure;
        private AdventureRoomViewModel m_roomViewModel;
        private InAdventureCharacterDetailsViewModel m_characterDetailsViewModel;
        private InAdventureCharacterInventoryViewModel m_characterInventoryViewModel;
        private ModifyAttributesViewModel m_modifyAttributesViewModel;
        private UserSettings m_userSettings;
        private AdventureEditorViewModel m_adventureEditorViewModel;

        /// <summary>
        /// Holds the panels covered by a pushed view, and the top one is restored when the covering
        /// view closes. It is typed as object because the panels have unrelated types.
        /// </summary>
        private readonly Stack<object> m_viewModelStack = new Stack<object>();

        /// <summary>
        /// Maps an event's runtime type to a builder for the overlay shown during a user
        /// interaction. The lookup uses GetType, so a subclass of a registered event type finds no
        /// entry.
        /// </summary>
        private Dictionary<Type, Func<IAdventureContext, object>> m_userInteractionHandlers =
            new Dictionary<Type, Func<IAdventureContext, object>>();

        #endregion Variables

        #region Constructor

        public AdventureViewModel()
        {
            m_adventureSystem = Provider.Get<IAdventureRunnerSystem>();

            // Only these two event types can produce an interaction overlay. Any other event type
            // reaching RequestUserInteractionHandler is logged as an error.
            m_userInteractionHandlers.Add(typeof(SavingRollEvent), BuildSavingRollViewModel);
            m_userInteractionHandlers.Add(typeof(GenerateItemsEvent), BuildGenerateItemViewModel);

            // Runs before any adventure has started, so m_currentAdventure and
            // m_adventureEditorViewModel are both null and EditorViewModel ends up null here.
            UpdateUserSettings();

            NavigationSignals.StartNewAdventureAttempt.AddListener(StartNewAdventure);
            NavigationSignals.ContinueLastAdventureAttempt.AddListener(ContinueLastAdventure);

            // Start and resume share one handler. Completion, abandonment and pause likewise share
            // one handler, which only disposes the room view model.
            AdventureSignals.AdventureStarted.AddListener(CurrentAdventureStartedHandler);
            AdventureSignals.AdventureResumed.AddListener(CurrentAdventureStartedHandler);
            AdventureSignals.AdventureComplete.AddListener(CurrentAdventureCompleteHandler);
            AdventureSignals.AdventureAbandoned.AddListener(CurrentAdventureCompleteHandler);
            AdventureSignals.AdventurePaused.AddListener(CurrentAdventureCompleteHandler);

            AdventureSignals.CurrentRoomChanged.AddListener(CurrentRoomChangedHandler);

            AdventureSignals.RequestUserInteraction.AddListener(RequestUserInteractionHandler);
            AdventureSignals.UserInteractionComplete.AddListener(UserInteractionCompleteHandler);

            AdventureSignals.ViewPartyInformation.AddListener(ViewPartyInformationHandler);
            AdventureSignals.HidePartyInformation.AddListener(HidePartyInformationHandler);

            AdventureSignals.ViewInventory.AddListener(ViewInventoryHandler);
            AdventureSignals.HideInventory.AddListener(HideInventoryHandler);

            AdventureSignals.ViewUpgradeAttributes.AddListener(ViewUpgradeAttributesHandler);
            AdventureSignals.HideUpgradeAttributes.AddListener(HideUpgradeAttributesHandler);

            CombatSignals.BeginCombat.AddListener(BeginCombatHandler);
            CombatSignals.CombatComplete.AddListener(CombatCompleteHandler);

            NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.ItemsDoNotFit.AddListener(ItemsDoNotFitInventoryHandler);
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Replaced by each view handler and restored from the stack by the matching close handler.
        /// </summary>
        public object CurrentRoomViewModel { get; private set; }

        /// <summary>
        /// Null when the editor setting is off, when no adventure context existed to build it, or
        /// while party details or an interaction hide it.
        /// </summary>
        public object EditorViewModel { get; private set; }

        #endregion Properties

        #region Signal Handlers

        private void ItemsDoNotFitInventoryHandler(
            NortaTec.Adventures.Data.AdventureModels.Character character,
            AcquireItemsResult extraItems,
            Action<AcquireItemsResult> acquireItemsResolved)
        {
            // The completion callback first restores the covered panel and only then reports the
            // resolved result, so the caller's continuation runs with the previous view already
            // back.
            CharacterManageFullInventoryViewModel manageInventoryViewModel = new CharacterManageFullInventoryViewModel(
                character,
                extraItems.NotAcquiredItems,
                (s, r) =>
                {
                    CompleteFullInventoryManagementHandler(s);
                    acquireItemsResolved(r);
                });

            // With nothing shown there is nothing to push, so closing this view later leaves it in
            // place because every pop requires a non-empty stack.
            if (CurrentRoomViewModel != null)
            {
                m_viewModelStack.Push(CurrentRoomViewModel);
            }

            CurrentRoomViewModel = manageInventoryViewModel;
        }

        private void CompleteFullInventoryManagementHandler(object sender)
        {
            // Pops only while the sender is still the shown view; if another view was pushed over
            // it, the close is ignored and the stack is untouched.
            if (CurrentRoomViewModel == sender
                && m_viewModelStack.Count > 0)
            {
                CurrentRoomViewModel = m_viewModelStack.Pop();
            }
        }

        private void CurrentAdventureCompleteHandler(IAdventureContext context)
        {
            // Only the room view model is released. The side panels are kept and reinitialized on
            // the next start.
            if (m_roomViewModel != null)
            {
                m_roomViewModel.Dispose();
                m_roomViewModel = null;
            }
        }

        private void HidePartyInformationHandler(IAdventureContext context)
        {
            // Every close handler uses the same guard: it restores the previous panel only when
            // its own panel is the one shown, so a stray hide signal cannot pop an unrelated view.
            if (CurrentRoomViewModel == m_characterDetailsViewModel
                && m_viewModelStack.Count > 0)
            {
                CurrentRoomViewModel = m_viewModelStack.Pop();
                // Republishes whatever editor view model is held, which is null when none was
                // built.
                ShowHideEditorViewModel(true);
            }
        }

        private void ViewPartyInformationHandler(IAdventureContext context)
        {
            if (CurrentRoomViewModel != null)
            {
                m_viewModelStack.Push(CurrentRoomViewModel);
            }

            CurrentRoomViewModel = m_characterDetailsViewModel;
            // The editor stays hidden while party details cover the room and comes back only
            // through the matching hide.
            ShowHideEditorViewModel(false);
        }

        private void HideInventoryHandler(IAdventureContext context)
        {
            if (CurrentRoomViewModel == m_characterInventoryViewModel
                && m_viewModelStack.Count > 0)
            {
                CurrentRoomViewModel = m_viewModelStack.Pop();
            }
        }

        private void ViewInventoryHandler(IAdventureContext context)
        {
            if (CurrentRoomViewModel != null)
            {
                m_viewModelStack.Push(CurrentRoomViewModel);
            }

            CurrentRoomViewModel = m_characterInventoryViewModel;
        }

        private void HideUpgradeAttributesHandler(IAdventureContext context)
        {
            if (CurrentRoomViewModel == m_modifyAttributesViewModel
                && m_viewModelStack.Count > 0)
            {
                CurrentRoomViewModel = m_viewModelStack.Pop();
            }
        }

        private void ViewUpgradeAttributesHandler(IAdventureContext context)
        {
            if (CurrentRoomViewModel != null)
            {
                m_viewModelStack.Push(CurrentRoomViewModel);
            }

            // Reinitialized with the signal's context on every open, whereas the other panels are
            // bound once at adventure start.
            m_modifyAttributesViewModel.Initialize(context);
            CurrentRoomViewModel = m_modifyAttributesViewModel;
        }

        #endregion Signal Handlers

        #region User Interaction Factory Handlers

        private object BuildGenerateItemViewModel(IAdventureContext context)
        {
            // The cast requires the context to implement IAdventureEventContext. The as-cast
            // matches because the dictionary entry was chosen by the event's own type.
            return new ItemGenerationViewModel(
                ((IAdventureEventContext)context).CurrentEvent as GenerateItemsEvent,
                context);
        }

        private object BuildSavingRollViewModel(IAdventureContext context)
        {
            return new SavingRollViewModel(
                ((IAdventureEventContext)context).CurrentEvent as SavingRollEvent,
                context);
        }

        #endregion User Interaction Factory Handlers

        #region Helpers

        private void UpdateUserSettings()
        {
            // Update User Settings
            m_userSettings = Provider.Get<UserSettings>();

            // When the provider has no settings, the editor state is left as it was.
            if (m_userSettings != null)
            {
                SettingChangedHandler(m_userSettings);
            }
        }

        #endregion Helpers

        #region User Settings Handlers

        private void SettingChangedHandler(UserSettings userSettings)
        {
            if (userSettings.Editor.IsOn)
            {
                // The editor view model is built lazily and only once a current adventure exists.
                // InitialViewModels clears it on each start, so the next settings pass builds one
                // for the new context.
                if (m_adventureEditorViewModel == null
                    && m_currentAdventure != null)
                {
                    m_adventureEditorViewModel = new AdventureEditorViewModel(m_currentAdventure);
                }

                EditorViewModel = m_adventureEditorViewModel;
            }
            else
            {
                EditorViewModel = null;
            }
        }

        #endregion User Settings Handlers

        #region Editor Helpers

        private void ShowHideEditorViewModel(bool show)
        {
            // Does not consult the user setting. Showing simply republishes the held editor view
            // model, which may be null.
            EditorViewModel = show
                ? m_adventureEditorViewModel
                : null;
        }

        #endregion Editor Helpers

        #region Navigation Signal Handlers

        private void StartNewAdventure(
            NortaTec.Adventures.Data.AdventureModels.Adventure adventure,
            NortaTec.Adventures.Data.AdventureModels.Character character)
        {
            NavigationSignals.SetTopLevelView.Dispatch(NavigationViewNames.AdventureRunner);

            m_adventureSystem.StartNewAdventure(adventure, character);
        }

        private void ContinueLastAdventure(
            NortaTec.Adventures.Data.AdventureModels.Adventure adventure,
            NortaTec.Adventures.Data.AdventureModels.Character character)
        {
            NavigationSignals.SetTopLevelView.Dispatch(NavigationViewNames.AdventureRunner);

            m_adventureSystem.ContinueLastAdventure(adventure, character);
        }

        #endregion Navigation Signal Handlers

        #region Adventure Signal Handlers

        /// <summary>
        /// Called when adventure is either started or resumed. We can either start a totally
        /// new room OR be resuming a room we have already initialized,
        /// </summary>
        private void InitialViewModels()
        {
            // Each start or resume discards the previous room view model. The three side panels
            // are created once and reused across adventures.
            if (m_roomViewModel != null)
            {
                m_roomViewModel.Dispose();
                m_roomViewModel = null;
            }

            if (m_characterDetailsViewModel == null)
            {
                m_characterDetailsViewModel = new InAdventureCharacterDetailsViewModel();
            }

            if (m_characterInventoryViewModel == null)
            {
                m_characterInventoryViewModel = new InAdventureCharacterInventoryViewModel();
            }

            if (m_modifyAttributesViewModel == null)
            {
                m_modifyAttributesViewModel = new ModifyAttributesViewModel();
            }

            // Cleared so that UpdateUserSettings, called later in CurrentAdventureStartedHandler,
            // rebuilds the editor against the new context.
            m_adventureEditorViewModel = null;
        }

        private void CurrentAdventureStartedHandler(IAdventureContext adventureContext)
        {
            // The order matters. The panels must exist before Initialize, m_currentAdventure must
            // be set before UpdateUserSettings builds the editor, and CurrentRoomChangedHandler
            // needs it set to pass its context check.
            InitialViewModels();

            m_currentAdventure = adventureContext;

            m_characterDetailsViewModel.Initialize(m_currentAdventure);
            m_characterInventoryViewModel.Initialize(m_currentAdventure);
            m_modifyAttributesViewModel.Initialize(m_currentAdventure);

            UpdateUserSettings();

            CurrentRoomChangedHandler(m_currentAdventure);
        }

        private void CurrentRoomChangedHandler(IAdventureContext context)
        {
            if (context == m_currentAdventure)
            {
                NavigatedToRoom(context.CurrentRoom);
            }
        }

        private void RequestUserInteractionHandler(IAdventureContext context)
        {
            // Interactions are ignored while nothing is shown. The overlay goes on
            // m_roomViewModel, not on whatever panel is currently on top.
            if (context == m_currentAdventure
                && CurrentRoomViewModel != null)
            {
                ShowHideEditorViewModel(false);

                Func<IAdventureContext, object> userInteraction;
                // Example: a SavingRollEvent as the current event selects
                // BuildSavingRollViewModel. Its result becomes ContentOverlay, and room options
                // stay hidden until UserInteractionComplete.
                if (m_userInteractionHandlers.TryGetValue(((IAdventureEventContext)context).CurrentEvent.GetType(), out userInteraction))
                {
                    m_roomViewModel.ContentOverlay = userInteraction(context);
                    m_roomViewModel.ShouldShowOptions = false;
                }
                else
                {
                    Debug.LogError("User Interaction Not Registered: " + ((IAdventureEventContext)context).CurrentEvent.GetType());
                }
            }
        }

        private void BeginCombatHandler(CombatContext combatContext, ICombatSystem combatSystem)
        {
            // A combat view is created only when there is a shown panel to push; otherwise the
            // signal has no effect here.
            if (CurrentRoomViewModel != null)
            {
                m_viewModelStack.Push(CurrentRoomViewModel);
                CurrentRoomViewModel = new CombatViewModel(combatContext, combatSystem);
            }
        }

        private void CombatCompleteHandler(CombatContext combatContext)
        {
            // Pops whatever is on top without checking that the combat view is the one shown.
            if (m_viewModelStack.Count > 0)
            {
                CurrentRoomViewModel = m_viewModelStack.Pop();
            }
        }

        private void UserInteractionCompleteHandler(IAdventureContext context)
        {
            if (context == m_currentAdventure)
            {
                // Reverses RequestUserInteractionHandler: it clears the overlay, shows the options
                // again and restores the editor.
                m_roomViewModel.ContentOverlay = null;
                m_roomViewModel.ShouldShowOptions = true;
                ShowHideEditorViewModel(true);
            }
        }

        #endregion Adventure Signal Handlers
    }
}
