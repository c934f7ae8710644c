using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The pool of map objects: characters, map effects, the kitchen, the drone. The start creates
    /// one per game (which makes it the instance) and injects it.
    /// </summary>
    public class GameObjectPool : PrefabPool
    {
        public static GameObjectPool instance { get; private set; }

        static GameObjectPool()
        {
            FrameLoop.onReset += () => instance = null;
        }

        public GameObjectPool()
        {
            instance = this;
        }
    }
}
