/*
 * Buys one consumable product through Unity IAP. The constructor registers the product and starts
 * store initialization with this object as listener. Once the store is ready, the purchase starts.
 * The store's purchase, failure or init-failure calls each end in onSuccess or onFailed, which
 * receive this object.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace JALNEDOR.Purchase4.Android.Consumable
{
	/// <summary>
	/// 消費型アイテムを1つ購入します. 作った時点でストアを初期化して購入を始め、
	/// 結果をonSuccess / onFailedに自分自身を渡して知らせます.
	/// </summary>
	public class ProductBuyer : IPurchase, IStoreListener
	{
		private string _generateId;
		private string _productId;
		private Action<IPurchase> _onSuccess;
		private Action<IPurchase> _onFailed;
		private IStoreController _storeController;

		public ProductBuyer(string generateId, string productId, Action<IPurchase> onSuccess, Action<IPurchase> onFailed)
		{
			_generateId = generateId;
			_productId = productId;
			_onSuccess = onSuccess;
			_onFailed = onFailed;

			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			builder.AddProduct(productId, ProductType.Consumable);
			UnityPurchasing.Initialize(this, builder);
		}

		/// <summary>
		/// Returns null until the store has finished initializing.
		/// </summary>
		public Product GetProduct(string productId)
		{
			if (null == _storeController)
			{
				return null;
			}
			return _storeController.products.WithID(productId);
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			_storeController = controller;
			// The controller is kept first so that GetProduct works from here on.
			controller.InitiatePurchase(controller.products.WithID(_productId));
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.LogError("ProductBuyer : 初期化失敗 " + error);
			Failed();
		}

		/// <summary>
		/// Complete is returned on both branches, so the store treats the transaction as finished
		/// either way.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			// レシートの無い購入・別の商品は認めない
			if (e.purchasedProduct.definition.id != _productId || !e.purchasedProduct.hasReceipt)
			{
				Debug.LogError("ProductBuyer : レシート確認エラー " + CheckReceiptErrorType.MarketNotIncluded);
				Failed();
			}
			else
			{
				Debug.Log("ProductBuyer : 購入 " + _generateId + " " + _productId + " " + e.purchasedProduct.transactionID);
				if (null != _onSuccess) _onSuccess(this);
			}
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
		{
			Debug.LogError("ProductBuyer : 購入失敗 " + _productId + " " + reason);
			Failed();
		}

		/// <summary>
		/// Shared by initialization failure, purchase failure and a rejected purchase.
		/// </summary>
		private void Failed()
		{
			if (null != _onFailed) _onFailed(this);
		}
	}
}
