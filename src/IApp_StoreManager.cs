/*
 * Contract for an in-app store manager built on Unity IAP. Initialization starts from a
 * ConfigurationBuilder and ends in a success or failure handler, followed by purchase and restore
 * requests with their own result handlers.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;

public interface IApp_StoreManager
{
	#region DATA

	#endregion

	#region API
	void InitializePurchasing( ConfigurationBuilder builder );
	void InitializeSuccess( IStoreController controller, IExtensionProvider extensions );
	void InitializeFailed( InitializationFailureReason error );
	void PurchaseProduct( string productId, bool isRealPurchase );
	/// <summary>
	/// Reports the outcome through the callbacks passed in: the product on success, or the product
	/// and a failure reason on failure.
	/// </summary>
	void ProcessPurchase( PurchaseEventArgs args, Action<Product> OnProcessPurchaseSuccess, Action<Product, PurchaseFailureReason> OnProcessPurchaseFailure );
	void PurchaseFailed( Product product, PurchaseFailureReason failureReason );

	void RestorePurchases();
	void RestoreSuccess();
	void RestoreFailed();
	#endregion

	#region HELPERS
	#endregion
}
