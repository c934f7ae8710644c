/*
 * Scroller cell for one vehicle slot of a farm, with dataIndex as the slot. SetFarmModel and
 * SetClickCallback must run before Show, which resets hold state, caches a shared icon colour once
 * and calls Refresh. Refresh reads the slot's truck level. Built slots show level, icon, capacity
 * and the next level's extra capacity; the slot just past the last vehicle shows an add icon;
 * later slots hide the built container. Refresh then prices the next level and sets the button
 * state. A click upgrades once, while holding for half a second repeats upgrades every 0.1 seconds
 * as long as the button is enabled. Upgrading only calls the click callback. Subclasses can swap
 * the price table, multiplier, Refresh and RefreshButton.
 */
using System.Collections;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.idlechoco
{
    public class TruckCellView : MonoBehaviour, IEnhancedScrollerCellView
    {
        public delegate void OnTruckCellViewClick(TruckCellView truckCellView);
        
        /// <summary>
        /// RefreshButton caches the state so it toggles button objects only on a change; NONE
        /// forces a full re-apply after Refresh.
        /// </summary>
        public enum eButtonState
        {
            NONE = 0,
            ENABLED = 1,
            DISABLED = 2,
            COMPLETED = 3
        }
        
        public Image icon;
        public GameObject builtContainer;
        public TextMeshProUGUI nameLabel;
        public TextMeshProUGUI capacityLabel;
        public TextMeshProUGUI nextLevelCapacityLabel;
        public TextMeshProUGUI levelLabel;
        public BasicButton upgradeButton;
        public BasicButton disabledUpgradeButton;
        public GameObject completedIconObject;
        
        // Dependency Injection
        [Inject] private ColorLibrary _colorLibrary;
        [Inject] private GameController _gameController;
        [Inject] private IAssetProvider _assetProvider;
        
        // Variables
        public string cellIdentifier { get; set; }
        public int cellIndex { get; set; }
        public int dataIndex { get; set; }
        public bool active { get; set; }
        public bool isInjected { get; set; }
        public FarmModel farmModel { get; private set; }
        public double price { get; protected set; }
        public int truckLevel { get; protected set; }
        private OnTruckCellViewClick _clickCallback;
        /// <summary>
        /// Static, so it is shared by every cell and filled only by the first Show, guarded by
        /// _isStaticInitialized.
        /// </summary>
        private static Color _addIconColor;
        protected eButtonState _buttonState;
        protected int _truckMaxLevel;
        /// <summary>
        /// Seconds left before a press turns into repeated upgrades; a value of zero or less means
        /// the hold has already fired.
        /// </summary>
        private float _holdTimeLeft;
        private Coroutine _refreshButtonHoldCoroutine;
        /// <summary>
        /// Set when the pointer leaves the button, so OnUpgradeButtonClick ignores the click that
        /// follows.
        /// </summary>
        private bool _pointerExitedButton;
        private static bool _isStaticInitialized;

        public void SetFarmModel(FarmModel newFarmModel)
        {
            farmModel = newFarmModel;
        }

        public void SetClickCallback(OnTruckCellViewClick clickCallback)
        {
            _clickCallback = clickCallback;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            _pointerExitedButton = false;
            StopRefreshButtonHold();

            if (!_isStaticInitialized)
            {
                _isStaticInitialized = true;
                _addIconColor = _colorLibrary.GetAssociatedColor("addCropIcon");
            }

            Refresh();
        }

        public virtual void Refresh()
        {
            truckLevel = farmModel.GetTruckLevel(dataIndex);
            // The highest level is the last index of truck_max_boxes: five entries allow levels 0
            // to 4, so the maximum is 4.
            _truckMaxLevel = farmModel.staticModel.truck_max_boxes.Length - 1;
            FarmStaticModel staticModel = farmModel.staticModel;

            if (truckLevel >= 0)
            {
                builtContainer.SetActive(true);
                // Levels are shown one-based, and the icon name uses the same offset: level 0
                // shows "1" and loads "icon_transport_1".
                levelLabel.text = (truckLevel + 1).ToString();
                icon.sprite = _assetProvider.ProvideResourceByName<Sprite>($"icon_transport_{truckLevel + 1}");
                icon.color = Color.white;
                icon.SetNativeSize();

                double boxesAmount = staticModel.truck_max_boxes[truckLevel];
                string unit;
                capacityLabel.text = string.Format(Language.Get("UI_VEHICLE_WIDGET_CAPACITY", "UI"), boxesAmount.ToNoDecimalsPerMinuteUnit(out unit) + unit);

                // The next-level label shows only the gain. Example: 10 boxes now and 15 at the
                // next level show 5.
                if (truckLevel < _truckMaxLevel)
                {
                    double nextLevelBoxesAmount = staticModel.truck_max_boxes[truckLevel + 1];
                    double extraBoxesAmount = nextLevelBoxesAmount - boxesAmount;
                    nextLevelCapacityLabel.text = string.Format(Language.Get("UI_VEHICLE_WIDGET_NEXT_LEVEL_CAPACITY", "UI"), extraBoxesAmount.ToNoDecimalsPerMinuteUnit(out unit) + unit);
                }
                else
                {
                    nextLevelCapacityLabel.text = string.Empty;
                }
            }
            else if (dataIndex == farmModel.GetNumVehicles())
            {
                builtContainer.SetActive(false);
                icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_add");
                icon.color = _addIconColor;
                icon.SetNativeSize();

                // truckLevel is below zero in this branch, so a level of -1 reads entry 0 of
                // vehicle_max_fruits.
                double nextLevelNumFruits = staticModel.vehicle_max_fruits[truckLevel + 1];
                string unit;
                capacityLabel.text = string.Format(Language.Get("UI_VEHICLE_WIDGET_CAPACITY", "UI"), nextLevelNumFruits.ToShortUnit(out unit) + unit);
            }
            else
            {
                builtContainer.SetActive(false);
            }

            // The name key also uses truckLevel + 1, for example "VEHICLE_1" for level 0.
            nameLabel.text = Language.Get("VEHICLE_" + (truckLevel + 1), "VEHICLES");
            RefreshPrice();

            // Resetting to NONE lets RefreshButton recompute everything, including leaving the
            // sticky COMPLETED state.
            _buttonState = eButtonState.NONE;
            RefreshButton();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void RefreshCellView()
        {
            
        }

        /// <summary>
        /// Unity stops a disabled object's coroutines, so the stored handle is dropped along with
        /// the model and the callback.
        /// </summary>
        void OnDisable()
        {
            farmModel = null;
            _clickCallback = null;
            _refreshButtonHoldCoroutine = null;
        }

        public void RefreshPrice()
        {
            // At the maximum level no price is computed, and price keeps its previous value.
            if (truckLevel < _truckMaxLevel)
            {
                FarmStaticModel staticModel = farmModel.staticModel;
                // The table is indexed by the next level and then by currency, and only currency 0
                // is used.
                double[] truckPrice = GetPrices(staticModel)[truckLevel + 1];
                int currency = 0;
                price = truckPrice[currency];
                // The multiplier adds a fraction of the base price: 100 with a multiplier of 0.2
                // gives 120.
                price += price * GetCostMultiplier();

                string unit;
                string priceStr = price.ToShortUnit(out unit);
                if (!string.IsNullOrEmpty(unit))
                {
                    priceStr += " " + unit;
                }
                upgradeButton.label.text = priceStr;
                disabledUpgradeButton.label.text = upgradeButton.label.text;
            }
        }

        /// <summary>
        /// The price table by level and the cost multiplier: the trucks' here.
        /// </summary>
        protected virtual double[][] GetPrices(FarmStaticModel staticModel)
        {
            return staticModel.truck_prices;
        }

        protected virtual float GetCostMultiplier()
        {
            return farmModel.vehicleCostMultiplier;
        }

        public virtual void RefreshButton()
        {
            // COMPLETED stays set until Refresh resets the state to NONE.
            if (_buttonState == eButtonState.COMPLETED)   return;

            if (truckLevel >= _truckMaxLevel)
            {
                _buttonState = eButtonState.COMPLETED;
                disabledUpgradeButton.gameObject.SetActive(false);
                upgradeButton.gameObject.SetActive(false);
                completedIconObject.SetActive(true);
                return;
            }

            // Only the first pass after Refresh hides the completed icon.
            if (_buttonState == eButtonState.NONE)
            {
                completedIconObject.SetActive(false);
            }

            GameModel gameModel = _gameController.model;
            // Compares current money with the price from RefreshPrice; the branches below toggle
            // button objects only when the state actually changes.
            if (gameModel.currentMoney < price)
            {
                if (_buttonState != eButtonState.DISABLED)
                {
                    _buttonState = eButtonState.DISABLED;
                    disabledUpgradeButton.gameObject.SetActive(true);
                    upgradeButton.gameObject.SetActive(false);
                }
            }
            else
            {
                if (_buttonState != eButtonState.ENABLED)
                {
                    _buttonState = eButtonState.ENABLED;
                    disabledUpgradeButton.gameObject.SetActive(false);
                    upgradeButton.gameObject.SetActive(true);
                }
            }
        }
        
        public void OnButtonPointerDown()
        {
            _pointerExitedButton = false;
            _refreshButtonHoldCoroutine = StartCoroutine(RefreshButtonHold());
        }

        public void OnButtonPointerUp()
        {
            StopRefreshButtonHold();
        }

        public void OnButtonPointerExit()
        {
            _pointerExitedButton = true;
            StopRefreshButtonHold();
        }
        
        private IEnumerator RefreshButtonHold()
        {
            // The half-second delay is counted down frame by frame with deltaTime before repeating
            // starts.
            _holdTimeLeft = 0.5f;
            while (_holdTimeLeft >= 0)
            {
                yield return null;
                _holdTimeLeft -= Time.deltaTime;
            }

            // Repeats until something calls RefreshButton and moves the state off ENABLED, or
            // until pointer up or exit stops the coroutine.
            while (_buttonState == eButtonState.ENABLED)
            {
                Upgrade();
                yield return new WaitForSeconds(0.1f);
            }
        }

        private void StopRefreshButtonHold()
        {
            if (_refreshButtonHoldCoroutine != null)
            {
                StopCoroutine(_refreshButtonHoldCoroutine);
                _refreshButtonHoldCoroutine = null;
            }
        }

        public void OnUpgradeButtonClick()
        {
            // The single click is skipped when a hold coroutine is running and its delay has
            // passed, or when the pointer left the button.
            if ((_refreshButtonHoldCoroutine != null && _holdTimeLeft <= 0) || _pointerExitedButton)   return;
            
            StopRefreshButtonHold();
            Upgrade();
        }

        private void Upgrade()
        {
            if (_clickCallback != null)
            {
                _clickCallback(this);
            }
        }

        public void ShowUpgradeFx()
        {
            // A pooled particle is parented to this cell, placed at the upgrade button's local
            // position with reset scale and rotation, then played.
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
