using TMPro;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// A popup about one farm, or about none: keeps the farm and shows its name.
    /// </summary>
    public class FarmPopup : IdleChocoBasicPopup
    {
        public TextMeshProUGUI farmLabel;

        public FarmModel farmModel { get; private set; }

        /// <summary>
        /// Keeps the farm and shows its name (empty without a farm).
        /// </summary>
        public void SetFarmModel(FarmModel newFarmModel)
        {
            farmModel = newFarmModel;
            farmLabel.text = farmModel == null ? string.Empty : Language.Get(farmModel.staticModel.id, "FARMS");
        }
    }
}
