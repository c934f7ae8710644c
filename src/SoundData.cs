/*
 * Picks a sound name, preferring the given name over the default, and returns early when both are
 * null or empty.
 */
using zaltanix.idlechoco;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.idlechoco
{
    public class SoundData
    {
        public static void GameplaySound(GameObject go, string _defaultSound, string _nameSound = "")
        {
            {
                string newSound = string.IsNullOrEmpty(_nameSound) ? _defaultSound : _nameSound;
                if (string.IsNullOrEmpty(newSound))
                    return;
            }
        }
    }
}
