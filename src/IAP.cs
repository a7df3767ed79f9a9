using taldavio.Local;

/// <summary>
/// In-app purchases through the store manager that LocalSettings names. Instance is null where
/// the store can take no purchases. The store's answers go to callbackObj.
/// </summary>
public class IAP
{
	/// <summary>Product IDs of the new-player pack end with this.</summary>
	public const string SPECIAL_PACK_SUFFIX = "_nbp";

	public static IIAPCallback callbackObj;

	private static IAP instance;
	private IPurchaseManager manager;

	public static IAP Instance
	{
		get
		{
			if (instance == null)
			{
				IPurchaseManager m = LocalSettings.getPurchaseManager();
				if (m != null && m.canMakePurchases())
				{
					instance = new IAP(m);
				}
			}
			return instance;
		}
	}

	private IAP(IPurchaseManager manager)
	{
		this.manager = manager;
	}

	public void getProductData()
	{
		manager.getProductData();
	}

	public void purchaseProduct(string productID, int quantity)
	{
		manager.purchaseProduct(productID, quantity);
	}

	/// <summary>
	/// Whether a purchase result (PREFIX followed by the product ID, as "done_" + id from the
	/// portal) is the new-player pack.
	/// </summary>
	public static bool isSpecialPack(string prefix, string result)
	{
		if (string.IsNullOrEmpty(result) || !result.StartsWith(prefix))
		{
			return false;
		}
		return result.Substring(prefix.Length).EndsWith(SPECIAL_PACK_SUFFIX);
	}
}
