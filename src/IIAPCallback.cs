/*
 * Receiver for store events: a product list loaded or failed, and a purchase that failed, was
 * cancelled, awaits confirmation or succeeded.
 */
using System.Collections.Generic;


public interface IIAPCallback
{
    void productListReceivedEvent(List<StoreItem> items);
    void productListRequestFailed(string error);
    void purchaseFailed(string error);
    void purchaseCancelled(string error);
    void productPurchaseAwaitingConfirmationEvent(TransactionData transaction);
    void purchaseSuccessful(TransactionData transaction);
}
