/*
 * Declares static store signals for the store loading and for money or currency being spent or
 * gained. Each carries nothing, a BundleItemModel, a string with an int, or an int.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Core.Signals;
using NortaTec.Core.Services;

namespace NortaTec.Adventures.Signals
{
	public static class StoreSignals
	{
		#region Signals
		public static Signal StoreLoaded = new Signal();
		public static Signal<BundleItemModel> SpentRealMoneyForBundleItem = new Signal<BundleItemModel>();
        public static Signal<string, int> SpentHeartsToPlayAdventure = new Signal<string, int>();
        public static Signal<string, int> SpentGemsToPurchaseAdventure = new Signal<string, int>();
        public static Signal<int> GainedHeartsForRewardedAd = new Signal<int>();
        public static Signal<int> SpentLevelPointsOnAttribute = new Signal<int>();
		#endregion

	}
}
