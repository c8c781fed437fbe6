// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers unpaid unless a test's own call has set Billing.Pay.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine.Purchasing.Security;
using UnityEngine.StandIn;

[assembly: InternalsVisibleTo("Elevenz.Tests")]

namespace UnityEngine.Purchasing
{
	public enum ProductType { NonConsumable }

	public enum PurchaseProcessingResult { Complete }

	public enum PurchaseFailureReason { PaymentDeclined }

	public enum InitializationFailureReason { NoProductsAvailable }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension { }

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public string storeSpecificId { get; internal set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
		public decimal localizedPrice { get; internal set; }
		public string isoCurrencyCode { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		public bool availableToPurchase { get; internal set; }
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product>();

		public Product WithID(string id) => all.Find(p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder
	{
		internal readonly ProductCollection products = new ProductCollection();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			// Every product gets the same fixed metadata of 0.99 USD; Unity IAP fills metadata
			// with the localised price the store reports for each product.
			products.all.Add(new Product
			{
				definition = new ProductDefinition { id = id, storeSpecificId = id },
				metadata = new ProductMetadata { localizedPrice = 0.99m, isoCurrencyCode = "USD", localizedPriceString = "0.99 USD" },
				availableToPurchase = true
			});
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) => Billing.Later(() =>
		{
			if (builder.products.all.Count == 0)
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
			else
			{
				var store = new Store(listener, builder.products);
				listener.OnInitialized(store, store);
			}
		});
	}

	class Store : IStoreController, IExtensionProvider, IAppleExtensions
	{
		readonly IStoreListener listener;

		public Store(IStoreListener listener, ProductCollection products)
		{
			this.listener = listener;
			this.products = products;
		}

		public ProductCollection products { get; }

		public void InitiatePurchase(Product product) => Billing.Later(() =>
		{
			if (Billing.Pay)
				listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
			else
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
		});

		/// <summary>
		/// Because the store casts itself, asking for any extension other than IAppleExtensions
		/// throws an InvalidCastException; Unity IAP returns the running store's extension instead.
		/// </summary>
		public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

		/// <summary>
		/// This always reports success and redelivers nothing; Unity IAP's Apple restore calls
		/// ProcessPurchase again for each restored purchase.
		/// </summary>
		public void RestoreTransactions(Action<bool> callback) => Billing.Later(() => callback(true));
	}
}

// The stand-in's own billing check, in the namespace the game names for purchase security.
namespace UnityEngine.Purchasing.Security
{
	public static class Billing
	{
		// Unpaid unless a test sets it: internal, and only the test assembly Elevenz.Tests sees the internals (top of file).
		internal static bool Pay;

		internal static void Later(Action action) => Engine.EachFrame(() => { action(); return true; });
	}
}
