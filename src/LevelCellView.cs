using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// One slot of a farm's levelled things (a vehicle, a crop): built, the next one to buy, or
    /// locked. It is a truck cell on its own tables, with the truck cell's tap and hold-to-repeat
    /// upgrades; the upgrade press calls the click callback, which buys the next level.
    /// Subclasses give the saved levels, the amount per level (its length is the number of levels),
    /// the prices, the cost multiplier and the texts.
    /// </summary>
    public abstract class LevelCellView : TruckCellView
    {
        /// <summary>
        /// -1 while the slot is not bought.
        /// </summary>
        public int level { get { return truckLevel; } }

        protected abstract List<int> levels { get; }
        protected abstract double[] amounts { get; }
        protected abstract string GetName(int shownLevel);
        protected abstract string GetCapacity(double amount);

        /// <summary>
        /// A completed or locked slot has no upgrade, so its press reaches no callback.
        /// </summary>
        public void SetClickCallback(Action<LevelCellView> clickCallback)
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
            truckLevel = dataIndex < levels.Count ? levels[dataIndex] : -1;
            _truckMaxLevel = amounts.Length - 1;
            builtContainer.SetActive(truckLevel >= 0);
            if (truckLevel >= 0)
            {
                levelLabel.text = (truckLevel + 1).ToString();
            }

            // The next slot to buy shows its first level and what it would hold.
            bool isShown = truckLevel >= 0 || IsNext();
            int shownLevel = Mathf.Max(truckLevel, 0);
            nameLabel.text = isShown ? GetName(shownLevel) : string.Empty;
            capacityLabel.text = isShown ? GetCapacity(amounts[shownLevel]) : string.Empty;

            RefreshPrice();

            _buttonState = eButtonState.NONE;
            RefreshButton();
        }

        /// <summary>
        /// A locked slot (past the next one to buy) shows no button; the others follow the money as a
        /// truck cell does.
        /// </summary>
        public override void RefreshButton()
        {
            if (truckLevel >= 0 || IsNext())
            {
                base.RefreshButton();
                return;
            }

            _buttonState = eButtonState.NONE;
            upgradeButton.gameObject.SetActive(false);
            disabledUpgradeButton.gameObject.SetActive(false);
            completedIconObject.SetActive(false);
        }

        private bool IsNext()
        {
            return truckLevel < 0 && dataIndex == levels.Count(cellLevel => cellLevel >= 0);
        }
    }
}
