// Stand-in for ZallalinSDK, the billing and ad service; it is not rebuilt. Nothing is charged or
// shown: a purchase answers unpaid, and closing the ads is only logged.
using UnityEngine;

public class ZallalinSDK
{
    static readonly ZallalinSDK instance = new ZallalinSDK();

    // Only a test's own call sets this; the service itself never pays.
    public bool purchasePaid;

    public static ZallalinSDK Instance() => instance;

    public void BillItem(ZallalinComponent buyer, string key)
    {
        Debug.Log("Bill " + key + ": " + (purchasePaid ? "paid" : "unpaid"));
        if (purchasePaid) buyer.BuySucceeded();
    }

    public void CloseAdMobeInterstitialAllTheTime() => Debug.Log("Interstitial ads off for good");

    public void CloseAdMobeBannerAllTheTime() => Debug.Log("Banner ads off for good");
}

public class ZallalinComponent : MonoBehaviour
{
    public virtual void BuySucceeded() { }
}
