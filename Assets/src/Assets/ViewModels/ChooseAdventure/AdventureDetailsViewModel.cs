/*
 * View models for an adventure's details screen, its hearts-spending confirmation dialog and its
 * more-info page. The details screen's commands all route play requests through LetsPrepare.
 * LetsPrepare may first ask whether to abandon another paused adventure. It then either shows the
 * hearts dialog or goes straight to LetsPlay, which picks a navigation signal from the preview,
 * shared and in-progress state. Shared adventures with no loaded data are read from a temp-cache
 * file or downloaded and cached before the same play routine runs again. When the gem or heart
 * balance is short, the purchase and hearts paths open the store, and they check the balance again
 * when the user comes back.
 */
using System;
using System.IO;
using AzureStorageClient.Shared;
using AzureStorageClient.VersionManagement;
using Facebook.Unity;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.CloudDataManagement;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.ErrorHandling;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;
using NortaTec.Core.Threading;
using NortaTec.Core.Threading.Interfaces;
using Assets.Scripts.Interfaces;
using Assets.Signals;
using Assets.ViewModels.Common;
using Assets.ViewModels.Dialogs;
using Assets.ViewModels.Interfaces;
using SimpleBind.EventBinding;
using UnityEngine;

namespace Assets.ViewModels.ChooseAdventure
{
    /// <summary>
    /// Backs the details screen for one catalog item, keeping the character, progress flags and
    /// navigation parent captured at construction for later command handlers.
    /// </summary>
    public class AdventureDetailsViewModel
    {
        private readonly Character m_currentCharacter;
        private readonly bool m_isInProgress;
        /// <summary>
        /// Not readonly because it is cleared once the user agrees to abandon the other paused
        /// adventure, so later play requests from this screen skip the prompt.
        /// </summary>
        private bool m_isOtherInProgress;
        private readonly INavigationContainer m_parent;

        public CatalogItemModel AdventureCatalog { get; private set; }
        public CommonHeaderViewModel Header { get; private set; }
        public Command MoreInfoCommand { get; private set; }
        public Command PlayWithHeartsCommand { get; private set; }
        public Command PurchaseCommand { get; private set; }
        public Command PlayCommand { get; private set; }
        public Command TrophyRoomCommand { get; private set; }
        /// <summary>
        /// True when the item is owned or an attempt is already in progress; a successful gem
        /// purchase also sets it to true.
        /// </summary>
        public bool ReadyToPlay { get; private set; }
        /// <summary>
        /// Seeded from the store manager and then kept current by the heartbeat signal;
        /// ExecutePurchase and ExecutePlayWithHearts refuse to proceed while it is false.
        /// </summary>
        public bool IsOnline { get; private set; }

        public AdventureDetailsViewModel(CatalogItemModel catalogInfo, INavigationContainer parent, Character currentCharacter, bool isInProgress, bool isOtherInProgress)
        {
            AdventureCatalog = catalogInfo;
            m_currentCharacter = currentCharacter;
            m_isInProgress = isInProgress;
            m_isOtherInProgress = isOtherInProgress;
            // For example, an unowned item with a paused attempt is still ready to play (false ||
            // true).
            ReadyToPlay = catalogInfo.PlayerOwned || isInProgress;
            m_parent = parent;
            IsOnline = Provider.Get<IStoreManager>().IsStoreOnline;
            // Subscribing here lets IsOnline follow connectivity changes while this screen exists,
            // instead of only reflecting the value read at construction.
            HeartbeatSignals.HeartbeatOnlineUpdated.AddListener(HeartbeatOnlineUpdatedHandler);

            Header = new CommonHeaderViewModel
            {
                BackCommand = new Command("Back to Adventure Library", parent.GoBack),
                Title = catalogInfo.Title + " Adventure Details"
            };

            MoreInfoCommand = new Command("More about the Adventure", () =>
            {
                parent.GoForward(new AdventureMoreInfoViewModel(catalogInfo, parent));
            });

            // The label embeds the cost number, e.g. a cost of 1 gives "Play Once for 1 Heart".
            PlayWithHeartsCommand = new Command("Play Once for " + catalogInfo.SinglePlayHeartsCost + " Heart", ExecutePlayWithHearts);
            PurchaseCommand = new Command("Buy this Adventure - " + catalogInfo.GemCost + " Gems", ExecutePurchase);
            // Only the label depends on isInProgress here; the continue-or-start choice is made
            // later in LetsPlay from m_isInProgress.
            PlayCommand = new Command((isInProgress ? "Continue" : "Play") + " Adventure", ExecutePlay);
            TrophyRoomCommand = new Command("Visit Trophy Room", () =>
            {
                parent.GoForward(new TrophyRoomViewModel(AdventureCatalog.StoreItemId,AdventureCatalog.Title, parent));
            });

            // Dispatched after every command is built, announcing the store item id of the opened
            // item.
            NavigationSignals.NavigatedToAdventureDetails.Dispatch(catalogInfo.StoreItemId);
        }

        private void HeartbeatOnlineUpdatedHandler(bool isOnline)
        {
            IsOnline = isOnline;
        }

        /// <summary>
        /// Shared entry for the plain play route and the hearts route. If another adventure is
        /// paused, a yes/no dialog is shown first: yes abandons it and continues with the chosen
        /// route, and no does nothing. Otherwise the chosen route runs at once.
        /// </summary>
        private void LetsPrepare(bool playWithHearts)
        {
            ProfileTimer.Mark("AdventureDetailsViewModel.LetsPrepare - " + AdventureCatalog.StoreItemId);
            if (m_isOtherInProgress)
            {
                ViewSignals.ShowDialog.Dispatch(new YesNoDialogViewModel("Abandon Previous Adventure?",
                    "This character currently has another adventure paused. Do you wish to abandon that adventure in order to start this one?",
                    () =>
                    {
                        NavigationSignals.AbandonPausedAdventure.Dispatch();
                        // Cleared before continuing, so any later play request on this screen goes
                        // straight through.
                        m_isOtherInProgress = false;
                        if (playWithHearts)
                        {
                            PlayWithHearts();
                        }
                        else
                        {
                            LetsPlay();
                        }
                    },
                    () => { }));
            }
            else if (playWithHearts)
            {
                PlayWithHearts();
            }
            else
            {
                LetsPlay();
            }
        }

        /// <summary>
        /// Preview is checked before shared, and shared before progress, so a preview item never
        /// reaches the shared or in-progress branches. For other items, loaded Adventure data
        /// selects the shared-attempt signals; without it, the attempt is located by IP id and
        /// store item id.
        /// </summary>
        private void LetsPlay()
        {
            ProfileTimer.Mark( "AdventureDetailsViewModel.LetsPlay - " + AdventureCatalog.StoreItemId);

            if (AdventureCatalog.IsPreview)
            {
                LetsPlayPreviewAdventure();
            }
            else if (AdventureCatalog.IsShared)
            {
                LetsPlaySharedAdventure();
            }
            else if (m_isInProgress)
            {
                if (AdventureCatalog.Adventure != null)
                {
                    NavigationSignals.ContinueLastSharedAdventureAttempt.Dispatch(AdventureCatalog.Adventure, m_currentCharacter);
                }
                else
                {
                    NavigationSignals.ContinueLastAdventureAttemptByIpAndId.Dispatch(AdventureCatalog.IpId, AdventureCatalog.StoreItemId, m_currentCharacter);
                }
            }
            else
            {
                if (AdventureCatalog.Adventure != null)
                {
                    NavigationSignals.StartNewSharedAdventureAttempt.Dispatch(AdventureCatalog.Adventure, m_currentCharacter);
                }
                else
                {
                    NavigationSignals.StartNewAdventureAttemptByIpAndId.Dispatch(AdventureCatalog.IpId, AdventureCatalog.StoreItemId, m_currentCharacter);
                }
            }
        }

        /// <summary>
        /// Passes the already-held Adventure object but uses the non-shared continue/start signals.
        /// </summary>
        private void LetsPlayPreviewAdventure()
        {
            ProfileTimer.Mark("AdventureDetailsViewModel.LetsPlayPreviewAdventure - " + AdventureCatalog.StoreItemId);

            if (m_isInProgress)
            {
                NavigationSignals.ContinueLastAdventureAttempt.Dispatch(AdventureCatalog.Adventure, m_currentCharacter);
            }
            else
            {
                NavigationSignals.StartNewAdventureAttempt.Dispatch(AdventureCatalog.Adventure, m_currentCharacter);
            }
        }

        /// <summary>
        /// Calls itself through LoadSharedAdventure when Adventure is null. The second pass finds
        /// the data and dispatches. A failed load never invokes the callback, so this cannot loop.
        /// </summary>
        private void LetsPlaySharedAdventure()
        {
            ProfileTimer.Mark("AdventureDetailsViewModel.LetsPlaySharedAdventure - " + AdventureCatalog.StoreItemId);

            if (AdventureCatalog.Adventure == null)
            {
                LoadSharedAdventure(LetsPlaySharedAdventure);
            }
            else if (m_isInProgress)
            {
                NavigationSignals.ContinueLastSharedAdventureAttempt.Dispatch(AdventureCatalog.Adventure, m_currentCharacter);
            }
            else
            {
                NavigationSignals.StartNewSharedAdventureAttempt.Dispatch(AdventureCatalog.Adventure, m_currentCharacter);
            }
        }

        /// <summary>
        /// The cache file is named by the player adventure index's StorageFilename in the temp
        /// cache folder. A download writes to that same path before loading, so the next call takes
        /// the local branch. The callback runs only when LoadAdventure returns non-null; every
        /// failure shows an error dialog instead.
        /// </summary>
        private void LoadSharedAdventure(Action onLoadedCallback)
        {
            ProfileTimer.Mark("AdventureDetailsViewModel.LoadSharedAdventure - " + AdventureCatalog.StoreItemId);
            
            var tempPath = Path.Combine(Application.temporaryCachePath, AdventureCatalog.PlayerAdventureIndex.StorageFilename);
            if (File.Exists(tempPath))
            {
                ProfileTimer.Mark("AdventureDetailsViewModel.LoadSharedAdventure - File Exists Locally - " + AdventureCatalog.StoreItemId);

                AdventureCatalog.Adventure = Provider.Get<IDataPersistanceSystem>().LoadAdventure(tempPath);
                if (AdventureCatalog.Adventure != null)
                {
                    // On the cached branch the callback runs inline, in the same call as the
                    // caller.
                    onLoadedCallback.TryExecute();
                }
                else
                {
                    ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Error", "Could not load adventure"));
                }
            }
            else
            {
                Provider.Get<SharedAdventuresManager>().GetPlayerAdventure(AdventureCatalog.PlayerAdventureIndex, r =>
                {
                    ProfileTimer.Mark("AdventureDetailsViewModel.LoadSharedAdventure - From CDN Complete - " + AdventureCatalog.StoreItemId);

                    if (r.Status == CallBackResult.Success)
                    {
                        // Writing the bytes first means both branches load through the same
                        // file-path call, and the file doubles as the cache for later calls.
                        File.WriteAllBytes(tempPath, r.Result);
                        AdventureCatalog.Adventure = Provider.Get<IDataPersistanceSystem>().LoadAdventure(tempPath);
                        if (AdventureCatalog.Adventure != null)
                        {
                            // Unlike the cached branch, the callback is queued onto the main
                            // thread through ITaskManager rather than run inside the download
                            // callback.
                            Provider.Get<ITaskManager>().StartOnMain(() => onLoadedCallback.TryExecute());
                        }
                        else
                        {
                            ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Error", "Could not load adventure"));
                        }
                    }
                    else
                    {
                        // A non-success result shows the exception's full text as the dialog body.
                        ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Error", r.Exception.ToString()));
                    }
                });
            }
        }

        private void ExecutePlay()
        {
            ProfileTimer.Mark("AdventureDetailsViewModel.ExecutePlay - " + AdventureCatalog.StoreItemId);
            LetsPrepare(false);
        }

        /// <summary>
        /// Offline shows a dialog and stops. With enough gems, a confirmation leads to
        /// PurchaseItemWithGems; on success the item becomes ReadyToPlay and play starts through
        /// LetsPrepare, so the abandon prompt can still appear. Otherwise the store opens, and its
        /// back callback retries only if the balance now covers the cost.
        /// </summary>
        private void ExecutePurchase()
        {
            if (!IsOnline)
            {
                ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Currently Offline", "You appear to be offline, in order to successfully complete this activity, you must be online.", () => { }));
                return;
            }

            var user = Provider.Get<IUserSystem>().CurrentUserProfile;
            // For example, 50 gems against a cost of 40 shows the confirmation, while 30 gems
            // opens the store.
            if (user.CurrentGems >= AdventureCatalog.GemCost)
            {
                ViewSignals.ShowDialog.Dispatch(new YesNoDialogViewModel("Purchase Adventure", "Do you want to purchase " + AdventureCatalog.Title + " for " + AdventureCatalog.GemCost + " Gems?", () =>
                {
                    Provider.Get<IStoreManager>().PurchaseItemWithGems(AdventureCatalog, r =>
                    {
                        if (r.Success)
                        {
                            ReadyToPlay = true;
                            LetsPrepare(false);
                        }
                    });
                }, () => { }));
            }
            else
            {
                var store = new StoreViewModel("More gems needed to purchase adventure", () =>
                {
                    m_parent.GoBack();
                    if (Provider.Get<IUserSystem>().CurrentUserProfile.CurrentGems >= AdventureCatalog.GemCost)
                    {
                        // Calling ExecutePurchase again repeats the online check and the
                        // confirmation dialog rather than buying directly.
                        ExecutePurchase();
                    }
                });
                m_parent.GoForward(store);

            }
        }

        /// <summary>
        /// Only the online state is checked here; the heart balance is checked later in
        /// PlayWithHearts, after LetsPrepare has resolved any abandon prompt.
        /// </summary>
        private void ExecutePlayWithHearts()
        {
            if (IsOnline == false)
            {
                ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Currently Offline", "You appear to be offline, in order to successfully complete this activity, you must be online.", () => { }));
            }
            else
            {
                LetsPrepare(true);
            }
        }

        /// <summary>
        /// With enough hearts, the dialog is given LetsPlay as its action, so hearts are deducted
        /// before play starts. Otherwise the store opens and this method is retried on return if
        /// the balance now covers the cost, e.g. 2 hearts against a cost of 3 opens the store.
        /// </summary>
        private void PlayWithHearts()
        {
            var user = Provider.Get<IUserSystem>().CurrentUserProfile;
            if (user.CurrentHearts >= AdventureCatalog.SinglePlayHeartsCost)
            {
                ViewSignals.ShowDialog.Dispatch(new PlayAdventureWithHeartsViewModel(AdventureCatalog, m_currentCharacter, LetsPlay));
            }
            else
            {
                var store = new StoreViewModel("More hearts needed to play adventure", () =>
                {
                    m_parent.GoBack();
                    if (Provider.Get<IUserSystem>().CurrentUserProfile.CurrentHearts >= AdventureCatalog.SinglePlayHeartsCost)
                    {
                        PlayWithHearts();
                    }
                });
                m_parent.GoForward(store);
            }
        }
    }

    /// <summary>
    /// Confirmation dialog for spending hearts; Play asks the store manager to subtract them and
    /// runs the supplied play action only on success.
    /// </summary>
    public class PlayAdventureWithHeartsViewModel : IDialogViewModel
    {
        public event EventHandler Close;

        private readonly CatalogItemModel m_catalogItemModel;
        private Character m_currentCharacter;
        private readonly Action m_playAdventure;
        /// <summary>
        /// Set on the first Play call and never reset, so repeated taps send only one
        /// SubtractUserHearts request.
        /// </summary>
        private bool m_playAlreadySelected;

        public string Title { get; private set; }
        public string Text { get; private set; }
        public string HeartCount { get; private set; }

        public PlayAdventureWithHeartsViewModel(CatalogItemModel CatalogItemModel,Character character,Action playAdventure)
        {
            m_catalogItemModel = CatalogItemModel;
            m_currentCharacter = character;
            m_playAdventure = playAdventure;
            Title = "Play Using Hearts";
            Text = "Play the adventure using:";
            HeartCount = string.Format("{0}",m_catalogItemModel.SinglePlayHeartsCost);
        }

        public void Play()
        {
            if (m_playAlreadySelected)
            {
                return;
            }
            m_playAlreadySelected = true;
            Provider.Get<IStoreManager>().SubtractUserHearts(m_catalogItemModel.SinglePlayHeartsCost, result =>
            {
                if (result.Success)
                {
                    // The local profile balance is reduced only after the store manager reports
                    // success, keeping the displayed count in step with the deduction.
                    Provider.Get<IUserSystem>().CurrentUserProfile.CurrentHearts -= m_catalogItemModel.SinglePlayHeartsCost;
                    StoreSignals.SpentHeartsToPlayAdventure.Dispatch(m_catalogItemModel.StoreItemId, m_catalogItemModel.SinglePlayHeartsCost);
                    m_playAdventure.Invoke();
                }
                else
                {
                    ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Unable to Redeem Hearts", result.ErrorMessage));
                }
                // Runs for both outcomes, so the dialog closes whether or not the hearts were
                // redeemed.
                OnClose();
            });
        }

        public void Cancel()
        {
            OnClose();
        }

        /// <summary>
        /// Raises Close only when something has subscribed to it.
        /// </summary>
        private void OnClose()
        {
            if (Close != null)
            {
                Close(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Page showing an item's additional information, which is used as the header title; its back
    /// command just returns to the previous screen.
    /// </summary>
    public class AdventureMoreInfoViewModel
    {
        public CatalogItemModel AdventureCatalog { get; set; }
        public CommonHeaderViewModel Header { get; private set; }

        public AdventureMoreInfoViewModel(CatalogItemModel catalogInfo, INavigationContainer parent)
        {
            AdventureCatalog = catalogInfo;

            Header = new CommonHeaderViewModel
            {
                BackCommand = new Command("Back to Adventure Details", () =>
                {
                    parent.GoBack();
                }),
                Title = catalogInfo.AdditionalInfo
            };
        }
    }
}
