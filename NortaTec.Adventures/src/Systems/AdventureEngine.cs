/*
 * Starts, continues and exits adventures in response to navigation signals. The constructor
 * registers the sub-systems with Provider. Initialize, called after construction, then subscribes
 * the handlers and initializes some of those sub-systems. Each start or continue handler stores
 * the character, records in shared state whether this is a continue attempt, and asks the assets
 * loader to verify the adventure. The loader's callback either stores the adventure and dispatches
 * the matching start or continue signal, or reports the error and returns to the adventure
 * selection view.
 */
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.BardsRetelling;
using NortaTec.Adventures.Systems.BardsRetelling.Interfaces;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Systems.Combat;
using NortaTec.Adventures.Systems.Combat.Interfaces;
using NortaTec.Adventures.Systems.ItemGeneration;
using NortaTec.Adventures.Data.AdventureLogs;
using NortaTec.Adventures.Signals;
using NortaTec.Core.ErrorHandling;
using NortaTec.Core.Services;
using NortaTec.Core;
using NortaTec.Core.Extentions;
using NortaTec.Core.Threading;

namespace NortaTec.Adventures.Systems
{
	public class AdventureEngine : IAdventureEngine
    {
        /// <summary>
        /// Each start or continue handler sets this before loading, and StartCurrentAdventure reads
        /// it after loading. The value left by the most recent handler therefore decides which
        /// navigation signal is sent.
        /// </summary>
        private bool m_isContinueAttempt;

        /// <summary>
        /// This instance is reused for every foreground verification request. The background
        /// verification in AdventureAssetLoaderComplete uses a new loader instead.
        /// </summary>
        private AdventureAssetsLoader m_adventureAssetsLoader = new AdventureAssetsLoader();

        public Adventure CurrentAdventure { get; set; }
        public Character CurrentCharacter { get; set; }

        #region Life Cycle
        public AdventureEngine() 
        { 
            // Registration happens here so that every sub-system is available through Provider
            // before Initialize looks them up.
            RegisterSubSystems();
        }

        /// <summary>
        /// Returns this instance so that construction and initialization can be chained.
        /// </summary>
        public IAdventureEngine Initialize()
        {
            // Handlers are subscribed before the sub-systems are initialized.
            RegisterSignals();

            InitializeSubSystems();

            return this;
        }
        #endregion

        #region Register/Init SubSystems
        private void RegisterSubSystems()
        {
            Provider.Register<IAdventureEventSystem>(new AdventureEventSystem());
            Provider.Register<IAdventureRunnerSystem>(new AdventureRunnerSystem());
            Provider.Register<ICombatSystem>(new CombatSystem());
            Provider.Register<IItemGenerator>(new ItemGenerator());
            Provider.Register<IAdventureLogSystem>(new NortaTec.Adventures.Data.AdventureLogs.AdventureLogSystem());
            Provider.Register<IBardRetellingSystem>(new BardsSystem());
        }

        /// <summary>
        /// Only the runner, log and bard systems are initialized here. The event, combat and item
        /// generation systems are registered but not initialized by this class.
        /// </summary>
        private void InitializeSubSystems()
        {
            Provider.Get<IAdventureRunnerSystem>().Initialize();
            Provider.Get<IAdventureLogSystem>().Initialize();
            // This class never registers IDataPersistanceSystem, so it must already be registered
            // with Provider before Initialize is called.
            Provider.Get<IBardRetellingSystem>().Initialize(Provider.Get<IDataPersistanceSystem>());
        }
        #endregion

        #region Register/Unregister Signals
        private void RegisterSignals()
        {
            NavigationSignals.StartNewAdventureAttemptByIpAndId.AddListener(StartNewAdventureAttemptByIpAndIdHandler);
            NavigationSignals.ContinueLastAdventureAttemptByIpAndId.AddListener(ContinueLastAdventureByIpAndIdHandler);

            NavigationSignals.StartNewSharedAdventureAttempt.AddListener(StartNewSharedAdventureAttemptHandler);
            NavigationSignals.ContinueLastSharedAdventureAttempt.AddListener(ContinueLastSharedAdventureAttemptHandler);

            NavigationSignals.ExitCurrentAdventure.AddListener(ExitCurrentAdventureHandler);

            AdventureSignals.AbandonPausedAdventure.AddListener(AbandonPausedAdventure);
        }
        #endregion

        #region Signal Handlers
        /// <summary>
        /// The two shared handlers receive an Adventure object. The IP-and-id handlers pass ids to
        /// the loader instead. All four handlers use AdventureAssetLoaderComplete as the callback.
        /// </summary>
        void ContinueLastSharedAdventureAttemptHandler(Adventure adventure, Character character)
        {
            ProfileTimer.Mark("AdventureEngine.ContinueLastSharedAdventureAttemptHandler - Start");

            CurrentCharacter = character;

            m_isContinueAttempt = true;

            m_adventureAssetsLoader.LocalVerifyWithBlockingFallback(adventure, AdventureAssetLoaderComplete);
        }

        private void StartNewSharedAdventureAttemptHandler(Adventure adventure, Character character)
        {
            ProfileTimer.Mark("AdventureEngine.StartNewSharedAdventureAttemptHandler - Start");

            CurrentCharacter = character;

            m_isContinueAttempt = false;

            m_adventureAssetsLoader.LocalVerifyWithBlockingFallback(adventure, AdventureAssetLoaderComplete);
        }

        private void StartNewAdventureAttemptByIpAndIdHandler(string ipId, string adventureId, Character character)
        {
            ProfileTimer.Mark("AdventureEngine.StartNewAdventureAttemptByIpAndIdHandler - Start");

            CurrentCharacter = character;

            m_isContinueAttempt = false;

            m_adventureAssetsLoader.LocalVerifyWithBlockingFallback(ipId, adventureId, AdventureAssetLoaderComplete);
        }

        void ContinueLastAdventureByIpAndIdHandler(string ipId, string adventureId, Character character)
        {
            ProfileTimer.Mark("AdventureEngine.ContinueLastAdventureByIpAndIdHandler - Start");

            CurrentCharacter = character;

            m_isContinueAttempt = true;

            m_adventureAssetsLoader.LocalVerifyWithBlockingFallback(ipId, adventureId, AdventureAssetLoaderComplete);
        }

        /// <summary>
        /// Completion callback for all four start and continue handlers.
        /// </summary>
        private void AdventureAssetLoaderComplete(ActionAttemptResult<Adventure> result)
        {
            ProfileTimer.Mark("AdventureEngine.AdventureAssetLoaderComplete - Start");

            if (result.Success)
            {
                CurrentAdventure = result.Data;
                // CurrentAdventure is assigned first because StartCurrentAdventure reads it.
                StartCurrentAdventure();

                // After the adventure has started, a separate loader verifies all of its assets in
                // the background with no completion callback.
                new AdventureAssetsLoader().BackgroundVerifyAll(CurrentAdventure, null);
            }
            else
            {
                // On failure CurrentAdventure is left unchanged, and the user is sent back to
                // choose an adventure.
                ErrorSignals.Error.Dispatch("Failed to load Adventure: " + result.ErrorMessage);
                NavigationSignals.SetTopLevelView.Dispatch(NavigationSignals.TopLevelViews.ChooseAdventure);
            }
        }

        private void StartCurrentAdventure()
        {
            // The adventure's additional sound banks are requested before the start or continue
            // signal is dispatched.
            NortaTec.Adventures.Data.AdventureSignals.SoundSignals.LoadSoundBanks.Dispatch(CurrentAdventure.AdditionalSoundBanks);

            if (m_isContinueAttempt)
            {
                NavigationSignals.ContinueLastAdventureAttempt.Dispatch(CurrentAdventure, CurrentCharacter);
            }
            else
            {
                NavigationSignals.StartNewAdventureAttempt.Dispatch(CurrentAdventure, CurrentCharacter);
            }
        }

        private void ExitCurrentAdventureHandler()
        {
            // Only the adventure is cleared; CurrentCharacter keeps its value.
            CurrentAdventure = null;

            NortaTec.Adventures.Data.AdventureSignals.SoundSignals.PlaySoundEffect.Dispatch("Main_Menu");

            NavigationSignals.SetTopLevelView.Dispatch(NavigationSignals.TopLevelViews.ChooseAdventure);
        }

        private void AbandonPausedAdventure(string adventureId, string characterId)
        {
            // Deletes the stored log for this adventure and character without changing
            // CurrentAdventure or the current view.
            Provider.Get<IAdventureLogSystem>().DeleteAdventureLog(adventureId, characterId, true);
        }
        #endregion
    }
}
