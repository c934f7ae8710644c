using Zenject;

namespace zaltanix.coreserver.calls
{
    public class CallFactory
    {
        [Inject] private DiContainer _container;

        /// <summary>
        /// A new call, injected by the container.
        /// </summary>
        public T Create<T>() where T : CallBase, new()
        {
            T call = new T();
            _container.Inject(call);
            return call;
        }
    }
}
