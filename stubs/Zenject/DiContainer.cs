// Stand-in for the Zenject asset: DiContainer (a small container: bind, resolve, inject [Inject] members).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Bindings are looked up by their exact contract type and id. A FromInstance object is injected
    /// the first time it is handed out; an AsSingle binding without an instance creates one object per
    /// concrete type on first resolve (a MonoBehaviour on a new GameObject named after the type) and
    /// injects it; any other binding creates a new object on each resolve.
    /// </summary>
    public class DiContainer
    {
        private const BindingFlags MEMBER_FLAGS =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly List<BindInfo> _bindings = new List<BindInfo>();
        private readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();
        private readonly HashSet<object> _injectedInstances = new HashSet<object>(ReferenceEqualityComparer.Instance);

        public DiContainer()
        {
            Bind<DiContainer>().FromInstance(this);
        }

        public ConcreteIdBinderGeneric<TContract> Bind<TContract>()
        {
            BindInfo info = new BindInfo();
            info.contractType = typeof(TContract);
            info.concreteType = typeof(TContract);
            _bindings.Add(info);
            return new ConcreteIdBinderGeneric<TContract>(info);
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T), null);
        }

        public T ResolveId<T>(object id)
        {
            return (T)Resolve(typeof(T), id);
        }

        /// <summary>
        /// Fills every [Inject] field and property of the object, private ones of base classes too.
        /// </summary>
        public void Inject(object injectable)
        {
            for (Type type = injectable.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(MEMBER_FLAGS))
                {
                    InjectAttribute attribute = field.GetCustomAttribute<InjectAttribute>();
                    if (attribute != null)
                    {
                        field.SetValue(injectable, Resolve(field.FieldType, attribute.Id));
                    }
                }

                foreach (PropertyInfo property in type.GetProperties(MEMBER_FLAGS))
                {
                    InjectAttribute attribute = property.GetCustomAttribute<InjectAttribute>();
                    if (attribute != null)
                    {
                        property.SetValue(injectable, Resolve(property.PropertyType, attribute.Id));
                    }
                }
            }
        }

        /// <summary>
        /// Injects every MonoBehaviour in the object's hierarchy, inactive ones included.
        /// </summary>
        public void InjectGameObject(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Inject(behaviour);
            }
        }

        private object Resolve(Type type, object id)
        {
            BindInfo found = null;
            foreach (BindInfo info in _bindings)
            {
                if (info.contractType == type && Equals(info.id, id))
                {
                    if (found != null)
                    {
                        throw new InvalidOperationException("Zenject: more than one binding for " + Describe(type, id));
                    }
                    found = info;
                }
            }

            if (found == null)
            {
                throw new InvalidOperationException("Zenject: no binding for " + Describe(type, id));
            }
            return Provide(found);
        }

        private object Provide(BindInfo info)
        {
            if (info.hasInstance)
            {
                if (info.instance != null && _injectedInstances.Add(info.instance))
                {
                    Inject(info.instance);
                }
                return info.instance;
            }

            object single;
            if (info.isSingle && _singletons.TryGetValue(info.concreteType, out single))
            {
                return single;
            }

            Type type = info.concreteType;
            if (typeof(MonoBehaviour).IsAssignableFrom(type))
            {
                // Built inactive and activated after injection, so Awake already sees its dependencies.
                GameObject gameObject = new GameObject(type.Name);
                gameObject.SetActive(false);
                Component component = gameObject.AddComponent(type);
                if (info.isSingle)
                {
                    _singletons[type] = component;
                }
                Inject(component);
                gameObject.SetActive(true);
                return component;
            }

            object created = Activator.CreateInstance(type, true);
            if (info.isSingle)
            {
                // Registered before injecting so members that point back at it get this same object.
                _singletons[type] = created;
            }
            Inject(created);
            return created;
        }

        private static string Describe(Type type, object id)
        {
            return type.FullName + (id == null ? " (no id)" : " with id '" + id + "'");
        }
    }
}
