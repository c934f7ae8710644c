using System.Collections.Generic;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// One farm in a save; saves keep farms in type order.
    /// </summary>
    public class SaveFarmModel
    {
        public int level;
        public double plants;
        public int extractorLevel;
        public int fruitLevelDiscovered;
        public int[] cropLevels;
        public int[] vehicleLevels;
        public int[] truckLevels;
        /// <summary>
        /// Research level by research id; researches at level 0 may be left out.
        /// </summary>
        public Dictionary<string, int> researchLevels = new Dictionary<string, int>();
    }
}
