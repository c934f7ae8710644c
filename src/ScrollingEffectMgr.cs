using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// Scrolls a background pattern: once started, the texture offset moves by scrollSpeed per second
    /// and wraps at 1.
    /// </summary>
    public class ScrollingEffectMgr : MonoBehaviour
    {
        public Vector2 scrollSpeed = new Vector2(0f, 1f);

        public Vector2 offset { get; private set; }
        public bool isAnimating { get; private set; }

        public void StartAnimation()
        {
            offset = Vector2.zero;
            isAnimating = true;
        }

        private void Update()
        {
            if (!isAnimating)
            {
                return;
            }

            float deltaTime = Time.deltaTime;
            offset = new Vector2((offset.x + scrollSpeed.x * deltaTime) % 1f, (offset.y + scrollSpeed.y * deltaTime) % 1f);
        }
    }
}
