// Stand-in for the Unity engine: GameObject (name, active state, layer, components, Find, SendMessage).
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        /// <summary>
        /// Live objects of the scene in creation order (prefabs are never in it).
        /// </summary>
        internal static readonly List<GameObject> _scene = new List<GameObject>();

        /// <summary>
        /// Set while a prefab is built: objects made then are not part of the scene.
        /// </summary>
        internal static bool _buildingPrefab;

        internal readonly List<Component> _components = new List<Component>();
        internal readonly bool _inScene;
        internal bool _activeSelf = true;

        /// <summary>
        /// Being destroyed: no longer active, though not yet equal to null (OnDisable/OnDestroy run meanwhile).
        /// </summary>
        internal bool _dying;
        internal JObject _view;

        public int layer { get; set; }
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            _inScene = !_buildingPrefab;
            transform = new Transform();
            transform.gameObject = this;
            _components.Add(transform);
            if (_inScene)
            {
                _scene.Add(this);
            }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return _inScene && _activeSelf && !_dying && !_destroyed && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy)
            {
                Lifecycle.ActiveChanged(this, !was);
            }
        }

        /// <summary>
        /// The first live active object of the scene with that name (or at that '/' path from a root object).
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split(new char[] { '/' }, 2);
            foreach (GameObject go in _scene)
            {
                if (go.name != path[0] || (path.Length > 1 && go.transform.parent != null))
                {
                    continue;
                }
                GameObject found = path.Length > 1 ? FindChild(go, path[1]) : go;
                if (found != null && found.activeInHierarchy)
                {
                    return found;
                }
            }
            return null;
        }

        private static GameObject FindChild(GameObject go, string path)
        {
            Transform child = go.transform.Find(path);
            return child != null ? child.gameObject : null;
        }

        public T AddComponent<T>() where T : Component
        {
            return AddComponent(typeof(T)) as T;
        }

        /// <summary>
        /// Adds the component, wires its null serialized fields (see ViewLoader), then runs Awake/OnEnable when the
        /// object is active in the scene.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            Lifecycle.BeginBuild();
            Component component;
            try
            {
                component = (Component)Activator.CreateInstance(componentType, true);
                component.gameObject = this;
                if (component is Transform)
                {
                    transform.ReplaceWith((Transform)component);
                    _components[0] = component;
                    transform = (Transform)component;
                }
                else
                {
                    _components.Add(component);
                }
                Lifecycle.Added(component);
                ViewLoader.Wire(component);
            }
            finally
            {
                Lifecycle.EndBuild();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in _components)
            {
                if (c is T)
                {
                    found.Add((T)(object)c);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        /// <summary>
        /// Depth first from this object; children that are inactive themselves are skipped unless includeInactive.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform._children)
            {
                if (includeInactive || child.gameObject._activeSelf)
                {
                    CollectInChildren(child.gameObject, includeInactive, found);
                }
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Calls the method of that name (any visibility) on each component that has one.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in _components.ToArray())
            {
                MethodInfo method = Lifecycle.FindMethod(c.GetType(), methodName, value != null ? 1 : -1);
                if (method != null)
                {
                    Lifecycle.Invoke(c, method, value);
                }
            }
        }
    }
}
