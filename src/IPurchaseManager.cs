/// <summary>
/// Contract to check purchases are possible, request product data, and buy a product by id and
/// quantity.
/// </summary>
public interface IPurchaseManager
{
    bool canMakePurchases();
    void getProductData();
    void purchaseProduct( string productID, int quantity );
}
