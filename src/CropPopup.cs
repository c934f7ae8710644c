using System.Collections.Generic;
using TMPro;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The crop (kitchen) popup of one farm: the plants its crops hold and a row per crop to buy or
    /// raise it. MainMenu may open it with no farm (one not owned): then it offers nothing.
    /// </summary>
    public class CropPopup : FarmPopup
    {
        public TextMeshProUGUI maxPlantsLabel;
        public CropCellView[] cropCells;

        [Inject] private GameController _gameController;
        [Inject] private FarmSystem _farmSystem;
        [Inject] private MapSystem _mapSystem;

        public void OnInAnimationStart()
        {
            Refresh();
        }

        private void Refresh()
        {
            RefreshMaxPlants();
            for (int i = 0; i < cropCells.Length; i++)
            {
                CropCellView cell = cropCells[i];
                if (farmModel == null)
                {
                    cell.Hide();
                    continue;
                }

                cell.dataIndex = i;
                cell.SetFarmModel(farmModel);
                cell.SetClickCallback(OnCropCellViewClick);
                cell.Show();
            }
        }

        private void RefreshMaxPlants()
        {
            maxPlantsLabel.text = farmModel == null ? string.Empty
                : string.Format(Language.Get("UI_CROP_POPUP_MAX_PLANTS", "UI"), farmModel.maxPlants.ToDotSeparated());
        }

        /// <summary>
        /// The buttons follow the money while the popup is open.
        /// </summary>
        private void Update()
        {
            if (farmModel == null)
            {
                return;
            }

            for (int i = 0; i < cropCells.Length; i++)
            {
                cropCells[i].RefreshButton();
            }
        }

        /// <summary>
        /// Buys the crop (-1 becomes 0) or raises its level when the money covers the price; every cell is
        /// refreshed, as buying one makes the next one buyable.
        /// </summary>
        public void OnCropCellViewClick(LevelCellView cell)
        {
            GameModel model = _gameController.model;
            if (model.currentMoney < cell.price)
            {
                return;
            }

            List<int> cropLevels = farmModel.dynamicModel.cropLevels;
            while (cropLevels.Count <= cell.dataIndex)
            {
                cropLevels.Add(-1);
            }
            cropLevels[cell.dataIndex] = cell.level + 1;
            model.currentMoney -= cell.price;
            _farmSystem.RefreshMaxPlants(farmModel);
            if (cell.level < 0)
            {
                _mapSystem.RefreshMapCrop(farmModel, cell.dataIndex);
            }
            cell.ShowUpgradeFx();
            // As ShippingDepotPopup after a purchase: a refresh without Show, which would stop a held cell.
            RefreshMaxPlants();
            foreach (CropCellView cropCell in cropCells)
            {
                cropCell.Refresh();
            }
        }
    }
}
