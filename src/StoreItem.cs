/// <summary>
/// A product of the platform's store (crown packs): its ID, title, description and price as the
/// store shows it.
/// </summary>
public class StoreItem{
	public string productID;
	public string title;
	public string description;
	public string price;
	public string currencySymbol;
	public string formattedPrice;
	public string currencyCode;

	public StoreItem(string productID, string title, string description, string price, string currencySymbol, string formattedPrice, string currencyCode){
		this.productID = productID;
		this.title = title;
		this.description = description;
		this.price = price;
		this.currencySymbol = currencySymbol;
		this.formattedPrice = formattedPrice;
		this.currencyCode = currencyCode;
	}
}
