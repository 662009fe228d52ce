namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the position on the screen where an ad should be placed.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Represents the position at the top of the screen.
        /// </summary>
        Top,

        /// <summary>
        /// Represents the position at the bottom of the screen.
        /// </summary>
        Bottom,

        /// <summary>
        /// Represents the position at the top and left of the screen.
        /// </summary>
        TopLeft,

        /// <summary>
        /// Represents the position at the top and right of the screen.
        /// </summary>
        TopRight,

        /// <summary>
        /// Represents the position at the bottom and left of the screen.
        /// </summary>
        BottomLeft,

        /// <summary>
        /// Represents the position at the bottom and right of the screen.
        /// </summary>
        BottomRight,

        /// <summary>
        /// Represents the position at the center of the screen.
        /// </summary>
        Center,
    }
}
