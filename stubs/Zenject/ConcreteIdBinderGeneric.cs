// Stand-in for the Zenject asset: the binder returned by DiContainer.Bind<T>() (one class for the whole chain).
namespace Zenject
{
    /// <summary>
    /// Fluent binder; the calls may come in any order.
    /// </summary>
    public class ConcreteIdBinderGeneric<TContract>
    {
        private readonly BindInfo _info;

        internal ConcreteIdBinderGeneric(BindInfo info)
        {
            _info = info;
        }

        public ConcreteIdBinderGeneric<TContract> To<TConcrete>() where TConcrete : TContract
        {
            _info.concreteType = typeof(TConcrete);
            return this;
        }

        public ConcreteIdBinderGeneric<TContract> FromInstance(object instance)
        {
            _info.instance = instance;
            _info.hasInstance = true;
            return this;
        }

        public ConcreteIdBinderGeneric<TContract> AsSingle()
        {
            _info.isSingle = true;
            return this;
        }

        public ConcreteIdBinderGeneric<TContract> WithId(object id)
        {
            _info.id = id;
            return this;
        }
    }
}
