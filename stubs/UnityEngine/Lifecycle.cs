// Stand-in for the Unity engine: the message calls (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) by name,
// and end-of-frame destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        private const BindingFlags ANY_INSTANCE =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        private static readonly List<Component> _added = new List<Component>();
        private static readonly List<MonoBehaviour> _startQueue = new List<MonoBehaviour>();
        private static readonly List<Object> _destroyQueue = new List<Object>();
        private static int _buildDepth;

        /// <summary>
        /// Components added inside a build (a view, or AddComponent and its wiring) get Awake when the build ends.
        /// </summary>
        internal static void BeginBuild()
        {
            _buildDepth++;
        }

        internal static void EndBuild()
        {
            _buildDepth--;
            if (_buildDepth == 0)
            {
                AwakeAdded();
            }
        }

        internal static void Added(Component component)
        {
            _added.Add(component);
        }

        internal static void AwakeAdded()
        {
            Component[] added = _added.ToArray();
            _added.Clear();
            foreach (Component c in added)
            {
                if (!c._destroyed && !c._awoken && c.gameObject.activeInHierarchy)
                {
                    Awake(c);
                }
            }
        }

        private static void Awake(Component c)
        {
            c._awoken = true;
            Send(c, "Awake");
            Behaviour b = c as Behaviour;
            if (b != null && b.enabled && b.gameObject.activeInHierarchy)
            {
                Enable(b);
            }
        }

        internal static void Enable(Behaviour b)
        {
            Send(b, "OnEnable");
            MonoBehaviour m = b as MonoBehaviour;
            if (m != null && !m._started && !m._startQueued)
            {
                m._startQueued = true;
                _startQueue.Add(m);
            }
        }

        internal static void Disable(Behaviour b)
        {
            Send(b, "OnDisable");
        }

        /// <summary>
        /// The object's activeInHierarchy just turned to nowActive: Awake/OnEnable or OnDisable (which stops
        /// coroutines) for it and its children that follow it.
        /// </summary>
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (c._destroyed || go.activeInHierarchy != nowActive)
                {
                    continue;
                }
                Behaviour b = c as Behaviour;
                if (nowActive && !c._awoken)
                {
                    Awake(c);
                }
                else if (b != null && b.enabled && c._awoken)
                {
                    if (nowActive)
                    {
                        Enable(b);
                    }
                    else
                    {
                        Disable(b);
                    }
                }
                if (!nowActive && c is MonoBehaviour)
                {
                    Coroutine.StopAll((MonoBehaviour)c);
                }
            }
            foreach (Transform child in go.transform._children.ToArray())
            {
                if (child.gameObject._activeSelf)
                {
                    ActiveChanged(child.gameObject, nowActive);
                }
            }
        }

        internal static void RunStarts()
        {
            MonoBehaviour[] queued = _startQueue.ToArray();
            _startQueue.Clear();
            foreach (MonoBehaviour m in queued)
            {
                m._startQueued = false;
                if (m._destroyed || !m.isActiveAndEnabled)
                {
                    continue;
                }
                m._started = true;
                IEnumerator routine = Send(m, "Start") as IEnumerator;
                if (routine != null)
                {
                    m.StartCoroutine(routine);
                }
            }
        }

        /// <summary>
        /// Only Update is sent here; Unity also calls FixedUpdate and LateUpdate, which scripts
        /// never receive in this stub.
        /// </summary>
        internal static void RunUpdates()
        {
            // Updates run in scene creation order, then component order; Unity leaves the order
            // between objects undefined unless a script execution order is set.
            foreach (GameObject go in GameObject._scene.ToArray())
            {
                foreach (Component c in go._components.ToArray())
                {
                    MonoBehaviour m = c as MonoBehaviour;
                    if (m != null && m._started && !m._destroyed && m.isActiveAndEnabled)
                    {
                        Send(m, "Update");
                    }
                }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!_destroyQueue.Contains(obj))
            {
                _destroyQueue.Add(obj);
            }
        }

        internal static void RunDestroys()
        {
            Object[] queued = _destroyQueue.ToArray();
            _destroyQueue.Clear();
            foreach (Object obj in queued)
            {
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                bool wasActive = go.activeInHierarchy;
                go._dying = true;
                if (wasActive)
                {
                    ActiveChanged(go, false);
                }
                DestroyTree(go);
                Transform parent = go.transform._parent;
                if (parent != null)
                {
                    RemoveReference(parent._children, go.transform);
                }
            }
            else if (component != null && !(component is Transform))
            {
                Behaviour b = component as Behaviour;
                if (b != null && b._awoken && b.isActiveAndEnabled)
                {
                    Disable(b);
                }
                DestroyComponent(component);
                RemoveReference(component.gameObject._components, component);
            }
            obj._destroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform._children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go._components.ToArray())
            {
                DestroyComponent(c);
            }
            go._destroyed = true;
            RemoveReference(GameObject._scene, go);
        }

        private static void DestroyComponent(Component c)
        {
            if (c._awoken)
            {
                Send(c, "OnDestroy");
            }
            if (c is MonoBehaviour)
            {
                Coroutine.StopAll((MonoBehaviour)c);
            }
            c._destroyed = true;
        }

        /// <summary>
        /// Removes that very item (List.Remove would take any destroyed object: they all equal null).
        /// </summary>
        internal static void RemoveReference<T>(List<T> list, T item) where T : class
        {
            int index = list.FindIndex(x => ReferenceEquals(x, item));
            if (index >= 0)
            {
                list.RemoveAt(index);
            }
        }

        /// <summary>
        /// Destroys every object of the scene and forgets everything pending.
        /// </summary>
        internal static void Clear()
        {
            foreach (GameObject go in GameObject._scene.ToArray())
            {
                if (go.transform._parent == null)
                {
                    DestroyNow(go);
                }
            }
            GameObject._scene.Clear();
            Coroutine._running.Clear();
            _added.Clear();
            _startQueue.Clear();
            _destroyQueue.Clear();
            _buildDepth = 0;
        }

        /// <summary>
        /// Calls the message of that name (no parameter) if the component's class has one; returns what it returned.
        /// </summary>
        internal static object Send(Component c, string methodName)
        {
            MethodInfo method = FindMethod(c.GetType(), methodName, 0);
            return method != null ? Invoke(c, method, null) : null;
        }

        /// <summary>
        /// The most derived method of that name, any visibility. parameterCount 0 or 1 wants that many parameters
        /// (1 falls back to none, as SendMessage does); -1 takes none or one.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string methodName, int parameterCount)
        {
            string key = type.AssemblyQualifiedName + ":" + methodName + ":" + parameterCount;
            MethodInfo found;
            if (_methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(ANY_INSTANCE))
                {
                    int count = m.GetParameters().Length;
                    if (m.Name != methodName || count > 1 || m.ContainsGenericParameters || (parameterCount == 0 && count != 0))
                    {
                        continue;
                    }
                    if (found == null || count == Math.Max(parameterCount, 0))
                    {
                        found = m;
                    }
                }
            }
            _methods[key] = found;
            return found;
        }

        /// <summary>
        /// Invokes the method; an exception is logged (Debug.LogException) and the game goes on, as in Unity.
        /// </summary>
        internal static object Invoke(object target, MethodInfo method, object value)
        {
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = null;
            if (parameters.Length == 1)
            {
                Type type = parameters[0].ParameterType;
                args = new object[] { value == null && type.IsValueType ? Activator.CreateInstance(type) : value };
            }
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }
}
