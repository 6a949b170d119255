// Stand-in for the platform renderers: the progress bar, the letter image generator and the jersey.
using Pelbedor.Components;
using Pelbedor.Core;

namespace Pelbedor.Stubs;

/// <summary>
/// A linear progress bar: keeps the percent and the two labels it shows.
/// </summary>
public class StubProgressBar : StubRenderer
{
    public int Percent { get; private set; }
    public (string Start, string End)? Labels { get; private set; }

    public void SetPercent(int percent, bool animated) => Percent = percent;

    public void AddLabels(string startText, string endText) => Labels = (startText, endText);

    public void UpdateLabels(string start, string end) => Labels = (start, end);
}

/// <summary>
/// The letter badge: Update sets the letter and colours the platform draws.
/// </summary>
public class StubImageGenerator : StubRenderer
{
    public string Letter { get; set; } = "";
    public AVColor InsideColor { get; set; } = AVColors.Transparent;
    public AVColor InsideStrokeColor { get; set; } = AVColors.Transparent;
    public AVColor OutsideStrokeColor { get; set; } = AVColors.Transparent;

    public void Update(AVColor colorOne, AVColor colorTwo, AVColor colorThree) =>
        (InsideColor, InsideStrokeColor, OutsideStrokeColor) = (colorOne, colorTwo, colorThree);

    public void Update(string letter) => Letter = letter;

    public void Update(string letter, AVColor colorOne, AVColor colorTwo, AVColor colorThree)
    {
        Update(letter);
        Update(colorOne, colorTwo, colorThree);
    }
}

/// <summary>
/// The jersey: Build and Update set what the platform draws, the name, number and model, and
/// keep the colours.
/// </summary>
public class StubJersey : StubTouchView
{
    public string Name { get; set; } = "";
    public string Number { get; set; } = "";
    public int Model { get; set; }
    public int[][] Colors { get; private set; } = [];

    public void Build(int model, int[] colorOne, int[] colorTwo, int[] colorThree, int[] nameColor, bool hasNameStroke,
        int[] nameStrokeColor, int[] numberColor, bool hasNumberStroke, int[] numberStrokeColor, string name, string number)
    {
        (Model, Name, Number) = (model, name, number);
        Colors = [colorOne, colorTwo, colorThree, nameColor, nameStrokeColor, numberColor, numberStrokeColor];
    }

    public void Update(string number) => Number = number;
}
