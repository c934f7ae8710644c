using System.Collections.Generic;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// A farm's saved state. In the level lists -1 marks a slot not bought yet.
    /// </summary>
    public class FarmDynamicModel
    {
        public int id;
        public string templateId;
        public int level;
        public double plants;
        public int extractorLevel;
        /// <summary>
        /// Fruits per minute the plants give, before transport limits.
        /// </summary>
        public double fruitsProduced;
        public List<int> cropLevels = new List<int>();
        public List<int> vehicleLevels = new List<int>();
        public List<int> truckLevels = new List<int>();
    }
}
