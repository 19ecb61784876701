/// <summary>
/// A lazily created singleton that holds the premium product list once Initialize supplies it.
/// Lookups hash the requested id and compare the result with each product's stored hash, returning
/// the first match or null. SetStoreProduct uses that lookup to link a Unity IAP product to its
/// premium entry.
/// </summary>
public class StoreProducts 
{
	#region singleton
	
	private static StoreProducts m_instance;

	public static StoreProducts Instance
	{
		get 
		{
			if (m_instance == null) 
			{
				m_instance = new StoreProducts();
			}
			return StoreProducts.m_instance;
		}
	}
	
	#endregion

	public StorePremiumProduct[] PremiumProducts {get; private set;}

	public bool IsInitialized()
	{
		// True after Initialize, unless it was given null.
		return PremiumProducts != null;
	}

	public void Initialize(StorePremiumProduct[] premiumProducts)
	{
		PremiumProducts = premiumProducts;
	}

	public StorePremiumProduct GetPremiumProduct(string productID)
	{
		StorePremiumProduct retVal = null;
		int id = productID.GetHashCode();

		// Stops at the first match. Initialize must be called first, or reading Length throws.
		for (int i = 0; i < PremiumProducts.Length && retVal == null; i++)
		{
			if (PremiumProducts[i].ID == id)
			{
				retVal = PremiumProducts[i];
			}
		}

		return retVal;
	}

	public bool ContainsPremiumProduct(string productID)
	{
		return GetPremiumProduct(productID) != null;
	}

	public void SetStoreProduct(UnityEngine.Purchasing.Product product)
	{
		StorePremiumProduct storePremiumProductLinked = GetPremiumProduct(product.definition.id);
		// An id with no matching entry leaves null here, and the assignment throws.
		storePremiumProductLinked.StoreProduct = product;
	}
}
