/*
 * Declares a list that builds rows from a Template factory, takes items through SetSource, and
 * reports the visible index; RowVisibility selects where ScrollToIndex places a row.
 */
namespace Pelbedor.Components
{
    public interface IAVListView : IAVComponent, IAVSizeable
    {
        Action<int>? OnVisibleIndexChanged { get; set; }
        Func<IAVListViewCell>? Template { get; set; }
        int RowHeight { get; set; }
        /// <summary>
        /// The constraint T : IAVListViewItem lets a List of a concrete item type be passed
        /// directly, which List invariance would not allow if the parameter were
        /// List&lt;IAVListViewItem&gt;.
        /// </summary>
        void SetSource<T>(List<T> items) where T : IAVListViewItem;
        void ReloadData();
        void ScrollToIndex(int index, RowVisibility rowVisibility, bool animated);
        void Reload(IAVListViewItem cell, int index);
    }

    public enum RowVisibility
    {
        Top,
        Middle,
        Bottom,
        MakeVisible
    }
}
