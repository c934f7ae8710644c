using System.Linq;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The premium researches popup (main menu): the premium researches sold by an in-app.
    /// </summary>
    public class PremiumResearchPopup : IdleChocoBasicPopup
    {
        public ResearchWidget[] researchWidgets;

        [Inject] private GameController _gameController;

        public void OnInAnimationStart()
        {
            ResearchWidget.Show(researchWidgets, _gameController.model.premiumResearches
                .Where(research => !string.IsNullOrEmpty(research.staticModel.in_app)), null, OnInAnimationStart);
        }
    }
}
