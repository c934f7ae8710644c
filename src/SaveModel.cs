using System.Collections.Generic;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The saved game, as kept on the device and on the server.
    /// </summary>
    public class SaveModel
    {
        private const double STARTER_MONEY = 100;
        private const double STARTER_PLANTS = 10;

        public double money;
        public int silos;
        public double infinitySeeds;
        public double totalMoneyEarned;
        public int dronesCatched;
        public int prestigeDoneCount;
        public int finishVideoPowerUpTimestamp;
        public int videoPrizeToCollect;
        /// <summary>
        /// Server time of the save; negative for a save never played, which earns no offline
        /// income.
        /// </summary>
        public int timestamp;
        public Dictionary<string, int> tutorialProgress = new Dictionary<string, int>();
        public LocalQuestModel currentQuest;
        public Dictionary<string, int> boosterEndTimestamps = new Dictionary<string, int>();
        /// <summary>
        /// Finished challenges by quest group id.
        /// </summary>
        public Dictionary<int, LocalQuestModel> currentLocalChallenges = new Dictionary<int, LocalQuestModel>();
        public SaveFarmModel[] farms;

        /// <summary>
        /// A new game: the tomato farm as a starter farm, one silo and a little money.
        /// </summary>
        public static SaveModel CreateStarterSave()
        {
            SaveModel saveModel = new SaveModel();
            saveModel.money = STARTER_MONEY;
            saveModel.silos = 1;
            saveModel.timestamp = -1;
            saveModel.farms = new SaveFarmModel[] { CreateStarterFarm() };
            return saveModel;
        }

        /// <summary>
        /// A new farm: level 0 with one crop, one vehicle and one truck and a few plants already
        /// growing.
        /// </summary>
        public static SaveFarmModel CreateStarterFarm()
        {
            SaveFarmModel farm = new SaveFarmModel();
            farm.plants = STARTER_PLANTS;
            farm.cropLevels = new int[] { 0 };
            farm.vehicleLevels = new int[] { 0 };
            farm.truckLevels = new int[] { 0 };
            return farm;
        }
    }
}
