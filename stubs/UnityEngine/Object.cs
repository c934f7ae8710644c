// Stand-in for the Unity engine: UnityEngine.Object (name, Instantiate, Destroy, Find, destroyed objects equal null).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;
        private string _name;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return _name;
        }

        internal virtual void SetName(string value)
        {
            _name = value;
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (other as Object);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x._destroyed;
            bool yNull = ReferenceEquals(y, null) || y._destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        /// <summary>
        /// Builds a live copy of a GameObject (or of the GameObject holding a component) from the view it was built from,
        /// named as in the view. The copy's root is active as the original is now (an inactive prefab gives an inactive
        /// copy, to inject before Awake).
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            Component component = original as Component;
            GameObject source = component != null ? component.gameObject : original as GameObject;
            if (source == null)
            {
                throw new ArgumentException("Instantiate: only a GameObject or a Component can be copied", "original");
            }
            if (source._view == null)
            {
                throw new ArgumentException("Instantiate: '" + source.name + "' was not built from a view file");
            }
            GameObject copy = ViewLoader.Build(source._view, parent, true, source.activeSelf);
            if (component == null)
            {
                return copy as T;
            }
            return copy._components[source._components.FindIndex(c => ReferenceEquals(c, component))] as T;
        }

        /// <summary>
        /// Destroys a GameObject (with its children) or a component at the end of the frame, as Unity does.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Lifecycle.QueueDestroy(obj);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>
        /// Components of type T on active objects of the scene, in creation order.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in GameObject._scene.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T)
                {
                    found.Add(go as T);
                }
                foreach (Component c in go._components)
                {
                    if (c is T)
                    {
                        found.Add(c as T);
                    }
                }
            }
            return found.ToArray();
        }
    }
}
