using System;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Core.Threading;

namespace Assets.Scripts.Interfaces
{
    /// <summary>
    /// The store: adventures and bundles of the current catalog, and purchases with gems, hearts or money.
    /// </summary>
    public interface IStoreManager
    {
        string CurrentCatalogVersion { get; set; }

        bool IsStoreOnline { get; }

        bool IsStoreLoaded { get; }

        IList<CatalogItemModel> Adventures { get; }

        IList<BundleItemModel> Bundles { get; }

        void Initialize();

        void PurchaseItemWithGems(CatalogItemModel item, Action<ActionAttemptResult> callback);

        void SubtractUserHearts(int heartsToDecrement, Action<ActionAttemptResult> callback);

        void PurchaseBundle(BundleItemModel bundleItem, Action<ActionAttemptResult> callback);
    }
}
