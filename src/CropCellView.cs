using System.Collections.Generic;
using Zaltanix.Core.Game.Utils.ExtensionMethods;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// One crop of a farm in the crop popup: bought, the next one to buy, or locked, with the plants
    /// it holds.
    /// </summary>
    public class CropCellView : LevelCellView
    {
        protected override List<int> levels { get { return farmModel.dynamicModel.cropLevels; } }
        protected override double[] amounts { get { return farmModel.staticModel.max_plants; } }

        protected override double[][] GetPrices(FarmStaticModel staticModel)
        {
            return staticModel.crop_prices;
        }

        protected override float GetCostMultiplier()
        {
            return farmModel.buildingCostMultiplier;
        }

        protected override string GetName(int shownLevel)
        {
            return string.Format(Language.Get("UI_CROP_WIDGET_NAME", "UI"), dataIndex + 1);
        }

        protected override string GetCapacity(double plants)
        {
            return string.Format(Language.Get("UI_CROP_WIDGET_CAPACITY", "UI"), plants.ToDotSeparated());
        }
    }
}
