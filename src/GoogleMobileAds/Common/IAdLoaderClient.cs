/*
 * Ad loader client contract: LoadAd takes an AdRequest, and the interface declares a failure event
 * and a custom-template-loaded event for the result.
 */
using GoogleMobileAds.Api;


namespace GoogleMobileAds.Common
{
    using System;
    using GoogleMobileAds.Api;

    // Defines a client for an AdLoader.
    public interface IAdLoaderClient
    {
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        void LoadAd(AdRequest request);
    }
}
