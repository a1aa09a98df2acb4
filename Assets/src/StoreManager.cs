/*
 * Loads the in-game store from PlayFab, or from a locally persisted copy, and runs gem, heart and
 * real-money purchases against it. Initialize subscribes to heartbeat and user signals that start
 * LoadStore. LoadStore chains the catalog, adventure store, bundle store and Unity IAP setup into
 * a fresh StoreData, which replaces the current data only when every step succeeds; a failure
 * loads the cached data instead. A lock-guarded flag allows one load at a time, and StoreLoaded
 * clears it and raises StoreSignals.StoreLoaded. Real-money purchases go through the IAP listener,
 * PlayFab receipt validation, an inventory lookup and a consume call, sharing the pending callback
 * and item ID through fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.ErrorHandling;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;
using NortaTec.Core.Signals;
using NortaTec.Core.Threading;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.SharedModels;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Purchasing;
using IStoreManager = Assets.Scripts.Interfaces.IStoreManager;

public class StoreManager : IStoreManager
{
    /// <summary>
    /// PlayFab store IDs sent with purchase and store-item requests; adventures and bundles live in
    /// separate stores of the same catalog version.
    /// </summary>
    public const string AdventureStoreId = "ADVENTURES";
    public const string BundlesStoreId = "BUNDLES";

    /// <summary>
    /// Catalog version sent with every PlayFab catalog, store and adventure purchase request; it
    /// stays null until set through CurrentCatalogVersion.
    /// </summary>
    private string m_currentCatalogVersion;
    /// <summary>
    /// Store data that readers see. An online load builds m_loadingStoreData and swaps it in here,
    /// so readers keep the old lists until the load finishes; the cached path refills these lists
    /// in place.
    /// </summary>
    private StoreData m_currentStoreData = new StoreData();
    private IUserSystem m_userSystem;
    private IAssetCache m_assetCache;
    private readonly object m_loadingLock = new object();
    private readonly UnityIAPStoreListener m_storeListener;
    /// <summary>
    /// Pending real-money purchase state, set in PurchaseBundleWithRealMoney and read by the
    /// handler chain. It holds one purchase at a time, so starting another replaces both fields.
    /// </summary>
    private Action<ActionAttemptResult> m_purchaseBundleWithRealMoneyCallback;
    private string m_purchaseBundleWithRealMoneyCallbackStoreId;
    /// <summary>
    /// Set under m_loadingLock when a load starts and cleared in StoreLoaded, which both the online
    /// and cached paths reach.
    /// </summary>
    private bool m_isStoreLoading;
    private StoreData m_loadingStoreData;

    private const int DefaultPlayWithHeartsCost = 1;

    /// <summary>
    /// Maps a heart-cost tier name to its heart count, filled from PlayWithHeartsTiersUpdated and
    /// read by EvaluateSinglePlayHeartCost.
    /// </summary>
    private Dictionary<string, int> PlayWithHeartsCosts = new Dictionary<string, int>();

    public StoreManager()
    {
        m_storeListener = new UnityIAPStoreListener();
    }

    #region properties
    public string CurrentCatalogVersion
    {
        get { return m_currentCatalogVersion; }
        // A null, empty or unchanged value is ignored, so the last non-empty version is kept.
        set
        {
            if (m_currentCatalogVersion != value && !string.IsNullOrEmpty(value))
            {
                m_currentCatalogVersion = value;
            }
        }
    }

    public bool IsStoreOnline { get; private set; }

    public bool IsStoreLoaded { get; private set; }

    public bool IsIAPLoaded
    {
        get { return m_storeListener != null && m_storeListener.IsInitialized; }
    }

    public IList<CatalogItemModel> Adventures
    {
        get { return m_currentStoreData.Adventures; }
    }

    public IList<BundleItemModel> Bundles
    {
        get { return m_currentStoreData.Bundles; }
    }
    #endregion

    #region setup

    /// <summary>
    /// Must run before any store load or purchase, because those paths read m_userSystem and
    /// m_assetCache.
    /// </summary>
    public void Initialize()
    {
        m_userSystem = Provider.Get<IUserSystem>();
        m_assetCache = Provider.Get<IAssetCache>();

        // A store data update, a login and going offline all start a reload; LoadStore drops the
        // call if a load is already running.
        HeartbeatSignals.StoreDataUpadated.AddListener(t => LoadStore());
        HeartbeatSignals.HeartbeatOnlineUpdated.AddListener(OnlineHeartbeatHandler);
        HeartbeatSignals.PlayWithHeartsTiersUpdated.AddListener(PlayWithHeartsTiersUpdatedHandler);
        NortaTec.Adventures.Data.AdventureSignals.UserSignals.UserLoggedIn.AddListener(t => LoadStore());
        NortaTec.Adventures.Data.AdventureSignals.UserSignals.UserOffline.AddListener(LoadStore);
        NortaTec.Adventures.Data.AdventureSignals.UserSignals.UserInventoryUpdated.AddListener(InventoryUpdated);
    }

    /// <summary>
    /// An empty object leaves the current tiers untouched. Otherwise the table is rebuilt, and
    /// entries whose values don't parse as integers are skipped: {"low":"2","odd":"x"} keeps only
    /// low=2.
    /// </summary>
    private void PlayWithHeartsTiersUpdatedHandler(string tiersJson)
    {
        var node = JSONNode.Parse(tiersJson);
        if (node.Count > 0)
        {
            PlayWithHeartsCosts.Clear();
            foreach (var key in node.Keys)
            {
                int val;
                if (Int32.TryParse(node[key].Value, out val))
                {
                    PlayWithHeartsCosts.Add(key, val);
                }
            }
        }
    }

    private void OnlineHeartbeatHandler(bool isOnline)
    {
        IsStoreOnline = isOnline;
    }

    #endregion

    #region purchasing

    /// <summary>
    /// The request carries the item's expected gem price; PlayFab charges the player and returns
    /// the granted item instances.
    /// </summary>
    public void PurchaseItemWithGems(CatalogItemModel item, Action<ActionAttemptResult> callback)
    {
        var request = new PurchaseItemRequest() { CatalogVersion = this.CurrentCatalogVersion, StoreId = StoreManager.AdventureStoreId, ItemId = item.StoreItemId, VirtualCurrency = "GE", Price = item.GemCost };

        PlayFabClientAPI.PurchaseItem(request, r =>
        {
            // Mirrors the purchase into the local profile. Each granted item ID is added to the
            // owned list, and a gem-priced instance lowers the local balance by its unit price:
            // 120 gems and a 50-gem item leave 70.
            foreach (var itemInstance in r.Items)
            {
                m_userSystem.CurrentUserProfile.AdventuresOwned.Add(itemInstance.ItemId);
                if (itemInstance.UnitCurrency == "GE")
                {
                    m_userSystem.CurrentUserProfile.CurrentGems -= (int) itemInstance.UnitPrice;
                }
            }

            // Ownership is recomputed from the profile rather than assumed, so an item missing
            // from the response shows as unowned.
            item.PlayerOwned = m_userSystem.CurrentUserProfile.AdventuresOwned.Any(t => t == item.StoreItemId);
            if (!item.PlayerOwned)
            {
                Debug.LogError("Item not added to inventory");
            }
            NortaTec.Adventures.Data.AdventureSignals.UserSignals.UserInventoryUpdated.Dispatch();
            StoreSignals.SpentGemsToPurchaseAdventure.Dispatch(item.StoreItemId, item.GemCost);
            callback.TryExecute(ActionAttemptResult.SuccessResult());
        }, e =>
        {
            PlayFabErrorHandler.HandlePurchaseError(e);
            callback.TryExecute(ActionAttemptResult.Error("Failed to purchase item"));
        });
    }

    /// <summary>
    /// Zero hearts succeeds at once without a server call; any other amount goes to PlayFab as a
    /// subtraction of the HR currency.
    /// </summary>
    public void SubtractUserHearts(int heartsToDecrement, Action<ActionAttemptResult> callback)
    {
        if (heartsToDecrement == 0)
        {
            callback.TryExecute(ActionAttemptResult.SuccessResult());
            return;
        }

        var request = new SubtractUserVirtualCurrencyRequest() { Amount = heartsToDecrement, VirtualCurrency = "HR" };

        PlayFabClientAPI.SubtractUserVirtualCurrency(request, r =>
        {
            callback.TryExecute(ActionAttemptResult.SuccessResult());
        }, e =>
        {
            callback.TryExecute(ActionAttemptResult.Error("Failed to purchase item"));
        });
    }

    /// <summary>
    /// RealCost comes from the store's RM price. A positive value means a platform purchase, and
    /// zero or less means a gem purchase through PlayFab.
    /// </summary>
    public void PurchaseBundle(BundleItemModel bundleItem, Action<ActionAttemptResult> callback)
    {
        if (bundleItem.RealCost > 0)
        {
            PurchaseBundleWithRealMoney(bundleItem, callback);
        }
        else
        {
            PurchaseBundleWithGems(bundleItem, callback);
        }
    }

    #endregion

    #region asset verification
    /// <summary>
    /// Groups the adventures' cover and title images by IpId into cache groups named "store-" plus
    /// the IpId. Adventures that share an IpId add to one group, and adventures without an IpId are
    /// skipped.
    /// </summary>
    public void VerifyAdventureAssets(bool inBackground)
    {
        var assetGroups = new List<CacheAssetGroup>();

        foreach (var catalogItemModel in this.Adventures)
        {
            var ipId = catalogItemModel.IpId;
            if (!String.IsNullOrEmpty(ipId))
            {
                var assetGroup = m_assetCache.GetOrAddAssetGroup("store-" + ipId, ipId);
                assetGroup.AddAsset(catalogItemModel.CoverImage, AssetType.Image);
                assetGroup.AddAsset(catalogItemModel.TitleImage, AssetType.Image);

                // GetOrAddAssetGroup returns the same group for a repeated IpId, so this keeps
                // each group in the list once.
                if (!assetGroups.Contains(assetGroup))
                {
                    assetGroups.Add(assetGroup);
                }
            }
        }

        //Start recursive segmented verification at 0
        VerifyAssetGroup(assetGroups, 0, inBackground);
    }

    /// <summary>
    /// Checks group i, then calls itself with i+1 from the completion callback, so groups are
    /// verified one after another and never in parallel. It stops when i reaches the count; an
    /// empty list does nothing and dispatches no progress signal.
    /// </summary>
    void VerifyAssetGroup(List<CacheAssetGroup> assetGroups, int i, bool inBackground)
    {
        if (i < assetGroups.Count)
        {
            // A group already Verified is passed over without querying the cache.
            if (assetGroups[i].Status != CacheAssetGroupStatus.Verified)
            {
                // Foreground runs drive the blocking progress indicator; background runs only
                // verify and download.
                if (!inBackground)
                {
                    ProgressIndicatorSignals.SetTitle.Dispatch("Checking for Updates");
                    ProgressIndicatorSignals.SetBlockingProgress.Dispatch(assetGroups[i]);
                }
                assetGroups[i].QueryForUpdates(r =>
                {
                    if (r.Status == CacheAssetGroupStatus.UpdatesAvailable)
                    {
                        if (!inBackground)
                        {
                            ProgressIndicatorSignals.SetTitle.Dispatch("Downloading Updates");
                        }
                        r.UpdateAssets(r2 =>
                        {
                            if (!inBackground)
                            {
                                ProgressIndicatorSignals.CompleteProgress.Dispatch(assetGroups[i]);
                            }
                            // CompleteProgress above uses assetGroups[i] before the increment, so
                            // it closes the indicator for the group just finished.
                            VerifyAssetGroup(assetGroups, ++i, inBackground);
                        });
                    }
                    else
                    {
                        if (!inBackground)
                        {
                            ProgressIndicatorSignals.CompleteProgress.Dispatch(assetGroups[i]);
                        }
                        VerifyAssetGroup(assetGroups, ++i, inBackground);
                    }
                });
            }
            else
            {
                if (!inBackground)
                {
                    ProgressIndicatorSignals.CompleteProgress.Dispatch(assetGroups[i]);
                }
                VerifyAssetGroup(assetGroups, ++i, inBackground);
            }
        }
    }
    #endregion

    #region private

    /// <summary>
    /// Runs on UserInventoryUpdated and marks each adventure as owned when its store item ID is in
    /// the profile's owned list.
    /// </summary>
    void InventoryUpdated()
    {
        foreach (var adventureCatalogItem in this.Adventures)
        {
            adventureCatalogItem.PlayerOwned = m_userSystem.CurrentUserProfile.AdventuresOwned.Any(t => t == adventureCatalogItem.StoreItemId);
        }
    }

    void LoadStore()
    {
        // The check and the set happen under one lock, so a second trigger during a load logs and
        // returns instead of starting a parallel chain.
        lock (m_loadingLock)
        {
            if (m_isStoreLoading)
            {
                Debug.Log("Store already loading");

                return;
            }
            m_loadingStoreData = new StoreData();
            m_isStoreLoading = true;
        }

        // A logged-in client loads online; otherwise the cached store data is used and the store
        // is reported offline.
        if (PlayFabClientAPI.IsClientLoggedIn())
        {
            LoadCatalog();
        }
        else
        {
            LoadCachedCatalog();
        }
    }

    /// <summary>
    /// First step of the online chain. The catalog goes into PlayFabSessionData.Catalog, where both
    /// model builders look up item details, so it must finish before the store requests.
    /// </summary>
    void LoadCatalog()
    {
        var request = new GetCatalogItemsRequest() { CatalogVersion = m_currentCatalogVersion };
        PlayFabClientAPI.GetCatalogItems(request, r =>
        {
            PlayFabSessionData.Catalog = r.Catalog;
            m_loadingStoreData.CatalogVersion = m_currentCatalogVersion;
            LoadAdventureStore();
        }, HandlePlayFabStoreLoadError);
    }

    /// <summary>
    /// Second step: builds adventure models from the ADVENTURES store, then starts the bundles
    /// step. Any PlayFab error ends the chain in the cached load.
    /// </summary>
    void LoadAdventureStore()
    {
        var request = new GetStoreItemsRequest() { CatalogVersion = m_currentCatalogVersion, StoreId = AdventureStoreId };

        PlayFabClientAPI.GetStoreItems(request, r =>
        {
            m_loadingStoreData.Adventures = BuildAdventureItemsFromPlayFabStoreItems(r.Store);
            this.LoadBundlesStore();

        }, HandlePlayFabStoreLoadError);
    }

    /// <summary>
    /// Third step: builds bundle models, then initializes the IAP listener with the IDs of bundles
    /// that have a real-money price. The online load completes only when that initialization
    /// succeeds.
    /// </summary>
    void LoadBundlesStore()
    {
        var request = new GetStoreItemsRequest() { CatalogVersion = m_currentCatalogVersion, StoreId = BundlesStoreId };

        PlayFabClientAPI.GetStoreItems(request, r =>
        {
            m_loadingStoreData.Bundles = BuildBundleModelsFromPlayFabStoreItems(r.Store);

            //Initialize the UnityIAPStoreListener with the purchasable products from PlayFab
            var futureProductsList = m_loadingStoreData.Bundles.Where(t => t.RealCost > 0);

            m_storeListener.Initialize(futureProductsList.Select(t => t.StoreItemId), sr =>
            {
                if (sr.Success)
                {
                    UpdateBundlePricesFromIAPStore();
                    OnlineStoreLoadComplete();
                }
                else
                {
                    Debug.LogError("IAP Store Listner failed to initialize: " + sr.ErrorMessage);
                    HandleStoreLoadError();
                }
            });
        }, HandlePlayFabStoreLoadError);
    }

    /// <summary>
    /// Checks each real-money bundle against the platform price. A negative price means the product
    /// was not found, and the old cost is kept; any other price replaces RealCost, with a logged
    /// error when it differs.
    /// </summary>
    void UpdateBundlePricesFromIAPStore()
    {
        foreach (var bundleItem in this.Bundles.Where(t => t.RealCost > 0))
        {
            var price = m_storeListener.GetRealPrice(bundleItem.StoreItemId);
            if (price < 0)
            {
                //The PlayFab store item was not found in the Platform store
                //We will keep the old value, but this is a problem. Log it.
                Debug.LogError("Product not found in Platform Store: " + bundleItem.StoreItemId);
            }
            else if (price != bundleItem.RealCost)
            {
                Debug.LogError("Platform Store Price does not match Bundle Cost: " + price + ", " + bundleItem.RealCost);
            }
            if (price >= 0)
            {
                bundleItem.RealCost = price;
            }
        }
    }

    /// <summary>
    /// Reports the PlayFab error, then takes the same cached fallback as an IAP failure.
    /// </summary>
    void HandlePlayFabStoreLoadError(PlayFabError e)
    {
        PlayFabErrorHandler.HandlePlayFabError(e);
        HandleStoreLoadError();
    }

    void HandleStoreLoadError()
    {
        LoadCachedCatalog();
    }

    /// <summary>
    /// Clears the current lists and refills them in place from persisted data. When nothing is
    /// persisted the lists stay empty, and the store still reports as loaded, but offline.
    /// </summary>
    void LoadCachedCatalog()
    {
        Adventures.Clear();
        Bundles.Clear();

        var cachedStore = Provider.Get<IDataPersistanceSystem>().LoadStoreData();
        if (cachedStore != null)
        {
            foreach (var adventureCatalogItemModel in cachedStore.Adventures)
            {
                Adventures.Add(adventureCatalogItemModel);
            }
            foreach (var bundleItemModel in cachedStore.Bundles)
            {
                Bundles.Add(bundleItemModel);
            }
        }

        StoreLoaded(false);
    }

    /// <summary>
    /// Buys the bundle at its gem price from the BUNDLES store. The account info refresh on success
    /// picks up the changed currency balances.
    /// </summary>
    void PurchaseBundleWithGems(BundleItemModel bundleItem, Action<ActionAttemptResult> callback)
    {

        var request = new PurchaseItemRequest()
        {
            CatalogVersion = m_currentCatalogVersion,
            ItemId = bundleItem.StoreItemId,
            Price = bundleItem.GemCost,
            StoreId = StoreManager.BundlesStoreId,
            VirtualCurrency = "GE"
        };
        PlayFabClientAPI.PurchaseItem(request, r =>
        {
            Provider.Get<ILoginManager>().UpdateAccountInfo(null);

            // Only the first granted instance is examined; a positive RemainingUses sends it to be
            // consumed, and zero or no value ends in success.
            var bundleWasPurchasedWithHeartsOnly = r.Items[0].RemainingUses.GetValueOrDefault() > 0;
            if (bundleWasPurchasedWithHeartsOnly)
            {
                //Consume the item we just purchased to collect the hearts
                var consumeRequest = new ConsumeItemRequest()
                {
                    ConsumeCount = r.Items[0].RemainingUses.GetValueOrDefault(),
                    ItemInstanceId = r.Items[0].ItemInstanceId
                };

                PlayFabClientAPI.ConsumeItem(consumeRequest, r2 =>
                {
                    callback.TryExecute(ActionAttemptResult.SuccessResult());
                }, e2 =>
                {
                    PlayFabErrorHandler.HandlePlayFabError(e2);
                    var failureMessage = string.Empty;
                    // Maps the consume error code to a message for the callback; codes not listed
                    // fall back to the generic one.
                    switch (e2.Error)
                    {
                        case PlayFabErrorCode.InvalidParams:
                            failureMessage = "Purchase Not Consumed: Invalid Parameters";
                            break;
                        case PlayFabErrorCode.NoRemainingUses:
                            failureMessage = "Purchase Not Consumed: No Remaining Uses";
                            break;
                        case PlayFabErrorCode.ItemNotFound:
                            failureMessage = "Purchase Not Consumed: Item Not Found";
                            break;
                        default:
                            failureMessage = "Purchase Not Consumed: Unkown Error";
                            break;
                    }
                    callback.TryExecute(ActionAttemptResult.Error(failureMessage));
                });
            }
            else
            {
                callback.TryExecute(ActionAttemptResult.SuccessResult());
            }
        }, e =>
        {
            PlayFabErrorHandler.HandlePlayFabError(e);
            var failureMessage = string.Empty;
            // Maps the purchase error code to a message; InsufficientFunds gets a player-facing
            // text and unlisted codes a generic one.
            switch (e.Error)
            {
                case PlayFabErrorCode.InvalidParams:
                    failureMessage = "Purchase Failed: Invalid Params";
                    break;
                case PlayFabErrorCode.ItemNotFound:
                    failureMessage = "Purchase Failed: Item Not Found";
                    break;
                case PlayFabErrorCode.WrongVirtualCurrency:
                    failureMessage = "Purchase Failed: Wrong Virtual Currency";
                    break;
                case PlayFabErrorCode.WrongPrice:
                    failureMessage = "Purchase Failed: Wrong Price";
                    break;
                case PlayFabErrorCode.InsufficientFunds:
                    failureMessage = "You do not have enough Gems!";
                    break;
                case PlayFabErrorCode.CharacterNotFound:
                    failureMessage = "Purchase Failed: Character Not Found";
                    break;
                default:
                    failureMessage = "Purchase Failed: Unkown Error";
                    break;
            }
            callback.TryExecute(ActionAttemptResult.Error(failureMessage));
        });
    }

    /// <summary>
    /// The wrapped callback dispatches SpentRealMoneyForBundleItem only on success and always
    /// forwards the result. Whichever step of the chain ends the flow invokes it.
    /// </summary>
    void PurchaseBundleWithRealMoney(BundleItemModel bundleItem, Action<ActionAttemptResult> callback)
    {
        Debug.Log("Purchasing from IAP Store");
        //PurchaseBundleWithRealMoneyHandler will be responsible for closing this callback
        this.m_purchaseBundleWithRealMoneyCallback = r =>
        {
            if (r.Success)
            {
                StoreSignals.SpentRealMoneyForBundleItem.Dispatch(bundleItem);
            }
            callback.TryExecute(r);
        };

        m_purchaseBundleWithRealMoneyCallbackStoreId = bundleItem.StoreItemId;
        // The IAP listener answers through PurchaseBundleWithRealMoneyHandler with the platform
        // result and the purchased product.
        m_storeListener.Purchase(m_purchaseBundleWithRealMoneyCallbackStoreId, PurchaseBundleWithRealMoneyHandler);
    }

    //IAP Store will call us through this handler as soon as the right platform store answers our request
    //No PlayFab Server involvement at this point
    void PurchaseBundleWithRealMoneyHandler(ActionAttemptResult result, Product product)
    {
        if (result.Success)
        {
            Debug.Log("Purchase from IAP Store Successful");
            string sig; string receipt;
            // The Android store setting picks the validation call: Google Play sends the receipt
            // JSON and signature, and Amazon sends the receipt ID and user ID. Both go on to
            // ValidatePlatformPurchase on success.
            if (StandardPurchasingModule.Instance().androidStore == AndroidStore.GooglePlay)
            {
                Debug.Log("Validating purchase from IAP Store against Google");
                receipt = ParseReceiptForGoogle(product, out sig);
                PlayFabClientAPI.ValidateGooglePlayPurchase(new ValidateGooglePlayPurchaseRequest()
                {
                    ReceiptJson = receipt,
                    Signature = sig
                }, ValidatePlatformPurchase, e =>
                {
                    Debug.Log("Purchase from IAP Store Failed Validation against Google");
                    m_purchaseBundleWithRealMoneyCallback.TryExecute(ActionAttemptResult.Error(e.ErrorMessage));
                });
            }
            else if (StandardPurchasingModule.Instance().androidStore == AndroidStore.AmazonAppStore)
            {
                Debug.Log("Validating purchase from IAP Store against Amazon");
                string userId;
                receipt = ParseReceiptForAmazon(product, out userId);
                PlayFabClientAPI.ValidateAmazonIAPReceipt(new ValidateAmazonReceiptRequest()
                {
                    ReceiptId = receipt,
                    UserId = userId
                }, ValidatePlatformPurchase, e =>
                {
                    Debug.Log("Purchase from IAP Store Failed Validation against Amazon");
                    m_purchaseBundleWithRealMoneyCallback.TryExecute(ActionAttemptResult.Error(e.ErrorMessage));
                });
            }
        }
        else
        {
            Debug.Log("Purchase from IAP Store Failed");
            // The platform's failure result is forwarded unchanged to the pending callback.
            m_purchaseBundleWithRealMoneyCallback.TryExecute(result);
        }
    }

    //We have validated the purchase against the platform store
    //Now we need to consume the item on the PlayFab inventory
    void ValidatePlatformPurchase(PlayFabResultCommon response)
    {
        Debug.Log("Purchase from IAP Store Validated against platform");
        // After validation the account info is refreshed, and the inventory is fetched to find the
        // instance that the validated purchase added.
        Provider.Get<ILoginManager>().UpdateAccountInfo(null);
        Debug.Log("Retrieving purchase from PlayFab");
        PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), GetUserInventoryHandler, e =>
        {
            Debug.Log("Failed to retrieve purchase from PlayFab");
            m_purchaseBundleWithRealMoneyCallback.TryExecute(ActionAttemptResult.Error(e.ErrorMessage));
        });
    }

    void GetUserInventoryHandler(GetUserInventoryResult result)
    {
        Debug.Log("Consuming purchase from PlayFab IAP Store");
        // Takes the first inventory instance whose ItemId matches the pending bundle and consumes
        // all of its remaining uses, as the gem path does.
        var itemToConsume = result.Inventory.Find(t => t.ItemId == m_purchaseBundleWithRealMoneyCallbackStoreId);
        PlayFabClientAPI.ConsumeItem(new ConsumeItemRequest { ConsumeCount = itemToConsume.RemainingUses.GetValueOrDefault(), ItemInstanceId = itemToConsume.ItemInstanceId }, r =>
        {
            Debug.Log("Purchase from PlayFab IAP Store Consumed");
            m_purchaseBundleWithRealMoneyCallback.TryExecute(ActionAttemptResult.SuccessResult());
        }, e =>
        {
            Debug.Log("Purchase from PlayFab IAP Store Failed to Consume");
            m_purchaseBundleWithRealMoneyCallback.TryExecute(ActionAttemptResult.Error(e.ErrorMessage));
        });
    }

    /// <summary>
    /// The Unity IAP receipt holds a Payload string that is itself JSON; for Google it carries the
    /// purchase data under "json" and its signature under "signature".
    /// </summary>
    string ParseReceiptForGoogle(Product product, out string signature)
    {
        var jsonNode = JSONNode.Parse(product.receipt);
        var payload = jsonNode["Payload"].Value;
        var wrappedJsonNode = JSONNode.Parse(payload);

        var json = wrappedJsonNode["json"].Value;
        signature = wrappedJsonNode["signature"].Value;

        return json;
    }

    /// <summary>
    /// Same two-level parse as for Google; the Amazon payload gives "userId" through the out
    /// parameter and "receiptId" as the return value.
    /// </summary>
    string ParseReceiptForAmazon(Product product, out string userId)
    {
        var jsonNode = JSONNode.Parse(product.receipt);
        var payload = jsonNode["Payload"].Value;
        var wrappedJsonNode = JSONNode.Parse(payload);

        userId = wrappedJsonNode["userId"].Value;

        return wrappedJsonNode["receiptId"];
    }

    /// <summary>
    /// Returns the raw payload and gives the price in hundredths of the currency unit: a localized
    /// price of 4.99 becomes 499.
    /// </summary>
    string ParseReceiptForApple(Product product, out string currency, out int amount)
    {
        var jsonNode = JSONNode.Parse(product.receipt);
        var payload = jsonNode["Payload"].Value;

        currency = product.metadata.isoCurrencyCode;
        amount = Convert.ToInt32(product.metadata.localizedPrice * 100);

        return payload;
    }

    /// <summary>
    /// The timestamp is set before the swap, so the saved copy records when the online load
    /// finished; the persisted data is what LoadCachedCatalog reads later.
    /// </summary>
    void OnlineStoreLoadComplete()
    {
        this.m_loadingStoreData.CachedTimeStamp = DateTime.UtcNow;

        this.m_currentStoreData = this.m_loadingStoreData;
        this.m_loadingStoreData = null;
        Provider.Get<IDataPersistanceSystem>().Save(m_currentStoreData);
        StoreLoaded(true);
    }

    /// <summary>
    /// Clears the loading flag under the same lock that set it. IsStoreOnline here overwrites the
    /// heartbeat value with how this load was done.
    /// </summary>
    void StoreLoaded(bool wasLoadedOnline)
    {
        lock (m_loadingLock)
        {
            m_isStoreLoading = false;
        }
        IsStoreOnline = wasLoadedOnline;
        IsStoreLoaded = true;
        Debug.Log("Store Loaded - Online: " + IsStoreOnline);

        StoreSignals.StoreLoaded.Dispatch();
    }

    #endregion

    #region build catalog models

    /// <summary>
    /// Builds a model for each store item found in the session catalog, reading prices from the
    /// store item and bundled currencies from the catalog item. An item that throws, such as one
    /// with no Bundle data, is logged and left out.
    /// </summary>
    List<BundleItemModel> BuildBundleModelsFromPlayFabStoreItems(IEnumerable<StoreItem> storeItems)
    {
        var bundleItemModels = new List<BundleItemModel>();
        foreach (var storeItem in storeItems)
        {
            // Store items absent from the catalog are skipped without logging.
            var catalogItem = PlayFabSessionData.Catalog.FirstOrDefault(t => t.ItemId == storeItem.ItemId);
            if (catalogItem != null)
            {
                try
                {
                    //Item
                    var bundleItem = new BundleItemModel()
                    {
                        StoreItemId = catalogItem.ItemId,
                        Title = catalogItem.DisplayName,
                        Description = catalogItem.Description,
                        RealCost = (int) storeItem.VirtualCurrencyPrices.GetOrDefault("RM"),
                        GemCost = (int) storeItem.VirtualCurrencyPrices.GetOrDefault("GE"),
                        HeartsIncluded = (int) catalogItem.Bundle.BundledVirtualCurrencies.GetOrDefault("HR"),
                        GemsIncluded = (int) catalogItem.Bundle.BundledVirtualCurrencies.GetOrDefault("GE"),
                        BundleType = DetermineBundleType(catalogItem.ItemClass)
                    };
                    bundleItemModels.Add(bundleItem);
                }
                catch (Exception e)
                {
                    ErrorSignals.LogError.Dispatch(new ErrorLog("Invalid Catalog Item", "StoreManager", "BuildBundleModes", e));
                }
            }
        }
        return bundleItemModels;
    }

    /// <summary>
    /// Builds a model only for catalog items that have custom data, reading the images, author,
    /// info and IpId from that JSON. Ownership is read from the current profile, so this needs
    /// Initialize to have run.
    /// </summary>
    List<CatalogItemModel> BuildAdventureItemsFromPlayFabStoreItems(List<StoreItem> items)
    {
        var catalogItemModels = new List<CatalogItemModel>();

        foreach (StoreItem storeItem in items)
        {
            var catalogItem = PlayFabSessionData.Catalog.FirstOrDefault(t => t.ItemId == storeItem.ItemId);
            if (catalogItem != null)
            {
                if (catalogItem.CustomData != null)
                {
                    var customData = JSONNode.Parse(catalogItem.CustomData);

                    try
                    {
                        //Item
                        var model = new CatalogItemModel()
                        {
                            Title = catalogItem.DisplayName,
                            Description = catalogItem.Description,
                            CoverImage = customData["CoverImage"].Value,
                            TitleImage = customData["TitleImage"].Value,
                            Author = customData["Author"].Value,
                            AdditionalInfo = customData["AdditionalInfo"].Value,
                            IpId = customData["IpId"].Value,
                            StoreItemId = catalogItem.ItemId,
                            GemCost = (int) storeItem.VirtualCurrencyPrices["GE"],
                            PlayerOwned = m_userSystem.CurrentUserProfile.AdventuresOwned.Any(t => t == catalogItem.ItemId),
                            SinglePlayHeartsCost = EvaluateSinglePlayHeartCost(customData["SinglePlayHeartCost"].Value),
                            IsInProgress = false
                        };

                        catalogItemModels.Add(model);
                    }
                    catch (Exception e)
                    {
                        ErrorSignals.LogError.Dispatch(new ErrorLog("Invalid Catalog Item", "StoreManager", "BuildAdventureItems", e));
                    }
                }
            }

        }
        return catalogItemModels;
    }

    /// <summary>
    /// A tier name wins first, then a plain integer, then the default of 1. With tiers {"low":2}:
    /// "low" gives 2, "3" gives 3, and "abc" or an empty value gives 1.
    /// </summary>
    private int EvaluateSinglePlayHeartCost(string playCostTier)
    {
        if (PlayWithHeartsCosts.Keys.Contains(playCostTier))
        {
            return PlayWithHeartsCosts[playCostTier];
        }

        int heartCost;
        if (Int32.TryParse(playCostTier, out heartCost) == false)
        {
            heartCost = DefaultPlayWithHeartsCost;
        }

        return heartCost;
    }

    /// <summary>
    /// Matches the catalog item class exactly; any other class, including null, counts as Gems.
    /// </summary>
    BundleType DetermineBundleType(string itemClass)
    {
        switch (itemClass)
        {
            case "Gems":
                return BundleType.Gems;
            case "Hearts":
                return BundleType.Hearts;
            case "Vanity":
                return BundleType.Vanity;
            default:
                return BundleType.Gems;
        }
    }

    #endregion
}
