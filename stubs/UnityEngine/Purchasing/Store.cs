// Stand-in for Unity IAP's store side (UnityEngine.Purchasing): UnityPurchasing.Initialize, the
// configuration builder, the store controller and listener. Like a real store it answers on a later
// frame. It answers unpaid: every InitiatePurchase ends in OnPurchaseFailed(PaymentDeclined), unless
// a test sets EngineHost.Store.PayNext, which pays for the next purchase only.
using System;
using System.Collections.Generic;
using EngineHost;
using UnityEngine;

namespace UnityEngine.Purchasing
{
	public enum InitializationFailureReason
	{
		NoProductsAvailable,
	}

	public enum PurchaseFailureReason
	{
		ProductUnavailable,
		PaymentDeclined,
	}

	public enum PurchaseProcessingResult
	{
		Complete,
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }

		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}
	}

	public interface IPurchasingModule { }

	public interface IExtensionProvider { }

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var controller = new StoreController(listener);
			foreach (ProductDefinition d in builder.products)
			{
				var p = new Product(d);
				p.metadata.localizedPrice = Store.Prices.TryGetValue(d.id, out decimal price) ? price : 0m;
				p.metadata.isoCurrencyCode = Store.Currency;
				controller.products.all.Add(p);
			}
			StoreRunner.Later(() =>
			{
				if (controller.products.all.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				else listener.OnInitialized(controller, controller);
			});
		}
	}

	class StoreController : IStoreController, IExtensionProvider
	{
		readonly IStoreListener listener;
		public ProductCollection products { get; } = new ProductCollection();

		internal StoreController(IStoreListener listener)
		{
			this.listener = listener;
		}

		public void InitiatePurchase(Product product)
		{
			StoreRunner.Later(() =>
			{
				if (product == null || !products.all.Contains(product))
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
					return;
				}
				if (!Store.PayNext)
				{
					Debug.Log("Store: " + product.definition.id + " not paid");
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				Store.PayNext = false;
				product.transactionID = Guid.NewGuid().ToString("N");
				product.receipt = "{\"Store\":\"" + Store.Name + "\",\"TransactionID\":\"" + product.transactionID + "\"}";
				Debug.Log("Store: " + product.definition.id + " paid, " + product.transactionID);
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			});
		}
	}
}

namespace EngineHost
{
	/// <summary>The stand-in store: its catalogue prices and currency, and whether the next purchase is paid.</summary>
	public static class Store
	{
		/// <summary>Set by a test only: the next purchase is paid (then it goes back to false).</summary>
		public static bool PayNext;
		public static string Name = "StandIn";
		public static string Currency = "JPY";
		public static readonly Dictionary<string, decimal> Prices = new Dictionary<string, decimal>();
	}

	/// <summary>Runs the store's answers on the next frame, from an object that outlives scene loads.</summary>
	class StoreRunner : MonoBehaviour
	{
		static StoreRunner instance;
		readonly List<Action> pending = new List<Action>();

		internal static void Later(Action answer)
		{
			if (instance == null)
			{
				var go = new GameObject("Store");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<StoreRunner>();
			}
			instance.pending.Add(answer);
		}

		void Update()
		{
			Action[] now = pending.ToArray();
			pending.Clear();
			foreach (Action answer in now) answer();
		}
	}
}
