namespace Zaltanix.Core.Game.Base.Model.Sales
{
    /// <summary>
    /// How a sale is presented: popup colour (0..3), the value badge, and what it gives besides
    /// gems. card_amounts holds the amounts of card_ids first, then those of boost_ids.
    /// </summary>
    public class SaleInfoStaticModel
    {
        public string id;
        public int popup_color;
        public string x_value;
        public bool has_pro_license;
        public string[] card_ids;
        public int[] card_amounts;
        public string[] boost_ids;
    }
}
