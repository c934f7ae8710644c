namespace zaltanix.corebase
{
    /// <summary>
    /// The game's static data.
    /// </summary>
    public interface IGameStaticModel
    {
        /// <summary>
        /// The id of the user this device has played as; empty before the first registration.
        /// </summary>
        string LocalUserId { get; }
    }
}
