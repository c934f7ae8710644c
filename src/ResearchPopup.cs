using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The research popup of one farm, or of none (MainMenu's research button): then of the first farm.
    /// </summary>
    public class ResearchPopup : FarmPopup
    {
        public ResearchWidget[] researchWidgets;

        [Inject] private FarmSystem _farmSystem;

        public void OnInAnimationStart()
        {
            if (farmModel == null)
                SetFarmModel(_farmSystem.GetModel(0));
            Refresh();
        }

        private void Refresh()
        {
            ResearchWidget.Show(researchWidgets, farmModel.researches, farmModel, Refresh);
        }
    }
}
