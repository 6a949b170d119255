// Stand-in for the platform renderers: text inputs, lists, gestures and the platform services
// (audio player, pickers).
using Pelbedor.Components;
using Pelbedor.Core;
using Pelbedor.Gestures;

namespace Pelbedor.Stubs;

/// <summary>
/// Entries and editors: Type, Focus, Unfocus and Complete act as the user does.
/// </summary>
public class StubEntry : StubRenderer
{
    public event EventHandler? EditingChanged;
    public event EventHandler? OnFocused;
    public event EventHandler? OnUnfocused;
    public Action? Completed { get; set; }

    public void Focus() => OnFocused?.Invoke(this, EventArgs.Empty);

    public void Unfocus() => OnUnfocused?.Invoke(this, EventArgs.Empty);

    /// <summary>
    /// Text is set before EditingChanged is raised, so handlers read the new text.
    /// </summary>
    public void Type(string text)
    {
        Set("Text", text);
        EditingChanged?.Invoke(this, EventArgs.Empty);
    }

    public void Complete() => Completed?.Invoke();
}

/// <summary>
/// A list: its rows are built with Template and filled with Apply, one per item.
/// </summary>
public class StubListView : StubRenderer
{
    private Func<IAVListViewCell>? template;

    public Orientation Orientation { get; set; }
    public List<IAVListViewItem> Items { get; private set; } = [];
    public List<IAVListViewCell> Cells { get; } = [];
    public Action<int>? OnVisibleIndexChanged { get; set; }

    public Func<IAVListViewCell>? Template
    {
        get => template;
        set
        {
            template = value;
            ReloadData();
        }
    }

    public void SetSource<T>(List<T> items) where T : IAVListViewItem
    {
        Items = items.Cast<IAVListViewItem>().ToList();
        ReloadData();
    }

    /// <summary>
    /// Rebuilds every cell from scratch; with no Template the list stays empty, so items given to
    /// SetSource before Template appear only once Template is set.
    /// </summary>
    public void ReloadData()
    {
        Cells.Clear();
        if (template == null) return;
        foreach (var item in Items)
        {
            var cell = template();
            cell.Apply(item);
            Cells.Add(cell);
        }
    }

    public void Reload(IAVListViewItem cell, int index)
    {
        Items[index] = cell;
        if (index < Cells.Count) Cells[index].Apply(cell);
    }

    public void ScrollToIndex(int index, RowVisibility rowVisibility, bool animated) => OnVisibleIndexChanged?.Invoke(index);

    public Task PressRow(int index) => Cells[index].Press?.Invoke(index, new AVListViewPressArgs()) ?? Task.CompletedTask;

    public Task LongPressRow(int index) => Cells[index].LongPress?.Invoke(index, new AVListViewPressArgs()) ?? Task.CompletedTask;
}

public class StubPanGestureRecognizer : StubRenderer
{
    public event EventHandler<PanUpdatedEventArgs>? PanUpdated;

    public void Pan(GestureStatus status, double totalX, double totalY) => PanUpdated?.Invoke(this, new PanUpdatedEventArgs(status, 0, totalX, totalY));
}
