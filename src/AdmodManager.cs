using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Shows AdMob interstitials; none once the no-ads product is owned.
/// </summary>
public class AdmodManager : MonoBehaviour
{
    InterstitialAd interstitial;

    private string AdmobAppID = "YOUR_ADMOB_APP_ID";
    private string AdmobInterstitialID = "YOUR_ADMOB_INTERSTITIAL_ID";

    void Start()
    {
        MobileAds.Initialize(AdmobAppID);
        RequestInterstitial();
    }

    void RequestInterstitial()
    {
        interstitial = new InterstitialAd(AdmobInterstitialID);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void ShowInterstial()
    {
        if (Control.noads == 1)
            return;

        // Each interstitial shows once, so the next one is loaded right away.
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            RequestInterstitial();
        }
    }
}
