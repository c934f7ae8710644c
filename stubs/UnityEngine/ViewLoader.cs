// Stand-in for the Unity engine's serialized prefabs: builds GameObjects from view files and wires serialized fields.
//
// View file (Resources/Views/<Name>.json), plain JSON:
//   { "name": "X", "active": true, "layer": "Gameplay", "position": [x,y,z],
//     "components": { "TypeName": { "field": value, ... }, ... }, "children": [ <view>, ... ] }
// Component types are found by simple or full name in the loaded assemblies; a type already on the object is reused.
// When a component is added (view or AddComponent), each null serialized field (public or [SerializeField]; not
// [HideInInspector], [NonSerialized], [Inject], static, const or readonly) of type GameObject, Transform or a Component
// gets a new child named after the field carrying that component (a cycle: a field whose Component type is already on
// the object or an ancestor gets that component), a [Serializable] plain class gets a new instance wired the same way,
// arrays and lists become empty, strings "".
// Values: numbers, strings, bools, enum names, arrays of those, [x,y,z] Vector3, [x,y] Vector2, [r,g,b,a] Color, a path
// string for a Sprite/Material/TextAsset; a JSON object for a GameObject/Transform/Component/[Serializable]
// field is applied to the wired child ("name","active","layer","position","components","children" as at the top, other
// keys are the component's fields); a JSON array of objects for an array/List of components (or GameObjects, or
// [Serializable] classes) makes that many children named "field[i]" carrying the component with those values.
// "parent": "sibling/path" in such an object (an array element or a wired field) moves that child under the named
// sibling, e.g. a shop tab's widgets under the tab's layout object, so hiding the layout hides them.
// "." as the value of a GameObject/Transform/Component field means the object itself (its GameObject, Transform or that
// component), e.g. a character's "cachedTransform": ".".
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class ViewLoader
    {
        private const BindingFlags ANY_INSTANCE =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly string[] VIEW_KEYS = { "name", "active", "layer", "position", "components", "children", "parent" };
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        private static readonly List<Type> _plainChain = new List<Type>();

        /// <summary>
        /// The prefab of a view file (not part of the scene), or null when there is no such file.
        /// </summary>
        internal static GameObject LoadPrefab(string file)
        {
            if (!File.Exists(file))
            {
                return null;
            }
            return Build(JObject.Parse(File.ReadAllText(file)), null, false);
        }

        internal static GameObject Build(JObject view, Transform parent, bool inScene)
        {
            return Build(view, parent, inScene, (bool?)view["active"] ?? true);
        }

        /// <summary>
        /// Builds the view (its root active or not as said); Awake/OnEnable run once the whole is built and wired.
        /// </summary>
        internal static GameObject Build(JObject view, Transform parent, bool inScene, bool active)
        {
            bool wasPrefab = GameObject._buildingPrefab;
            GameObject._buildingPrefab = !inScene;
            Lifecycle.BeginBuild();
            try
            {
                GameObject go = new GameObject((string)view["name"] ?? "GameObject");
                go._view = view;
                if (parent != null)
                {
                    go.transform.SetParent(parent, false);
                }
                Apply(go, view);
                go._activeSelf = active;
                return go;
            }
            finally
            {
                GameObject._buildingPrefab = wasPrefab;
                Lifecycle.EndBuild();
            }
        }

        private static void Apply(GameObject go, JObject view)
        {
            JToken token;
            if (view.TryGetValue("name", out token))
            {
                go.name = (string)token;
            }
            if (view.TryGetValue("layer", out token))
            {
                go.layer = token.Type == JTokenType.String ? LayerMask.NameToLayer((string)token) : (int)token;
            }
            if (view.TryGetValue("active", out token))
            {
                go._activeSelf = (bool)token;
            }
            if (view.TryGetValue("parent", out token))
            {
                go.transform.SetParent(go.transform.parent.Find((string)token), false);
            }
            if (view.TryGetValue("position", out token))
            {
                go.transform.localPosition = (Vector3)Convert(token, typeof(Vector3));
            }
            if (view.TryGetValue("components", out token))
            {
                foreach (JProperty entry in ((JObject)token).Properties())
                {
                    Type type = FindType(entry.Name);
                    if (type == null)
                    {
                        Debug.LogError("View '" + go.name + "': no component type " + entry.Name);
                        continue;
                    }
                    Component component = go.GetComponent(type);
                    if (component == null || component.GetType() != type)
                    {
                        component = go.AddComponent(type);
                    }
                    ApplyValues(component, (JObject)entry.Value, go);
                }
            }
            if (view.TryGetValue("children", out token))
            {
                foreach (JToken child in (JArray)token)
                {
                    Build((JObject)child, go.transform, go._inScene);
                }
            }
        }

        private static Type FindType(string typeName)
        {
            Type found;
            if (_types.TryGetValue(typeName, out found))
            {
                return found;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null && typeof(Component).IsAssignableFrom(t) && (t.FullName == typeName || t.Name == typeName))
                    {
                        found = t;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            if (found != null)
            {
                _types[typeName] = found;
            }
            return found;
        }

        /// <summary>
        /// Sets the fields (or properties) named in values on target; owner carries the children this makes.
        /// </summary>
        private static void ApplyValues(object target, JObject values, GameObject owner)
        {
            foreach (JProperty entry in values.Properties())
            {
                if (target is Component && Array.IndexOf(VIEW_KEYS, entry.Name) >= 0)
                {
                    continue;
                }
                MemberInfo member = FindMember(target.GetType(), entry.Name);
                if (member == null)
                {
                    Debug.LogError("View '" + owner.name + "': " + target.GetType().Name + " has no field " + entry.Name);
                    continue;
                }
                SetValue(target, member, entry.Value, owner);
            }
        }

        private static MemberInfo FindMember(Type type, string memberName)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(memberName, ANY_INSTANCE);
                if (field != null)
                {
                    return field;
                }
                PropertyInfo property = t.GetProperty(memberName, ANY_INSTANCE);
                if (property != null && property.CanWrite)
                {
                    return property;
                }
            }
            return null;
        }

        private static void SetValue(object target, MemberInfo member, JToken value, GameObject owner)
        {
            FieldInfo field = member as FieldInfo;
            PropertyInfo property = member as PropertyInfo;
            Type type = field != null ? field.FieldType : property.PropertyType;
            object current = field != null ? field.GetValue(target) : property.GetValue(target);
            object result;
            if (value.Type == JTokenType.String && (string)value == "." && IsWired(type))
            {
                result = type == typeof(GameObject) ? (object)owner : owner.GetComponent(type);
            }
            else if (value is JObject && IsWired(type))
            {
                result = (current as Object) != null ? current : NewChild(owner, member.Name, type);
                ApplyToWired(result, (JObject)value);
            }
            else if (value is JObject && IsPlainClass(type))
            {
                result = current ?? NewPlain(type, owner);
                ApplyValues(result, (JObject)value, owner);
            }
            else if (value is JArray && ElementType(type) != null)
            {
                result = NewList(type, (JArray)value, member.Name, owner);
            }
            else
            {
                result = Convert(value, type);
            }
            if (field != null)
            {
                field.SetValue(target, result);
            }
            else
            {
                property.SetValue(target, result);
            }
        }

        private static void ApplyToWired(object wired, JObject values)
        {
            Component component = wired as Component;
            Apply(component != null ? component.gameObject : (GameObject)wired, values);
            if (component != null && !(component is Transform))
            {
                ApplyValues(component, values, component.gameObject);
            }
        }

        private static object NewList(Type type, JArray values, string memberName, GameObject owner)
        {
            Type element = ElementType(type);
            IList items = type.IsArray ? Array.CreateInstance(element, values.Count) : (IList)Activator.CreateInstance(type);
            for (int i = 0; i < values.Count; i++)
            {
                object item;
                if (IsWired(element))
                {
                    item = NewChild(owner, memberName + "[" + i + "]", element);
                    ApplyToWired(item, (JObject)values[i]);
                }
                else if (IsPlainClass(element))
                {
                    item = NewPlain(element, owner);
                    ApplyValues(item, (JObject)values[i], owner);
                }
                else
                {
                    item = Convert(values[i], element);
                }
                if (type.IsArray)
                {
                    items[i] = item;
                }
                else
                {
                    items.Add(item);
                }
            }
            return items;
        }

        private static object Convert(JToken value, Type type)
        {
            if (type == typeof(Vector3))
            {
                return new Vector3((float)value[0], (float)value[1], (float)value[2]);
            }
            if (type == typeof(Vector2))
            {
                return new Vector2((float)value[0], (float)value[1]);
            }
            if (type == typeof(Color))
            {
                JArray c = (JArray)value;
                return new Color((float)c[0], (float)c[1], (float)c[2], c.Count > 3 ? (float)c[3] : 1f);
            }
            if (type.IsEnum && value.Type == JTokenType.String)
            {
                return Enum.Parse(type, (string)value);
            }
            if (typeof(Object).IsAssignableFrom(type) && value.Type == JTokenType.String)
            {
                return Resources.Load((string)value, type);
            }
            return value.ToObject(type);
        }

        /// <summary>
        /// Wires the null serialized fields of a component just added.
        /// </summary>
        internal static void Wire(Component component)
        {
            WireFields(component, component.gameObject);
        }

        private static void WireFields(object target, GameObject owner)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(ANY_INSTANCE))
                {
                    if (!IsSerialized(field) || field.GetValue(target) != null)
                    {
                        continue;
                    }
                    Type type = field.FieldType;
                    object value = null;
                    if (IsWired(type))
                    {
                        value = FindInAncestors(owner, type) ?? NewChild(owner, field.Name, type);
                    }
                    else if (IsPlainClass(type) && !_plainChain.Contains(type))
                    {
                        value = NewPlain(type, owner);
                    }
                    else if (ElementType(type) != null)
                    {
                        value = type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type);
                    }
                    else if (type == typeof(string))
                    {
                        value = "";
                    }
                    if (value != null)
                    {
                        field.SetValue(target, value);
                    }
                }
            }
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
            {
                return false;
            }
            if (field.IsDefined(typeof(HideInInspector), true))
            {
                return false;
            }
            foreach (object attribute in field.GetCustomAttributes(true))
            {
                if (attribute.GetType().Name == "InjectAttribute")
                {
                    return false;
                }
            }
            return true;
        }

        private static bool IsWired(Type type)
        {
            return type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract);
        }

        private static bool IsPlainClass(Type type)
        {
            return type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
                && type.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(type)
                && !typeof(Delegate).IsAssignableFrom(type);
        }

        private static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return type.GetGenericArguments()[0];
            }
            return null;
        }

        /// <summary>
        /// The cycle rule: a component of that type on owner (the new child's parent) or above it.
        /// </summary>
        private static Component FindInAncestors(GameObject owner, Type type)
        {
            if (type == typeof(GameObject) || typeof(Transform).IsAssignableFrom(type))
            {
                return null;
            }
            for (Transform t = owner.transform; t != null; t = t.parent)
            {
                Component found = t.gameObject.GetComponent(type);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// A new child of owner named childName, carrying a component of type (or the GameObject itself / its
        /// Transform); returns what the field holds.
        /// </summary>
        private static object NewChild(GameObject owner, string childName, Type type)
        {
            bool wasPrefab = GameObject._buildingPrefab;
            GameObject._buildingPrefab = !owner._inScene;
            GameObject child = new GameObject(childName);
            GameObject._buildingPrefab = wasPrefab;
            child.transform.SetParent(owner.transform, false);
            if (type == typeof(GameObject))
            {
                return child;
            }
            if (type == typeof(Transform))
            {
                return child.transform;
            }
            return child.AddComponent(type);
        }

        private static object NewPlain(Type type, GameObject owner)
        {
            object instance = Activator.CreateInstance(type, true);
            _plainChain.Add(type);
            try
            {
                WireFields(instance, owner);
            }
            finally
            {
                _plainChain.RemoveAt(_plainChain.Count - 1);
            }
            return instance;
        }
    }
}
