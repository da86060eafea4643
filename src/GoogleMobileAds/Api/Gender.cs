/*
 * Enum of gender values; Unknown is listed first, so it is the default.
 */
namespace GoogleMobileAds.Api {
    public enum Gender {
        Unknown,
        Male,
        Female
    }
}
