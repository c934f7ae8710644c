// Stand-in for the Unity engine: Sprite (art is a blank placeholder: a named empty object).
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
