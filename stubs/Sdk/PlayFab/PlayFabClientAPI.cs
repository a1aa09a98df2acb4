// Stands in for the PlayFab game service SDK (client API): each call is answered by the in-process TitleService
// and its callback runs at once, on the calling thread.
using System;
using PlayFab.ClientModels;
using PlayFab.Internal;

namespace PlayFab
{
	public static class PlayFabClientAPI
	{
		/// <summary>
		/// Only a TitleServiceException reaches errorCallback; any other exception from the call,
		/// and any exception thrown by resultCallback, goes straight back to the caller of the API
		/// method, since nothing here defers or catches it.
		/// </summary>
		private static void Call<TResult>(Func<TResult> call, Action<TResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			TResult result;
			try
			{
				result = TitleService.Run(call);
			}
			catch (TitleServiceException e)
			{
				errorCallback?.Invoke(e.Error);
				return;
			}
			resultCallback?.Invoke(result);
		}

		public static bool IsClientLoggedIn()
		{
			return !string.IsNullOrEmpty(PlayFabHttp.AuthKey);
		}

		#region login and account

		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.Login("CustomId", request.CustomId, request.CreateAccount == true, request.InfoRequestParameters), resultCallback, errorCallback);
		}

		public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.Login("Android", request.AndroidDeviceId, request.CreateAccount == true, request.InfoRequestParameters), resultCallback, errorCallback);
		}

		public static void LoginWithIOSDeviceID(LoginWithIOSDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.Login("IOS", request.DeviceId, request.CreateAccount == true, request.InfoRequestParameters), resultCallback, errorCallback);
		}

		public static void LoginWithGoogleAccount(LoginWithGoogleAccountRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.Login("Google", request.ServerAuthCode, request.CreateAccount == true, request.InfoRequestParameters), resultCallback, errorCallback);
		}

		public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.Login("Facebook", request.AccessToken, request.CreateAccount == true, request.InfoRequestParameters), resultCallback, errorCallback);
		}

		public static void LoginWithEmailAddress(LoginWithEmailAddressRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.LoginWithEmail(request.Email, request.Password, request.InfoRequestParameters), resultCallback, errorCallback);
		}

		public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.Register(request.Username, request.Password, request.Email), resultCallback, errorCallback);
		}

		public static void AddUsernamePassword(AddUsernamePasswordRequest request, Action<EmptyResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.AddUsernamePassword(request.Username, request.Password, request.Email), resultCallback, errorCallback);
		}

		public static void SendAccountRecoveryEmail(SendAccountRecoveryEmailRequest request, Action<EmptyResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.SendAccountRecoveryEmail(request.Email), resultCallback, errorCallback);
		}

		public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest request, Action<GetPlayerCombinedInfoResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.GetPlayerCombinedInfo(request.PlayFabId, request.InfoRequestParameters), resultCallback, errorCallback);
		}

		#endregion

		#region link and unlink

		/// <summary>
		/// ForceLink is not passed on, so linking goes the same way whether it is set or not,
		/// whereas the service uses it to take over an identifier already linked to another
		/// account.
		/// </summary>
		public static void LinkCustomID(LinkCustomIDRequest request, Action<EmptyResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.Link("CustomId", request.CustomId), resultCallback, errorCallback);
		}

		public static void LinkAndroidDeviceID(LinkAndroidDeviceIDRequest request, Action<EmptyResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.Link("Android", request.AndroidDeviceId), resultCallback, errorCallback);
		}

		public static void LinkIOSDeviceID(LinkIOSDeviceIDRequest request, Action<EmptyResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.Link("IOS", request.DeviceId), resultCallback, errorCallback);
		}

		public static void LinkGoogleAccount(LinkGoogleAccountRequest request, Action<EmptyResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.Link("Google", request.ServerAuthCode), resultCallback, errorCallback);
		}

		public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<EmptyResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.Link("Facebook", request.AccessToken), resultCallback, errorCallback);
		}

		/// <summary>
		/// The identifier in the request is not passed on; TitleService.Unlink gets only the kind
		/// of link, so the CustomId given plays no part in the result.
		/// </summary>
		public static void UnlinkCustomID(UnlinkCustomIDRequest request, Action<EmptyResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.Unlink("CustomId"), resultCallback, errorCallback);
		}

		public static void UnlinkAndroidDeviceID(UnlinkAndroidDeviceIDRequest request, Action<EmptyResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.Unlink("Android"), resultCallback, errorCallback);
		}

		public static void UnlinkIOSDeviceID(UnlinkIOSDeviceIDRequest request, Action<EmptyResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.Unlink("IOS"), resultCallback, errorCallback);
		}

		public static void UnlinkGoogleAccount(UnlinkGoogleAccountRequest request, Action<EmptyResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.Unlink("Google"), resultCallback, errorCallback);
		}

		public static void UnlinkFacebookAccount(UnlinkFacebookAccountRequest request, Action<EmptyResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.Unlink("Facebook"), resultCallback, errorCallback);
		}

		#endregion

		#region store, currency and inventory

		public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			// CatalogVersion is not passed on, so the answer depends only on TitleService,
			// whatever version is asked for.
			Call(TitleService.GetCatalogItems, resultCallback, errorCallback);
		}

		public static void GetStoreItems(GetStoreItemsRequest request, Action<GetStoreItemsResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.GetStoreItems(request.StoreId), resultCallback, errorCallback);
		}

		public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.PurchaseItem(request.StoreId, request.ItemId, request.VirtualCurrency, request.Price), resultCallback, errorCallback);
		}

		public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request, Action<EmptyResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.SubtractUserVirtualCurrency(request.VirtualCurrency, request.Amount), resultCallback, errorCallback);
		}

		public static void ConsumeItem(ConsumeItemRequest request, Action<EmptyResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.ConsumeItem(request.ItemInstanceId, request.ConsumeCount), resultCallback, errorCallback);
		}

		public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(TitleService.GetUserInventory, resultCallback, errorCallback);
		}

		public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<EmptyResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			// The receipt JSON and signature, like the Amazon receipt and user below, are not
			// passed on, so the outcome rests only on TitleService.ValidateReceipt and not on a
			// check with the store.
			Call(TitleService.ValidateReceipt, resultCallback, errorCallback);
		}

		public static void ValidateAmazonIAPReceipt(ValidateAmazonReceiptRequest request, Action<EmptyResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(TitleService.ValidateReceipt, resultCallback, errorCallback);
		}

		#endregion

		#region content and data

		public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(TitleService.GetTitleData, resultCallback, errorCallback);
		}

		public static void GetContentDownloadUrl(GetContentDownloadUrlRequest request, Action<GetContentDownloadUrlResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(() => TitleService.GetContentDownloadUrl(request.Key), resultCallback, errorCallback);
		}

		/// <summary>
		/// EventName and Body are not passed on, so TitleService.WritePlayerEvent answers without
		/// knowing which event was written.
		/// </summary>
		public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<EmptyResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(TitleService.WritePlayerEvent, resultCallback, errorCallback);
		}

		#endregion
	}
}
