namespace GoogleMobileAds.Api {
    /// <summary>
    /// Specifies a Banner Ad's position.
    /// </summary>
    public enum AdPosition {
        /// <summary>
        /// Values count up from zero with Top, so reordering changes each member's number.
        /// </summary>
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }
}
