namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents a custom in-app purchase request.
    /// </summary>
    public interface ICustomInAppPurchase
    {
        #region ICustomInAppPurchase methods

        /// <summary>
        /// Record the given resolution.
        /// </summary>
        void RecordResolution(PurchaseResolutionType resolution);

        #endregion

        #region ICustomInAppPurchase properties

        /// <summary>
        /// Gets the product ID for this purchase.
        /// </summary>
        string ProductId { get; }

        #endregion
    }
}
