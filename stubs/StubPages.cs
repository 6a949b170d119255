// Stand-in for the platform renderers: the data table and the settings rows.
using Pelbedor.Components;
using Pelbedor.Core;

namespace Pelbedor.Stubs;

/// <summary>
/// A data table: Build makes one RowItem per row from the decorations set before it; FilterBy and
/// OrderBy choose and sort the rows shown; Tap presses a shown row.
/// </summary>
public class StubDataListView : StubRenderer
{
    public List<RowItem> Data { get; set; } = [];
    public List<RowItem> RowItems { get; set; } = [];
    public Func<RowItem, bool>? ActiveFilter { get; set; }
    public Func<RowItem, object>? ActiveOrder { get; set; }
    public bool ActiveOrderDescending { get; set; }
    public Func<int, object, Task>? Press { get; set; }

    public void Build()
    {
        var fonts = Get<List<FontAttributes[]>>("FontAttributes");
        var colors = Get<List<AVColor[]>>("TextColor");
        Data = Get<List<string[]>>("Items").Select((text, i) =>
        {
            var row = new RowItem(i, text, i < fonts.Count ? fonts[i] : new FontAttributes[text.Length],
                i < colors.Count ? colors[i] : text.Select(_ => Pelbedor.Instance.Theme.TextColor).ToArray(), Get<int[]>("ListWidth"));
            row.SetColors(null!, Get<AVColor>("SelectedBackgroundColor"), row.TextColor);
            return row;
        }).ToList();
        Refresh();
    }

    public void Refresh()
    {
        var rows = Data.Where(ActiveFilter ?? (_ => true));
        if (ActiveOrder != null) rows = ActiveOrderDescending ? rows.OrderByDescending(ActiveOrder) : rows.OrderBy(ActiveOrder);
        RowItems = rows.ToList();
    }

    public void FilterBy(Func<RowItem, bool> condition)
    {
        ActiveFilter = condition;
        Refresh();
    }

    public void OrderBy(Func<RowItem, object> condition, bool descending)
    {
        ActiveOrder = condition;
        ActiveOrderDescending = descending;
        Refresh();
    }

    /// <summary>
    /// Selects this shown row alone; AddSelect keeps the others.
    /// </summary>
    public void Select(int index)
    {
        foreach (var row in RowItems.Where(x => x.Selected)) row.Select(false, false);
        AddSelect(index);
    }

    public void AddSelect(int index) => RowItems[index].Select(false, true);

    public void UnSelect(int index) => RowItems[index].Select(false, false);

    public bool IsSelected(int index) => RowItems[index].Selected;

    public Task Tap(int index) => Press?.Invoke(index, RowItems[index]) ?? Task.CompletedTask;
}

/// <summary>
/// A settings row: Tap runs Click unless the row is disabled; Add/RemoveTopSeparator show or hide
/// the line above it.
/// </summary>
public class StubSettingsRow : StubRenderer
{
    public Func<Task>? Click { get; set; }
    public bool IsDisabled { get; set; }
    public bool HasTopSeparator { get; private set; }

    public void AddTopSeparator() => HasTopSeparator = true;

    public void RemoveTopSeparator() => HasTopSeparator = false;

    public virtual async Task Tap()
    {
        if (!IsDisabled && Click != null) await Click();
    }
}

/// <summary>
/// A switch row (Tap flips it, then runs Click), a check row, a slider row, a key row (Tap starts
/// editing) and a text-field row.
/// </summary>
public class StubSettingsValue : StubSettingsRow
{
    private bool isOn, isEditMode;

    public bool Selected { get; set; }
    public int Index { get; private set; }
    public bool IsOn() => isOn;
    public void SetValue(bool value) => isOn = value;
    public void Select(bool select) => Selected = select;
    public void SetValue(int value) => Index = value;
    public bool IsEditMode() => isEditMode;
    public void SetEditMode(bool editMode) => isEditMode = editMode;
    public void SetValue(string value) => Set("Text", value);

    public override Task Tap()
    {
        if (IsDisabled) return Task.CompletedTask;
        if (this is IAVSettingsBoolean) isOn = !isOn;
        if (this is IAVSettingsKeyboard) isEditMode = true;
        return base.Tap();
    }
}

/// <summary>
/// A min-max row: ChangeMin and ChangeMax keep the value within the bounds, on the step, and
/// report it.
/// </summary>
public class StubSettingsMinMax : StubSettingsRow
{
    public int MinValue { get; set; }
    public int MaxValue { get; set; }
    public Func<int, Task>? OnMinValueChanged { get; set; }
    public Func<int, Task>? OnMaxValueChanged { get; set; }

    public Task ChangeMin(int value)
    {
        MinValue = Step(Math.Clamp(value, Get<int>("Min"), MaxValue));
        return OnMinValueChanged?.Invoke(MinValue) ?? Task.CompletedTask;
    }

    public Task ChangeMax(int value)
    {
        MaxValue = Step(Math.Clamp(value, MinValue, Get<int>("Max")));
        return OnMaxValueChanged?.Invoke(MaxValue) ?? Task.CompletedTask;
    }

    private int Step(int value) => Get<int>("Min") + (value - Get<int>("Min")) / Math.Max(1, Get<int>("Increases")) * Math.Max(1, Get<int>("Increases"));
}

/// <summary>
/// A one-choice row: Tap runs OnClickBefore and Click, then opens the choices
/// (OnSelectionPageAppears); Pick or Select chooses one and runs OnItemSelected.
/// </summary>
public class StubSettingsMultiValue : StubSettingsRow
{
    protected string[] Values { get; private set; } = [];
    public int SelectedIndex { get; set; }
    public string SelectedValue => SelectedIndex >= 0 && SelectedIndex < Values.Length ? Values[SelectedIndex] : "";
    public Func<Task>? OnClickBefore { get; set; }
    public Func<Task>? OnItemSelected { get; set; }
    public Func<Task>? OnSelectionPageAppears { get; set; }

    public void SetValue(int index, string[] values)
    {
        SelectedIndex = index;
        Values = values;
    }

    public override async Task Tap()
    {
        if (IsDisabled) return;
        if (OnClickBefore != null) await OnClickBefore();
        await base.Tap();
        if (OnSelectionPageAppears != null) await OnSelectionPageAppears();
    }

    public virtual Task Pick(int index)
    {
        SelectedIndex = index;
        return OnItemSelected?.Invoke() ?? Task.CompletedTask;
    }

    public void Select(int index) => Pick(index);
}

/// <summary>
/// A several-choice row: Pick (or Select) adds a choice, UnSelect takes it out.
/// </summary>
public class StubSettingsMultiSelection : StubSettingsMultiValue
{
    public List<int> SelectedIndexes { get; set; } = [];
    public string FormattedSelectedValue => string.Join(", ", SelectedIndexes.Order().Select(i => Values[i]));

    public void SetValues(int[] index, string[] values)
    {
        SetValue(-1, values);
        SelectedIndexes = index.ToList();
    }

    public override Task Pick(int index)
    {
        if (!SelectedIndexes.Contains(index)) SelectedIndexes.Add(index);
        return OnItemSelected?.Invoke() ?? Task.CompletedTask;
    }

    public void UnSelect(int index)
    {
        SelectedIndexes.Remove(index);
        OnItemSelected?.Invoke();
    }
}
