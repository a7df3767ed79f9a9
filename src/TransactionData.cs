using Sfs2X.Entities.Data;

/// <summary>
/// A finished store purchase, passed to the game server (ServerManager.GoldPurchased) so that it
/// checks the receipt and credits the gold.
/// </summary>
public class TransactionData{
	public string productIdentifier;
	public string transactionIdentifier;
	public string receipt;
	public string signature;
	public int quantity;
	public int amount;

	public TransactionData(string productIdentifier, string transactionIdentifier, string receipt, string signature, int quantity, int amount){
		this.productIdentifier = productIdentifier;
		this.transactionIdentifier = transactionIdentifier;
		this.receipt = receipt;
		this.signature = signature;
		this.quantity = quantity;
		this.amount = amount;
	}

	public SFSObject getSFSObj(){
		SFSObject obj = new SFSObject();
		obj.PutUtfString("productID", productIdentifier);
		obj.PutUtfString("transactionID", transactionIdentifier);
		obj.PutUtfString("receipt", receipt);
		obj.PutUtfString("signature", signature);
		obj.PutInt("quantity", quantity);
		obj.PutInt("amount", amount);
		return obj;
	}
}
