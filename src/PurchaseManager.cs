/// <summary>
/// Stub purchase manager: reports purchases unavailable and ignores other calls.
/// </summary>
public class PurchaseManager : IPurchaseManager
{
	public bool canMakePurchases(){
		return false;
	}
	public void getProductData(){
	}

    public void purchaseProduct(string productID, int quantity){
    }
}
