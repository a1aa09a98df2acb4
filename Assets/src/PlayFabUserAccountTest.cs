/*
 * After login, fetches the player's inventory and currency balances, replaces the session copies
 * with them, and then signals so that listeners such as the store recompute ownership.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
/// <summary>
/// PLAYFAB: This script simulates gathering user account data from playFab
/// </summary>
public class PlayFabUserAccountTest : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        PlayFabSignals.LoginComplete.AddListener(LoadUserData);
    }

    void OnDestroy()
    {
        PlayFabSignals.LoginComplete.RemoveListener(LoadUserData);
    }

    private void LoadUserData()
    {
        var getUserInventoryRequest = new GetUserInventoryRequest();
        PlayFabClientAPI.GetUserInventory(getUserInventoryRequest, r =>
        {
            PlayFabSessionData.UserInventory = r.Inventory;
            PlayFabSessionData.UserCurrency = r.VirtualCurrency;
            // Dispatched only after both fields are set, so listeners read consistent data.
            PlayFabSignals.InventoryUpdated.Dispatch();

        }, PlayFabErrorHandler.HandlePlayFabError);
    }
}
