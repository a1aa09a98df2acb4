/*
 * Once login is signalled, fetches the "Main" catalogue from PlayFab and saves it in session data.
 * It then turns each item into an adventure entry, with cover, author and other fields taken from
 * the item's JSON custom data. Ownership is set from the session inventory when the entry is built
 * and recomputed for every entry when the inventory-updated signal fires, so it ends up right
 * whichever response arrives first.
 */
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Core.Extentions;
using PlayFab;
using PlayFab.ClientModels;
using SimpleJSON;
using UnityEngine;
using System.Collections.ObjectModel;
/// <summary>
/// PLAYFAB: This is an example script to demonstrate the store system.
/// 
/// It requests the Catalog for our title once login completes. In this case the catalog is called "Main". The Catalog is a list of all the items we would like to sell.
/// When the inventory is updated, it refreshes which adventures the player already owns.
/// </summary>
public class PlayFabStoreTest : MonoBehaviour
{
    /// <summary>
    /// Observable, so views bound to it see the Clear and the Adds made on each catalogue load.
    /// </summary>
    public ObservableCollection<AdventureCatalogItemTest> Adventures = new ObservableCollection<AdventureCatalogItemTest>();

    // This is the catalog we would like to load
    public const string CatalogVersion = "Main";

    private CacheManager m_cacheManager;

    // Use this for initialization
    public void Start()
    {
        // Start must run before login completes, or the first LoadStore and InventoryUpdated calls
        // are missed.
        PlayFabSignals.LoginComplete.AddListener(LoadStore);
        PlayFabSignals.InventoryUpdated.AddListener(InventoryUpdated);
    }

    private void OnDestroy()
    {
        PlayFabSignals.LoginComplete.RemoveListener(LoadStore);
        PlayFabSignals.InventoryUpdated.RemoveListener(InventoryUpdated);
    }

    private void InventoryUpdated()
    {
        foreach (AdventureCatalogItemTest item in Adventures)
        {
            item.UpdatedPlayerOwned();
        }
    }

    // Loads the store
    public void LoadStore()
    {
        // Request teh catalog for the items we want to sell
        var catalogItemsRequest = new GetCatalogItemsRequest { CatalogVersion = CatalogVersion };
        PlayFabClientAPI.GetCatalogItems(catalogItemsRequest, r =>
        {
            // The raw catalogue is kept for other code, and Adventures is rebuilt from the same
            // list.
            PlayFabSessionData.Catalog = r.Catalog;

            BuildAdventureItems(r.Catalog);
            VerifyAdventureAssets();

        }, PlayFabErrorHandler.HandlePlayFabError);
    }

    private void VerifyAdventureAssets()
    {
        foreach (var adv in Adventures)
        {
        }
    }

    private void BuildAdventureItems(System.Collections.Generic.List<PlayFab.ClientModels.CatalogItem> items)
    {
        Adventures.Clear();

        foreach (CatalogItem item in items)
        {
            // An item without custom data reads as an empty object, so its fields stay empty.
            JSONNode data = JSON.Parse(item.CustomData ?? "{}");

            var adventure = new AdventureCatalogItemTest
            {
                Title = item.DisplayName,
                Description = item.Description,
                CoverImage = data["CoverImage"].Value,
                Author = data["Author"].Value,
                AdditionalInfo = data["AdditionalInfo"].Value,
                IpId = data["IpId"].Value,
                Id = item.ItemId,
                HeartsCost = (int)item.VirtualCurrencyPrices.GetOrDefault("HR"),
                RealCost = (int)item.VirtualCurrencyPrices.GetOrDefault("RM"),
                PlayFabCatalogItem = item,
                PlayerOwned = PlayFabSessionData.UserInventory.Any(t => t.ItemId == item.ItemId)
            };

            Adventures.Add(adventure);
        }
    }
}
