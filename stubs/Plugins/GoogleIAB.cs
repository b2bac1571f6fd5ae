// Stand-in for the Google Play billing plug-in: no store is reached. A purchase answers unpaid
// (purchaseFailedEvent) unless a test's own call to SetAnswerPaid(true) has made it answer paid.
public static class GoogleIAB
{
    static bool answerPaid;

    /// <summary>
    /// For tests only: makes the next purchases answer paid (consumePurchaseSucceededEvent).
    /// </summary>
    public static void SetAnswerPaid(bool paid)
    {
        answerPaid = paid;
    }

    public static void init(string key)
    {
        UnityEngine.Debug.Log("GoogleIAB: init (stand-in, no store)");
    }

    public static void purchaseProduct(string productId)
    {
        if (answerPaid)
        {
            GoogleIABManager.RaiseConsumeSucceeded(new GooglePurchase { productId = productId });
        }
        else
        {
            GoogleIABManager.RaisePurchaseFailed("unpaid: " + productId);
        }
    }

    public static void consumeProduct(string productId)
    {
        UnityEngine.Debug.Log("GoogleIAB: consumed " + productId);
    }
}
