using TMPro;
using UnityEngine;
using Zaltanix.Core.Game.Utils.ExtensionMethods;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// One farm's plants bar on the main menu; its button opens the farm's evolution popup.
    /// </summary>
    public class PlantBarWidget : MonoBehaviour
    {
        public RadioButton button;
        public TextMeshProUGUI plantsLabel;
        public ParticleSystem addPlantsFx;

        public FarmModel farmModel { get; private set; }

        public void SetFarmModel(FarmModel newFarmModel)
        {
            farmModel = newFarmModel;
            plantsLabel.text = farmModel.plants.ToDotSeparated();
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
