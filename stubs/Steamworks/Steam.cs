// Stand-in for Steamworks.NET (the sample's SteamManager, Steamworks.SteamUtils) and for the game's Steam
// store (SteamPurchaseManager, the IPurchaseManager over Steam). No Steam client runs here: Steam is not
// initialized, the overlay is off, and a purchase fails unpaid; only a test's own call may set them
// otherwise. Compiled into the game's assembly, so the game's tests see the internal members.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// As in the sample, its Update runs the Steam callbacks: here the Steam store's answers, which come a
/// frame after the purchase started (Steam answers through its overlay, never within the call). The
/// object is made when a purchase first needs it.
/// </summary>
public class SteamManager : MonoBehaviour
{
    static SteamManager pump;
    static readonly List<Action> callbacks = new List<Action>();

    public static bool Initialized { get; internal set; }

    internal static void Post(Action callback)
    {
        callbacks.Add(callback);
        if (!pump) pump = new GameObject("SteamManager").AddComponent<SteamManager>();
    }

    void Update()
    {
        var due = callbacks.ToArray();
        callbacks.Clear();
        foreach (var c in due) c();
    }

    void OnDestroy() => callbacks.Clear();
}

namespace Steamworks
{
    public static class SteamUtils
    {
        /// <summary>Stand-in only: false, no overlay runs here.</summary>
        internal static bool overlayEnabled;
        public static bool IsOverlayEnabled() => overlayEnabled;
    }
}

public class SteamPurchaseManager : IPurchaseManager
{
    /// <summary>Stand-in only: the manager made last (IAPManager keeps its own privately).</summary>
    internal static SteamPurchaseManager instance;
    /// <summary>Stand-in only: purchases started after this is set complete; otherwise they fail unpaid.</summary>
    internal bool approvePurchases;
    /// <summary>Stand-in only: product ids of the purchases started and not yet answered.</summary>
    internal readonly List<string> pendingPurchases = new List<string>();

    public SteamPurchaseManager() => instance = this;

    public bool isInitialized { get; private set; }
    public List<PurchaseProduct> products { get; } = new List<PurchaseProduct>();
    public event Action<string> OnPurchaseComplete;
    public event Action<string> OnPurchaseFailed;

    public void Initialize() => isInitialized = SteamManager.Initialized;

    /// <summary>Answered on the next frame: failed, unless approvePurchases was set.</summary>
    public void InitializePurchase(string productId)
    {
        bool paid = approvePurchases;
        pendingPurchases.Add(productId);
        SteamManager.Post(() =>
        {
            if (pendingPurchases.Remove(productId)) (paid ? OnPurchaseComplete : OnPurchaseFailed)?.Invoke(productId);
        });
    }

    /// <summary>Pending purchases are dropped unanswered.</summary>
    public void CancelAllPurchases() => pendingPurchases.Clear();
}
