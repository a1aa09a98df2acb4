/*
 * Root view model that boots the application and owns top-level navigation. The constructor
 * registers services with the Provider, subscribes to login and navigation signals, initializes
 * the services, seeds default characters on first launch and starts automatic login. On an
 * automatic login it sets up the shared adventure manager and starts loading metadata. When
 * loading finishes, it builds the main screen view models, initializes the character manager,
 * navigates to adventure selection and, after a queued delay on the main thread, completes
 * progress and announces initialization. Every navigation goes through
 * NavigateToTopLevelViewModel, which tells INavigatable screens when they leave and arrive.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Systems;
using NortaTec.Adventures.Systems.Achievements;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Adventures.Systems.Templatization;
using NortaTec.Adventures.Systems.Templatization.Interfaces;
using UnityEngine;
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.CloudDataManagement;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using Assets.Utilities;
using Assets.Scripts.Interfaces;
using Assets.ViewModels.AdventureRunner;
using Assets.ViewModels.Interfaces;
using AzureStorageClient.Storage;
using NortaTec.Core;
using NortaTec.Core.ErrorHandling;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;
using NortaTec.Core.Signals;
using NortaTec.Core.Threading.Interfaces;

namespace Assets.ViewModels
{
    public class ApplicationViewModel
    {
        /// <summary>
        /// Passed into the persistence config.
        /// </summary>
        public const string ApplicationVersion = "0.1_Prototype";
        /// <summary>
        /// Identifies the content set; used as the store catalog version, for the shared adventure
        /// manager and for metadata loading.
        /// </summary>
        public const string IpId = "TunnelsAndTrolls";

        /// <summary>
        /// Maps navigation keys to the single view model instance for each main screen. Keys are
        /// usable only after RegisterTopLevelViewModels has filled it.
        /// </summary>
        private readonly Dictionary<object, object> m_registeredViewModels = new Dictionary<object, object>();

        public ApplicationViewModel()
        {
            ProfileTimer.Mark("ApplicationViewModel Constructor");

            // Order matters: services are registered before InitializeSystems and FirstRunCheck
            // fetch them, and login starts last so its handler finds everything ready.
            RegisterSystemsWithProvider();
            RegisterForSignals();

            InitializeSystems();
            FirstRunCheck();

            ProfileTimer.Mark("ApplicationViewModel calling ILoginManager.BeginAutoLoginProcess");
            Provider.Get<ILoginManager>().BeginAutoLoginProcess();
        }

        public object TopLevelView { get; private set; }
        public IAdventureLogSystem AdventureLog { get; private set; }

        public IDataPersistanceSystem DataPersistance { get; private set; }

        private void FirstRunCheck()
        {
            // A missing or empty value marks the first launch. The flag is set before copying, so
            // later launches skip the default character copy.
            var firstTimeString = PlayerPrefs.GetString("FirstTimeOpeningGame");
            if (string.IsNullOrEmpty(firstTimeString))
            {
                PlayerPrefs.SetString("FirstTimeOpeningGame", "true");
                Provider.Get<IDataPersistanceSystem>().CopyOverDefaultCharacters();
            }
        }

        private void RegisterSystemsWithProvider()
        {
            var dataLoader = new UnityDataLoader()
            {
                EnableEncryption = true,
                AllowPlainTextRetry = true
            };
            Provider.Register<IDataLoader>(dataLoader);

            var config = new BaseDataPeristanceConfig()
            {   
                ApplicationVersion = ApplicationVersion,
                StreamingDataPath = Application.streamingAssetsPath,
                PersistantDataPath = Application.persistentDataPath
            };
            // The same instance is exposed through DataPersistance and registered with the
            // Provider.
            DataPersistance = new DataPersistanceSystem(config, dataLoader);
            Provider.Register<IDataPersistanceSystem>(DataPersistance);

            Provider.Register<ICharacterManager>(new CharacterManager());

            Provider.Register<IAdventureEngine>(new AdventureEngine());
            // The log system isn't registered in this method; AdventureLog takes whatever the
            // Provider returns for it at this point.
            AdventureLog = Provider.Get<IAdventureLogSystem>();

            Provider.Register<ICacheManager>(new CacheManager());
            Provider.Register<IAssetCache>(new AssetCache());
            Provider.Register<ITemplatizationManager>(new TemplatizationManager());

            Provider.Register<ILoginManager>(new PlayfabLoginManager());
            Provider.Register<IUserSystem>(new PlayfabUserManager());

            Provider.Register<IStoreManager>(new StoreManager());
            Provider.Register<IAdManager>(new StandInAdManager());
            Provider.Register<IAchievementSystem>(new AchievementSystem());
        }

        private void InitializeSystems()
        {
            Provider.Get<ILoginManager>().Initialize();
            Provider.Get<ICacheManager>().Initialize();
            Provider.Get<IAssetCache>().Intialize();
            Provider.Get<IUserSystem>().Initialize();
            Provider.Get<IAdventureEngine>().Initialize();
            Provider.Get<ITemplatizationManager>().Initialize();
            Provider.Get<IStoreManager>().Initialize();
            Provider.Get<IAchievementSystem>().Initialize();

            // Assigned only after the store manager has been initialized.
            Provider.Get<IStoreManager>().CurrentCatalogVersion = IpId;
        }
        private void RegisterForSignals()
        {
            NortaTec.Adventures.Data.AdventureSignals.UserSignals.UserLoggedIn.AddListener(LoginCompleteHandler);

            NavigationSignals.SetTopLevelView.AddListener((t) => NavigateToTopLevelView(t));
            NavigationSignals.SetTopLevelViewModel.AddListener(NavigateToTopLevelViewModel);
            NavigationSignals.ChooseExistingCharacter.AddListener(NavigateToChooseExistingCharacter);
            NavigationSignals.AdventureScoreScreen.AddListener(NavigateToAdventureScore);
        }

        private void SetupSharedAdventureManager()
        {
            var storageAccountName = PlayFabSessionData.TitleData.GetOrEmpty("CreatorStorageName");
            var storageToken = PlayFabSessionData.TitleData.GetOrEmpty("CreatorStorageToken");
            // Account name and token are read from session title data, which is available once
            // login has completed.
            var storageClient = new StorageServiceClient<UnityWebRequestWrapper>().SetAccountName(storageAccountName).SetSASToken(storageToken);
            var sharedAdventureManager = new SharedAdventuresManager(IpId, storageClient);
            Provider.Register(sharedAdventureManager);
        }

        private void LoginCompleteHandler(bool autoLogin)
        {
            ProfileTimer.Mark("ApplicationViewModel.LoginCompleteHandler");
            // Only automatic logins continue startup here; a false flag does nothing in this
            // handler.
            if (autoLogin)
            {
                SetupSharedAdventureManager();

                var metaDataLoader = new MetaDataLoader();
                metaDataLoader.LoadMetaData(IpId, LoadMetaDataCompleteHandler);
            }
        }

        

        private void LoadMetaDataCompleteHandler(CacheAssetGroup result)
        {
            ProfileTimer.Mark("ApplicationViewModel.LoadMetaDataCompleteHandler");
            Debug.Log("IpUpdate Result Complete: " + result);
            // Entries are added with Dictionary.Add, which throws on a duplicate key, so this
            // handler must run only once.
            RegisterTopLevelViewModels();

            Provider.Get<ICharacterManager>().Initialize();

            // Progress completion and the initialized signal are queued on the main thread with a
            // delay, while the navigation below happens immediately.
            Provider.Get<ITaskManager>().QueueDelayOnMain(() =>
            {
                ProgressIndicatorSignals.CompleteProgress.Dispatch(result);
                ApplicationSignals.ApplicationInitialized.Dispatch();

            }, 1000);

            NavigateToTopLevelView(NavigationViewNames.ChooseAdventure);
        }

        

        private void NavigateToChooseExistingCharacter()
        {
            NavigateToTopLevelView(NavigationViewNames.ChooseExistingCharacter);
        }

        private void NavigateToAdventureScore(Dictionary<string, float> scoreElements, IAdventureContext adventureContext)
        {
            // Score screens are built fresh on each call rather than taken from the registered
            // set.
            NavigateToTopLevelViewModel(new AdventureScoreViewModel(scoreElements, adventureContext));
        }

        private void RegisterTopLevelViewModels()
        {
            m_registeredViewModels.Add(NavigationViewNames.ChooseAdventure, new ChooseAdventureViewModel());
            m_registeredViewModels.Add(NavigationViewNames.CreateCharacter, new CharacterCreation.CharacterCreationViewModel());
            m_registeredViewModels.Add(NavigationViewNames.ChooseExistingCharacter, new ExistingCharactersViewModel());
            m_registeredViewModels.Add(NavigationViewNames.AdventureRunner, new Assets.ViewModels.AdventureRunner.AdventureViewModel());
        }

        private void NavigateToTopLevelView(object viewKey)
        {
            // viewKey must be one of the four keys registered above.
            NavigateToTopLevelViewModel(m_registeredViewModels[viewKey]);
        }

        private void NavigateToTopLevelViewModel(object viewModel)
        {
            // The previous screen is told it is leaving before TopLevelView changes, and the new
            // one is told afterwards. View models that aren't INavigatable are swapped without
            // notification.
            INavigatable removeNavigatable = TopLevelView as INavigatable;
            if (removeNavigatable != null)
            {
                removeNavigatable.NavigatedAway();
            }

            TopLevelView = viewModel;

            INavigatable setNavigatable = TopLevelView as INavigatable;
            if (setNavigatable != null)
            {
                setNavigatable.NavigatedTo();
            }
        }


    }
}
