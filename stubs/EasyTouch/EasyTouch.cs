// Stand-in for the EasyTouch asset: EasyTouch (touch events; here raised by the host with one finger).
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    /// <summary>
    /// The host raises the events with finger 0 at a screen point (a hold: RaiseTouchDown once per
    /// frame while held, then RaiseTouchUp). FrameLoop.onReset drops every handler.
    /// </summary>
    public class EasyTouch : MonoBehaviour
    {
        public delegate void SimpleTapHandler(Gesture gesture);
        public delegate void TouchDownHandler(Gesture gesture);
        public delegate void TouchUpHandler(Gesture gesture);

        public static event SimpleTapHandler On_SimpleTap;
        public static event TouchDownHandler On_TouchDown;
        public static event TouchUpHandler On_TouchUp;

        static EasyTouch()
        {
            FrameLoop.onReset += ClearHandlers;
        }

        public static void RaiseSimpleTap(Vector2 position)
        {
            if (On_SimpleTap != null)
            {
                On_SimpleTap(NewGesture(position));
            }
        }

        public static void RaiseTouchDown(Vector2 position)
        {
            if (On_TouchDown != null)
            {
                On_TouchDown(NewGesture(position));
            }
        }

        public static void RaiseTouchUp(Vector2 position)
        {
            if (On_TouchUp != null)
            {
                On_TouchUp(NewGesture(position));
            }
        }

        private static Gesture NewGesture(Vector2 position)
        {
            Gesture gesture = new Gesture();
            gesture.position = position;
            return gesture;
        }

        private static void ClearHandlers()
        {
            On_SimpleTap = null;
            On_TouchDown = null;
            On_TouchUp = null;
        }
    }
}
