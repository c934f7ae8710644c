using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// One slot of a farm's levelled things (a vehicle, a crop): built, the next one to buy, or
    /// locked. The upgrade press calls the click callback, which buys the next level.
    /// Subclasses give the saved levels, the amount per level (its length is the number of levels),
    /// the prices, the cost multiplier and the texts.
    /// </summary>
    public abstract class LevelCellView : MonoBehaviour
    {
        public GameObject builtContainer;
        public TextMeshProUGUI nameLabel;
        public TextMeshProUGUI capacityLabel;
        public TextMeshProUGUI levelLabel;
        public PriceButton upgradeButton;

        public int dataIndex { get; set; }
        public FarmModel farmModel { get; private set; }
        /// <summary>
        /// -1 while the slot is not bought.
        /// </summary>
        public int level { get; private set; }
        public double price { get { return upgradeButton.price; } }

        protected abstract List<int> levels { get; }
        protected abstract double[] amounts { get; }
        protected abstract double[][] prices { get; }
        protected abstract float costMultiplier { get; }
        protected abstract string GetName(int shownLevel);
        protected abstract string GetCapacity(double amount);
        private System.Action<LevelCellView> _clickCallback;

        public void SetClickCallback(System.Action<LevelCellView> clickCallback)
        {
            _clickCallback = clickCallback;
        }

        public void SetFarmModel(FarmModel newFarmModel)
        {
            farmModel = newFarmModel;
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
            level = dataIndex < levels.Count ? levels[dataIndex] : -1;
            builtContainer.SetActive(level >= 0);
            if (level >= 0)
            {
                levelLabel.text = (level + 1).ToString();
            }

            // The next slot to buy shows its first level and what it would hold.
            bool isShown = level >= 0 || IsNext();
            int shownLevel = Mathf.Max(level, 0);
            nameLabel.text = isShown ? GetName(shownLevel) : string.Empty;
            capacityLabel.text = isShown ? GetCapacity(amounts[shownLevel]) : string.Empty;

            RefreshPrice();
            RefreshButton();
        }

        /// <summary>
        /// The price of the next level from the table, with the cost multiplier (a fraction) added
        /// on top. At the last level the price keeps its last value.
        /// </summary>
        public void RefreshPrice()
        {
            if (level >= amounts.Length - 1)
            {
                return;
            }

            double levelPrice = prices[level + 1][0];
            upgradeButton.SetPrice(levelPrice + levelPrice * costMultiplier);
        }

        /// <summary>
        /// Locked unless bought or next, completed at the last level, else following the money.
        /// </summary>
        public void RefreshButton()
        {
            if (level < 0 && !IsNext())
            {
                upgradeButton.Refresh(PriceButton.eButtonState.LOCKED);
            }
            else if (level >= amounts.Length - 1)
            {
                upgradeButton.Refresh(PriceButton.eButtonState.COMPLETED);
            }
            else
            {
                upgradeButton.Refresh();
            }
        }

        /// <summary>
        /// The upgrade press (inspector wiring); a completed or locked slot has no upgrade.
        /// </summary>
        public void OnUpgradeButtonClick()
        {
            if (upgradeButton.state == PriceButton.eButtonState.COMPLETED || upgradeButton.state == PriceButton.eButtonState.LOCKED)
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

        private bool IsNext()
        {
            return level < 0 && dataIndex == levels.Count(cellLevel => cellLevel >= 0);
        }
    }
}
