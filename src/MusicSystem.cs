using System.Collections.Generic;
using UnityEngine;
using Zaltanix.Core.Game.Audio;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The game's music and sounds. Nothing is heard here: the sounds played in the last frame are
    /// kept in recentSounds, and whether the music plays in isMusicPlaying. Each AudioSystem category's mute
    /// state is kept in PlayerPrefs. The music plays while neither MUSIC (the player's setting) nor
    /// UI (muted by the cutscenes around their own jingles) is muted; sounds play unless AMBIENCE
    /// (the player's sound effects setting) is muted.
    /// </summary>
    public class MusicSystem
    {
        private const string MUTE_KEY_PREFIX = "AudioMute_";
        private const string CROP_TAP_SOUND = "crop_tap";
        private const string CROP_FAIL_SOUND = "crop_fail";
        private const string CHARACTER_VOICE_SOUND = "character_voice";

        private bool _isEnabled;

        /// <summary>
        /// The sounds played since the last UpdateSystem, in order.
        /// </summary>
        public List<string> recentSounds { get; } = new List<string>();

        public bool isMusicPlaying { get; private set; }

        public void Enable()
        {
            _isEnabled = true;
            RefreshMusic();
        }

        /// <summary>
        /// The music follows the mute states each frame.
        /// </summary>
        public void UpdateSystem(float deltaTime)
        {
            recentSounds.Clear();
            RefreshMusic();
        }

        /// <summary>
        /// Plays nameSound, or defaultSound when nameSound is empty.
        /// </summary>
        public void PlayUISound(string defaultSound, string nameSound = "")
        {
            PlaySound(string.IsNullOrEmpty(nameSound) ? defaultSound : nameSound);
        }

        public void PlayCharacterVoice()
        {
            PlaySound(CHARACTER_VOICE_SOUND);
        }

        public void PlayCropTap()
        {
            PlaySound(CROP_TAP_SOUND);
        }

        public void PlayCropFail()
        {
            PlaySound(CROP_FAIL_SOUND);
        }

        public bool IsMute(AudioSystem.ECategory category)
        {
            return PlayerPrefs.GetInt(MUTE_KEY_PREFIX + category, 0) == 1;
        }

        public void Mute(AudioSystem.ECategory category)
        {
            PlayerPrefs.SetInt(MUTE_KEY_PREFIX + category, 1);
        }

        public void Unmute(AudioSystem.ECategory category)
        {
            PlayerPrefs.SetInt(MUTE_KEY_PREFIX + category, 0);
        }

        private void PlaySound(string sound)
        {
            if (!string.IsNullOrEmpty(sound) && !IsMute(AudioSystem.ECategory.AMBIENCE))
            {
                recentSounds.Add(sound);
            }
        }

        private void RefreshMusic()
        {
            isMusicPlaying = _isEnabled && !IsMute(AudioSystem.ECategory.MUSIC) && !IsMute(AudioSystem.ECategory.UI);
        }
    }
}
