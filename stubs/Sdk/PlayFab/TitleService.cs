// Stands in for the PlayFab game service itself (the server side of the SDK), in process: the title seeded from
// one title file (title data, catalog, stores, content folder, admins) and the player accounts, kept in
// PlayFabAccounts.json under Application.persistentDataPath. Balances start at 0; only the tests may raise one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab.Internal
{
	internal class TitleServiceException : Exception
	{
		public readonly PlayFabError Error;

		public TitleServiceException(PlayFabErrorCode code, string message) : base(message)
		{
			Error = new PlayFabError { Error = code, ErrorMessage = message };
		}
	}

	internal static class TitleService
	{
		public const string AccountsFileName = "PlayFabAccounts.json";

		/// <summary>
		/// The title file's shape.
		/// </summary>
		internal class Title
		{
			public string TitleId;
			/// <summary>
			/// Relative to the title file.
			/// </summary>
			public string ContentFolder = ".";
			public Dictionary<string, string> TitleData = new Dictionary<string, string>();
			public List<string> VirtualCurrencies = new List<string>();
			public List<TitleItem> Catalog = new List<TitleItem>();
			public Dictionary<string, List<StoreItem>> Stores = new Dictionary<string, List<StoreItem>>();
			/// <summary>
			/// Custom ids, device ids, e-mails or usernames of the admins.
			/// </summary>
			public List<string> Admins = new List<string>();
		}

		internal class TitleItem
		{
			public string ItemId;
			public string ItemClass;
			public string DisplayName;
			public string Description;
			/// <summary>
			/// A JSON object, or a string holding one.
			/// </summary>
			public JsonElement CustomData;
			public Dictionary<string, uint> VirtualCurrencyPrices;
			public CatalogItemBundleInfo Bundle;
			/// <summary>
			/// Uses of a consumable item; null for a durable one.
			/// </summary>
			public int? UsageCount;
		}

		internal class Account
		{
			public string PlayFabId;
			public string Username;
			public string Email;
			public string PasswordHash;
			public string DisplayName;
			/// <summary>
			/// Linked ids by kind: CustomId, Android, IOS, Google, Facebook.
			/// </summary>
			public Dictionary<string, string> Links = new Dictionary<string, string>();
			public Dictionary<string, int> VirtualCurrency = new Dictionary<string, int>();
			public List<ItemInstance> Inventory = new List<ItemInstance>();
		}

		private static readonly object s_lock = new object();
		private static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
		private static string s_loadedFrom;
		private static string s_titleFile;
		private static string s_accountsFile;
		private static Title s_title;
		private static List<Account> s_accounts;

		public static string TitleId
		{
			get
			{
				try
				{
					return Run(() => s_title.TitleId);
				}
				catch (TitleServiceException)
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Runs one service call under the lock, with the title and accounts loaded.
		/// </summary>
		public static T Run<T>(Func<T> call)
		{
			lock (s_lock)
			{
				Load();
				return call();
			}
		}

		private static void Load()
		{
			var titleFile = Path.GetFullPath(PlayFabSettings.TitleFile);
			var accountsFile = Path.Combine(Application.persistentDataPath, AccountsFileName);
			if (s_loadedFrom == titleFile + "|" + accountsFile)
			{
				return;
			}
			if (!File.Exists(titleFile))
			{
				throw new TitleServiceException(PlayFabErrorCode.InvalidTitleId, "Title file not found: " + titleFile);
			}
			s_title = JsonSerializer.Deserialize<Title>(File.ReadAllText(titleFile), s_json);
			s_accounts = File.Exists(accountsFile)
				? JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(accountsFile), s_json)
				: new List<Account>();
			s_titleFile = titleFile;
			s_accountsFile = accountsFile;
			s_loadedFrom = titleFile + "|" + accountsFile;
		}

		private static void Save()
		{
			File.WriteAllText(s_accountsFile, JsonSerializer.Serialize(s_accounts, s_json));
		}

		private static TitleServiceException Fail(PlayFabErrorCode code, string message)
		{
			return new TitleServiceException(code, message);
		}

		#region accounts

		/// <summary>
		/// The signed-in account.
		/// </summary>
		private static Account SignedIn()
		{
			var key = PlayFabHttp.AuthKey;
			var account = string.IsNullOrEmpty(key) ? null : s_accounts.Find(a => key.StartsWith(a.PlayFabId + "-"));
			if (account == null)
			{
				throw Fail(PlayFabErrorCode.UnknownError, "Must be logged in to call this method");
			}
			return account;
		}

		private static string Hash(string password)
		{
			return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? string.Empty)));
		}

		private static bool Same(string a, string b)
		{
			return !string.IsNullOrEmpty(a) && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		private static Account NewAccount()
		{
			var account = new Account { PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant() };
			s_accounts.Add(account);
			return account;
		}

		private static string SignIn(Account account)
		{
			var ticket = account.PlayFabId + "-" + Guid.NewGuid().ToString("N");
			PlayFabHttp.SetAuthKey(ticket);
			Save();
			return ticket;
		}

		public static LoginResult Login(string kind, string id, bool createAccount, GetPlayerCombinedInfoRequestParams info)
		{
			if (string.IsNullOrEmpty(id))
			{
				throw Fail(PlayFabErrorCode.InvalidParams, kind + " is required");
			}
			var account = s_accounts.Find(a => a.Links.TryGetValue(kind, out var linked) && linked == id);
			var created = account == null;
			if (created)
			{
				if (!createAccount)
				{
					throw Fail(PlayFabErrorCode.AccountNotFound, "No account is linked to this " + kind);
				}
				account = NewAccount();
				account.Links[kind] = id;
			}
			return new LoginResult { PlayFabId = account.PlayFabId, SessionTicket = SignIn(account), NewlyCreated = created, InfoResultPayload = Payload(account, info) };
		}

		public static LoginResult LoginWithEmail(string email, string password, GetPlayerCombinedInfoRequestParams info)
		{
			var account = s_accounts.Find(a => Same(a.Email, email));
			if (account == null)
			{
				throw Fail(PlayFabErrorCode.AccountNotFound, "No account has this e-mail address");
			}
			if (account.PasswordHash != Hash(password))
			{
				throw Fail(PlayFabErrorCode.InvalidUsernameOrPassword, "Invalid e-mail address or password");
			}
			return new LoginResult { PlayFabId = account.PlayFabId, SessionTicket = SignIn(account), InfoResultPayload = Payload(account, info) };
		}

		public static RegisterPlayFabUserResult Register(string username, string password, string email)
		{
			CheckCredentials(null, username, password, email);
			var account = NewAccount();
			SetCredentials(account, username, password, email);
			return new RegisterPlayFabUserResult { PlayFabId = account.PlayFabId, SessionTicket = SignIn(account) };
		}

		public static EmptyResult AddUsernamePassword(string username, string password, string email)
		{
			var account = SignedIn();
			CheckCredentials(account, username, password, email);
			SetCredentials(account, username, password, email);
			Save();
			return new EmptyResult();
		}

		private static void CheckCredentials(Account account, string username, string password, string email)
		{
			if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(email))
			{
				throw Fail(PlayFabErrorCode.InvalidParams, "Username and e-mail address are required");
			}
			if (username.Length < 3 || username.Length > 20 || !username.All(char.IsLetterOrDigit))
			{
				throw Fail(PlayFabErrorCode.InvalidUsername, "Username must be 3 to 20 letters or digits");
			}
			var at = email.IndexOf('@');
			if (at < 1 || email.IndexOf('.', at) < at + 2 || email.EndsWith("."))
			{
				throw Fail(PlayFabErrorCode.InvalidEmailAddress, "Invalid e-mail address");
			}
			if (password == null || password.Length < 6 || password.Length > 100)
			{
				throw Fail(PlayFabErrorCode.InvalidPassword, "Password must be 6 to 100 characters");
			}
			if (s_accounts.Any(a => a != account && Same(a.Email, email)))
			{
				throw Fail(PlayFabErrorCode.EmailAddressNotAvailable, "E-mail address not available");
			}
			if (s_accounts.Any(a => a != account && Same(a.Username, username)))
			{
				throw Fail(PlayFabErrorCode.UsernameNotAvailable, "Username not available");
			}
		}

		private static void SetCredentials(Account account, string username, string password, string email)
		{
			account.Username = username;
			account.Email = email;
			account.PasswordHash = Hash(password);
		}

		public static EmptyResult SendAccountRecoveryEmail(string email)
		{
			if (!s_accounts.Any(a => Same(a.Email, email)))
			{
				throw Fail(PlayFabErrorCode.AccountNotFound, "No account has this e-mail address");
			}
			// The stub only writes a log line naming the address, whereas the real service sends
			// an account recovery e-mail to it.
			Debug.Log("PlayFab stand-in: an account recovery e-mail would go to " + email);
			return new EmptyResult();
		}

		/// <summary>
		/// Links the id to the signed-in account, taking it from any other account.
		/// </summary>
		public static EmptyResult Link(string kind, string id)
		{
			var account = SignedIn();
			if (string.IsNullOrEmpty(id))
			{
				throw Fail(PlayFabErrorCode.InvalidParams, kind + " is required");
			}
			// Any other account holding this id always loses it to the signed-in one. The real
			// link calls fail when the id is claimed elsewhere, unless the request forces the
			// link.
			foreach (var other in s_accounts.Where(a => a.Links.TryGetValue(kind, out var linked) && linked == id))
			{
				other.Links.Remove(kind);
			}
			account.Links[kind] = id;
			Save();
			return new EmptyResult();
		}

		public static EmptyResult Unlink(string kind)
		{
			SignedIn().Links.Remove(kind);
			Save();
			return new EmptyResult();
		}

		public static GetPlayerCombinedInfoResult GetPlayerCombinedInfo(string playFabId, GetPlayerCombinedInfoRequestParams info)
		{
			var account = SignedIn();
			if (!string.IsNullOrEmpty(playFabId) && playFabId != account.PlayFabId)
			{
				account = s_accounts.Find(a => a.PlayFabId == playFabId) ?? throw Fail(PlayFabErrorCode.AccountNotFound, "Account not found: " + playFabId);
			}
			return new GetPlayerCombinedInfoResult { InfoResultPayload = Payload(account, info) };
		}

		private static GetPlayerCombinedInfoResultPayload Payload(Account account, GetPlayerCombinedInfoRequestParams info)
		{
			var payload = new GetPlayerCombinedInfoResultPayload();
			info = info ?? new GetPlayerCombinedInfoRequestParams();
			if (info.GetUserAccountInfo)
			{
				payload.AccountInfo = new UserAccountInfo
				{
					PlayFabId = account.PlayFabId,
					Username = account.Username,
					TitleInfo = new UserTitleInfo { DisplayName = account.DisplayName },
					GoogleInfo = account.Links.ContainsKey("Google") ? new UserGoogleInfo() : null,
					FacebookInfo = account.Links.ContainsKey("Facebook") ? new UserFacebookInfo() : null,
					PrivateInfo = new UserPrivateAccountInfo { Email = account.Email }
				};
			}
			if (info.GetTitleData)
			{
				payload.TitleData = new Dictionary<string, string>(s_title.TitleData);
			}
			if (info.GetUserInventory)
			{
				payload.UserInventory = account.Inventory.Select(i => i.Copy()).ToList();
			}
			if (info.GetUserVirtualCurrency)
			{
				payload.UserVirtualCurrency = Balances(account);
			}
			if (info.GetUserReadOnlyData)
			{
				payload.UserReadOnlyData = new Dictionary<string, UserDataRecord>();
				// Read-only data here holds only an "Admin" record, made up from the title file's
				// admin list. The real service returns the read-only data stored for the player.
				if (s_title.Admins.Any(id => Same(id, account.Email) || Same(id, account.Username) || account.Links.Values.Any(l => Same(id, l))))
				{
					payload.UserReadOnlyData["Admin"] = new UserDataRecord { Value = "true" };
				}
			}
			return payload;
		}

		#endregion

		#region title, store and inventory

		public static GetTitleDataResult GetTitleData()
		{
			SignedIn();
			return new GetTitleDataResult { Data = new Dictionary<string, string>(s_title.TitleData) };
		}

		public static GetContentDownloadUrlResult GetContentDownloadUrl(string key)
		{
			SignedIn();
			var folder = Path.Combine(Path.GetDirectoryName(s_titleFile), s_title.ContentFolder ?? ".");
			var path = Path.GetFullPath(Path.Combine(folder, key ?? string.Empty));
			if (string.IsNullOrEmpty(key) || !File.Exists(path))
			{
				throw Fail(PlayFabErrorCode.ItemNotFound, "Content not found: " + key);
			}
			// The URL is a file URI to the file on the local disk, whereas the real service
			// returns a download address on its content network.
			return new GetContentDownloadUrlResult { URL = new Uri(path).AbsoluteUri };
		}

		public static GetCatalogItemsResult GetCatalogItems()
		{
			SignedIn();
			return new GetCatalogItemsResult
			{
				Catalog = s_title.Catalog.Select(t => new CatalogItem
				{
					ItemId = t.ItemId,
					ItemClass = t.ItemClass,
					DisplayName = t.DisplayName,
					Description = t.Description,
					CustomData = t.CustomData.ValueKind == JsonValueKind.String ? t.CustomData.GetString()
						: t.CustomData.ValueKind == JsonValueKind.Undefined ? null : t.CustomData.GetRawText(),
					VirtualCurrencyPrices = Copy(t.VirtualCurrencyPrices),
					Bundle = t.Bundle == null ? null : new CatalogItemBundleInfo { BundledVirtualCurrencies = Copy(t.Bundle.BundledVirtualCurrencies) }
				}).ToList()
			};
		}

		public static GetStoreItemsResult GetStoreItems(string storeId)
		{
			SignedIn();
			if (storeId == null || !s_title.Stores.TryGetValue(storeId, out var store))
			{
				throw Fail(PlayFabErrorCode.ItemNotFound, "Store not found: " + storeId);
			}
			return new GetStoreItemsResult { Store = store.Select(s => new StoreItem { ItemId = s.ItemId, VirtualCurrencyPrices = Copy(Prices(s.ItemId, s)) }).ToList() };
		}

		private static Dictionary<string, uint> Copy(Dictionary<string, uint> values)
		{
			return values == null ? new Dictionary<string, uint>() : new Dictionary<string, uint>(values);
		}

		/// <summary>
		/// A store item's own prices, else the catalog's.
		/// </summary>
		private static Dictionary<string, uint> Prices(string itemId, StoreItem storeItem)
		{
			return storeItem?.VirtualCurrencyPrices ?? s_title.Catalog.Find(t => t.ItemId == itemId)?.VirtualCurrencyPrices;
		}

		private static Dictionary<string, int> Balances(Account account)
		{
			// Each currency listed in the title file is reported, with 0 for one the account has
			// never held. No starting deposit is ever given, unlike the real service, where a
			// currency can carry an initial deposit.
			return s_title.VirtualCurrencies.ToDictionary(c => c, c => account.VirtualCurrency.GetValueOrDefault(c));
		}

		/// <summary>
		/// Checks the price against the store (or catalog) and the balance, deducts it and adds the item and a
		/// bundle's virtual currencies.
		/// </summary>
		public static PurchaseItemResult PurchaseItem(string storeId, string itemId, string currency, int price)
		{
			var account = SignedIn();
			var item = s_title.Catalog.Find(t => t.ItemId == itemId);
			StoreItem storeItem = null;
			if (item == null || (!string.IsNullOrEmpty(storeId)
				&& (!s_title.Stores.TryGetValue(storeId, out var store) || (storeItem = store.Find(s => s.ItemId == itemId)) == null)))
			{
				throw Fail(PlayFabErrorCode.ItemNotFound, "Item not found: " + itemId);
			}
			var prices = Prices(itemId, storeItem);
			if (currency == null || prices == null || !prices.TryGetValue(currency, out var cost))
			{
				throw Fail(PlayFabErrorCode.WrongVirtualCurrency, "Item is not sold for " + currency);
			}
			if (price != cost)
			{
				throw Fail(PlayFabErrorCode.WrongPrice, "The price is " + cost + " " + currency);
			}
			if (account.VirtualCurrency.GetValueOrDefault(currency) < cost)
			{
				throw Fail(PlayFabErrorCode.InsufficientFunds, "Insufficient " + currency);
			}
			account.VirtualCurrency[currency] = account.VirtualCurrency.GetValueOrDefault(currency) - (int)cost;
			var instance = new ItemInstance
			{
				ItemId = item.ItemId,
				ItemInstanceId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant(),
				ItemClass = item.ItemClass,
				UnitCurrency = currency,
				UnitPrice = cost,
				RemainingUses = item.UsageCount
			};
			account.Inventory.Add(instance);
			foreach (var bundled in item.Bundle?.BundledVirtualCurrencies ?? new Dictionary<string, uint>())
			{
				account.VirtualCurrency[bundled.Key] = account.VirtualCurrency.GetValueOrDefault(bundled.Key) + (int)bundled.Value;
			}
			Save();
			return new PurchaseItemResult { Items = new List<ItemInstance> { instance.Copy() } };
		}

		public static EmptyResult SubtractUserVirtualCurrency(string currency, int amount)
		{
			var account = SignedIn();
			if (amount < 0 || !s_title.VirtualCurrencies.Contains(currency))
			{
				throw Fail(PlayFabErrorCode.InvalidParams, "Invalid currency or amount");
			}
			if (account.VirtualCurrency.GetValueOrDefault(currency) < amount)
			{
				throw Fail(PlayFabErrorCode.InsufficientFunds, "Insufficient " + currency);
			}
			account.VirtualCurrency[currency] = account.VirtualCurrency.GetValueOrDefault(currency) - amount;
			Save();
			return new EmptyResult();
		}

		public static EmptyResult ConsumeItem(string itemInstanceId, int count)
		{
			var account = SignedIn();
			var instance = account.Inventory.Find(i => i.ItemInstanceId == itemInstanceId);
			if (instance == null)
			{
				throw Fail(PlayFabErrorCode.ItemNotFound, "Item instance not found: " + itemInstanceId);
			}
			if (count <= 0)
			{
				throw Fail(PlayFabErrorCode.InvalidParams, "ConsumeCount must be positive");
			}
			if (instance.RemainingUses.GetValueOrDefault() < count)
			{
				throw Fail(PlayFabErrorCode.NoRemainingUses, "Not enough remaining uses");
			}
			instance.RemainingUses -= count;
			if (instance.RemainingUses == 0)
			{
				account.Inventory.Remove(instance);
			}
			Save();
			return new EmptyResult();
		}

		public static GetUserInventoryResult GetUserInventory()
		{
			var account = SignedIn();
			return new GetUserInventoryResult { Inventory = account.Inventory.Select(i => i.Copy()).ToList(), VirtualCurrency = Balances(account) };
		}

		/// <summary>
		/// No payment is ever taken, so every receipt is refused.
		/// </summary>
		public static EmptyResult ValidateReceipt()
		{
			SignedIn();
			// Every receipt fails here, even a well-formed one, whereas the real service checks
			// the receipt with the store that issued it.
			throw Fail(PlayFabErrorCode.InvalidParams, "Receipt refused: no payment was made");
		}

		public static EmptyResult WritePlayerEvent()
		{
			// The event is dropped after the sign-in check; nothing is stored, whereas the real
			// service records it for the player.
			SignedIn();
			return new EmptyResult();
		}

		/// <summary>
		/// Test hook: sets the signed-in player's balance.
		/// </summary>
		internal static void SetBalance(string currency, int amount)
		{
			Run(() =>
			{
				SignedIn().VirtualCurrency[currency] = amount;
				Save();
				return amount;
			});
		}

		#endregion
	}
}
