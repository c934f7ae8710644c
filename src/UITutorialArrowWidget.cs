/*
 * Tutorial menu that points an arrow at a position on screen. ShowArrow stores the target position
 * and angle, then either places the arrow at once if the menu is visible or calls Show.
 * OnInAnimationStart moves and rotates the outer transform and plays a looping back-and-forth
 * tween on the inner arrow.
 */
using zaltanix.ui;
using DG.Tweening;
using UnityEngine;

namespace zaltanix.idlechoco
{
    public class UITutorialArrowWidget : BasicMenu
    {
        public RectTransform arrowOutTransform;
        public RectTransform arrowLocalTransform;
        public RectTransform arrowTransform;

        private const float TWEEN_DURATION = 0.5f;
        private const float TWEEN_DISTANCE = 60;

        private Sequence _sequence;
        private Vector3 _position;
        private float _arrowAngle;

        public void ShowArrow(Transform targetTransform, float newArrowAngle)
        {
            Vector3 worldPosition = targetTransform.position;
            // Converts the target's world position into this widget's local space, which is the
            // space used for arrowOutTransform's local position.
            Vector3 screenLocalPosition = GetComponent<RectTransform>().InverseTransformPoint(worldPosition);
            ShowArrow(screenLocalPosition, newArrowAngle);
        }

        public void ShowArrow(Vector3 position, float newArrowAngle)
        {
            _position = position;
            _arrowAngle = newArrowAngle;
            
            if (isVisible)
            {
                OnInAnimationStart();
            }
            else
            {
                Show();
            }
        }

        public void OnInAnimationStart()
        {
            if (_sequence == null)
            {
                // Built once and kept alive: 60 units out along local X in half a second, back in
                // half a second, looping forever, paused until played.
                _sequence = DOTween.Sequence();
                _sequence.Append(arrowTransform
                    .DOLocalMoveX(TWEEN_DISTANCE, TWEEN_DURATION)
                    .SetEase(Ease.OutQuad)
                );
                _sequence.Append(arrowTransform
                    .DOLocalMoveX(0, TWEEN_DURATION)
                    .SetEase(Ease.InQuad)
                );
                _sequence.Pause();
                _sequence.SetAutoKill(false);
                _sequence.SetLoops(-1);
            }
            
            arrowOutTransform.localPosition = _position;
            arrowOutTransform.localRotation = Quaternion.Euler(0, 0, _arrowAngle);

            // The inner arrow is reset to its origin each time, so it restarts from rest at the
            // new position.
            arrowTransform.localPosition = Vector3.zero;
            _sequence.Play();
        }
    }
}
