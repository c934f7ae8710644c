using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace zaltanix.ui
{
    /// <summary>
    /// Creates each menu once, by name, from Resources/Views/&lt;name&gt; (or as a bare object with the
    /// menu component when there is no view), injected and hidden.
    /// </summary>
    public class MenuProvider
    {
        [Inject] private DiContainer _container;

        private readonly Dictionary<string, BasicMenu> _menus = new Dictionary<string, BasicMenu>();

        /// <summary>
        /// Every menu created so far, in creation order.
        /// </summary>
        public IEnumerable<BasicMenu> menus
        {
            get { return _menus.Values; }
        }

        public T GetMenuNow<T>(string menuName) where T : BasicMenu
        {
            BasicMenu menu;
            if (!_menus.TryGetValue(menuName, out menu))
            {
                GameObject prefab = Resources.Load<GameObject>("Views/" + menuName);
                GameObject menuObject;
                if (prefab != null)
                {
                    // An inactive copy gets its Awake only when first shown, after injection.
                    prefab.SetActive(false);
                    menuObject = Object.Instantiate(prefab);
                    menuObject.name = menuName;
                    menu = menuObject.GetComponent<T>();
                }
                else
                {
                    menuObject = new GameObject(menuName);
                    menuObject.SetActive(false);
                    menu = menuObject.AddComponent<T>();
                }
                _menus.Add(menuName, menu);
                _container.InjectGameObject(menuObject);
            }
            return (T)menu;
        }
    }
}
