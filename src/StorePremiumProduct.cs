/*
 * Wraps a PlayFab catalog item as a premium store product. ID is the hash of the item id.
 * PremiumCurrency is the bundled "PM" amount, or 0 if there is none. The type is consumable only
 * when the usage count is positive. The Unity IAP product is linked later, and the price string
 * stays empty until it is.
 */
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Purchasing;

public class StorePremiumProduct {

	private CatalogItem       m_catalogItem;
	private Product           myproduc;

	public StorePremiumProduct(CatalogItem item)
	{
		m_catalogItem = item;

		ID = m_catalogItem.ItemId.GetHashCode();

		PremiumCurrency = 0;

		if (m_catalogItem.Bundle != null && m_catalogItem.Bundle.BundledVirtualCurrencies != null)
		{
			uint premiumMoney = 0;
			m_catalogItem.Bundle.BundledVirtualCurrencies.TryGetValue("PM", out premiumMoney);
			// In C#'s default unchecked context, a uint above int.MaxValue wraps to a negative
			// int.
			PremiumCurrency = (int)premiumMoney;
		}

		if (m_catalogItem.Consumable != null && m_catalogItem.Consumable.UsageCount.HasValue 
			&& m_catalogItem.Consumable.UsageCount.Value > 0)
		{
			Type = ProductType.Consumable;
		} 
		else
		{
			Type = ProductType.NonConsumable;
		}
	}

	public string ProductID
	{
		get { return m_catalogItem.ItemId; }
	}

	public int ID { get; private set; }
	public ProductType Type { get; private set; }
	public int PremiumCurrency { get; private set; }

	public Product StoreProduct { get; set; }

	public string LocalizedPriceString
	{
		get { return StoreProduct != null ? StoreProduct.metadata.localizedPriceString : string.Empty; }
	}
}
