/*
 * Holds a sale's id, the in-app it sells and its description.
 */
namespace Zaltanix.Core.Game.Base.Model.Sales
{
    public class SaleStaticModel
    {
        public string id;
        public string in_app;
        public string sale_description;
    }
}
