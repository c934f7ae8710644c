// Stand-in for the Unity engine: AudioClip (art is a blank placeholder: a named empty object).
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
