/*
 * Table-like list component. Its constructor hands the rows and headers to the platform factory,
 * and nearly all of its members forward to the renderer that comes back, so rows, columns,
 * selection, ordering and filtering state live there. Only a few members add logic of their own:
 * the SetInformations overloads convert or merge lists before forwarding, ScrollTo with a RowItem
 * looks the row up in RowItems, and FilterBy tolerates a missing renderer. PotentialViewModel is
 * the per-cell data that RowItem.SetPotential expands into colour and image slots.
 */
using System.Diagnostics.CodeAnalysis;
using Pelbedor.Core;
using Pelbedor.Notifications;
namespace Pelbedor.Components;
public class DataListView : AVComponent, IDataListView
{
    /// <summary>
    /// Cast on each access, so base.Renderer must implement IDataListView; a null base renderer
    /// gives null here.
    /// </summary>
    private IDataListView Renderer => (IDataListView)base.Renderer;
    /// <summary>
    /// Read-only here; the list object comes from the renderer.
    /// </summary>
    public List<string[]> Items => Renderer.Items;
    public int[] ListWidth { get => Renderer.ListWidth; set => Renderer.ListWidth = value; }
    public AVColor HeaderBackgroundColor
    {
        get => Renderer.HeaderBackgroundColor;
        set => Renderer.HeaderBackgroundColor = value;
    }
    public AVColor SelectedBackgroundColor
    {
        get => Renderer.SelectedBackgroundColor;
        set => Renderer.SelectedBackgroundColor = value;
    }
    public int CornerRadius
    {
        get => Renderer.CornerRadius;
        set => Renderer.CornerRadius = value;
    }
    public Alignment[] TextAlignment
    {
        get => Renderer.TextAlignment;
        set => Renderer.TextAlignment = value;
    }
    public List<FontAttributes[]> FontAttributes
    {
        get => Renderer.FontAttributes;
        set => Renderer.FontAttributes = value;
    }
    public List<AVColor[]> TextColor
    {
        get => Renderer.TextColor;
        set => Renderer.TextColor = value;
    }
    public List<AVColor[]> ImagesColor
    {
        get => Renderer.ImagesColor;
        set => Renderer.ImagesColor = value;
    }

    /// <summary>
    /// Both press callbacks receive an int and an object and return a Task.
    /// </summary>
    public Func<int, object, Task> LongPress
    {
        get => Renderer.LongPress;
        set => Renderer.LongPress = value;
    }

    public Func<int, object, Task> Press
    {
        get => Renderer.Press;
        set => Renderer.Press = value;
    }
    public List<RowItem> RowItems
    {
        get => Renderer.RowItems;
        set => Renderer.RowItems = value;
    }
    /// <summary>
    /// RowItems and Data are separate renderer properties, and ScrollTo(RowItem) searches only
    /// RowItems.
    /// </summary>
    public List<RowItem> Data
    {
        get => Renderer.Data;
        set => Renderer.Data = value;
    }
    public List<string> Ids
    {
        get => Renderer.Ids;
        set => Renderer.Ids = value;
    }
    public List<string> IdOriginal
    {
        get => Renderer.IdOriginal;
        set => Renderer.IdOriginal = value;
    }
    public List<string[]> Metadata
    {
        get => Renderer.Metadata;
        set => Renderer.Metadata = value;
    }

    /// <summary>
    /// Stored on the renderer; OrderBy(condition, descending) takes the same shapes as ActiveOrder
    /// and ActiveOrderDescending.
    /// </summary>
    public Func<RowItem, bool> ActiveFilter
    {
        get => Renderer.ActiveFilter;
        set => Renderer.ActiveFilter = value;
    }
    public Func<RowItem, object> ActiveOrder
    {
        get => Renderer.ActiveOrder;
        set => Renderer.ActiveOrder = value;
    }
    public bool ActiveOrderDescending 
    {
        get => Renderer.ActiveOrderDescending;
        set => Renderer.ActiveOrderDescending = value;
    }
    public bool[] IsPotentialImage
    {
        get => Renderer.IsPotentialImage;
        set => Renderer.IsPotentialImage = value;
    }
    public bool IsFullScreen
    {
        get => Renderer.IsFullScreen;
        set => Renderer.IsFullScreen = value;
    }
    public bool HasPadding
    {
        get => Renderer.HasPadding;
        set => Renderer.HasPadding = value;
    }

    /// <summary>
    /// The body is empty, so the list and headers go only to the factory.
    /// </summary>
    public DataListView(List<string[]> list, string[] headerText) : base(Pelbedor.Instance.Factory.DataListView(list, headerText))
    {
    }
    /// <summary>
    /// forceAsPotentials, like the other optional arrays in this class, defaults to null and is
    /// passed on unchanged.
    /// </summary>
    public void AddPotential(List<PotentialViewModel[]> potentialView, bool[] forceAsPotentials = null)
    {
        Renderer.AddPotential(potentialView, forceAsPotentials);
    }
    public void AddImages(List<string[]> paths, Distribution[] alignement = null)
    { 
        Renderer.AddImages(paths, alignement);
    }
    public void AddImages(List<List<string>[]> paths, List<List<float>[]> opacities = null, Distribution[] alignement = null)
    {
        Renderer.AddImages(paths, opacities, alignement);
    }
    public void AddMetadata(List<string[]> metadata)
    {
        Renderer.AddMetadata(metadata);
    }
    public void AddBadge(List<AVColor[]> badges, bool[] forceAsBadge = null)
    {
        Renderer.AddBadge(badges, forceAsBadge);
    }
    public void AddPercentBar(int index)
    {
        Renderer.AddPercentBar(index);
    }
    public void SetFooter(params string[] footer)
    {
        Renderer.SetFooter(footer);
    }
    public void Hide(int index, bool hide) => Renderer.Hide(index, hide);
    public void SetInformations(List<string> informations) => Renderer.SetInformations(informations);
    /// <summary>
    /// ToList builds a new list, so the caller's array is not touched.
    /// </summary>
    public void SetInformations(string[] informations) => Renderer.SetInformations(informations.ToList());
    /// <summary>
    /// AddRange appends additionnalData to the caller's own list before forwarding, so that list
    /// grows. Example: two informations and three extra entries leave the caller's list with five,
    /// and the renderer receives that same list. A null additionnalData makes AddRange throw
    /// ArgumentNullException.
    /// </summary>
    public void SetInformations(List<string> informations, List<string> additionnalData)
    {
        informations.AddRange(additionnalData);
        Renderer.SetInformations(informations);
    }

    public void SetBackgroundColor(List<AVColor> backgroundColor) => Renderer.SetBackgroundColor(backgroundColor);
    public void SetCustomWidth(int width, int padding) => Renderer.SetCustomWidth(width, padding);
    public void SetId(List<int> id) => Renderer.SetId(id);
    public void SetId(List<string> id) => Renderer.SetId(id);
    public void Build() => Renderer.Build();
    public void AddHeaderClick(Action action, int index) => Renderer.AddHeaderClick(action, index);
    /// <summary>
    /// The direction is chosen by which method is called, OrderBy or OrderByDescending, each with
    /// an Order and a column index.
    /// </summary>
    public void OrderBy(Order order, int index) => Renderer.OrderBy(order, index);
    public void OrderBy(Func<RowItem,object> condition, bool descending) => Renderer.OrderBy(condition, descending);
    public void OrderByDescending(Order order, int index) => Renderer.OrderByDescending(order, index);
    public void SetIsVerticalScrollEnabled(bool enabled) => Renderer.SetIsVerticalScrollEnabled(enabled);
    public string GetIdFromRow(int row) => Renderer.GetIdFromRow(row);
    public string GetId(int row) => Renderer.GetId(row);
    /// <summary>
    /// The attribute passes a trimming warning on to every caller.
    /// </summary>
    [RequiresUnreferencedCode("Calls Pelbedor.Components.AVComponent.FilterBy(Func<RowItem, bool>)")]
    public void FilterBy(Func<RowItem, bool> condition) => Renderer?.FilterBy(condition);
    public void DeferLoadingTo(AVPage forPage, Func<RowItem, bool> condition = null) => Renderer.DeferLoadingTo(forPage, condition);
    public void AddPopover(int column, Func<AVWidget> widget, Func<int, IDataListView, object> viewModel) => Renderer.AddPopover(column, widget, viewModel);

    public int GetIntIdFromRow(int row) => Renderer.GetIntIdFromRow(row);
    public void SetTextAlignment(params Alignment[] textAlignments) => Renderer.SetTextAlignment(textAlignments);

    public void AddHeaderClick(Order type, int index) => Renderer.AddHeaderClick(type, index);


    public bool IsSelected(int index) => Renderer.IsSelected(index);

    public void UnSelect(int index) => Renderer.UnSelect(index);

    public void AddSelect(int index) => Renderer.AddSelect(index);

    public void Refresh() => Renderer.Refresh();
    public void Refresh(int index) => Renderer.Refresh(index);

    public void Select(int index) => Renderer.Select(index);

    public void ScrollTo(int index) => Renderer.ScrollTo(index);

    /// <summary>
    /// RowItem does not override equality, so IndexOf matches only the exact instance. A row
    /// missing from RowItems gives -1 and the method returns without scrolling; otherwise the index
    /// goes to the index-based ScrollTo.
    /// </summary>
    public void ScrollTo(RowItem rowItem)
    {
        int index = RowItems.IndexOf(rowItem);
        if (index < 0) return;
        Renderer.ScrollTo(index);
    }

    public void AddFilters(params FilterSectionViewModel[] filters) => Renderer.AddFilters(filters);


    /// <summary>
    /// Display data for one potential cell; RowItem.SetPotential reads its type, colour, value and
    /// two images.
    /// </summary>
    public class PotentialViewModel
    {
        public AVPotentialType PotentialType { get; set; }
        public string Text { get; set; }
        public AVColor TextColor { get; set; }
        public AVColor Color { get; set; }
        public bool IsShort { get; set; }
        public int OrderValue { get; set; }
        public int PotentialValue { get; set; }
        public string ImageOne { get; set; }
        /// <summary>
        /// A field with a fixed default that both constructors leave unchanged; RowItem uses it as
        /// the second image of a Star potential.
        /// </summary>
        public string ImageTwo = "potential_left_five.png";

        /// <summary>
        /// TextColor is derived from color through GetTextColor rather than passed in.
        /// </summary>
        public PotentialViewModel(AVPotentialType potentialType, string text, AVColor color, bool isShort, int orderValue, int potentialValue, string imageOne)
        {
            PotentialType = potentialType;
            Text = text;
            Color = color;
            TextColor = color.GetTextColor();
            IsShort = isShort;
            OrderValue = orderValue;
            PotentialValue = potentialValue;
            ImageOne = imageOne;
        }

        /// <summary>
        /// Defaults are a Star type, empty text and first image, a transparent colour, black text,
        /// and zero order and potential values.
        /// </summary>
        public PotentialViewModel()
        {
            PotentialType = AVPotentialType.Star;
            Text = "";
            Color = AVColors.Transparent;
            TextColor = AVColors.Black;
            IsShort = false;
            OrderValue = 0;
            PotentialValue = 0;
            ImageOne = "";
        }
    }
}
