using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// Saves the running game when the app goes to the background and when it quits. SaveSystem
    /// adds it to the game controller.
    /// </summary>
    public class AutoSaveBehaviour : MonoBehaviour
    {
        private SaveSystem _saveSystem;

        public void Init(SaveSystem saveSystem)
        {
            _saveSystem = saveSystem;
        }

        private void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                _saveSystem.Save();
            }
        }

        private void OnApplicationQuit()
        {
            _saveSystem.Save();
        }
    }
}
