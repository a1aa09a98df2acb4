/*
 * One adventure offered in the store, holding display fields from the catalogue and its JSON, both
 * prices, and whether the player owns it. Ownership is recomputed from the shared session
 * inventory. A successful hearts purchase adds to that inventory, so the flag changes without a
 * new inventory fetch.
 */
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

public class AdventureCatalogItemTest
{
    // PLAYFAB: Serialized details from our JSON
    public string CoverImage;

    // PLAYFAB: Serialized details from playfab
    public string Title;
    public string Description;

    // PLAYFAB: More serialized details from our JSON
    public string Author;
    public string AdditionalInfo;
    public string IpId;
    public string Id;

    // PLAYFAB: Price listed in playfab
    public int RealCost;
    public int HeartsCost;

    // PLAYFAB: This tells us if we have this item already (implicitly) by checking inventory
    public bool PlayerOwned;

    // PLAYFAB: The original unmodified catalog item
    public CatalogItem PlayFabCatalogItem;

    private string m_coverImagePath;
    public string CoverImagePath
    {
        get { return m_coverImagePath ?? (m_coverImagePath = string.Empty); }
    }

    public void UpdatedPlayerOwned()
    {
        // Needs PlayFabCatalogItem to be set, and matches by ItemId, so any instance of the item
        // counts as owned.
        PlayerOwned = PlayFabSessionData.UserInventory.Any(t => t.ItemId == PlayFabCatalogItem.ItemId);
    }

    // Purchase the item with hearts
    public void PurchaseWithHearts()
    {
        // PlayFab checks Price against the catalogue's hearts price, so HeartsCost must match it.
        var purchaseRequest = new PurchaseItemRequest
        {
            ItemId = PlayFabCatalogItem.ItemId,
            VirtualCurrency = PlayFabSessionData.HeartsCode,
            Price = HeartsCost
        };

        PlayFabClientAPI.PurchaseItem(purchaseRequest, r =>
        {
            foreach (ItemInstance item in r.Items)
            {
                PlayFabSessionData.UserInventory.Add(item);
            }

            UpdatedPlayerOwned();

            // This is only logged; the server has already accepted the purchase by this point.
            if (!PlayerOwned)
            {
                Debug.LogError("Item not added to inventory");
            }
        }, PlayFabErrorHandler.HandlePurchaseError);
    }
}
