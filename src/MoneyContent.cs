using System;
using UnityEngine;
using UnityEngine.Purchasing;

#pragma warning disable 0649
/// <summary>
/// The premium currency shop. It lists the premium products the store knows (their premium amount
/// and store price) and buys them through StoreManager: the currency is credited by the store's
/// own purchase handling, only when the store confirms the payment.
/// </summary>
public class MoneyContent : UIContent
{
	[SerializeField] private UIBaseButton m_backgroundBackButton;
	[SerializeField] private UIBaseButton m_closeButton;
	[SerializeField] private TextLocalized m_titleText;

	/// <summary>
	/// One button per product, in the order of the store's products; extra buttons are hidden.
	/// </summary>
	[SerializeField] private UIIndexedButton[] m_productButtons;

	private StorePremiumProduct[] m_products = new StorePremiumProduct[0];

	private bool m_purchaseInProgress;

	public override void ContentDidLoad()
	{
		m_backgroundBackButton.Init(HandleBackButtonPressed);
		m_closeButton.Init(HandleBackButtonPressed);
	}

	/// <summary>
	/// Makes sure the store is ready and fills the product list, then calls onProductsReady; if the
	/// store cannot be initialized or sells no product, calls onError instead.
	/// </summary>
	public void InitWithPremiumProducts(Action onProductsReady, Action onError)
	{
		if (StoreManager.instance.IsInitialized())
		{
			OnStoreReady(onProductsReady, onError);
		}
		else
		{
			StoreManager.instance.InitializePurchasing(new App_StoreManager(), () => OnStoreReady(onProductsReady, onError), onError);
		}
	}

	public override bool ContentBackNavigation()
	{
		HandleBackButtonPressed();
		return true;
	}

	private void OnStoreReady(Action onProductsReady, Action onError)
	{
		// The content may have been unloaded while the store answered.
		if (this == null)
		{
			return;
		}

		if (!StoreProducts.Instance.IsInitialized() || StoreProducts.Instance.PremiumProducts.Length == 0)
		{
			onError.InvokeSafe();
			return;
		}

		m_products = StoreProducts.Instance.PremiumProducts;
		RefreshProducts();
		onProductsReady.InvokeSafe();
	}

	private void RefreshProducts()
	{
		for (int i = 0; i < m_productButtons.Length; i++)
		{
			bool hasProduct = i < m_products.Length;
			m_productButtons[i].gameObject.SetActive(hasProduct);
			if (hasProduct)
			{
				StorePremiumProduct product = m_products[i];
				m_productButtons[i].SetLabelString(StringExt.Format("{0} - {1}", AppUtils.FormatPrettyCurrencies(product.PremiumCurrency), product.LocalizedPriceString));
				m_productButtons[i].Init(HandleProductClicked, i);
				m_productButtons[i].SetInteractable(product.StoreProduct != null && product.StoreProduct.availableToPurchase);
			}
		}
	}

	private void HandleProductClicked(int index)
	{
		if (m_purchaseInProgress || index < 0 || index >= m_products.Length)
		{
			return;
		}

		m_purchaseInProgress = true;
		StorePremiumProduct product = m_products[index];
		RAnalytics.DesignEvents("MONEYCONVERSION", "Buy", product.ProductID, GAEvents.PlayerLevel);
		uiManager.ShowFullScreenActivityIndicator();
		StoreManager.instance.PurchaseProduct(product.ProductID, true, OnPurchaseSuccess, OnPurchaseFailed);
	}

	private void OnPurchaseSuccess()
	{
		m_purchaseInProgress = false;
		uiManager.HideFullScreenActivityIndicator();
		Hide();
	}

	private void OnPurchaseFailed(PurchaseFailureReason reason)
	{
		m_purchaseInProgress = false;
		uiManager.HideFullScreenActivityIndicator();
		RConsole.Log("MoneyContent: purchase failed: " + reason, DebugTags.DEBUG_IAP);

		// A purchase the player cancelled needs no message.
		if (reason != PurchaseFailureReason.UserCancelled)
		{
			uiManager.ShowPopupContentKey(
				UIPopupContent.Layout.ERROR,
				"popup_init_failed_title",
				"popup_init_failed_store",
				"popup_init_failed_retry",
				null,
				null,
				null,
				true,
				true
			);
		}
	}

	private void HandleBackButtonPressed()
	{
		Hide();
	}
}
#pragma warning restore 0649
