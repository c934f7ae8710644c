using zaltanix.coreserver.calls;

namespace Zaltanix.Core.Game.Server.Calls.InApp.Sales
{
    /// <summary>
    /// Claims a paid sale: the server gives what the sale's in-app lists, answered as for CallClaimInapp.
    /// </summary>
    public class CallPurchaseSale : CallClaimInapp
    {
        public string saleId;

        protected override string Name
        {
            get { return "purchase_sale"; }
        }
    }
}
