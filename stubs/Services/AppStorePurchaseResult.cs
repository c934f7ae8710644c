// Stand-in for the app store's billing: how a purchase ended.
namespace StoreStandIn
{
    public enum AppStorePurchaseResult
    {
        Paid,
        Cancelled,
        Failed
    }
}
