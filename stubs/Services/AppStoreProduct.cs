// Stand-in for the app store's billing: one product of the store's catalogue with its localised price.
namespace StoreStandIn
{
    public class AppStoreProduct
    {
        public string sku;
        public decimal priceValue;
        public string currencySymbol;
        /// <summary>
        /// The price as the store formats it, e.g. "$4.99".
        /// </summary>
        public string price;
    }
}
