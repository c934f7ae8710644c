// Stand-in for the app store's billing: lists the game's products and answers every purchase unpaid unless a test sets paysPurchases.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json.Linq;

namespace StoreStandIn
{
    /// <summary>
    /// The store's catalogue is the in-apps of the game's static data (sku and pseudoprice, in dollars).
    /// No payment can be made here: a purchase of a known product is cancelled, of an unknown one failed.
    /// As a real store's dialog, the answer comes later: at the end of the next frame.
    /// </summary>
    public static class AppStore
    {
        /// <summary>
        /// Only a test sets this: purchases of known products are then paid.
        /// </summary>
        public static bool paysPurchases;

        private static Action _answers;

        static AppStore()
        {
            UnityEngine.FrameLoop.afterUpdate += deltaTime =>
            {
                Action answers = _answers;
                _answers = null;
                if (answers != null)
                    answers();
            };
            UnityEngine.FrameLoop.onReset += () => { _answers = null; };
        }

        public static List<AppStoreProduct> ListProducts()
        {
            List<AppStoreProduct> products = new List<AppStoreProduct>();
            string path = Path.Combine(UnityEngine.Resources.root, "Data", "GameStaticModel.bytes");
            foreach (JToken inApp in JObject.Parse(File.ReadAllText(path))["in_apps"])
            {
                AppStoreProduct product = new AppStoreProduct();
                product.sku = (string)inApp["sku"];
                product.priceValue = (decimal)inApp["pseudoprice"];
                product.currencySymbol = "$";
                product.price = "$" + product.priceValue.ToString("0.00", CultureInfo.InvariantCulture);
                products.Add(product);
            }
            return products;
        }

        public static void Purchase(string sku, Action<AppStorePurchaseResult> onFinished)
        {
            AppStorePurchaseResult result;
            if (!ListProducts().Exists(product => product.sku == sku))
                result = AppStorePurchaseResult.Failed;
            else if (!paysPurchases)
                result = AppStorePurchaseResult.Cancelled;
            else
                result = AppStorePurchaseResult.Paid;
            _answers += () => onFinished(result);
        }
    }
}
