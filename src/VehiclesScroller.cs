using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The shipping depot's list of vehicle slots: one cell of its view list per vehicle slot of the
    /// farm (up to the farm's maximum), the rest hidden.
    /// </summary>
    public class VehiclesScroller : MonoBehaviour
    {
        public VehicleCellView[] cells;

        private VehicleCellView.OnVehicleCellViewClick _clickCallback;
        private FarmModel _farmModel;
        private int _shownCellCount;

        public void SetClickCallback(VehicleCellView.OnVehicleCellViewClick clickCallback)
        {
            _clickCallback = clickCallback;
        }

        public void SetFarmModel(FarmModel farmModel)
        {
            _farmModel = farmModel;
            _shownCellCount = Mathf.Min(farmModel.GetMaxVehicles(), cells.Length);
            for (int i = 0; i < cells.Length; i++)
            {
                VehicleCellView cell = cells[i];
                if (i < _shownCellCount)
                {
                    cell.dataIndex = i;
                    cell.SetFarmModel(farmModel);
                    cell.SetClickCallback(_clickCallback);
                    cell.Show();
                }
                else
                {
                    cell.Hide();
                }
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// After the vehicle at dataIndex went up from previousLevel: buying an empty slot (-1) makes the
        /// next slot the one to buy, so that cell is refreshed whole; every other cell refreshes its
        /// price and button.
        /// </summary>
        public void RefreshPrices(int previousLevel, int dataIndex)
        {
            for (int i = 0; i < _shownCellCount; i++)
            {
                VehicleCellView cell = cells[i];
                if (previousLevel < 0 && i == dataIndex + 1)
                {
                    cell.Refresh();
                }
                else
                {
                    cell.RefreshPrice();
                    cell.RefreshButton();
                }
            }
        }

        /// <summary>
        /// The buttons follow the money every frame while the list is shown.
        /// </summary>
        private void Update()
        {
            if (_farmModel == null)
            {
                return;
            }

            for (int i = 0; i < _shownCellCount; i++)
            {
                cells[i].RefreshButton();
            }
        }
    }
}
