namespace zaltanix.inapp
{
    /// <summary>
    /// A product as the app store lists it, with its price in the player's currency.
    /// </summary>
    public class NativeInApp
    {
        public decimal priceValue;
        public string currencySymbol;
        /// <summary>
        /// The price as the store formats it.
        /// </summary>
        public string price;
    }
}
