using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// One vehicle slot of a farm in the shipping depot: a built vehicle, the next slot to buy, or a
    /// locked slot. The upgrade press calls the click callback, which buys the next level.
    /// </summary>
    public class VehicleCellView : MonoBehaviour
    {
        public delegate void OnVehicleCellViewClick(VehicleCellView vehicleCellView);

        public enum eButtonState
        {
            NONE = 0,
            ENABLED = 1,
            DISABLED = 2,
            COMPLETED = 3,
            LOCKED = 4
        }

        public GameObject builtContainer;
        public TextMeshProUGUI nameLabel;
        public TextMeshProUGUI capacityLabel;
        public TextMeshProUGUI levelLabel;
        public BasicButton upgradeButton;
        public BasicButton disabledUpgradeButton;
        public GameObject completedIconObject;

        [Inject] private GameController _gameController;

        public int dataIndex { get; set; }
        public FarmModel farmModel { get; private set; }
        /// <summary>
        /// -1 while the slot has no vehicle.
        /// </summary>
        public int vehicleLevel { get; private set; }
        public double price { get; private set; }

        private OnVehicleCellViewClick _clickCallback;
        private eButtonState _buttonState;
        private int _vehicleMaxLevel;

        public void SetFarmModel(FarmModel newFarmModel)
        {
            farmModel = newFarmModel;
        }

        public void SetClickCallback(OnVehicleCellViewClick clickCallback)
        {
            _clickCallback = clickCallback;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            Refresh();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Refresh()
        {
            List<int> vehicleLevels = farmModel.dynamicModel.vehicleLevels;
            vehicleLevel = dataIndex < vehicleLevels.Count ? vehicleLevels[dataIndex] : -1;
            FarmStaticModel staticModel = farmModel.staticModel;
            _vehicleMaxLevel = staticModel.vehicle_max_fruits.Length - 1;

            string unit;
            if (vehicleLevel >= 0)
            {
                builtContainer.SetActive(true);
                nameLabel.text = Language.Get("VEHICLE_" + (vehicleLevel + 1), "VEHICLES");
                levelLabel.text = (vehicleLevel + 1).ToString();
                double boxes = farmModel.ToBoxesAmount(staticModel.vehicle_max_fruits[vehicleLevel]);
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

        /// <summary>
        /// The price of the next level from the farm's static table, with the vehicle cost
        /// multiplier (a fraction) added on top. At the last level the price keeps its last value.
        /// </summary>
        public void RefreshPrice()
        {
            if (vehicleLevel >= _vehicleMaxLevel)
            {
                return;
            }

            double[] levelPrices = farmModel.staticModel.vehicle_prices[vehicleLevel + 1];
            int currency = 0;
            price = levelPrices[currency];
            price += price * farmModel.vehicleCostMultiplier;

            string unit;
            string priceText = price.ToShortUnit(out unit);
            if (!string.IsNullOrEmpty(unit))
            {
                priceText += " " + unit;
            }
            upgradeButton.label.text = priceText;
            disabledUpgradeButton.label.text = priceText;
        }

        /// <summary>
        /// Shows the enabled upgrade button while the money covers the price, the disabled one
        /// otherwise, the completed icon at the last level and nothing on a locked slot. Objects are
        /// switched only when the state changes.
        /// </summary>
        public void RefreshButton()
        {
            eButtonState newState;
            if (vehicleLevel < 0 && dataIndex != farmModel.GetNumVehicles())
            {
                newState = eButtonState.LOCKED;
            }
            else if (vehicleLevel >= _vehicleMaxLevel)
            {
                newState = eButtonState.COMPLETED;
            }
            else if (_gameController.model.currentMoney < price)
            {
                newState = eButtonState.DISABLED;
            }
            else
            {
                newState = eButtonState.ENABLED;
            }

            if (newState == _buttonState)
            {
                return;
            }

            _buttonState = newState;
            upgradeButton.gameObject.SetActive(newState == eButtonState.ENABLED);
            disabledUpgradeButton.gameObject.SetActive(newState == eButtonState.DISABLED);
            completedIconObject.SetActive(newState == eButtonState.COMPLETED);
        }

        /// <summary>
        /// The upgrade press (inspector wiring); a completed or locked slot has no upgrade.
        /// </summary>
        public void OnUpgradeButtonClick()
        {
            if (_buttonState == eButtonState.COMPLETED || _buttonState == eButtonState.LOCKED)
            {
                return;
            }

            if (_clickCallback != null)
            {
                _clickCallback(this);
            }
        }

        public void ShowUpgradeFx()
        {
            UIPooledParticle fx = WidgetPool.instance.getObject("FX_UpgradeButton", true).GetComponent<UIPooledParticle>();
            Transform fxTransform = fx.transform;
            fxTransform.SetParent(transform);
            fxTransform.localPosition = upgradeButton.transform.localPosition;
            fxTransform.localScale = Vector3.one;
            fxTransform.rotation = Quaternion.identity;
            fx.effect.Play();
        }
    }
}
