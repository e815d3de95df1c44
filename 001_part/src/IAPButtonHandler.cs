/*
 * Drives a donation purchase button through one of two paths. When IAPManager reports support,
 * clicks go through IAPManager and results arrive via its string-keyed events filtered by
 * productId; otherwise an IAPButton component is added in Awake and its Product events are used.
 * Both paths end in Success, which records the donation, shows successText and fires animator
 * triggers after a delay, or in Fail, which shows failText. A loading object is shown while a
 * purchase is pending.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Steamworks;
using UnityEngine.Purchasing;
using UnityEngine.Events;

[DefaultExecutionOrder(1)]
public class IAPButtonHandler : MonoBehaviour
{
	public GameObject rewardTxt;
	public Animator[] myAnimators;
	/// <summary>
	/// trigger set in each animator of myAnimators after a successful purchase
	/// </summary>
	public string triggerName;
	public string failText = "IT DIDN'T WORK, SORRY";
    public float timeToWaitBeforeAnimation;
    public string successText;
    public GameObject loading;
    public GameObject initErrorObj;

    public string productId;

    /// <summary>
    /// Runs before OnEnable, so the added IAPButton already exists when OnEnable looks for it.
    /// </summary>
    void Awake()
    {
        if (!IAPManager.instance.isSupported)
        {
            // Checkout IAPButton.cs on how they exposed their function
            var codelessButton = gameObject.AddComponent<IAPButton>();
            codelessButton.buttonType = IAPButton.ButtonType.Purchase;
            codelessButton.productId = productId;
            codelessButton.enabled = true;
        }
    }

    void OnEnable()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
        
        // Needed by CustomPlatformIAP
        IAPManager.instance.OnPurchaseComplete += OnPurchaseCompleteCustom;
        IAPManager.instance.OnPurchaseFailed += OnPurchaseFailedCustom;

        var iapButton = gameObject.GetComponent<IAPButton>();
        if (iapButton)
        {
	        // Fresh event objects replace any listeners set in the Inspector, so only this
	        // handler's callbacks fire.
	        iapButton.onPurchaseComplete = new IAPButton.OnPurchaseCompletedEvent();
	        iapButton.onPurchaseFailed = new IAPButton.OnPurchaseFailedEvent();

            // Needed by CodelessPlatformIAP
            iapButton.onPurchaseComplete.AddListener(OnPurchaseSuccess);
            iapButton.onPurchaseFailed.AddListener(OnPurchaseFailed);
        }
    }

    void OnDisable()
    {
        // Remove the listener when the object is disabled to prevent memory leaks
        GetComponent<Button>().onClick.RemoveListener(OnClick);
        
        IAPManager.instance.OnPurchaseComplete -= OnPurchaseCompleteCustom;
        IAPManager.instance.OnPurchaseFailed -= OnPurchaseFailedCustom;
        
        var iapButton = gameObject.GetComponent<IAPButton>();
        if (iapButton)
        {
            iapButton.onPurchaseComplete.RemoveListener(OnPurchaseSuccess);
            iapButton.onPurchaseFailed.RemoveListener(OnPurchaseFailed);
        }
    }

	void OnClick()
	{
        if (IAPManager.instance.isSupported)
        {
		    if (IAPManager.instance.initialized)
		    {

                // The custom path also requires Steam to be initialized with its overlay enabled
                // before starting the purchase.
                if (SteamManager.Initialized && SteamUtils.IsOverlayEnabled())
                {
                    IAPManager.instance.InitializePurchase(productId);
                    loading.SetActive(true);
                }
                else {
                    ShowError("Steam overlay is disabled. Enable it to proceed.");
                }
            }
		    else
		    {
			    ShowError("No internet connection.");
			}
		}
		else
		{
            // Only the loading object is shown here; the purchase is left to the IAPButton added
            // in Awake.
            if (CodelessIAPStoreListener.initializationComplete)
            {
                // Everything was set properly already in Inspector, just like with Unity codeless implementation
                loading.SetActive(true);
            }
            else {
                ShowError("No internet connection.");
			}
		}
	}

	/// <summary>
	/// Error text goes into the first TextMeshPro text under initErrorObj, found even when
	/// inactive, before the object is shown.
	/// </summary>
	void ShowError(string msg)
	{
		initErrorObj.GetComponentInChildren<TextMeshProUGUI>(true).text = msg;
		initErrorObj.SetActive(true);
	}

	//for codeless implementation
	//Listens to normal Unity IAP Manager event
	public void OnPurchaseSuccess(Product product)
	{
        Success();
    }

	//for codeless implementation
	//Listens to normal Unity IAP Manager event
	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
        print($"purchase of {product} failed: {reason}");
        Fail();
    }

    /// <summary>
    /// IAPManager events carry only a product id, so results for other buttons' products are
    /// ignored.
    /// </summary>
    void OnPurchaseCompleteCustom(string productId)
    {
        if (productId == this.productId)
        {
            Success();
        }
	}

    void OnPurchaseFailedCustom(string productId)
	{
        if (productId == this.productId)
        {
            Fail();
        }
	}

	/// <summary>
	/// Sets the donation flag before updating the UI; ActivateAllAnimations runs after
	/// timeToWaitBeforeAnimation seconds via Invoke by name.
	/// </summary>
	void Success()
	{
        Debug.Log("IAP successful: " + productId);
        // Persist the data: We donated, and should never be asked again:
        PersistentData.HasDonated = true;
        loading.SetActive(false);
        rewardTxt.GetComponent<TextMeshProUGUI>().text = successText;
        Invoke("ActivateAllAnimations", timeToWaitBeforeAnimation);
	}

	/// <summary>
	/// Unlike Success, leaves PersistentData untouched and triggers no animation.
	/// </summary>
	void Fail()
	{
        Debug.Log("IAP failed: " + productId);
        loading.SetActive(false);
        rewardTxt.GetComponent<TextMeshProUGUI>().text = failText;
	}

	void ActivateAllAnimations()
    {
        foreach(Animator animator in myAnimators)
        {
	        animator.SetTrigger(triggerName);
	    }
	}
}
