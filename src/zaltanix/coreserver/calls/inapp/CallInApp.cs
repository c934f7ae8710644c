namespace zaltanix.coreserver.calls.inapp
{
    /// <summary>
    /// The end of an in-app purchase: the store's answer and, when paid, the claim on the server.
    /// </summary>
    public class CallInApp : CallClaimInapp
    {
        public enum ePurchaseResult
        {
            ERROR,
            CANCELED,
            COMPLETED
        }

        /// <summary>
        /// An ePurchaseResult, set by InAppSystem.
        /// </summary>
        public int result;
    }
}
