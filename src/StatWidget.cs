/*
 * Displays one player statistic, chosen by the serialized _stat. RefreshStat sets a localized
 * title, an icon for the stats that have one, and a formatted value. Values come from farm model 0
 * or from the game controller's model. Nothing here refreshes on its own, so the owner must call
 * RefreshStat whenever the display should update.
 */
using System;
using Zaltanix.Core.Game.AssetsProviders;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.idlechoco
{
    public class StatWidget : MonoBehaviour
    {
        public enum Stat
        {
            ProductValue,
            VehicleCapacity,
            Extraction,
            ProductSold,
            Birds,
            LifetimeEarning,
            PrestigeMade
        }
        
        // Dependency Injection
        [Inject] private IAssetProvider _assetProvider;
        [Inject] private GameDynamicModel _gameDynamicModel;
        [Inject] private FarmSystem _farmSystem;
        [Inject] private GameController _gameController;

        // UI Variables
        [SerializeField] private TextMeshProUGUI _statLabel;
        [SerializeField] private TextMeshProUGUI _valueLabel;
        [SerializeField] private Image _icon;
        [SerializeField] private Stat _stat;
        
        public void RefreshStat()
        {
            // The title key is the enum name in upper case plus "_STAT", so ProductValue looks up
            // "PRODUCTVALUE_STAT".
            _statLabel.text = Language.Get(_stat.ToString().ToUpper() + "_STAT", "UI");
            RefreshIcon();
            RefreshValue();
        }

        private void RefreshIcon()
        {
            // The icon is re-enabled first because the default branch hides it; otherwise a reused
            // widget would keep it hidden after its stat changed.
            _icon.gameObject.SetActive(true);
            switch (_stat)
            {
                case Stat.ProductValue:
                    _icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_gold_mini");
                    break;
                case Stat.VehicleCapacity:
                    _icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_box");
                    break;
                case Stat.Extraction:
                    _icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_chocolate");
                    break;
                case Stat.LifetimeEarning:
                    _icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_gold_mini");
                    break;
                default:
                    _icon.gameObject.SetActive(false);
                    break;
            }
        }

        private void RefreshValue()
        {
            FarmModel currentFarm = _farmSystem.GetModel(0);
            // Without a farm at index 0 the method returns before writing, so the value label
            // keeps its old text. This also applies to Birds, LifetimeEarning and PrestigeMade,
            // which don't read the farm.
            if (currentFarm == null) return;

            // "-" is kept for any enum value the switch does not handle.
            string text = "-";

            switch (_stat)
            {
                case Stat.ProductValue:
                    text = currentFarm.fruitValue.ToString();
                    break;
                case Stat.VehicleCapacity:
                    // Vehicle capacity is converted into boxes before it is formatted, so the
                    // value is shown in box units.
                    var vehicleCapacityBoxes = currentFarm.ToBoxesAmount(currentFarm.vehicleCapacity);
                    // The formatter returns the number text and outputs a unit suffix separately,
                    // which is appended after a space.
                    text = ExtensionsUtil.ToNoDecimalsPerMinuteUnit(vehicleCapacityBoxes, out string vehicleCapacityUnit);
                    text += $" {vehicleCapacityUnit}";
                    break;
                case Stat.Extraction:
                    text = ExtensionsUtil.ToNoDecimalsPerMinuteUnit(currentFarm.GetPlantsIncreasePerMin(), out string extractionUnit);
                    text += $" {extractionUnit}";
                    break;
                case Stat.ProductSold:
                    text = ExtensionsUtil.ToShortNoDecimalsInUnit(currentFarm.GetFruitsProduced(), out string productSoldUnit);
                    text += $" {productSoldUnit}";
                    break;
                case Stat.Birds:
                    text = _gameController.model.dronesCaught.ToString();
                    break;
                case Stat.LifetimeEarning:
                    text = ExtensionsUtil.ToShortUnit(_gameController.model.totalMoneyEarned, out var lifetimeEarningUnit);
                    text += $" {lifetimeEarningUnit}";
                    break;
                case Stat.PrestigeMade:
                    text = _gameController.model.prestigeDoneCount.ToString();
                    break;
            }
            
            _valueLabel.text = text;
        }
    }
}
