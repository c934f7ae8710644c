// Stand-in for the Unity engine: Component (a part of a GameObject).
namespace UnityEngine
{
    public class Component : Object
    {
        /// <summary>
        /// Awake has run (the object was active in the scene at least once since the component was added).
        /// </summary>
        internal bool _awoken;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        internal override string GetName()
        {
            return gameObject.name;
        }

        internal override void SetName(string value)
        {
            gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }
    }
}
