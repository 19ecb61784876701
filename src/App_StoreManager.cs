using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The game's side of the in-app store over StoreManager: declares the premium products known to
/// StoreProducts, links them to the store's products once it is initialized, and credits a
/// purchase only when the store hands it to ProcessPurchase (that is, when the store confirms the
/// payment) and the server has granted its receipt. Nothing is credited on a failed or cancelled
/// purchase.
/// </summary>
public class App_StoreManager : IApp_StoreManager
{
    private IStoreController m_controller;
    private IExtensionProvider m_extensions;
    private string m_purchasingProductId;

    public App_StoreManager()
    {
    }

    public void InitializePurchasing(ConfigurationBuilder builder)
    {
        if (!StoreProducts.Instance.IsInitialized())
        {
            RConsole.Log("App_StoreManager: no premium products to declare", DebugTags.DEBUG_IAP);
            return;
        }

        StorePremiumProduct[] products = StoreProducts.Instance.PremiumProducts;
        for (int i = 0; i < products.Length; i++)
        {
            builder.AddProduct(products[i].ProductID, products[i].Type);
        }
    }

    public void InitializeSuccess(IStoreController controller, IExtensionProvider extensions)
    {
        m_controller = controller;
        m_extensions = extensions;
        if (controller == null || !StoreProducts.Instance.IsInitialized())
        {
            return;
        }

        StorePremiumProduct[] products = StoreProducts.Instance.PremiumProducts;
        for (int i = 0; i < products.Length; i++)
        {
            Product product = controller.products.WithID(products[i].ProductID);
            if (product != null)
            {
                StoreProducts.Instance.SetStoreProduct(product);
            }
        }
        RConsole.Log("App_StoreManager initialized", DebugTags.DEBUG_IAP);
    }

    public void InitializeFailed(InitializationFailureReason error)
    {
        RConsole.Log("App_StoreManager initialization failed: " + error, DebugTags.DEBUG_IAP);
    }

    public void PurchaseProduct(string productId, bool isRealPurchase)
    {
        m_purchasingProductId = productId;
        RConsole.Log(StringExt.Format("App_StoreManager purchasing {0} (real: {1})", productId, isRealPurchase), DebugTags.DEBUG_IAP);
    }

    /// <summary>
    /// The store has taken the payment: the server validates the receipt and grants the product's
    /// bundle to the account, then the premium currency is credited here and the success callback
    /// confirms the transaction, which stays pending at the store until then. A product the game
    /// does not sell, or a receipt the server refuses, ends in the failure callback.
    /// </summary>
    public void ProcessPurchase(PurchaseEventArgs args, Action<Product> OnProcessPurchaseSuccess, Action<Product, PurchaseFailureReason> OnProcessPurchaseFailure)
    {
        Product product = args.purchasedProduct;
        string productId = product.definition.id;
        StorePremiumProduct premiumProduct = StoreProducts.Instance.IsInitialized() ? StoreProducts.Instance.GetPremiumProduct(productId) : null;
        ApplicationContext app = ApplicationContext.current;

        if (premiumProduct == null || app == null || !app.isServerPlayfabInitialized)
        {
            RConsole.Log("App_StoreManager: purchase of unknown product " + productId, DebugTags.DEBUG_IAP);
            if (OnProcessPurchaseFailure != null)
            {
                OnProcessPurchaseFailure(product, PurchaseFailureReason.ProductUnavailable);
            }
            return;
        }

        // A Google Play receipt carries the signed purchase data and its signature in its payload.
        string purchaseData = null;
        string signature = null;
        Dictionary<string, object> receipt = product.hasReceipt ? PlayFabSimpleJson.DeserializeObject<Dictionary<string, object>>(product.receipt) : null;
        object store;
        object payload;
        if (receipt != null && receipt.TryGetValue("Store", out store) && (store as string) == "GooglePlay" && receipt.TryGetValue("Payload", out payload))
        {
            Dictionary<string, object> googlePayload = PlayFabSimpleJson.DeserializeObject<Dictionary<string, object>>(payload.ToString());
            purchaseData = googlePayload["json"].ToString();
            signature = googlePayload["signature"].ToString();
        }

        ValidateGooglePlayPurchaseRequest request = new ValidateGooglePlayPurchaseRequest
        {
            ReceiptJson = purchaseData,
            Signature = signature,
            CurrencyCode = product.metadata.isoCurrencyCode,
            PurchasePrice = (uint)(product.metadata.localizedPrice * 100)
        };
        PlayFabClientAPI.ValidateGooglePlayPurchase(request, (result) =>
        {
            app.serverPlayFab.playerData.AddPremiumCurrency(premiumProduct.PremiumCurrency);
            RAnalytics.SourceResource(RAnalytics.Currencies.Hard, premiumProduct.PremiumCurrency, RAnalytics.ItemTypes.Purchase, productId);
            m_purchasingProductId = null;

            if (OnProcessPurchaseSuccess != null)
            {
                OnProcessPurchaseSuccess(product);
            }
        }, (error) =>
        {
            RConsole.Log("App_StoreManager: receipt refused: " + error.GenerateErrorReport(), DebugTags.DEBUG_IAP);
            if (OnProcessPurchaseFailure != null)
            {
                OnProcessPurchaseFailure(product, PurchaseFailureReason.SignatureInvalid);
            }
        });
    }

    public void PurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        m_purchasingProductId = null;
        RConsole.Log(StringExt.Format("App_StoreManager purchase failed: {0}", failureReason), DebugTags.DEBUG_IAP);
    }

    public void RestorePurchases()
    {
        RConsole.Log("App_StoreManager restoring purchases", DebugTags.DEBUG_IAP);
    }

    public void RestoreSuccess()
    {
        RConsole.Log("App_StoreManager restore completed", DebugTags.DEBUG_IAP);
    }

    public void RestoreFailed()
    {
        RConsole.Log("App_StoreManager restore failed", DebugTags.DEBUG_IAP);
    }
}
