/// <summary>
/// A product of the platform's store, as IPurchaseManager lists it.
/// </summary>
public class PurchaseProduct
{
    public string productId;
    public string currency;
    public decimal price;
}
