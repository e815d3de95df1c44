using System;
using UnityEngine;
using Steamworks;

/// <summary>
/// Startup-scene access to the platform's store: the Steam store when Steam runs, none elsewhere
/// (then isSupported is false and Unity IAP's codeless button is used instead).
/// </summary>
public class IAPManager : MonoBehaviour
{
    public static IAPManager instance;

    IPurchaseManager purchaseManager;

    public bool isSupported => purchaseManager != null;
    public bool initialized => purchaseManager != null && purchaseManager.isInitialized;

    /// <summary>
    /// Passed on from the purchase manager, so subscribing works whether or not there is one.
    /// </summary>
    public event Action<string> OnPurchaseComplete;
    public event Action<string> OnPurchaseFailed;

    void Awake()
    {
        instance = this;

        if (SteamManager.Initialized)
        {
            purchaseManager = new SteamPurchaseManager();
            purchaseManager.OnPurchaseComplete += productId => OnPurchaseComplete?.Invoke(productId);
            purchaseManager.OnPurchaseFailed += productId => OnPurchaseFailed?.Invoke(productId);
            purchaseManager.Initialize();
        }
    }

    public void InitializePurchase(string productId)
    {
        purchaseManager.InitializePurchase(productId);
    }

    /// <summary>
    /// Null when the store has no product with that id.
    /// </summary>
    public PurchaseProduct GetProduct(string productId)
    {
        return purchaseManager.products.Find(product => product.productId == productId);
    }
}
