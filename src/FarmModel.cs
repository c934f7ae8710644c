using System;
using System.Collections.Generic;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// A bought farm while the game runs: its saved state, its data, its staff on the map and the
    /// stats FarmSystem derives from levels and researches. Research-derived values are bonuses
    /// above 1 (0 means no research).
    /// </summary>
    public class FarmModel
    {
        /// <summary>
        /// A full crop or full transport shows its warning while ENABLED; NONE until the first
        /// update after a load or reset.
        /// </summary>
        public enum eWarningMode
        {
            NONE,
            ENABLED,
            DISABLED,
        }

        public FarmModel(FarmDynamicModel dynamicModel, FarmStaticModel staticModel)
        {
            this.dynamicModel = dynamicModel;
            this.staticModel = staticModel;
        }

        public FarmDynamicModel dynamicModel { get; private set; }
        public FarmStaticModel staticModel { get; private set; }

        public CharacterController mayor;
        public CharacterController engineer;
        public CharacterController mechanic;
        public CharacterController scientist;
        public CharacterController premiumScientist;
        public List<CharacterController> farmers { get; private set; } = new List<CharacterController>();
        public List<CharacterController> chefs { get; private set; } = new List<CharacterController>();
        public List<CharacterController> managers { get; private set; } = new List<CharacterController>();

        public List<ResearchModel> researches { get; private set; } = new List<ResearchModel>();
        /// <summary>
        /// One entry per crop, alongside dynamicModel.cropLevels.
        /// </summary>
        public List<int> cropPlantModes { get; private set; } = new List<int>();

        public eWarningMode cropWarningMode;
        public eWarningMode vehicleWarningMode;

        public int fruitLevelDiscovered;
        public int researchLevelsCount;
        public int researchHighestTier;

        /// <summary>
        /// The saved plant count itself, so offline growth written to the dynamic model shows here.
        /// </summary>
        public double plants
        {
            get { return dynamicModel.plants; }
            set { dynamicModel.plants = value; }
        }

        public double maxPlants;
        public float maxPlantsMultiplier;

        /// <summary>
        /// Taps left before the farmers are tired.
        /// </summary>
        public float resistance;
        public int maxResistance;
        public float maxResistanceIncrease;
        /// <summary>
        /// Resistance regained per second.
        /// </summary>
        public float resistanceRegen;
        public float resistanceRegenMultiplier;
        /// <summary>
        /// Seconds until resistance starts to come back.
        /// </summary>
        public float lastClickTimeLeft;

        /// <summary>
        /// Current income factor from tapping; 1 when idle.
        /// </summary>
        public float tapValueMultiplier = 1.0f;
        public float tapValueMultiplierIncrease;
        public float maxTapValueMult;
        public float maxTapValueMultiplierIncrease;

        public float fruitsMultiplier;
        public double fruitValue;
        public float fruitValueMultiplier;

        /// <summary>
        /// Plants per minute the managers add.
        /// </summary>
        public double plantsIncreasePerMin;
        public float plantsIncreasePerMinMultiplier;
        public float plantsIncreasePerMinMultiplierNotPlaying;

        /// <summary>
        /// Fruits per minute all vehicles carry.
        /// </summary>
        public double vehicleCapacity;
        public float vehicleCapacityMultiplier;
        /// <summary>
        /// Boxes per minute the trucks carry.
        /// </summary>
        public double truckCapacity;
        /// <summary>
        /// No research raises the trucks, so this stays 0; it keeps truck capacity in the same
        /// form as vehicle capacity.
        /// </summary>
        public float truckCapacityMultiplier { get; private set; }
        public int maxVehiclesIncrease;

        public float buildingCostMultiplier;
        public float vehicleCostMultiplier;
        public float researchCostMultiplier;

        /// <summary>
        /// Truck capacity in fruits per minute.
        /// </summary>
        public double truckFruitCapacity
        {
            get { return truckCapacity * staticModel.fruits_per_box; }
        }

        /// <summary>
        /// -1 for a crop slot not built yet.
        /// </summary>
        public int GetCropLevel(int cropIndex)
        {
            return cropIndex < dynamicModel.cropLevels.Count ? dynamicModel.cropLevels[cropIndex] : -1;
        }

        /// <summary>
        /// -1 for a truck slot not bought yet.
        /// </summary>
        public int GetTruckLevel(int truckIndex)
        {
            return truckIndex < dynamicModel.truckLevels.Count ? dynamicModel.truckLevels[truckIndex] : -1;
        }

        /// <summary>
        /// Vehicle slots bought.
        /// </summary>
        public int GetNumVehicles()
        {
            int count = 0;
            for (int i = 0; i < dynamicModel.vehicleLevels.Count; i++)
            {
                if (dynamicModel.vehicleLevels[i] >= 0)
                {
                    count++;
                }
            }

            return count;
        }

        public int GetMaxVehicles()
        {
            return staticModel.max_vehicles + maxVehiclesIncrease;
        }

        /// <summary>
        /// 1 when rested, 0 when the farmers cannot tap.
        /// </summary>
        public float GetResistancePercentage()
        {
            return resistance / maxResistance;
        }

        public double GetMaxPlants(int level)
        {
            return staticModel.max_plants[level];
        }

        public double GetFruitValueMultiplier(int level)
        {
            return staticModel.fruit_values[level];
        }

        public double GetVehicleMaxFruits(int level)
        {
            return staticModel.vehicle_max_fruits[level];
        }

        public double GetTruckMaxBoxes(int level)
        {
            return staticModel.truck_max_boxes[level];
        }

        /// <summary>
        /// Fruits per plant per minute, research included.
        /// </summary>
        public float GetTotalFruitsMultiplier()
        {
            return (float)((1 + fruitsMultiplier) * staticModel.fruits_per_plant);
        }

        public double GetPlantsIncreasePerMin()
        {
            return plantsIncreasePerMin * (1 + plantsIncreasePerMinMultiplier);
        }

        public double GetPlantsIncreasePerSec()
        {
            return GetPlantsIncreasePerMin() / 60;
        }

        /// <summary>
        /// Fruits per minute actually carried off: production up to the smaller of vehicle and
        /// truck capacity.
        /// </summary>
        public double GetFruitsProduced()
        {
            return Math.Min(dynamicModel.fruitsProduced, Math.Min(vehicleCapacity, truckFruitCapacity));
        }

        public double ToBoxesAmount(double fruits)
        {
            return fruits / staticModel.fruits_per_box;
        }
    }
}
