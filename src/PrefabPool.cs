using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// Live copies of the views in Resources/Views, taken by view name. A new copy is named after
    /// its view and injected with the container; unloadObject hides an object and keeps it for
    /// the next getObject of that name.
    /// </summary>
    public abstract class PrefabPool
    {
        private const string VIEWS_PATH = "Views/";

        [Inject] private DiContainer _container;

        private readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
        private readonly Dictionary<string, Stack<GameObject>> _freeObjects = new Dictionary<string, Stack<GameObject>>();
        private readonly Dictionary<GameObject, string> _objectNames = new Dictionary<GameObject, string>();
        private readonly HashSet<GameObject> _unloadedObjects = new HashSet<GameObject>();

        /// <summary>
        /// An unloaded object of that view, or a new copy; active unless activate is false. Null
        /// (with an error) when there is no such view.
        /// </summary>
        public GameObject getObject(string name, bool activate = true)
        {
            GameObject go = TakeFreeObject(name);
            if (go == null)
            {
                go = CreateObject(name);
                if (go == null)
                {
                    return null;
                }
            }
            go.SetActive(activate);
            return go;
        }

        /// <summary>
        /// Hides the object, takes it off its parent and keeps it for reuse. Unloading it again
        /// does nothing; an object this pool did not make is only hidden.
        /// </summary>
        public void unloadObject(GameObject go)
        {
            string name;
            if (!_objectNames.TryGetValue(go, out name))
            {
                go.SetActive(false);
                return;
            }
            if (!_unloadedObjects.Add(go))
            {
                return;
            }
            go.SetActive(false);
            go.transform.SetParent(null);
            _freeObjects[name].Push(go);
        }

        private GameObject TakeFreeObject(string name)
        {
            Stack<GameObject> freeObjects;
            if (!_freeObjects.TryGetValue(name, out freeObjects) || freeObjects.Count == 0)
            {
                return null;
            }
            GameObject go = freeObjects.Pop();
            _unloadedObjects.Remove(go);
            return go;
        }

        private GameObject CreateObject(string name)
        {
            GameObject prefab;
            if (!_prefabs.TryGetValue(name, out prefab))
            {
                prefab = Resources.Load<GameObject>(VIEWS_PATH + name);
                if (prefab == null)
                {
                    Debug.LogError(GetType().Name + ": no view " + name);
                    return null;
                }
                _prefabs.Add(name, prefab);
                _freeObjects.Add(name, new Stack<GameObject>());
            }

            GameObject go = Object.Instantiate(prefab);
            go.name = name;
            _container.InjectGameObject(go);
            _objectNames.Add(go, name);
            return go;
        }
    }
}
