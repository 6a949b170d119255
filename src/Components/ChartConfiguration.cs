using SkiaSharp;

namespace Pelbedor.Components;

public enum ChartConfigurationType
{
    Scatter, Lines, Radar, Bars, Boxplot, Curve
}

public enum ChartInterpolation
{
    Linear, StepEnd, StepStart, StepCenter, Cardinal
}

public class ChartConfiguration
{
    public ChartConfigurationType Type { get; set; }
    public bool                   HasSymbols { get; set; }
    /// <summary>
    /// Linear is the default. The interpolation is only used for Lines charts.
    /// </summary>
    public ChartInterpolation     Interpolation { get; set; } = ChartInterpolation.Linear;
    public bool ShowXValues { get; set; }
    public bool ShowYValues { get; set; }
}


/// <summary>
/// When set, replaces the range taken from the data. Min equal to Max is widened by 1 when drawn.
/// </summary>
public class ChartScale
{
    public float Min { get; set; }
    public float Max { get; set; }
}

public enum AxisLineType
{
    None,
    Line,
    Tick
}

public class AxisLine
{
    public AxisLineType Type { get; set; }
    /// <summary>
    /// Multiplied by screen density when drawn, so 1 means one density-independent unit.
    /// </summary>
    public float LineWidth { get; set; } = 1;

    public AxisLine(AxisLineType type, float lineWidth = 1)
    {
        Type      = type;
        LineWidth = lineWidth;
    }
}

public enum AxisMarkType
{
    /// <summary>
    /// Default gridlines automatic calculation
    /// </summary>
    Automatic,
    /// <summary>
    /// Manual selection of values where the gridlines will be desplayed
    /// </summary>
    Manual
}

/// <summary>
/// Represents an axis mark definition
/// </summary>
public class AxisMark
{
    /// <summary>
    /// The gridline count when the <see cref="AxisMarkType"/> is Automatic, ignored otherwise  
    /// </summary>
    public int Count { get; set; }
    /// <summary>
    /// Custom gridlines values
    /// </summary>
    public double[] Values { get; set; }
    /// <summary>
    /// Represents how the gridlines will be draw
    /// </summary>
    public AxisLine Line { get; set; }
    /// <summary>
    /// Determines if the annotation labels will be displayed or not
    /// </summary>
    public bool ShowValueLabel { get; set; }

    /// <summary>
    /// The gridline calculation type
    /// </summary>
    public AxisMarkType Type { get; set; } = AxisMarkType.Automatic;

    public IFormatter? Format { get; set; }

    /// <summary>
    /// Count is read only for marks of type Manual. This constructor creates an Automatic mark,
    /// whose line count is computed from the data range.
    /// </summary>
    public AxisMark(int count, bool showValueLabel = true, AxisLine? line = null)
    {
        Count          = count;
        Line           = line ?? new AxisLine(AxisLineType.Line);
        ShowValueLabel = showValueLabel;
        Type           = AxisMarkType.Automatic;
    }

    public AxisMark(bool showValueLabel = true, AxisLine? line = null)
    {
        Line           = line ?? new AxisLine(AxisLineType.Line);
        ShowValueLabel = showValueLabel;
        Type           = AxisMarkType.Automatic;
    }

    /// <summary>
    /// A manual mark also needs Count set to at most values.Length. Only the first Count values are
    /// drawn.
    /// </summary>
    public AxisMark(double[] values, IFormatter? format = null, AxisLine? line = null, bool showValueLabel = true)
    {
        Values         = values;
        Line           = line ?? new AxisLine(AxisLineType.Line);
        ShowValueLabel = showValueLabel;
        Type           = AxisMarkType.Manual;
        Format         = format;
    }
}
