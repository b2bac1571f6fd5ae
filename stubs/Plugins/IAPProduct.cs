// Stand-in for the cross-store purchase plug-in's product record.
public class IAPProduct
{
    public string productId;
    public string currency;
    public string price;
}
