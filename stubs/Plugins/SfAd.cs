using UnityEngine;

// Stand-in for the ad component: it shows no ad and only logs the request.
public class SfAd : MonoBehaviour
{
    public void ShowAd()
    {
        Debug.Log("SfAd: ad requested (stand-in, none shown)");
    }
}
