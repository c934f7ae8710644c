namespace zaltanix.idlechoco
{
    /// <summary>
    /// A farm type's data. Tables "per level" are indexed by that level (0 is the first).
    /// </summary>
    public class FarmStaticModel
    {
        public string id;
        /// <summary>
        /// Position of the farm on the map and in the save (0 tomato, 1 banana, 2 coconut, 3
        /// watermelon).
        /// </summary>
        public int type_index;
        /// <summary>
        /// Money to buy the farm (the first farm is given).
        /// </summary>
        public double price;
        /// <summary>
        /// Pooled effect played at the kitchen on each tap.
        /// </summary>
        public string tap_fx;
        /// <summary>
        /// Highest tap multiplier, before research.
        /// </summary>
        public float tap_bonus;
        public float tap_bonus_per_tap;
        /// <summary>
        /// Tap multiplier lost per second.
        /// </summary>
        public float tap_bonus_decay;
        /// <summary>
        /// Seconds without taps before resistance starts to come back.
        /// </summary>
        public float resistance_regen_wait;
        /// <summary>
        /// Taps the farmers can do in a row.
        /// </summary>
        public float max_farmer_resistance;
        /// <summary>
        /// Seconds to regain full resistance.
        /// </summary>
        public float farmer_resistance_regen_time;
        /// <summary>
        /// Fruits per plant per minute.
        /// </summary>
        public double fruits_per_plant;
        public double fruits_per_box;
        /// <summary>
        /// Value of one fruit per farm level; its length is the number of levels.
        /// </summary>
        public double[] fruit_values;
        /// <summary>
        /// Price to discover the fruit of each level.
        /// </summary>
        public double[] discover_prices;
        /// <summary>
        /// Price to evolve the farm to each level.
        /// </summary>
        public double[] evolve_prices;
        /// <summary>
        /// Plants a crop holds, per crop level.
        /// </summary>
        public double[] max_plants;
        /// <summary>
        /// Vehicle slots before research.
        /// </summary>
        public int max_vehicles;
        /// <summary>
        /// Fruits per minute a vehicle carries, per vehicle level.
        /// </summary>
        public double[] vehicle_max_fruits;
        /// <summary>
        /// Per vehicle level: [money] to buy or raise a vehicle to that level.
        /// </summary>
        public double[][] vehicle_prices;
        /// <summary>
        /// Per crop level: [money] to buy or raise a crop to that level.
        /// </summary>
        public double[][] crop_prices;
        /// <summary>
        /// Boxes per minute the truck carries, per truck level.
        /// </summary>
        public double[] truck_max_boxes;
        /// <summary>
        /// Per truck level: [money] to raise the truck to that level.
        /// </summary>
        public double[][] truck_prices;
    }
}
