/*
 * Formats one store bundle for display. The bundle type decides the icon and the content amount,
 * and the cost comes from a real-money price when there is one, otherwise from a gem cost. Buy
 * does not purchase anything itself; it hands the bundle to the callback given by the caller.
 */
using System;
using Assets.Signals;
using Assets.ViewModels.Dialogs;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;
using NortaTec.Core.Threading;
using Assets.Scripts.Interfaces;

// ReSharper disable CheckNamespace
public class PurchaseBundleViewModel
{
	public BundleItemModel Bundle;
    private readonly Action<BundleItemModel> _bundlePurchasedCallback;
    public string FullButtonText { get; private set; }
    public string CostAmount { get; private set; }
    public string ContentAmount { get; private set; }
    public string BundleTypeIcon { get; protected set; }
    public string CostTypeIcon { get; protected set; }

	public PurchaseBundleViewModel(BundleItemModel bundle, string buttonTitle, Action<BundleItemModel> bundlePurchasedCallback)
	{
		Bundle = bundle;
        FullButtonText = buttonTitle;
	    CostAmount = "None";
	    ContentAmount = "0";
        _bundlePurchasedCallback = bundlePurchasedCallback;

		switch (bundle.BundleType)
		{
			case BundleType.Hearts:
			    BundleTypeIcon = "Hearts";
			    ContentAmount = string.Format("{0}", bundle.HeartsIncluded);
				break;
			case BundleType.Gems:
			    BundleTypeIcon = "Gems";
			    ContentAmount = string.Format("{0}", bundle.GemsIncluded);
				break;
			default:
			    BundleTypeIcon = "None";
			    // The value set here is always overwritten by the cost block below, which assigns
			    // CostTypeIcon on both branches.
			    CostTypeIcon = "None";
				break;
		}

		// A positive real cost takes precedence over any gem cost. RealCost is divided by 100 and
		// formatted as currency, e.g. 499 becomes 4.99 shown with the current culture's currency
		// symbol.
		if (bundle.RealCost > 0)
		{
		    CostTypeIcon = "Dollars";
		    CostAmount = string.Format("{0:C2}", (decimal)bundle.RealCost / 100);
		}
		else
		{
		    CostTypeIcon = "Gems";
            CostAmount = string.Format("{0}", bundle.GemCost);
		}
	}

    /// <summary>
    /// The callback is invoked through TryExecute with the bound bundle.
    /// </summary>
    public void Buy()
	{
	    _bundlePurchasedCallback.TryExecute(Bundle);
	}
}
