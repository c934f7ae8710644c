using System;
using System.Collections.Generic;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// One vehicle slot of a farm in the shipping depot: a built vehicle, the next slot to buy, or a
    /// locked slot. The upgrade press calls the click callback, which buys the next level.
    /// </summary>
    public class VehicleCellView : LevelCellView
    {
        public delegate void OnVehicleCellViewClick(VehicleCellView vehicleCellView);

        /// <summary>
        /// -1 while the slot has no vehicle.
        /// </summary>
        public int vehicleLevel { get { return level; } }

        protected override List<int> levels { get { return farmModel.dynamicModel.vehicleLevels; } }
        protected override double[] amounts { get { return farmModel.staticModel.vehicle_max_fruits; } }

        protected override double[][] GetPrices(FarmStaticModel staticModel)
        {
            return staticModel.vehicle_prices;
        }

        public void SetClickCallback(OnVehicleCellViewClick clickCallback)
        {
            SetClickCallback(new Action<LevelCellView>(cell => clickCallback(this)));
        }

        protected override string GetName(int shownLevel)
        {
            return Language.Get("VEHICLE_" + (shownLevel + 1), "VEHICLES");
        }

        protected override string GetCapacity(double fruits)
        {
            string unit;
            return string.Format(Language.Get("UI_VEHICLE_WIDGET_CAPACITY", "UI"), farmModel.ToBoxesAmount(fruits).ToNoDecimalsPerMinuteUnit(out unit) + unit);
        }
    }
}
