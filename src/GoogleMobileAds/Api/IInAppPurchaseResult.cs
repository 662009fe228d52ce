namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents an in-app purchase request.
    /// </summary>
    public interface IInAppPurchaseResult
    {
        #region IInAppPurchaseResult methods

        /// <summary>
        /// Finish the given purchase.
        /// </summary>
        void FinishPurchase();

        #endregion

        #region IInAppPurchaseResult properties

        /// <summary>
        /// Gets the product ID for this purchase.
        /// </summary>
        string ProductId { get; }

        #endregion
    }
}
