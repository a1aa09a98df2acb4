// Stands in for the PlayFab game service SDK (request, result and data models): only the members the game sets
// or reads. Results whose body nobody reads share EmptyResult.
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.SharedModels
{
	/// <summary>
	/// Empty in this stub, while the SDK's result base also holds the request that produced the
	/// result and the caller's custom data, so code here cannot read either from a result.
	/// </summary>
	public class PlayFabResultCommon
	{
	}
}

namespace PlayFab.ClientModels
{
	#region requests

	/// <summary>
	/// Request types here derive from no common base and carry only the fields listed, unlike the
	/// SDK, where every request derives from PlayFabRequestCommon.
	/// </summary>
	public class LoginWithCustomIDRequest
	{
		public string TitleId;
		public string CustomId;
		public bool? CreateAccount;
		public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
	}

	public class LoginWithAndroidDeviceIDRequest
	{
		public string TitleId;
		public string AndroidDeviceId;
		public bool? CreateAccount;
		public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
	}

	public class LoginWithIOSDeviceIDRequest
	{
		public string TitleId;
		public string DeviceId;
		public bool? CreateAccount;
		public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
	}

	public class LoginWithEmailAddressRequest
	{
		public string TitleId;
		public string Email;
		public string Password;
		public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
	}

	public class LoginWithGoogleAccountRequest
	{
		public string TitleId;
		public string ServerAuthCode;
		public bool? CreateAccount;
		public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
	}

	public class LoginWithFacebookRequest
	{
		public string TitleId;
		public string AccessToken;
		public bool? CreateAccount;
		public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
	}

	public class RegisterPlayFabUserRequest
	{
		public string TitleId;
		public string Username;
		public string Password;
		public string Email;
		public bool? RequireBothUsernameAndEmail;
	}

	public class AddUsernamePasswordRequest
	{
		public string Username;
		public string Password;
		public string Email;
	}

	public class SendAccountRecoveryEmailRequest
	{
		public string Email;
		public string TitleId;
	}

	public class GetPlayerCombinedInfoRequest
	{
		public string PlayFabId;
		public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
	}

	public class GetPlayerCombinedInfoRequestParams
	{
		public bool GetUserAccountInfo;
		public bool GetUserInventory;
		public bool GetUserVirtualCurrency;
		public bool GetTitleData;
		public bool GetUserReadOnlyData;
	}

	public class LinkCustomIDRequest
	{
		public string CustomId;
		public bool? ForceLink;
	}

	public class LinkAndroidDeviceIDRequest
	{
		public string AndroidDeviceId;
		public bool? ForceLink;
	}

	public class LinkIOSDeviceIDRequest
	{
		public string DeviceId;
		public bool? ForceLink;
	}

	public class LinkGoogleAccountRequest
	{
		public string ServerAuthCode;
		public bool? ForceLink;
	}

	public class LinkFacebookAccountRequest
	{
		public string AccessToken;
		public bool? ForceLink;
	}

	public class UnlinkCustomIDRequest
	{
		public string CustomId;
	}

	public class UnlinkAndroidDeviceIDRequest
	{
		public string AndroidDeviceId;
	}

	public class UnlinkIOSDeviceIDRequest
	{
		public string DeviceId;
	}

	public class UnlinkGoogleAccountRequest
	{
	}

	public class UnlinkFacebookAccountRequest
	{
	}

	public class PurchaseItemRequest
	{
		public string CatalogVersion;
		public string StoreId;
		public string ItemId;
		public string VirtualCurrency;
		public int Price;
	}

	public class SubtractUserVirtualCurrencyRequest
	{
		public int Amount;
		public string VirtualCurrency;
	}

	public class GetCatalogItemsRequest
	{
		public string CatalogVersion;
	}

	public class GetStoreItemsRequest
	{
		public string CatalogVersion;
		public string StoreId;
	}

	public class ConsumeItemRequest
	{
		public int ConsumeCount;
		public string ItemInstanceId;
	}

	public class ValidateGooglePlayPurchaseRequest
	{
		public string ReceiptJson;
		public string Signature;
	}

	public class ValidateAmazonReceiptRequest
	{
		public string ReceiptId;
		public string UserId;
	}

	public class GetUserInventoryRequest
	{
	}

	public class GetContentDownloadUrlRequest
	{
		public string HttpMethod;
		public string Key;
		public bool? ThruCDN;
	}

	public class GetTitleDataRequest
	{
	}

	public class WriteClientPlayerEventRequest
	{
		public string EventName;
		public Dictionary<string, object> Body;
	}

	#endregion

	#region results

	public class EmptyResult : PlayFabResultCommon
	{
	}

	/// <summary>
	/// The result of every login call.
	/// </summary>
	public class LoginResult : PlayFabResultCommon
	{
		public string PlayFabId;
		public string SessionTicket;
		public bool NewlyCreated;
		public GetPlayerCombinedInfoResultPayload InfoResultPayload;
	}

	public class RegisterPlayFabUserResult : PlayFabResultCommon
	{
		public string PlayFabId;
		public string SessionTicket;
	}

	public class GetPlayerCombinedInfoResult : PlayFabResultCommon
	{
		public GetPlayerCombinedInfoResultPayload InfoResultPayload;
	}

	public class GetPlayerCombinedInfoResultPayload
	{
		public UserAccountInfo AccountInfo;
		public Dictionary<string, string> TitleData;
		public List<ItemInstance> UserInventory;
		public Dictionary<string, int> UserVirtualCurrency;
		public Dictionary<string, UserDataRecord> UserReadOnlyData;
	}

	public class PurchaseItemResult : PlayFabResultCommon
	{
		public List<ItemInstance> Items;
	}

	public class GetCatalogItemsResult : PlayFabResultCommon
	{
		public List<CatalogItem> Catalog;
	}

	public class GetStoreItemsResult : PlayFabResultCommon
	{
		public List<StoreItem> Store;
	}

	public class GetUserInventoryResult : PlayFabResultCommon
	{
		public List<ItemInstance> Inventory;
		public Dictionary<string, int> VirtualCurrency;
	}

	public class GetContentDownloadUrlResult : PlayFabResultCommon
	{
		public string URL;
	}

	public class GetTitleDataResult : PlayFabResultCommon
	{
		public Dictionary<string, string> Data;
	}

	#endregion

	#region models

	public class UserAccountInfo
	{
		public string PlayFabId;
		public string Username;
		public UserTitleInfo TitleInfo;
		public UserGoogleInfo GoogleInfo;
		public UserFacebookInfo FacebookInfo;
		public UserPrivateAccountInfo PrivateInfo;
	}

	public class UserTitleInfo
	{
		public string DisplayName;
	}

	public class UserGoogleInfo
	{
	}

	public class UserFacebookInfo
	{
	}

	public class UserPrivateAccountInfo
	{
		public string Email;
	}

	public class UserDataRecord
	{
		public string Value;
	}

	public class ItemInstance
	{
		public string ItemId;
		public string ItemInstanceId;
		public string ItemClass;
		public string UnitCurrency;
		public uint UnitPrice;
		public int? RemainingUses;

		internal ItemInstance Copy()
		{
			return (ItemInstance)MemberwiseClone();
		}
	}

	public class CatalogItem
	{
		public string ItemId;
		public string ItemClass;
		public string DisplayName;
		public string Description;
		/// <summary>
		/// A JSON text.
		/// </summary>
		public string CustomData;
		public Dictionary<string, uint> VirtualCurrencyPrices;
		public CatalogItemBundleInfo Bundle;
	}

	public class CatalogItemBundleInfo
	{
		public Dictionary<string, uint> BundledVirtualCurrencies;
	}

	public class StoreItem
	{
		public string ItemId;
		public Dictionary<string, uint> VirtualCurrencyPrices;
	}

	#endregion
}
