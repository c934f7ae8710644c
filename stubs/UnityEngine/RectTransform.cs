// Stand-in for the Unity engine: RectTransform (a Transform of UI objects; nothing more is needed).
namespace UnityEngine
{
    public class RectTransform : Transform
    {
    }
}
