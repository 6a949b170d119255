namespace Pelbedor.Components;

using System;
using System.Collections.Generic;
using global::Pelbedor.Core;

/// <summary>
/// Represents a customizable list view component that allows for displaying,
/// managing, and interacting with a list of items.
/// </summary>
/// <remarks>
/// The <see cref="AVListView"/> class provides an API for managing
/// lists, including functionalities such as setting a data source, scrolling
/// and customizing cells. It wraps platform-specific rendering
/// mechanisms, offering properties for layout and appearance.
/// </remarks>
public class AVListView(Orientation orientation = Orientation.Vertical) : AVComponent(Pelbedor.Instance.Factory.AVListView(orientation)), IAVListView
{
    /// <summary>
    /// Gets or sets a callback delegate invoked when the visible index changes in the <see cref="AVListView"/>.
    /// </summary>
    /// <remarks>
    /// This property enables subscribing to changes in the visible range of items within the list view,
    /// such as due to scrolling. The callback receives the updated index as an argument,
    /// allowing consumers to adjust their behavior based on the new visible index.
    /// </remarks>
    public Action<int> OnVisibleIndexChanged { get => Renderer.OnVisibleIndexChanged; set => Renderer.OnVisibleIndexChanged = value; }

    /// <summary>
    /// Gets or sets a factory method for providing a template to create list view cells.
    /// </summary>
    /// <remarks>
    /// This property allows you to specify a custom function that supplies list view cells
    /// when the list view needs to instantiate new cells for display. The returned
    /// <see cref="IAVListViewCell"/> defines the layout and appearance of list items.
    /// </remarks>
    public Func<IAVListViewCell> Template { get => Renderer.Template; set => Renderer.Template = value; }

    /// <summary>
    /// Represents the interface for rendering and managing operations within an <see cref="AVListView"/>,
    /// providing access to properties, settings, and functionalities of the list
    /// for customization and interaction within the Pelbedor framework.
    /// </summary>
    private IAVListView Renderer => (IAVListView)base.Renderer;

    /// <summary>
    /// Gets or sets the height of each row in the list view.
    /// </summary>
    /// <remarks>
    /// The row height defines the vertical size (in pixels) allocated for each item in the list view.
    /// </remarks>
    public int RowHeight
    {
        // Read from the renderer each time, not cached here; that renderer was made once with the
        // constructor's orientation, which no member of this class can change later.
        get => Renderer.RowHeight;
        // Forwarded unchecked: zero or negative values are not rejected here.
        set => Renderer.RowHeight = value;
    }

    /// <summary>
    /// Gets or sets the preferred height of the <see cref="AVListView"/> component in pixels.
    /// </summary>
    /// <remarks>
    /// Setting this value updates the height request for the list view which can influence the layout of the view.
    /// </remarks>
    public int HeightRequest
    {
        // Nothing is stored in this class, so the getter reflects whatever the renderer currently
        // holds.
        get => Renderer.HeightRequest;
        // No range check; any int value reaches the renderer.
        set => Renderer.HeightRequest = value;
    }

    /// <summary>
    /// Gets or sets the requested width of the <see cref="AVListView"/> in pixels.
    /// </summary>
    public int WidthRequest
    {
        // Same pass-through as HeightRequest; the two requests are independent and neither is
        // clamped here.
        get => Renderer.WidthRequest;
        set => Renderer.WidthRequest = value;
    }

    /// <summary>
    /// Reloads the data displayed in the list view.
    /// Updates the list view to reflect any changes in the underlying data source.
    /// </summary>
    public void ReloadData() => Renderer.ReloadData();

    /// <summary>
    /// Sets the data source for the list view, populating it with the provided collection of items.
    /// </summary>
    /// <typeparam name="T">The type of items in the list, which must implement <see cref="IAVListViewItem"/>.</typeparam>
    /// <param name="items">The collection of items to display in the list view.</param>
    public void SetSource<T>(List<T> items) where T : IAVListViewItem => Renderer.SetSource(items);

    /// <summary>
    /// Scrolls the list view to the specified index with the specified visibility and animation settings.
    /// </summary>
    /// <param name="index">The zero-based index of the item to scroll to within the list view.</param>
    /// <param name="rowVisibility">The desired visibility of the row within the view.</param>
    /// <param name="animated">A value indicating whether the scrolling should be animated or instantaneous.</param>
    public void ScrollToIndex(int index, RowVisibility rowVisibility, bool animated)
        => Renderer.ScrollToIndex(index, rowVisibility, animated);

    /// <summary>
    /// Reloads the specified cell in the list view and updates it with the provided data.
    /// </summary>
    /// <param name="cell">The cell implementing the <see cref="IAVListViewItem"/> interface to be reloaded
    /// with the specified data.</param>
    /// <param name="index">The index of the cell within the list view that is being reloaded.</param>
    public void Reload(IAVListViewItem cell, int index) => Renderer.Reload(cell, index);
}
