using TMPro;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The screen shown while a farm evolves: the farm's name and its new level.
    /// </summary>
    public class EvolutionLoadingScreen : IdleChocoBasicMenu
    {
        public TextMeshProUGUI farmLabel;
        public TextMeshProUGUI levelLabel;

        public FarmModel farmModel { get; private set; }

        public void SetFarmModel(FarmModel newFarmModel)
        {
            farmModel = newFarmModel;
            farmLabel.text = Language.Get(farmModel.staticModel.id, "FARMS");
            levelLabel.text = (farmModel.dynamicModel.level + 1).ToString();
        }
    }
}
