namespace GoogleMobileAds.Api {
    // <summary>
    // Native ad types supported by the Mobile Ads SDK.
    // You can use these values to specify which formats you want to load in
    // NativeAdLoader.
    // </summary>
    public enum NativeAdType {
        // <summary>
        // Native ad with a customizable layout.
        // </summary>
        CustomTemplate,
    }
}
