namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the user's gender.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Represents the value for an unknown gender.
        /// </summary>
        Unknown,

        /// <summary>
        /// Represents the value for a male gender.
        /// </summary>
        Male,

        /// <summary>
        /// Represents the value for a female gender.
        /// </summary>
        Female,
    }
}
