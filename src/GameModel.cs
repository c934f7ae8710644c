using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Model.Quests;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The running game's state beyond the farms, built from a save by GameController. The
    /// research-derived values are bonuses above 1 (0 means no research).
    /// </summary>
    public class GameModel
    {
        public double currentMoney;
        /// <summary>
        /// Money per second with boosters and tap bonus.
        /// </summary>
        public double moneyEarnings;
        /// <summary>
        /// Money per second before boosters and tap bonus.
        /// </summary>
        public double baseMoneyEarnings;
        public double totalMoneyEarned;

        public double infinitySeeds;
        /// <summary>
        /// Income bonus per infinity seed.
        /// </summary>
        public float infinitySeedBonus;
        public float infinitySeedBonusIncrease;
        public float infinitySeedEarnedMultiplier;
        public float crowRewardBonusMultiplier;
        /// <summary>
        /// Seconds added to each silo's duration.
        /// </summary>
        public float siloDurationIncrease;
        /// <summary>
        /// Taps per second while the belt is held; 0 when holding does nothing.
        /// </summary>
        public int holdPlants;
        public int videoPowerUpTimeIncrease;
        public int maxVideoPowerUpTimeIncrease;
        public bool multiFarmTap;

        public int dronesCaught;
        public int prestigeDoneCount;
        public int finishVideoPowerUpTimestamp;
        public int videoPrizeToCollect;
        /// <summary>
        /// Server time of the last save.
        /// </summary>
        public int timestamp;
        /// <summary>
        /// Progress by tutorial progress id.
        /// </summary>
        public Dictionary<string, int> tutorialProgress = new Dictionary<string, int>();
        /// <summary>
        /// Server time each booster ends, by eBoosterId name.
        /// </summary>
        public Dictionary<string, int> boosterEndTimestamps = new Dictionary<string, int>();
        public SilosModel silos;

        /// <summary>
        /// Every premium research of the data, bought or not (level 0).
        /// </summary>
        public List<ResearchModel> premiumResearches { get; private set; } = new List<ResearchModel>();

        public LocalQuestModel currentLocalQuest;
        public Quest currentQuest;
        public LocalQuestModel currentLocalChallenge;
        public Quest currentChallenge;
        /// <summary>
        /// Finished challenges by quest group id.
        /// </summary>
        public Dictionary<int, LocalQuestModel> currentLocalChallenges = new Dictionary<int, LocalQuestModel>();

        /// <summary>
        /// Earned money also counts towards the lifetime total.
        /// </summary>
        public void AddMoney(double amount)
        {
            currentMoney += amount;
            totalMoneyEarned += amount;
        }

        /// <summary>
        /// 0 for a booster never used.
        /// </summary>
        public int GetBoosterEndTimestamp(BoosterStaticModel.eBoosterId boosterId)
        {
            int endTimestamp;
            boosterEndTimestamps.TryGetValue(boosterId.ToString(), out endTimestamp);
            return endTimestamp;
        }

        /// <summary>
        /// Searches the premium researches; null when none has that id.
        /// </summary>
        public ResearchModel GetResearchByTemplateId(string templateId)
        {
            for (int i = 0; i < premiumResearches.Count; i++)
            {
                if (premiumResearches[i].templateId == templateId)
                {
                    return premiumResearches[i];
                }
            }

            return null;
        }

        /// <summary>
        /// 0 for a tutorial never started.
        /// </summary>
        public int GetTutorialProgress(string progressId)
        {
            int progress;
            tutorialProgress.TryGetValue(progressId, out progress);
            return progress;
        }

        public void SetTutorialProgress(string progressId, int progress)
        {
            tutorialProgress[progressId] = progress;
        }
    }
}
