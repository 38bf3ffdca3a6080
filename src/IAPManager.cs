/*
 * Connects to Unity IAP for one non-consumable remove-ads product and turns ads off once it is
 * owned. Start begins initialization, and the store answers with OnInitialized or
 * OnInitializeFailed. On success, an existing receipt switches ads off; after a later
 * BuyRemoveAds, ProcessPurchase does the same. Both routes set Admob's IsNoAds and hide the menu's
 * ads button.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : ManualSingleton<IAPManager>, IStoreListener
{
	/// <summary>
	/// These are static, so a second instance or a reloaded scene sees the existing connection, and
	/// Start skips initialization.
	/// </summary>
	private static IStoreController m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
	
	private const string RemoveAds = "removead";

	void Start () 
	{
		if (m_StoreController == null)
		{
			// Begin to configure our connection to Purchasing
			InitializePurchasing();
		}
	}

	public bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}
	
	
	private void InitializePurchasing() 
	{
		// If we have already connected to Purchasing ...
		if (IsInitialized())
		{
			// ... we are done here.
			return;
		}
		
		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		
		builder.AddProduct(RemoveAds, ProductType.NonConsumable);
		
		UnityPurchasing.Initialize(this, builder);
	}

	public void BuyRemoveAds()
	{
		BuyProductID(RemoveAds);
	}

	/// <summary>
	/// Reads m_StoreController directly, so call it only after OnInitialized has set it. A product
	/// with a receipt counts as bought.
	/// </summary>
	public bool IsBoughtRemoveAds()
	{
		var product = m_StoreController.products.WithID(RemoveAds);
		return product != null && product.hasReceipt;
	}

	private void BuyProductID(string productId)
	{
		if (IsInitialized())
		{
			var product = m_StoreController.products.WithID(productId);
			
			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				m_StoreController.InitiatePurchase(product);
			}
			else
			{
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else
		{
			Debug.Log("BuyProductID FAIL. Not initialized.");
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("OnInitialized: PASS");

		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;

		if(IsBoughtRemoveAds())
		{
			ManualSingleton<Admob>.Instance.IsNoAds = true;
			// A MenuControl must exist in the loaded scene for this call.
			FindObjectOfType<MenuControl>().DisableButtonAds();
		}
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
	{
		var productID = args.purchasedProduct.definition.id;

		if(string.Equals(productID, RemoveAds, StringComparison.Ordinal))
		{
			ManualSingleton<Admob>.Instance.IsNoAds = true;
			FindObjectOfType<MenuControl>().DisableButtonAds();
		}

		// Complete tells Unity IAP the purchase is fully handled, so it is not delivered again.
		// Any other product ID is completed the same way with no effect.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}
