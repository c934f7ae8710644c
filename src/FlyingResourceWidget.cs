using System.Collections;
using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// A pooled resource icon that flies from where a purchase was made; it goes back to the widget
    /// pool when its flight ends.
    /// </summary>
    public class FlyingResourceWidget : MonoBehaviour
    {
        public float flightDuration = 1f;

        public void Init(Vector3 position)
        {
            transform.position = position;
            gameObject.SetActive(true);
            StartCoroutine(Fly());
        }

        private IEnumerator Fly()
        {
            yield return new WaitForSeconds(flightDuration);
            WidgetPool.instance.unloadObject(gameObject);
        }
    }
}
