// Stand-in for the EnhancedScroller asset: IEnhancedScrollerCellView (what a scroller knows of a cell view).
namespace EnhancedUI.EnhancedScroller
{
    /// <summary>
    /// A cell of the scroller: its kind, its place among the cells and in the data, whether it is
    /// in use, and a refresh of what it shows.
    /// </summary>
    public interface IEnhancedScrollerCellView
    {
        string cellIdentifier { get; set; }
        int cellIndex { get; set; }
        int dataIndex { get; set; }
        bool active { get; set; }

        void RefreshCellView();
    }
}
