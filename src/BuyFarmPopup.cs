using TMPro;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The popup offering the next farm, by its type index.
    /// </summary>
    public class BuyFarmPopup : IdleChocoBasicPopup
    {
        public TextMeshProUGUI farmLabel;

        [Inject] private GameStaticModel _gameStaticModel;

        public int farmTypeIndex { get; private set; }

        /// <summary>
        /// Keeps the farm type index and shows that farm's name.
        /// </summary>
        public void SetFarmTypeIndex(int newFarmTypeIndex)
        {
            farmTypeIndex = newFarmTypeIndex;
            farmLabel.text = Language.Get(_gameStaticModel.GetFarmByTypeIndex(farmTypeIndex).id, "FARMS");
        }
    }
}
