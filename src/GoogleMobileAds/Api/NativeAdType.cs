namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Specifies the various native ad types available.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// An ad format whose assets are determined by the publisher.
        /// </summary>
        CustomTemplate,
    }
}
