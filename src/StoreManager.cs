using UnityEngine;
using UnityEngine.Purchasing;
using System;

/// <summary>
/// Wraps Unity IAP. Each operation keeps one pending success and one pending failure callback. A
/// callback fires at most once and is then cleared, and starting the same kind of operation again
/// replaces any callbacks still pending.
/// </summary>
public class StoreManager : IStoreListener 
{
	IStoreController     m_StoreController;
	IExtensionProvider   m_StoreExtensionProvider;
	IApp_StoreManager    m_AppStoreManager;
	Action               OnSuccessInitialize;
	Action               OnFailureInitialize;
	Action               OnSuccessPurchase;
	Action<PurchaseFailureReason> OnFailurePurchase;
	Action               OnSuccessRestore;
	Action               OnFailureRestore;

	#region singleton

	private static StoreManager m_instance;

	/// <summary>
	/// Created lazily on first access.
	/// </summary>
	public static StoreManager instance
	{
		get 
		{
			if (m_instance == null) 
			{
				m_instance = new StoreManager();
			}
			return StoreManager.m_instance;
		}
	}

	#endregion

	/// <summary>
	/// Valid only after OnInitialized has stored the controller; before that m_StoreController is
	/// null.
	/// </summary>
	public ProductCollection products
	{
		get { return m_StoreController.products; }
	}
	
	/// <summary>
	/// The callbacks are stored first so that OnInitialized or OnInitializeFailed can fire them
	/// later. When already initialized, i_appStoreManager is not stored.
	/// </summary>
	public void InitializePurchasing(IApp_StoreManager i_appStoreManager, Action OnSuccess = null, Action OnFailure = null)
	{
		OnSuccessInitialize = OnSuccess;
		OnFailureInitialize = OnFailure;

		if (!IsInitialized()) 
		{
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			m_AppStoreManager = i_appStoreManager;
			// Must run before UnityPurchasing.Initialize so that the products the app manager adds
			// to the builder are part of the initialization.
			m_AppStoreManager.InitializePurchasing(builder);
			UnityPurchasing.Initialize(this, builder);

		} 
		else 
		{
			RConsole.Log("StoreManager Already Initialized", DebugTags.DEBUG_IAP);
			// Already initialized, so success is reported synchronously.
			if (OnSuccessInitialize != null)
			{
				OnSuccessInitialize();
				OnSuccessInitialize = null;
			}
		}		
	}

	/// <summary>
	/// Hands the new app manager the controller and extensions already held; before initialization
	/// these are null.
	/// </summary>
	public void SetAppStoreManager(IApp_StoreManager i_appStoreManager)
	{
		m_AppStoreManager = i_appStoreManager;
		m_AppStoreManager.InitializeSuccess(m_StoreController, m_StoreExtensionProvider);
	}

	public Boolean IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}
	
	public void PurchaseProduct(
		string productId, 
		bool isRealPurchase,
		Action OnSuccess = null,
		Action<PurchaseFailureReason> OnFailure = null)
	{
		OnSuccessPurchase = OnSuccess;
		OnFailurePurchase = OnFailure;

		// If Purchasing has been initialized ...
		if (IsInitialized()) 
		{
			// ... look up the Product reference with the general product identifier and the Purchasing 
			// system's products collection.
			Product product = m_StoreController.products.WithID(productId);
			
			// If the look up found a product for this device's store and that product is ready to be sold ... 
			if (product != null && product.availableToPurchase) 
			{
				// The app manager hears of the purchase before InitiatePurchase, so it knows the
				// product before ProcessPurchase calls back.
				m_AppStoreManager.PurchaseProduct(productId, isRealPurchase);
				
				// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
				// asynchronously.
				RConsole.Log(StringExt.Format("Purchasing product asychronously: '{0}'", product.definition.id), DebugTags.DEBUG_IAP);

				// The result arrives later through ProcessPurchase and ConfirmPendingPurchase, or
				// through OnPurchaseFailed. The callbacks stay pending until then.
				m_StoreController.InitiatePurchase(product);
			}
			else 
			{
				RConsole.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase", DebugTags.DEBUG_IAP);
				if (OnFailurePurchase != null)
				{
					OnFailurePurchase(PurchaseFailureReason.ProductUnavailable);
					OnFailurePurchase = null;
				}
			}
		}
		// Otherwise ...
		else 
		{
			// ... report the product look-up failure situation  
			RConsole.Log("BuyProductID FAIL. Not initialized.", DebugTags.DEBUG_IAP);
			if (OnFailurePurchase != null)
			{
				OnFailurePurchase(PurchaseFailureReason.PurchasingUnavailable);
				OnFailurePurchase = null;
			}
		}
	}
	
	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
	public void RestorePurchases(Action OnSuccess = null, Action OnFailure = null)
	{
		OnSuccessRestore = OnSuccess;
		OnFailureRestore = OnFailure;

		// If Purchasing has not yet been set up ...
		if (!IsInitialized()) 
		{
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			RConsole.Log("RestorePurchases FAIL. Not initialized.", DebugTags.DEBUG_IAP);
			if (OnFailureRestore != null)
			{
				OnFailureRestore();
				OnFailureRestore = null;
			}
			return;
		}
		
		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			// ... begin restoring purchases
			RConsole.Log("RestorePurchases started ...", DebugTags.DEBUG_IAP);

			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions(OnRestoreComplete);

			// Completion is reported in OnRestoreComplete, not here.
			m_AppStoreManager.RestorePurchases();
		}
		// Otherwise ...
		else 
		{
			// ... report the fact Restore Purchases is not possible on this platform. Restore Purchases is an Apple 
			// requirement, so should not occur on Android or other vendor build.
			RConsole.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform, DebugTags.DEBUG_IAP);
			if (OnFailureRestore != null)
			{
				OnFailureRestore();
				OnFailureRestore = null;
			}

		}
	}
	
	// IStoreListener interface implementation
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
		m_AppStoreManager.InitializeSuccess(controller, extensions);
		if (OnSuccessInitialize != null)
		{
			OnSuccessInitialize();
			OnSuccessInitialize = null;
		}
	}
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		RConsole.Log("OnInitializeFailed InitializationFailureReason:" + error, DebugTags.DEBUG_IAP);
		m_AppStoreManager.InitializeFailed(error);
		if (OnFailureInitialize != null)
		{
			OnFailureInitialize();
			OnFailureInitialize = null;
		}
	}
	
	/// <summary>
	/// Returning Pending keeps the transaction open at the store until the app manager calls
	/// ConfirmPendingPurchase. An unconfirmed transaction is delivered again by Unity IAP. The
	/// success callback fires only on that confirmation.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
	{
		RConsole.Log(StringExt.Format("ProcessPurchase product: '{0}'", args.purchasedProduct.definition.id), DebugTags.DEBUG_IAP);

		m_AppStoreManager.ProcessPurchase(args, product => ConfirmPendingPurchase(product), OnPurchaseFailed);
		return PurchaseProcessingResult.Pending;
	}

	/// <summary>
	/// Also handed to the app manager as the failure path for purchases raised from
	/// ProcessPurchase.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		RConsole.Log(StringExt.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.id, failureReason), DebugTags.DEBUG_IAP);
		m_AppStoreManager.PurchaseFailed(product, failureReason);
		if (OnFailurePurchase != null)
		{
			OnFailurePurchase(failureReason);
			OnFailurePurchase = null;
		}
	}

	public void ConfirmPendingPurchase(Product product)
	{
		RConsole.Log(StringExt.Format("ConfirmPendingPurchase product: '{0}'", product.definition.id), DebugTags.DEBUG_IAP);
		// The transaction is finished at the store before success is reported.
		m_StoreController.ConfirmPendingPurchase(product);
		if (OnSuccessPurchase != null)
		{
			OnSuccessPurchase();
			OnSuccessPurchase = null;
		}
	}

	// This is called when Restore Purchases completes.
	void OnRestoreComplete(bool result)
	{
		RConsole.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.", DebugTags.DEBUG_IAP);
		// result only says the restore finished. Restored products arrive separately through
		// ProcessPurchase.
		if (result)
		{
			m_AppStoreManager.RestoreSuccess();
			if (OnSuccessRestore != null)
			{
				OnSuccessRestore();
				OnSuccessRestore = null;
			}
		}
		else
		{
			m_AppStoreManager.RestoreFailed();
			if (OnFailureRestore != null)
			{
				OnFailureRestore();
				OnFailureRestore = null;
			}
		}
	}
}
