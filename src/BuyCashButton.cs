/*
 * Store button: ClickBuy asks the SDK to bill key, and BuySucceeded adds AddCoin to the user's
 * money and, when removeAd is set, turns off interstitial and banner ads.
 */
using TypeSafe;
using ExtensityMethodLibrary;
using UnityEngine;
using UnityEngine.UI;

public class BuyCashButton: ZallalinComponent {

    public string key ;

    public int AddCoin;

    public bool removeAd = false;

    public Text coinText;
    public Text priceText;

    // Use this for initialization
    void Start()
    {

    }

    public void ClickBuy()
    {
        ZallalinSDK.Instance().BillItem(this, key);
    }

    public override void BuySucceeded()
    {
        Main.Sington().GetUserData().money += AddCoin;
        Debug.Log("BuyOK");

        if(removeAd)
        {
            ZallalinSDK.Instance().CloseAdMobeInterstitialAllTheTime();
            ZallalinSDK.Instance().CloseAdMobeBannerAllTheTime();
        }
    }

    [ContextMenu("FreshInfo")]
    public void FreshInfo()
    {
        coinText.text = AddCoin.ToSeparatedNumber(3, ",");
        // Shows key from its last underscore on, with that underscore as $, so a_b_0.99 shows
        // $0.99; a key without underscores shows whole.
        priceText.text = key.Substring(Mathf.Max(0, key.LastIndexOf("_"))).Replace("_", "$");
    }

}
