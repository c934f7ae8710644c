namespace Zaltanix.Core.Game.Base.Warehouses
{
    /// <summary>
    /// Items kept by id.
    /// </summary>
    public interface IWarehouse<T>
    {
        /// <summary>
        /// The item registered under the id, or null.
        /// </summary>
        T Find(string id);

        /// <summary>
        /// Keeps the item under the id, replacing any item already there.
        /// </summary>
        void RegisterAndResolve(string id, T item);

        void Unregister(string id);
    }
}
