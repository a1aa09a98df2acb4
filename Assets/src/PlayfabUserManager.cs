/*
 * Copies a PlayFab combined player info payload onto the current user profile, then signals the
 * inventory change and saves the profile. Input of any other type is ignored.
 */
using System.Linq;
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.User;
using NortaTec.Core.Services;
using PlayFab.ClientModels;
using UnityEngine;

public class PlayfabUserManager : UserSystem
{
    public override void UpdateLoggedInUserProfile(object playerData)
    {
        GetPlayerCombinedInfoResultPayload info = playerData as GetPlayerCombinedInfoResultPayload;
        if (info != null)
        {
            // Each section is applied only when present, so a payload without it leaves the
            // profile's earlier values for those fields.
            if (info.AccountInfo != null)
            {
                CurrentUserProfile.AccountId = info.AccountInfo.PlayFabId;
                CurrentUserProfile.DisplayName = info.AccountInfo.TitleInfo.DisplayName;
                CurrentUserProfile.Name = info.AccountInfo.Username;
                CurrentUserProfile.IsGoogleConnected = info.AccountInfo.GoogleInfo != null;
                CurrentUserProfile.IsFacebookConnected = info.AccountInfo.FacebookInfo != null;
                if (info.AccountInfo.PrivateInfo != null)
                {
                    CurrentUserProfile.EmailAddress = info.AccountInfo.PrivateInfo.Email;
                }
            }
            if (info.UserInventory != null)
            {
                // Replaces the owned list with the ItemIds of items whose ItemClass is "Adventure"
                // in any casing, so "adventure" also counts.
                CurrentUserProfile.AdventuresOwned =
                    info.UserInventory.Where(t => string.Equals(t.ItemClass, "Adventure", System.StringComparison.OrdinalIgnoreCase)).Select(i => i.ItemId).ToList();
            }
            if (info.UserVirtualCurrency != null)
            {
                // Both "HR" and "GE" must be in the dictionary; the indexer throws
                // KeyNotFoundException for a missing key.
                CurrentUserProfile.CurrentHearts = info.UserVirtualCurrency["HR"];
                CurrentUserProfile.CurrentGems = info.UserVirtualCurrency["GE"];
            }

            if (info.UserReadOnlyData != null)
            {
                // The key only has to be present; its value is never read.
                CurrentUserProfile.IsAdmin = info.UserReadOnlyData.ContainsKey("Admin");
            }

            NortaTec.Adventures.Data.AdventureSignals.UserSignals.UserInventoryUpdated.Dispatch();
            SaveUserProfile();
        }
    }
}
