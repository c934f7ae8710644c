// Stand-in for the EnhancedScroller asset: IEnhancedScrollerCellView (what a scroller knows of a cell view).
namespace EnhancedUI.EnhancedScroller
{
    /// <summary>
    /// A cell of the scroller.
    /// </summary>
    public interface IEnhancedScrollerCellView
    {
    }
}
