/*
 * Holds one signed-in player's PlayFab session in static fields that the whole app shares:
 * identity, title data, the loaded catalogue and store, and the inventory and currency balances.
 * Loaders overwrite these collections when responses arrive, and the store and purchase code read
 * them directly. Clear must run on sign-out so one player's data does not carry over to the next.
 */
using System.Collections.Generic;
using PlayFab.ClientModels;

public static class PlayFabSessionData
{
    /// <summary>
    /// PLAYFAB: Entities
    /// </summary>
    public static string PlayFabId;
    public static string SessionTicket;
    public static UserAccountInfo UserAccountInfo;
    /// <summary>
    /// Has no initializer, so it stays null until it is assigned or Clear runs.
    /// </summary>
    public static Dictionary<string, string> TitleData;

    /// <summary>
    /// PLAYFAB: Store & Inventory
    /// </summary>
    public const string RealMoneyCode = "RM";
    public const string HeartsCode = "HR";
    public const string GemsCode = "GE";
    public const string AdventureItemClass = "Adventure";

    public static List<CatalogItem> Catalog = new List<CatalogItem>();
    public static List<StoreItem> Store = new List<StoreItem>();
    public static List<ItemInstance> UserInventory = new List<ItemInstance>();
    public static Dictionary<string, int> UserCurrency = new Dictionary<string, int>();

    /// <summary>
    /// Returns the users hearts. If this does not exists, return 0
    /// </summary>
    public static int Hearts
    {
        // A missing heart balance or a null dictionary gives 0 instead of throwing, so the UI can
        // read this before the inventory has loaded.
        get { return UserCurrency != null && UserCurrency.ContainsKey(HeartsCode) ? UserCurrency[HeartsCode] : 0; }
    }

    /// <summary>
    /// Clear session data
    /// </summary>
    public static void Clear()
    {
        PlayFabId = string.Empty;
        SessionTicket = string.Empty;
        UserAccountInfo = null;

        Catalog = new List<CatalogItem>();
        Store = new List<StoreItem>();
        UserInventory = new List<ItemInstance>();
        UserCurrency = new Dictionary<string, int>();

        TitleData = new Dictionary<string, string>();
    }
}
