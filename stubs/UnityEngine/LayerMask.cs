// Stand-in for the Unity engine: LayerMask (layers "Default"=0, "UI"=5, "Gameplay"=8).
namespace UnityEngine
{
    public struct LayerMask
    {
        private int _mask;

        public static int NameToLayer(string layerName)
        {
            // Only three names resolve here; in Unity, every layer named in the project settings
            // does.
            switch (layerName)
            {
                case "Default":
                    return 0;
                case "UI":
                    return 5;
                case "Gameplay":
                    return 8;
                default:
                    return -1;
            }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask._mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask._mask = intVal;
            return mask;
        }
    }
}
