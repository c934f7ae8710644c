using UnityEngine;

namespace Zaltanix.Core.Game.AssetsProviders
{
    /// <summary>
    /// Loads art through Resources; here a resource is a blank placeholder named after it.
    /// </summary>
    public class ResourcesAssetProvider : IAssetProvider
    {
        public T ProvideResourceByName<T>(string name) where T : Object
        {
            return Resources.Load<T>(name);
        }
    }
}
