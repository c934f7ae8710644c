// Stand-in for the Unity engine: UnityEngine.UI.Slider (keeps its value).
namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        private float _value;

        /// <summary>
        /// Kept within the slider's default range, 0 to 1.
        /// </summary>
        public float value
        {
            get { return _value; }
            set { _value = Mathf.Min(Mathf.Max(value, 0f), 1f); }
        }
    }
}
