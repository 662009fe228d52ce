namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents a the in-app purchase processor for custom in-app purchases.
    /// </summary>
    public interface ICustomInAppPurchaseProcessor
    {
        #region ICustomInAppPurchseProcessor methods

        /// <summary>
        /// Process the given custom in-app purchase.
        /// </summary>
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);

        #endregion
    }
}
