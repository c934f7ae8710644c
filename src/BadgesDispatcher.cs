using GooglePlayGames;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// Reports achievements to Google Play Games (kept there only while the player is signed in).
    /// </summary>
    public class BadgesDispatcher
    {
        public void UnlockAchievement(string id)
        {
            PlayGamesPlatform.Instance.UnlockAchievement(id);
        }

        /// <summary>
        /// Adds amount steps to an incremental achievement that unlocks at totalSteps.
        /// </summary>
        public void IncrementAchievement(string id, int amount, int totalSteps)
        {
            PlayGamesPlatform.Instance.IncrementAchievement(id, amount, totalSteps);
        }
    }
}
