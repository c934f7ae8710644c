// Stand-in for the Unity engine: Material (art is a blank placeholder: a named empty object).
namespace UnityEngine
{
    public class Material : Object
    {
    }
}
