/*
 * Sets up Unity Ads and an AdMob interstitial, and handles coin-to-hint purchases and
 * rewarded-video hints. It changes Control's static coin and hint counts and saves them to
 * PlayerPrefs. Control.ShowingAds calls ShowAds, which shows an interstitial on every fourth
 * counted play unless "noads" is set.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;



public class hintAd : MonoBehaviour
{
    AdRequest request;
    InterstitialAd interstitial;

    private string gameId = "YOUR_UNITY_ADS_GAME_ID";
    private string AdmobInterstitialID = "YOUR_ADMOB_INTERSTITIAL_ID";
  
    private void Awake()
    {
        if (PlayerPrefs.HasKey("noads"))
        {
            // Copies the saved flag into Control.noads; ShowAds checks only whether the key
            // exists, not its value.
            Control.noads = PlayerPrefs.GetInt("noads");
        }
    }

    void Start()
    {
        Advertisement.Initialize(gameId);
        MobileAds.Initialize(AdmobInterstitialID);
        interstitial = new InterstitialAd(AdmobInterstitialID);
        // The "npa" extra set to "1" asks AdMob for non-personalized ads. The first interstitial
        // is loaded here, ahead of ShowAds.
        request = new AdRequest.Builder().AddExtra("npa", "1").Build();
        interstitial.LoadAd(request);
    }

    /// <summary>
    /// Twenty coins buy ten hints. With fewer coins the coin store opens, because ShowCoinStore
    /// inverts false to open.
    /// </summary>
    public void Buy10Hints()
    {
        if (Control.coin >= 20)
        {
            sound.sd.PlayCoinSd();
            Control.coin -= 20;
            Control.hint += 10;
            Control.control.SetHintText();
            PlayerPrefs.SetInt("coin", Control.coin);
            PlayerPrefs.SetInt("hint", Control.hint);
            PlayerPrefs.Save();
        }
        else
        {
            Control.control.ShowCoinStore(false);
        }
    }

    public void ShowRewardedVideo()
    {
        var options = new ShowOptions
        {
            resultCallback = HandleShowResult
        };
        Advertisement.Show("rewardedVideo", options);
    }

    void HandleShowResult(ShowResult results)
    {
        // Only a finished video grants a hint; a skipped or failed one only logs.
        if (results == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offer a reward to the player");
            Control.hint += 1;
            Control.control.SetHintText();
            PlayerPrefs.SetInt("hint", Control.hint);
            PlayerPrefs.Save();
        }
        else if (results == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");
        }
        else if (results == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
        }
    }

    public void ShowAds()
    {
        // The first call sets the counter to 1 without an ad. Each later call adds one, and at 4
        // an ad shows and the counter goes back to 1, so ads come on every third call after that.
        if (!PlayerPrefs.HasKey("play"))
            PlayerPrefs.SetInt("play", 1);
        else
        {
            int tempPlay = PlayerPrefs.GetInt("play");
            PlayerPrefs.SetInt("play", tempPlay + 1);
            if (!PlayerPrefs.HasKey("noads") && PlayerPrefs.GetInt("play") == 4)
            {
                if (interstitial.IsLoaded())
                {
                    interstitial.Show();
                }
                else
                {
                    // Falls back to a Unity ad when the AdMob interstitial has not loaded.
                    Advertisement.Show();
                }
                PlayerPrefs.SetInt("play", 1);
            }
        }
        PlayerPrefs.Save();
    }
}
