// Stand-in for the Unity engine: Behaviour (a component that can be enabled and disabled).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool _enabled = true;

        /// <summary>
        /// Switching it on an active object calls OnEnable/OnDisable by name.
        /// </summary>
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (_awoken && gameObject.activeInHierarchy)
                {
                    if (value)
                    {
                        Lifecycle.Enable(this);
                    }
                    else
                    {
                        Lifecycle.Disable(this);
                    }
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && gameObject.activeInHierarchy; }
        }
    }
}
