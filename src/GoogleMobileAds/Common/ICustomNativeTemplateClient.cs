using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    // An interface for clients representing instances of the CustomNativeTemplateAd class.
    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Lists the asset names this ad carries; the getters and PerformClick take a string key.
        /// </summary>
        List<string> GetAvailableAssetNames();

        string GetText(string key);

        void PerformClick(string assetName);

        void RecordImpression();
    }
}
