using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// Saves the running game when the app goes to the background and when it quits. SaveSystem
    /// adds it to the game controller, whose object is made before the kernel's, so on quit it saves
    /// before the kernel ends the game (TaskEndGame empties the farm system).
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
