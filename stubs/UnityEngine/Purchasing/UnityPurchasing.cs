// Stand-in for Unity IAP's store: Initialize answers OnInitialized at once with the products the game declared,
// each priced from the game's own product tables (the "pay"/"iapPay" column of the row with its "iapId").
// A purchase answers OnPurchaseFailed(UserCancelled): nothing is paid, unless a test sets StandInStore.PayNext;
// then that one purchase pays and ProcessPurchase gets a Google Play style receipt. Restore hands ProcessPurchase
// again the non-consumables paid since the store initialised, and nothing else.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	// The switch a test uses to make the next purchase pay.
	public static class StandInStore
	{
		public static bool PayNext;

		// Game tables holding products' prices (header row with "iapId" and "pay" or "iapPay")
		internal static readonly string[] PriceTables = { "Gem", "Ball" };
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Dictionary<string, string> prices = LoadPrices();
			List<Product> products = new List<Product>();
			foreach (ProductDefinition definition in builder.m_products)
			{
				string price;
				prices.TryGetValue(definition.storeSpecificId, out price);
				products.Add(new Product(definition, new ProductMetadata(price ?? string.Empty)));
			}

			StoreController controller = new StoreController(listener, new ProductCollection(products));
			listener.OnInitialized(controller, controller);
		}

		static Dictionary<string, string> LoadPrices()
		{
			Dictionary<string, string> prices = new Dictionary<string, string>();
			foreach (string table in StandInStore.PriceTables)
			{
				TextAsset asset = Resources.Load<TextAsset>(table);
				if (asset == null)
					continue;

				string[] lines = asset.text.Replace("\r", string.Empty).Split('\n');
				List<string> header = new List<string>(lines[0].Split(','));
				int idColumn = header.IndexOf("iapId");
				int payColumn = header.IndexOf("pay") >= 0 ? header.IndexOf("pay") : header.IndexOf("iapPay");
				if (idColumn < 0 || payColumn < 0)
					continue;

				for (int i = 1; i < lines.Length; ++i)
				{
					string[] cells = lines[i].Split(',');
					if (cells.Length <= Math.Max(idColumn, payColumn) || string.IsNullOrEmpty(cells[idColumn]))
						continue;

					string pay = cells[payColumn];
					prices[cells[idColumn]] = pay.Contains("$") ? pay : "$" + pay;
				}
			}
			return prices;
		}

		class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
		{
			IStoreListener m_listener;
			ProductCollection m_products;
			int m_transaction;
			List<Product> m_paid = new List<Product>();

			public StoreController(IStoreListener listener, ProductCollection products)
			{
				m_listener = listener;
				m_products = products;
			}

			public ProductCollection products { get { return m_products; } }

			public void InitiatePurchase(string productId)
			{
				Product product = Array.Find(m_products.all, p => p.definition.storeSpecificId == productId);
				if (product == null)
				{
					m_listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
					return;
				}

				if (!StandInStore.PayNext)
				{
					Debug.Log("[Store] purchase of " + productId + " not paid");
					m_listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
					return;
				}

				StandInStore.PayNext = false;
				++m_transaction;
				product.receipt = MakeReceipt(productId, "GPA.standin-" + m_transaction);
				Debug.Log("[Store] purchase of " + productId + " paid");
				if (product.definition.type == ProductType.NonConsumable)
					m_paid.Add(product);
				if (m_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
					product.receipt = null;
			}

			public void ConfirmPendingPurchase(Product product)
			{
				product.receipt = null;
			}

			public T GetExtension<T>() where T : IStoreExtension
			{
				return (T)(object)this;
			}

			public void RegisterPurchaseDeferredListener(Action<Product> callback)
			{
			}

			public void RestoreTransactions(Action<bool> callback)
			{
				Debug.Log("[Store] restore: " + m_paid.Count + " paid product(s)");
				foreach (Product product in m_paid)
				{
					++m_transaction;
					product.receipt = MakeReceipt(product.definition.storeSpecificId, "GPA.standin-" + m_transaction);
					if (m_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
						product.receipt = null;
				}
				callback(true);
			}

			// Unity's receipt: Payload holds Google's {"json": purchase data, "signature"}
			static string MakeReceipt(string productId, string transactionId)
			{
				string json = JsonSerializer.Serialize(new Dictionary<string, object>
				{
					{ "orderId", transactionId },
					{ "productId", productId },
					{ "purchaseToken", "token-" + transactionId }
				});
				string payload = JsonSerializer.Serialize(new Dictionary<string, object>
				{
					{ "json", json },
					{ "signature", string.Empty }
				});
				return JsonSerializer.Serialize(new Dictionary<string, object>
				{
					{ "Store", "GooglePlay" },
					{ "TransactionID", transactionId },
					{ "Payload", payload }
				});
			}
		}
	}
}
