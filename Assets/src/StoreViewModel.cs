/*
 * Store screen built from the store manager's bundle list. The bundles are split into gem, heart
 * and all-bundle groups, with a PurchaseBundleViewModel for each bundle. Each Buy call routes to
 * BundlePurchasedCallback, which calls PurchaseBundle and floats the gained or spent amounts.
 * Heartbeat and ad-availability signals keep IsOnline and RewardedAdAvailable current. Back only
 * runs the callback supplied by the opener, which decides where to navigate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Interfaces;
using Assets.Signals;
using Assets.ViewModels.Dialogs;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;

// ReSharper disable CheckNamespace
public class StoreViewModel
{
	public StoreBundleGroupViewModel GemBundleGroup;
	public StoreBundleGroupViewModel HeartBundleGroup;
    public StoreBundleGroupViewModel VanityBundleGroup;
    public StoreBundleGroupViewModel AllBundleGroup;

    public string Title { get; private set; }
    public string Error { get; private set; }

    public List<PurchaseBundleViewModel> AvailableGemBundles { get; private set; }
    public List<PurchaseBundleViewModel> AvailableHeartBundles { get; private set; }
    public List<PurchaseBundleViewModel> AllAvailableBundles { get; private set; } 

    public bool RewardedAdAvailable { get; private set; }
    public bool IsOnline { get; private set; }

    private readonly Action m_callback;
    private bool m_didPurchase;

    public UserProfile User { get; set; }

    public StoreViewModel(string title, Action callback)
    {
        Title = title;
        m_callback = callback;
        RewardedAdAvailable = Provider.Get<IAdManager>().RewardedVideoAvailable;
        User = Provider.Get<IUserSystem>().CurrentUserProfile;
        SetBundles(Provider.Get<IStoreManager>().Bundles);
        IsOnline = Provider.Get<IStoreManager>().IsStoreOnline;
        HeartbeatSignals.HeartbeatOnlineUpdated.AddListener(HeartbeatHandler);
        SettingsSignals.VideoAdAvailable.AddListener(VideoAdAvailableHandler);
    }

    private void VideoAdAvailableHandler(bool rewardedAdAvailable)
    {
        RewardedAdAvailable = rewardedAdAvailable;
    }

    /// <summary>
    /// Going offline shows the offline dialog immediately; coming back online only updates the
    /// flag.
    /// </summary>
    private void HeartbeatHandler(bool isOnline)
    {
        IsOnline = isOnline;
        if (IsOnline == false)
        {
            OfflineClick();
        }
    }

    /// <summary>
    /// Exposes the groups' own list instances, so changes to a group's list show in these
    /// properties too.
    /// </summary>
    private void BuildBundles()
    {
        AvailableGemBundles = GemBundleGroup.Bundles;
        AvailableHeartBundles = HeartBundleGroup.Bundles;
        AllAvailableBundles = AllBundleGroup.Bundles;
    }

    /// <summary>
    /// Gem bundles are labelled with their real-money price and heart bundles with their gem cost.
    /// The all-bundles group uses the gem cost for every bundle type. Bundles of any other type
    /// appear only in the all-bundles group.
    /// </summary>
    private void SetBundles(IList<BundleItemModel> bundles)
    {
        GemBundleGroup = new StoreBundleGroupViewModel 
        { 
            Title = "Gems", 
            Bundles = bundles.Where(t => t.BundleType == NortaTec.Adventures.Data.AdventureEnums.BundleType.Gems).Select(t =>
                   new PurchaseBundleViewModel(t, string.Format("Buy {0} for {1:C2}",t.Title,(decimal)t.RealCost/100),BundlePurchasedCallback)).ToList()
        };

        HeartBundleGroup = new StoreBundleGroupViewModel
        {
            Title = "Hearts",
            Bundles = bundles.Where(t => t.BundleType == NortaTec.Adventures.Data.AdventureEnums.BundleType.Hearts).Select(t =>
                   new PurchaseBundleViewModel(t, string.Format("Buy {0} for {1} Gems", t.Title, t.GemCost),BundlePurchasedCallback)).ToList()
        };

        AllBundleGroup = new StoreBundleGroupViewModel();
        AllBundleGroup.Bundles = new List<PurchaseBundleViewModel>();
        for (int b = 0; b < bundles.Count; ++b)
        {
            AllBundleGroup.Bundles.Add(new PurchaseBundleViewModel(bundles[b], string.Format("Buy {0} for {1} stuff", bundles[b].Title, bundles[b].GemCost), BundlePurchasedCallback));
        }

        BuildBundles();
    }

	public void BundlePurchasedCallback(BundleItemModel bundleToPurchase)
	{
        Provider.Get<IStoreManager>().PurchaseBundle(bundleToPurchase, result =>
        {
            if (result.Success)
            {
                m_didPurchase = true;
                // Gems gained are shown as a positive value; otherwise any gem cost is shown as
                // negative spending. Hearts are shown separately, so a hearts bundle costing 20
                // gems with 5 hearts floats -20 gems and +5 hearts.
                if (bundleToPurchase.GemsIncluded > 0)
                {
                    ViewSignals.FloatValueText.Dispatch("GEMS", bundleToPurchase.GemsIncluded);
                }
                else if (bundleToPurchase.GemCost > 0)
                {
                    ViewSignals.FloatValueText.Dispatch("GEMS", -bundleToPurchase.GemCost);
                }
                if (bundleToPurchase.HeartsIncluded > 0)
                {
                    ViewSignals.FloatValueText.Dispatch("HEARTS", bundleToPurchase.HeartsIncluded);
                }
            }
            // Assigned on both outcomes, so each result replaces whatever error the previous
            // purchase left.
            Error = result.ErrorMessage;
        });
	}

    public void OfflineClick()
    {
        ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Currently Offline", "You appear to be offline, in order to successfully complete this activity, you must be online.", () => { }));
    }

    public void ShowRewardedVideo()
    {
        ViewSignals.ShowRewardedVideo.Dispatch();
    }

    /// <summary>
    /// Navigation away from the store is left entirely to the opener's callback.
    /// </summary>
    public void Back()
    {
        m_callback.TryExecute();
    }
}

public class StoreBundleGroupViewModel
{
    public string Title { get; set; }
    public List<PurchaseBundleViewModel> Bundles { get; set; }
}
