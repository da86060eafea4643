namespace GoogleMobileAds.Common
{
    // Defines a client interface for managing Mobile Ads SDK configuration and properties.
    public interface IMobileAdsClient
    {
        void Initialize(string appId);

        void SetApplicationVolume(float volume);

        /// <summary>
        /// Muting is a separate switch from the volume level set above.
        /// </summary>
        void SetApplicationMuted(bool muted);

        void SetiOSAppPauseOnBackground(bool pause);
    }
}
