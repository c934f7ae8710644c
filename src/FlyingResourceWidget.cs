using System.Collections;
using UnityEngine;
using zaltanix.ui;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// A pooled gems icon that flies from where a purchase was made to the main menu's gems label:
    /// when its flight ends it unlocks that label (the purchase locked it) and goes back to the
    /// widget pool.
    /// </summary>
    public class FlyingResourceWidget : MonoBehaviour
    {
        public float flightDuration = 1f;

        [Inject] private MenuProvider _menuProvider;

        public void Init(Vector3 position)
        {
            transform.position = position;
            gameObject.SetActive(true);
            StartCoroutine(Fly());
        }

        private IEnumerator Fly()
        {
            yield return new WaitForSeconds(flightDuration);
            _menuProvider.GetMenuNow<MainMenu>("MainMenu").UnlockGems();
            WidgetPool.instance.unloadObject(gameObject);
        }
    }
}
