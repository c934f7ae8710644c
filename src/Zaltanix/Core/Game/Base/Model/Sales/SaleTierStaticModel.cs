namespace Zaltanix.Core.Game.Base.Model.Sales
{
    /// <summary>
    /// A tier of sales offered one after another (sale ids in order).
    /// </summary>
    public class SaleTierStaticModel
    {
        public string id;
        public string[] sales;
    }
}
