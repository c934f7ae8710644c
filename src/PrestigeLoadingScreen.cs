using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The prestige sequence screen: the arcane screen's seed counters over a coloured background.
    /// </summary>
    public class PrestigeLoadingScreen : ArcaneLoadingScreen
    {
        public Image background;

        public void SetBackgroundColor(Color color)
        {
            background.color = color;
        }
    }
}
