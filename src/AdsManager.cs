using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows Unity Ads videos; none once the no-ads product is owned.
/// </summary>
public class AdsManager : MonoBehaviour
{
    public void ShowAd(string placement)
    {
        if (Control.noads == 1)
            return;

        // An empty placement means the default one.
        if (placement == string.Empty)
        {
            if (Advertisement.IsReady())
                Advertisement.Show();
        }
        else if (Advertisement.IsReady(placement))
        {
            Advertisement.Show(placement);
        }
    }
}
