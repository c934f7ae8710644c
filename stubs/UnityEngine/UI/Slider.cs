// Stand-in for the Unity engine: UnityEngine.UI.Slider (keeps its value).
namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        public float value { get; set; }
    }
}
