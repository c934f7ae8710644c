using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The pool of interface objects: screen effects and flying resources. The start creates one
    /// per game (which makes it the instance) and injects it.
    /// </summary>
    public class WidgetPool : PrefabPool
    {
        public static WidgetPool instance { get; private set; }

        static WidgetPool()
        {
            FrameLoop.onReset += () => instance = null;
        }

        public WidgetPool()
        {
            instance = this;
        }
    }
}
