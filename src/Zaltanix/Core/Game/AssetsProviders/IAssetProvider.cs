namespace Zaltanix.Core.Game.AssetsProviders
{
    /// <summary>
    /// Loads art (sprites and the like) by resource name.
    /// </summary>
    public interface IAssetProvider
    {
        T ProvideResourceByName<T>(string name) where T : UnityEngine.Object;
    }
}
