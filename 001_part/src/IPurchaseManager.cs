/*
 * Contract for a purchase backend: initialize it, start a purchase by product id, and get
 * completion or failure events carrying a string.
 */
using System.Collections.Generic;

public interface IPurchaseManager
{
    bool isInitialized { get; }
    void Initialize();
    void InitializePurchase(string productId);

    event System.Action<string> OnPurchaseComplete;
    event System.Action<string> OnPurchaseFailed;

    List<PurchaseProduct> products { get; }

    void CancelAllPurchases();
}
