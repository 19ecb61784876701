// Stand-in for Unity IAP's entry points (billing service package): UnityPurchasing,
// ConfigurationBuilder and StandardPurchasingModule. A stand-in with no store behind it: it
// answers unpaid. Initialize reaches the listener on a later frame with the products added to the
// builder (OnInitializeFailed(NoProductsAvailable) when none were added); every purchase fails as
// cancelled by the user, and a restore answers false. Only a test's own call to
// StandInStore.CompletePurchasesForTest can make purchases complete; a completed purchase carries a
// Google Play receipt naming its product.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
	/// <summary>Stand-in only, not a Unity IAP type: the switch a test sets to have purchases complete.</summary>
	public static class StandInStore
	{
		/// <summary>
		/// False (the default): InitiatePurchase ends in OnPurchaseFailed(UserCancelled). True:
		/// it ends in ProcessPurchase with a receipt. Nothing but a test's own code sets it.
		/// </summary>
		public static bool CompletePurchasesForTest;
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		private static StandardPurchasingModule s_Instance;

		private StandardPurchasingModule() { }

		public static StandardPurchasingModule Instance()
		{
			if (s_Instance == null)
				s_Instance = new StandardPurchasingModule();
			return s_Instance;
		}
	}

	public class ConfigurationBuilder
	{
		private readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

		private ConfigurationBuilder() { }

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public HashSet<ProductDefinition> products
		{
			get { return new HashSet<ProductDefinition>(m_Products); }
		}

		/// <summary>Adds a product by id; a second add of the same id replaces the first.</summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			if (string.IsNullOrEmpty(id))
				throw new ArgumentException("Product id must not be empty", "id");
			m_Products.RemoveAll(p => p.id == id);
			m_Products.Add(new ProductDefinition(id, type));
			return this;
		}

		internal List<ProductDefinition> definitions
		{
			get { return m_Products; }
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (listener == null)
				throw new ArgumentNullException("listener");
			if (builder == null)
				throw new ArgumentNullException("builder");

			List<ProductDefinition> definitions = new List<ProductDefinition>(builder.definitions);
			StandInFrameHook.Later(() =>
			{
				if (definitions.Count == 0)
				{
					listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
					return;
				}
				Product[] products = new Product[definitions.Count];
				for (int i = 0; i < products.Length; i++)
					products[i] = new Product(definitions[i], true);
				StandInStoreController controller = new StandInStoreController(listener, new ProductCollection(products));
				listener.OnInitialized(controller, new StandInExtensionProvider());
			});
		}
	}

	internal sealed class StandInStoreController : IStoreController
	{
		private readonly IStoreListener m_Listener;
		private readonly ProductCollection m_Products;
		private readonly HashSet<Product> m_Pending = new HashSet<Product>();
		private Product m_InProgress;
		private int m_NextTransaction = 1;

		internal StandInStoreController(IStoreListener listener, ProductCollection products)
		{
			m_Listener = listener;
			m_Products = products;
		}

		public ProductCollection products
		{
			get { return m_Products; }
		}

		public void InitiatePurchase(string productId)
		{
			Product product = m_Products.WithID(productId);
			if (product == null)
				product = new Product(new ProductDefinition(productId ?? string.Empty, ProductType.Consumable), false);
			InitiatePurchase(product);
		}

		/// <summary>Answers on a later frame through the listener (see StandInStore).</summary>
		public void InitiatePurchase(Product product)
		{
			if (product == null)
				return;

			if (m_InProgress != null)
			{
				StandInFrameHook.Later(() => m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
				return;
			}

			if (!product.availableToPurchase || m_Products.WithID(product.definition.id) != product)
			{
				StandInFrameHook.Later(() => m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
				return;
			}

			m_InProgress = product;
			StandInFrameHook.Later(() =>
			{
				m_InProgress = null;
				if (!StandInStore.CompletePurchasesForTest)
				{
					m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
					return;
				}

				string transaction = "standin-" + (m_NextTransaction++);
				product.transactionID = transaction;
				// A Google Play receipt: its payload holds the purchase data (order and product id) and an empty signature.
				string purchaseData = JsonConvert.SerializeObject(new Dictionary<string, string> { { "orderId", transaction }, { "productId", product.definition.id } });
				string payload = JsonConvert.SerializeObject(new Dictionary<string, string> { { "json", purchaseData }, { "signature", string.Empty } });
				product.receipt = JsonConvert.SerializeObject(new Dictionary<string, string> { { "Store", "GooglePlay" }, { "TransactionID", transaction }, { "Payload", payload } });
				PurchaseProcessingResult result = m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
				if (result == PurchaseProcessingResult.Pending)
					m_Pending.Add(product);
			});
		}

		/// <summary>Finishes a transaction that ProcessPurchase left pending.</summary>
		public void ConfirmPendingPurchase(Product product)
		{
			if (product != null)
				m_Pending.Remove(product);
		}
	}

	internal sealed class StandInExtensionProvider : IExtensionProvider, IAppleExtensions
	{
		public T GetExtension<T>() where T : IStoreExtension
		{
			if (this is T)
				return (T)(object)this;
			return default(T);
		}

		/// <summary>No store to restore from: answers false on a later frame.</summary>
		public void RestoreTransactions(Action<bool> callback)
		{
			if (callback != null)
				StandInFrameHook.Later(() => callback(false));
		}
	}
}
