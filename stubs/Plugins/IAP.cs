using System;
using System.Collections.Generic;

// Stand-in for the cross-store purchase plug-in's product query: it answers only when a test has
// given it the store's products and prices (SetStoreProducts); otherwise it stays silent, as an
// unreachable store does.
public static class IAP
{
    static List<IAPProduct> storeProducts;

    /// <summary>
    /// For tests only: the products and prices the store answers with.
    /// </summary>
    public static void SetStoreProducts(List<IAPProduct> products)
    {
        storeProducts = products;
    }

    public static void requestProductData(string[] iosProductIds, string[] androidProductIds, Action<List<IAPProduct>> completionHandler)
    {
        if (storeProducts == null)
        {
            return;
        }
        List<IAPProduct> answer = storeProducts.FindAll(p => Array.IndexOf(androidProductIds, p.productId) >= 0);
        completionHandler(answer);
    }
}
