namespace Zaltanix.Core.Game.Audio
{
    public class AudioSystem
    {
        /// <summary>
        /// The sound categories that are muted and unmuted together.
        /// </summary>
        public enum ECategory
        {
            MUSIC,
            AMBIENCE,
            UI,
            SFX
        }
    }
}
