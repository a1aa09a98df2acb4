// Stand-in for the Unity engine API (part 8: UnityEngine.Analytics, UnityEngine.Purchasing (Unity IAP) and
// UnityEngine.SceneManagement). Analytics events go to the log; the store initializes but no purchase is ever
// paid: every purchase ends in OnPurchaseFailed. Scenes load at once.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok,
		NotInitialized,
		AnalyticsDisabled
	}

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			var data = eventData == null ? string.Empty : string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
			Debug.Log("Analytics event " + customEventName + " {" + data + "}");
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>
		/// Only logs and returns an operation that is already done. Unlike Unity's single-mode
		/// load, no object of the current scene is destroyed.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			Debug.Log("Load scene " + sceneBuildIndex);
			return new AsyncOperation(true);
		}
	}
}

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public enum AndroidStore
	{
		GooglePlay,
		AmazonAppStore,
		NotSpecified
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}

		public string id { get; private set; }
		public ProductType type { get; private set; }
	}

	public class ProductMetadata
	{
		public string isoCurrencyCode { get; internal set; } = "USD";
		public decimal localizedPrice { get; internal set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; } = new ProductMetadata();
		public bool availableToPurchase { get; internal set; } = true;
		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		private readonly List<Product> m_products;

		internal ProductCollection(IEnumerable<Product> products)
		{
			m_products = products.ToList();
		}

		public Product[] all
		{
			get { return m_products.ToArray(); }
		}

		public Product WithID(string id)
		{
			return m_products.FirstOrDefault(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}

		public Product purchasedProduct { get; private set; }
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void InitiatePurchase(string productId);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IStoreExtension
	{
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		private static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return s_instance;
		}

		public AndroidStore androidStore { get; set; } = AndroidStore.GooglePlay;
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

		private ConfigurationBuilder()
		{
		}

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			// The modules are ignored here, while Unity IAP uses them to choose the platform
			// store.
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			Products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>
		/// Answers the listener at once with a controller. No platform store is reached, so none of the
		/// configured products is listed, priced or sold.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var controller = new UnpaidStoreController(listener, Enumerable.Empty<Product>());
			listener.OnInitialized(controller, controller);
		}
	}

	/// <summary>
	/// A store where no payment goes through: each purchase is reported as failed.
	/// </summary>
	internal sealed class UnpaidStoreController : IStoreController, IExtensionProvider
	{
		private readonly IStoreListener m_listener;

		public UnpaidStoreController(IStoreListener listener, IEnumerable<Product> products)
		{
			m_listener = listener;
			this.products = new ProductCollection(products);
		}

		public ProductCollection products { get; private set; }

		public void InitiatePurchase(Product product)
		{
			Debug.Log("IAP purchase of " + (product == null ? "(none)" : product.definition.id) + " declined: no payment");
			m_listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
		}

		public void InitiatePurchase(string productId)
		{
			InitiatePurchase(products.WithID(productId));
		}

		public void ConfirmPendingPurchase(Product product)
		{
		}

		public T GetExtension<T>() where T : IStoreExtension
		{
			// Always null here, where Unity IAP hands back the platform's extension, so any call
			// on the returned extension throws.
			return default(T);
		}
	}
}
