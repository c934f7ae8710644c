using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// Zooms the game camera: zoom goes from its current value to the target over the given
    /// seconds (at once for 0). 1 is the normal view.
    /// </summary>
    public class CameraScalerUtil : MonoBehaviour
    {
        public float zoom { get; private set; } = 1f;

        private float _fromZoom = 1f;
        private float _toZoom = 1f;
        private float _duration;
        private float _elapsed;

        public void Zoom(float targetZoom, float duration)
        {
            StartZoom(targetZoom, duration);
        }

        public void UnZoom(float duration)
        {
            StartZoom(1f, duration);
        }

        private void StartZoom(float targetZoom, float duration)
        {
            _fromZoom = zoom;
            _toZoom = targetZoom;
            _duration = duration;
            _elapsed = 0f;
            if (duration <= 0f)
            {
                zoom = targetZoom;
            }
        }

        private void Update()
        {
            if (_elapsed >= _duration)
            {
                return;
            }
            _elapsed += Time.deltaTime;
            zoom = _elapsed >= _duration ? _toZoom : _fromZoom + (_toZoom - _fromZoom) * (_elapsed / _duration);
        }
    }
}
