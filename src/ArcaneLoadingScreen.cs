/*
 * Hides the two seed counters as its opening animation starts, takes their numbers through the two
 * setters, and shows them again in ShowUiCanvasGroup. The setters can fill the labels while the
 * counters are still hidden.
 */
using TMPro;
using Zaltanix.Core.Game.Utils.ExtensionMethods;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The arcane (ancient seeds) sequence screen. Its seed counters stay hidden when it opens until
    /// ShowUiCanvasGroup.
    /// </summary>
    public class ArcaneLoadingScreen : IdleChocoBasicMenu
    {
        public TextMeshProUGUI totalSeedsLabel;
        public TextMeshProUGUI seedsEarnedLabel;

        public void OnInAnimationStart()
        {
            totalSeedsLabel.gameObject.SetActive(false);
            seedsEarnedLabel.gameObject.SetActive(false);
        }

        public void SetTotalSeeds(double seeds)
        {
            totalSeedsLabel.text = seeds.ToDotSeparated();
        }

        public void SetSeedsEarned(double seeds)
        {
            // The earned count carries a leading '+'.
            seedsEarnedLabel.text = "+" + seeds.ToDotSeparated();
        }

        public void ShowUiCanvasGroup()
        {
            totalSeedsLabel.gameObject.SetActive(true);
            seedsEarnedLabel.gameObject.SetActive(true);
        }
    }
}
