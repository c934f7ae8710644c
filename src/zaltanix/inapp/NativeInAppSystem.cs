/*
 * Queries the app store once, in the constructor, and copies each product's price fields into a
 * NativeInApp keyed by sku. areNativeInAppsLoaded turns true only after the loop ends.
 */
using System.Collections.Generic;
using StoreStandIn;

namespace zaltanix.inapp
{
    /// <summary>
    /// The app store's products by sku, listed once when the system is created.
    /// </summary>
    public class NativeInAppSystem
    {
        public bool areNativeInAppsLoaded { get; private set; }
        public Dictionary<string, NativeInApp> nativeInApps { get; private set; }

        public NativeInAppSystem()
        {
            nativeInApps = new Dictionary<string, NativeInApp>();
            foreach (AppStoreProduct product in AppStore.ListProducts())
            {
                NativeInApp nativeInApp = new NativeInApp();
                nativeInApp.priceValue = product.priceValue;
                nativeInApp.currencySymbol = product.currencySymbol;
                nativeInApp.price = product.price;
                // The indexer, unlike Add, lets a repeated sku overwrite the earlier entry instead
                // of throwing.
                nativeInApps[product.sku] = nativeInApp;
            }
            areNativeInAppsLoaded = true;
        }
    }
}
