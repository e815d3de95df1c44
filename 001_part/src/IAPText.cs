/*
 * Each frame writes the price of the linked button's product as currency then amount, read from
 * IAPManager when supported and initialized, else from the codeless store listener once it has
 * finished initializing.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using TMPro;

public class IAPText : MonoBehaviour
{
	public IAPButtonHandler button;

	private void Update()
    {
        if (IAPManager.instance.isSupported)
        {
            if (IAPManager.instance.initialized)
            {
                var product = IAPManager.instance.GetProduct(button.productId);
                GetComponent<TextMeshProUGUI>().text = $"{product.currency} {product.price}";
            }
        }
        else
        {
            if (CodelessIAPStoreListener.initializationComplete)
            {
                var product = CodelessIAPStoreListener.Instance.GetProduct(button.productId);
                // The codeless path skips the write when the product is not found.
                if (product != null)
                {
                    GetComponent<TextMeshProUGUI>().text = $"{product.metadata.isoCurrencyCode} {product.metadata.localizedPrice}";
                }
            }
        }
    }
}
