namespace zaltanix.corebase
{
    /// <summary>
    /// The player's game data kept by the server.
    /// </summary>
    public interface IGameDynamicModel
    {
    }
}
