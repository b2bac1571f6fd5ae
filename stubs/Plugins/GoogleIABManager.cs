/*
 * Purchase events, raised directly by GoogleIAB through the internal methods.
 */
using System;

// Stand-in for the Google Play billing plug-in's event hub.
public static class GoogleIABManager
{
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> purchaseFailedEvent;

    internal static void RaiseConsumeSucceeded(GooglePurchase purchase)
    {
        if (consumePurchaseSucceededEvent != null)
        {
            consumePurchaseSucceededEvent(purchase);
        }
    }

    internal static void RaisePurchaseFailed(string error)
    {
        if (purchaseFailedEvent != null)
        {
            purchaseFailedEvent(error);
        }
    }
}
