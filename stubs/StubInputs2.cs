// Stand-in for the platform renderers: slider, switch, segmented control, date picker, file
// picker and map.
using Pelbedor.Components;
using Pelbedor.Core;

namespace Pelbedor.Stubs;

/// <summary>
/// A slider: Slide moves the thumb as the user does, unless disabled, and raises ValueChanged.
/// </summary>
public class StubSlider : StubRenderer
{
    public event EventHandler? ValueChanged;

    public void Slide(int value)
    {
        if (Get<bool>("IsDisabled")) return;
        Set("Value", value);
        ValueChanged?.Invoke(this, EventArgs.Empty);
    }
}

/// <summary>
/// A switch: Toggle flips it as the user does, unless disabled, and calls Toggled with the new state.
/// </summary>
public class StubSwitch : StubRenderer
{
    public void Toggle()
    {
        if (Get<bool>("IsDisabled")) return;
        Set("IsToggled", !Get<bool>("IsToggled"));
        Get<Action<bool>?>("Toggled")?.Invoke(Get<bool>("IsToggled"));
    }
}

/// <summary>
/// A segmented control: a tap on a segment sets SelectedIndex, then calls OnTabSelected.
/// </summary>
public class StubSegmentedControl : StubRenderer
{
    public void Select(int index)
    {
        Set("SelectedIndex", index);
        Get<Action?>("OnTabSelected")?.Invoke();
    }
}

/// <summary>
/// A date picker with the platform's default range; Show opens it, and Choose (only while it is
/// open) sets Date, closes it and awaits OnClose.
/// </summary>
public class StubDatePicker : StubRenderer
{
    public DateTime? MinimumDate { get; set; } = new DateTime(1900, 1, 1);
    public DateTime? MaximumDate { get; set; } = new DateTime(2100, 12, 31);
    public bool IsShown { get; private set; }

    public Task Show()
    {
        IsShown = true;
        return Task.CompletedTask;
    }

    public async Task Choose(DateTime date)
    {
        if (!IsShown) return;
        Set("Date", date);
        IsShown = false;
        if (Get<Func<Task>?>("OnClose") is { } onClose) await onClose();
    }
}

/// <summary>
/// The file dialog: SelectFile opens it, Pick (while it is open) hands the file to OnFilePicked;
/// SaveFile keeps what was saved.
/// </summary>
public class StubFilePicker : StubRenderer
{
    public List<(byte[] Bytes, string? Name, string? Extension)> Saved { get; } = [];

    public Task SelectFile(AVPage sender)
    {
        Set("IsFileBeingPicked", true);
        return Task.CompletedTask;
    }

    public void Pick(string name, byte[] content)
    {
        if (!Get<bool>("IsFileBeingPicked")) return;
        Set("IsFileBeingPicked", false);
        Get<Action<string, Stream>?>("OnFilePicked")?.Invoke(name, new MemoryStream(content));
    }

    public Task SaveFile(AVPage sender, byte[] stream, string? name, string? extension)
    {
        Saved.Add((stream, name, extension));
        return Task.CompletedTask;
    }
}

/// <summary>
/// A map: pins are kept in a list, and Click raises MapClicked at that place.
/// </summary>
public class StubMap : StubRenderer
{
    public List<Pin> Pins { get; } = [];

    public void AddPin(Pin pin) => Pins.Add(pin);

    public void ClearPins() => Pins.Clear();

    public void Click(double latitude, double longitude) =>
        Get<EventHandler<MapClickedEventArgs>?>("MapClicked")?.Invoke(this, new MapClickedEventArgs { Latitude = latitude, Longitude = longitude });
}
