namespace Zaltanix.Core.Game.Base.Model.Sales
{
    /// <summary>
    /// A sale as kept in the sales warehouse.
    /// </summary>
    public interface ISale
    {
    }
}
