/*
 * Connects the store to the platform's in-app purchases (Unity IAP). Initialize registers the
 * bundles' product ids as consumables; GetRealPrice reads a product's local price in cents; Purchase
 * starts a purchase whose outcome comes back through ProcessPurchase or OnPurchaseFailed.
 */
using System;
using System.Collections.Generic;
using NortaTec.Core.Extentions;
using NortaTec.Core.Threading;
using UnityEngine.Purchasing;

public class UnityIAPStoreListener : IStoreListener
{
    private IStoreController m_storeController;
    private Action<ActionAttemptResult> m_initializeCallback;
    private Action<ActionAttemptResult, Product> m_purchaseCallback;

    public bool IsInitialized
    {
        get { return m_storeController != null; }
    }

    public void Initialize(IEnumerable<string> productIds, Action<ActionAttemptResult> callback)
    {
        m_initializeCallback = callback;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (var productId in productIds)
        {
            builder.AddProduct(productId, ProductType.Consumable);
        }

        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// The product's local price in cents, or -1 when the platform store does not know the product.
    /// </summary>
    public int GetRealPrice(string productId)
    {
        Product product = IsInitialized ? m_storeController.products.WithID(productId) : null;
        if (product == null)
        {
            return -1;
        }

        return Convert.ToInt32(product.metadata.localizedPrice * 100);
    }

    public void Purchase(string productId, Action<ActionAttemptResult, Product> callback)
    {
        Product product = IsInitialized ? m_storeController.products.WithID(productId) : null;
        if (product == null || !product.availableToPurchase)
        {
            callback(ActionAttemptResult.Error("Product not available: " + productId), product);
            return;
        }

        m_purchaseCallback = callback;
        m_storeController.InitiatePurchase(product);
    }

    #region IStoreListener

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_storeController = controller;
        m_initializeCallback.TryExecute(ActionAttemptResult.SuccessResult());
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        m_initializeCallback.TryExecute(ActionAttemptResult.Error("IAP initialization failed: " + error));
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        m_purchaseCallback(ActionAttemptResult.SuccessResult(), e.purchasedProduct);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        m_purchaseCallback(ActionAttemptResult.Error("Purchase failed: " + failureReason), product);
    }

    #endregion IStoreListener
}
