namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Specifies the various purchase resolution types available.
    /// </summary>
    public enum PurchaseResolutionType
    {
        /// <summary>
        /// Failure resolution type.
        /// </summary>
        Failure,

        /// <summary>
        /// Success resolution type.
        /// </summary>
        Success,

        /// <summary>
        /// Cancelled resolution type.
        /// </summary>
        Cancelled,

        /// <summary>
        /// Invalid product resolution type.
        /// </summary>
        InvalidProduct
    }
}
