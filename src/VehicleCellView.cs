using System.Collections.Generic;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// One vehicle slot of a farm in the shipping depot: a built vehicle, the next slot to buy, or a
    /// locked slot. It is a truck cell on the vehicle tables, with its tap and hold-to-repeat upgrades;
    /// the upgrade press calls the click callback, which buys the next level.
    /// </summary>
    public class VehicleCellView : TruckCellView
    {
        public delegate void OnVehicleCellViewClick(VehicleCellView vehicleCellView);

        /// <summary>
        /// -1 while the slot has no vehicle.
        /// </summary>
        public int vehicleLevel
        {
            get { return truckLevel; }
        }

        /// <summary>
        /// A completed or locked slot has no upgrade, so its press reaches no callback.
        /// </summary>
        public void SetClickCallback(OnVehicleCellViewClick clickCallback)
        {
            SetClickCallback(new OnTruckCellViewClick(cell =>
            {
                if (_buttonState == eButtonState.ENABLED || _buttonState == eButtonState.DISABLED)
                {
                    clickCallback(this);
                }
            }));
        }

        public override void Refresh()
        {
            List<int> vehicleLevels = farmModel.dynamicModel.vehicleLevels;
            truckLevel = dataIndex < vehicleLevels.Count ? vehicleLevels[dataIndex] : -1;
            FarmStaticModel staticModel = farmModel.staticModel;
            _truckMaxLevel = staticModel.vehicle_max_fruits.Length - 1;

            string unit;
            if (truckLevel >= 0)
            {
                builtContainer.SetActive(true);
                nameLabel.text = Language.Get("VEHICLE_" + (truckLevel + 1), "VEHICLES");
                levelLabel.text = (truckLevel + 1).ToString();
                double boxes = farmModel.ToBoxesAmount(staticModel.vehicle_max_fruits[truckLevel]);
                capacityLabel.text = string.Format(Language.Get("UI_VEHICLE_WIDGET_CAPACITY", "UI"), boxes.ToNoDecimalsPerMinuteUnit(out unit) + unit);
            }
            else if (dataIndex == farmModel.GetNumVehicles())
            {
                // The next slot to buy shows its first vehicle and what it would carry.
                builtContainer.SetActive(false);
                nameLabel.text = Language.Get("VEHICLE_1", "VEHICLES");
                double boxes = farmModel.ToBoxesAmount(staticModel.vehicle_max_fruits[0]);
                capacityLabel.text = string.Format(Language.Get("UI_VEHICLE_WIDGET_CAPACITY", "UI"), boxes.ToNoDecimalsPerMinuteUnit(out unit) + unit);
            }
            else
            {
                builtContainer.SetActive(false);
                nameLabel.text = string.Empty;
                capacityLabel.text = string.Empty;
            }

            RefreshPrice();

            _buttonState = eButtonState.NONE;
            RefreshButton();
        }

        protected override double[][] GetPrices(FarmStaticModel staticModel)
        {
            return staticModel.vehicle_prices;
        }

        /// <summary>
        /// A locked slot (past the next one to buy) shows no button; the others follow the money as a
        /// truck cell does.
        /// </summary>
        public override void RefreshButton()
        {
            if (truckLevel >= 0 || dataIndex == farmModel.GetNumVehicles())
            {
                base.RefreshButton();
                return;
            }

            _buttonState = eButtonState.NONE;
            upgradeButton.gameObject.SetActive(false);
            disabledUpgradeButton.gameObject.SetActive(false);
            completedIconObject.SetActive(false);
        }
    }
}
