// Stand-in for the Unity engine: UnityEngine.UI.Graphic (keeps its colour; nothing is drawn).
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        private Color _color = Color.white;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        /// <summary>
        /// Sizes the graphic to its content; nothing has a size here, so nothing changes.
        /// </summary>
        public virtual void SetNativeSize()
        {
        }
    }
}
