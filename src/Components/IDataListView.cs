/*
 * Declares a table component whose rows are string arrays, with array-based settings for widths,
 * text alignment, fonts and colours, and calls to add images, badges, potential views, percent
 * bars and popovers. Rows are also held as RowItem lists with ids and metadata, and can be
 * filtered, ordered, selected, hidden and refreshed. Build sits beside the Add and Set calls.
 */
using Pelbedor.Core;
using Pelbedor.Notifications;

namespace Pelbedor.Components
{
    public enum ParallelOptions
    {
        None,
        Fill
    }

    public interface IDataListView : IAVComponent
    {
        /// <summary>
        /// Items is get-only, but the List it returns can still be changed by callers.
        /// </summary>
        List<string[]> Items { get; }
        int[] ListWidth { get; set; }
        AVColor HeaderBackgroundColor { get; set; }
        Alignment[] TextAlignment { get; set; }
        int CornerRadius { get; set; }
        List<FontAttributes[]> FontAttributes { get; set; }
        List<AVColor[]> TextColor { get; set; }
        List<AVColor[]> ImagesColor { get; set; }
        Func<int, object, Task>? LongPress { get; set; }
        Func<int, object, Task>? Press { get; set; }
        AVColor SelectedBackgroundColor { get; set; }
        List<RowItem> RowItems { get; set; }
        List<RowItem> Data { get; set; }
        List<string> Ids { get; set; }
        List<string> IdOriginal { get; set; }
        List<string[]> Metadata { get; set; }
        /// <summary>
        /// ActiveFilter and ActiveOrder are nullable delegates, and ActiveOrderDescending stands
        /// beside ActiveOrder as its direction flag.
        /// </summary>
        Func<RowItem, bool>? ActiveFilter { get; set; }
        Func<RowItem, object>? ActiveOrder { get; set; }
        bool ActiveOrderDescending { get; set; }
        bool[] IsPotentialImage { get; set; }
        bool IsFullScreen { get; set; }
        bool HasPadding { get; set; }

        /// <summary>
        /// forceAsPotentials defaults to null, so the bool array is optional; forceAsBadge and the
        /// Distribution arrays below default to null in the same way.
        /// </summary>
        void AddPotential(List<DataListView.PotentialViewModel[]> potentialView,
            bool[] forceAsPotentials = null);

        void AddBadge(List<AVColor[]> badges, bool[] forceAsBadge = null);
        void AddImages(List<string[]> paths, Distribution[] alignement = null);

        /// <summary>
        /// Each entry here is an array of string lists, so several paths can stand where the other
        /// overload has one string, with optional opacities in the same shape.
        /// </summary>
        void AddImages(List<List<string>[]> paths, List<List<float>[]> opacities = null,
            Distribution[] alignement = null);

        void AddPercentBar(int index);
        void Hide(int index, bool hide);
        void SetInformations(List<string> informations);
        void SetBackgroundColor(List<AVColor> backgroundColor);
        /// <summary>
        /// SetId has int and string overloads, as do GetIdFromRow and GetIntIdFromRow on the
        /// reading side.
        /// </summary>
        void SetId(List<int> id);
        void SetId(List<string> id);
        void Build();
        void AddHeaderClick(Action action, int index);
        /// <summary>
        /// Ordering is declared three ways: by an Order and an index, the same but descending, or
        /// by a Func&lt;RowItem, object&gt; key with a descending flag.
        /// </summary>
        void OrderBy(Order order, int index);
        void OrderByDescending(Order order, int index);
        string GetIdFromRow(int row);
        void FilterBy(Func<RowItem, bool> condition);
        /// <summary>
        /// condition defaults to null, so DeferLoadingTo can be called with only the page.
        /// </summary>
        void DeferLoadingTo(AVPage forPage, Func<RowItem, bool> condition = null);
        int GetIntIdFromRow(int row);
        void SetTextAlignment(params Alignment[] textAlignments);
        void AddHeaderClick(Order type, int index);
        bool IsSelected(int index);
        void UnSelect(int index);
        void AddSelect(int index);
        void Refresh();
        void Refresh(int index);
        void Select(int index);
        string GetId(int row);
        void SetCustomWidth(int width, int padding);
        void SetIsVerticalScrollEnabled(bool enabled);
        void AddMetadata(List<string[]> metadata);
        void OrderBy(Func<RowItem, object> condition, bool descending);
        void ScrollTo(int index);
        void SetFooter(params string[] footer);
        /// <summary>
        /// AddPopover takes a column and two factories: one Func builds an AVWidget, and the other
        /// maps an int and this table to an object.
        /// </summary>
        void AddPopover(int column, Func<AVWidget> widget, Func<int, IDataListView, object> viewModel);
        void AddFilters(params FilterSectionViewModel[] filters);
    }
}
