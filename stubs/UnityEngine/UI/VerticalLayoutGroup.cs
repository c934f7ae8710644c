// Stand-in for the Unity engine: UnityEngine.UI.VerticalLayoutGroup (layout has no effect here).
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : MonoBehaviour
    {
    }
}
