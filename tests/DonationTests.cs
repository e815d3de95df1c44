using System;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class DonationTests
{
    Button button;
    TextMeshProUGUI price, reward, error;
    GameObject loading;
    Animator thanks;

    void Start(Action store = null)
    {
        World.StartIn("Donate", () => Build(store));
        Host.Frame();
    }

    void Build(Action store)
    {
        store?.Invoke();
        var h = new GameObject("donate", typeof(Button)).AddComponent<IAPButtonHandler>();
        (button, h.productId, h.triggerName, h.successText, h.timeToWaitBeforeAnimation) = (h.GetComponent<Button>(), "donate", "thanks", "Thanks!", 1);
        h.rewardTxt = (reward = new GameObject("reward").AddComponent<TextMeshProUGUI>()).gameObject;
        (h.loading = loading = new GameObject("loading")).SetActive(false);
        error = World.Make("text", Vector3.zero, (h.initErrorObj = new GameObject("error")).transform).AddComponent<TextMeshProUGUI>();
        h.initErrorObj.SetActive(false);
        h.myAnimators = new[] { thanks = new GameObject("a").AddComponent<Animator>() };
        (price = new GameObject("price").AddComponent<TextMeshProUGUI>()).gameObject.AddComponent<IAPText>().button = h;
    }

    void Click() => button.onClick.Invoke();

    [Fact]
    public void UnreachableStoreShowsNoConnectionAndNoPrice()
    {
        Start();
        Click();
        Assert.True(error.gameObject.activeInHierarchy);
        Assert.Equal("No internet connection.", error.text);
        Assert.False(loading.activeSelf);
        Assert.Equal("", price.text);
    }

    [Fact]
    public void CodelessStoreShowsPriceAndAnswersDeclinedThenApproved()
    {
        Start(() => CodelessIAPStoreListener.InitializeForTest(new Product("donate", "EUR", 2.99m)));
        Assert.Equal("EUR 2.99", price.text);
        Click();
        Assert.True(loading.activeSelf);
        CodelessIAPStoreListener.Instance.DeclinePendingPurchase();
        Assert.Equal("IT DIDN'T WORK, SORRY", reward.text);
        Assert.False(loading.activeSelf || PersistentData.HasDonated);
        Click();
        CodelessIAPStoreListener.Instance.ApprovePendingPurchase();
        Assert.True(PersistentData.HasDonated);
        Assert.Equal("Thanks!", reward.text);
        Host.Run(0.9f);
        Assert.Empty(thanks.triggersSet);
        Host.Run(0.2f);
        Assert.Equal(new[] { "thanks" }, thanks.triggersSet);
    }

    [Fact]
    public void SteamStoreNeedsTheOverlayFailsUnpaidAndIgnoresOtherProducts()
    {
        SteamManager.Initialized = true;
        try
        {
            Start(() => SteamPurchaseManager.instance.products.Add(new PurchaseProduct { productId = "donate", currency = "USD", price = 1.99m }));
            Click();
            Assert.Equal("USD 1.99", price.text);
            Assert.Equal("Steam overlay is disabled. Enable it to proceed.", error.text);
            SteamUtils.overlayEnabled = true;
            Click();
            Assert.True(loading.activeSelf);
            Host.Frame();
            Assert.Equal("IT DIDN'T WORK, SORRY", reward.text);
            SteamPurchaseManager.instance.approvePurchases = true;
            IAPManager.instance.InitializePurchase("other");
            Host.Frame();
            Assert.False(PersistentData.HasDonated);
            Click();
            Host.Frame();
            Assert.True(PersistentData.HasDonated);
            Assert.False(loading.activeSelf);
        }
        finally
        {
            (SteamManager.Initialized, SteamUtils.overlayEnabled) = (false, false);
        }
    }
}
