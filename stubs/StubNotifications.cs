// Stand-in for the platform renderers: the colour picker and the image picker.
using Pelbedor.Components;
using Pelbedor.Core;
using Pelbedor.Notifications;

namespace Pelbedor.Stubs;

/// <summary>
/// A colour picker: SetColor shows a colour, Pick is the user choosing one; Color reports it.
/// </summary>
public class StubColorPicker : StubRenderer
{
    public AVColor Color { get; private set; } = AVColors.Transparent;

    public void SetColor(AVColor color) => Color = color;

    public void Pick(AVColor color) => Color = color;
}

/// <summary>
/// An image picker: SelectImage opens it; Pick is the user choosing a file, whose path is reported
/// through OnImagePicked.
/// </summary>
public class StubImagePicker : StubRenderer
{
    public bool IsImageBeingPicked { get; set; }
    public Action<string>? OnImagePicked { get; set; }

    public Task SelectImage(AVPage sender, string directory, string file)
    {
        IsImageBeingPicked = true;
        return Task.CompletedTask;
    }

    public void Pick(string path)
    {
        IsImageBeingPicked = false;
        OnImagePicked?.Invoke(path);
    }
}
