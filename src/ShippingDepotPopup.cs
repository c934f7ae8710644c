/*
 * Shows a farm's shipping depot: vehicle count and total vehicle capacity, truck capacity, live
 * utilization bars, and a scroller of vehicles to buy or upgrade. SetFarmModel has to be called
 * before the popup opens, since Refresh binds the truck widget and scroller to that farm. Update
 * redraws the vehicle bar and truck button each frame until OnOutAnimationStart sets the farm to
 * null. Each upgrade click checks money, raises the stored level, charges the price and refreshes
 * map, capacity and labels.
 */
using Zaltanix.Core.Game.AssetsProviders;
using TMPro;
using UnityEngine;
using Zenject;

namespace zaltanix.idlechoco
{
  public class ShippingDepotPopup : IdleChocoBasicPopup
  {
    public TextMeshProUGUI title;
    public TruckCellView truckWidget;
    public TextMeshProUGUI truckMaxCapacityLabel;
    public CapacityBar truckUtilizationBar;
    public TextMeshProUGUI maxCapacityLabel;
    public CapacityBar utilizationBar;
    public InfoWidget infoWidget;
    public VehiclesScroller vehiclesScroller;
    [Inject]
    private GameController _gameController;
    [Inject]
    private CharacterSystem _characterSystem;
    [Inject]
    private FarmSystem _farmSystem;
    [Inject]
    private MapSystem _mapSystem;
    [Inject]
    private IAssetProvider _assetProvider;

    public FarmModel farmModel { get; private set; }

    public void SetFarmModel(FarmModel newFarmModel)
    {
      this.farmModel = newFarmModel;
    }

    public void OnInAnimationStart()
    {
      this.utilizationBar.Show();
      // The click callback is set before Refresh so the scroller's cells can report clicks once
      // they are shown.
      this.vehiclesScroller.SetClickCallback(new VehicleCellView.OnVehicleCellViewClick(this.OnVehicleCellViewClick));
      this.Refresh();
    }

    private void Refresh()
    {
      this.truckWidget.SetFarmModel(this.farmModel);
      this.truckWidget.SetClickCallback(new TruckCellView.OnTruckCellViewClick(this.OnTruckWidgetClick));
      this.truckWidget.Show();
      this.RefreshMaxCapacity();
      this.RefreshTruckMaxCapacity();
      this.vehiclesScroller.SetFarmModel(this.farmModel);
      this.vehiclesScroller.Show();
      this.infoWidget.HideNow();
    }

    public void OnOutAnimationStart()
    {
      // Setting the farm to null stops the per-frame refresh in Update.
      this.farmModel = null;
      this.infoWidget.Hide();
    }

    public void OnOutAnimationFinish()
    {
      this.vehiclesScroller.Hide();
    }

    private void RefreshMaxCapacity()
    {
      int numVehicles = this.farmModel.GetNumVehicles();
      int maxVehicles = this.farmModel.GetMaxVehicles();
      // The title ends with the farm's vehicle count and maximum, e.g. "3/5".
      this.title.text = Language.Get("UI_SHIPPING_DEPOT_POPUP_TITLE") + " " + numVehicles + "/" + maxVehicles;
      string unitLabel;
      // Vehicle capacity is converted to boxes before being formatted as a whole per-minute amount
      // with its unit label.
      string capacityText = ExtensionsUtil.ToNoDecimalsPerMinuteUnit(this.farmModel.ToBoxesAmount(this.farmModel.vehicleCapacity), out unitLabel);
      this.maxCapacityLabel.text = capacityText + " " + unitLabel;
      this.RefreshUtilizationBar();
    }

    private void RefreshUtilizationBar()
    {
      // The division happens before the float cast.
      this.utilizationBar.SetValue((float) (this.farmModel.dynamicModel.fruitsProduced / this.farmModel.vehicleCapacity));
    }

    private void RefreshTruckMaxCapacity()
    {
      string unitLabel;
      string capacityText = ExtensionsUtil.ToNoDecimalsPerMinuteUnit(this.farmModel.truckCapacity, out unitLabel);
      this.truckMaxCapacityLabel.text = capacityText + " " + unitLabel;
      this.RefreshTruckUtilizationBar();
    }

    private void RefreshTruckUtilizationBar()
    {
      // For the truck bar, produced fruit is first converted to boxes, because truckCapacity is
      // shown without that conversion.
      this.truckUtilizationBar.SetValue((float) (this.farmModel.ToBoxesAmount(this.farmModel.dynamicModel.fruitsProduced) / this.farmModel.truckCapacity));
    }

    private void Update()
    {
      if (this.farmModel == null)
        return;
      this.RefreshUtilizationBar();
      this.truckWidget.RefreshButton();
    }

    public void OnVehicleCellViewClick(VehicleCellView vehicleCellView)
    {
      GameModel model = this._gameController.model;
      // A click the player cannot afford does nothing.
      if (model.currentMoney < vehicleCellView.price)
        return;
      FarmDynamicModel dynamicModel = this.farmModel.dynamicModel;
      // Pads the level list with -1 up to the clicked index; e.g. with 2 entries and index 4,
      // entries 2, 3 and 4 are added as -1 before the new level is written.
      while (dynamicModel.vehicleLevels.Count <= vehicleCellView.dataIndex)
        dynamicModel.vehicleLevels.Add(-1);
      int vehicleLevel = vehicleCellView.vehicleLevel;
      // The new level is one above the cell's current level, so a -1 entry becomes level 0.
      dynamicModel.vehicleLevels[vehicleCellView.dataIndex] = vehicleLevel + 1;
      model.currentMoney -= vehicleCellView.price;
      this._mapSystem.RefreshMapShippingDepot(this.farmModel, vehicleCellView.dataIndex);
      this._farmSystem.RefreshVehicleCapacity(this.farmModel);
      vehicleCellView.Refresh();
      vehicleCellView.ShowUpgradeFx();
      // The scroller gets the level from before the upgrade together with the cell index.
      this.vehiclesScroller.RefreshPrices(vehicleLevel, vehicleCellView.dataIndex);
      this.RefreshMaxCapacity();
      // Quest progress is set to the farm's total vehicle capacity in boxes after the upgrade.
      this._gameController.SetQuestProgress(LocalQuestModel.eType.TRANSPORT_CAPACITY, this.farmModel.ToBoxesAmount(this.farmModel.vehicleCapacity));
    }

    public void OnMaxCapacityInfoButtonClick()
    {
      this.infoWidget.Show();
    }

    private void OnTabButtonClick(RadioButton button)
    {
      TabButton tabButton = (TabButton) button;
      this.SetFarmModel(tabButton.farmModel);
      this.Refresh();
    }

    public void OnTruckWidgetClick(TruckCellView truckCellView)
    {
      GameModel model = this._gameController.model;
      if (model.currentMoney < truckCellView.price)
        return;
      FarmDynamicModel dynamicModel = this.farmModel.dynamicModel;
      // Padding and the level + 1 step work as for vehicles, but on truckLevels.
      while (dynamicModel.truckLevels.Count <= truckCellView.dataIndex)
        dynamicModel.truckLevels.Add(-1);
      dynamicModel.truckLevels[truckCellView.dataIndex] = truckCellView.truckLevel + 1;
      model.currentMoney -= truckCellView.price;
      this._mapSystem.RefreshMapTrucks(this.farmModel, truckCellView.dataIndex);
      this._farmSystem.RefreshTruckCapacity(this.farmModel);
      truckCellView.Refresh();
      truckCellView.ShowUpgradeFx();
      this.RefreshTruckMaxCapacity();
      // Both capacity labels are redrawn, since the truck upgrade changes the truck capacity and
      // the title and vehicle bar are redrawn too.
      this.RefreshMaxCapacity();
    }
  }
}
