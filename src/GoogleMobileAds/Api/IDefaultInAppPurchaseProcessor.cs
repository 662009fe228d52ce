namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the default in-app purchase processor.
    /// </summary>
    public interface IDefaultInAppPurchaseProcessor
    {
        #region IDefaultInAppPurchaseProcesor methods

        /// <summary>
        /// Process the given in-app purchase.
        /// </summary>
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

        /// <summary>
        /// Returns true if the given product ID is a valid product ID.
        /// </summary>
        bool IsValidPurchase(string sku);

        #endregion

        #region IDefaultInAppPurchaseProcesor properties

        /// <summary>
        /// The Android public key used to verify the signature of messages sent from the
        /// Google Play Store.
        /// </summary>
        string AndroidPublicKey { get; }

        #endregion
    }
}
