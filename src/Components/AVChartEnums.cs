namespace Pelbedor.Components;

/// <summary>
/// How axis lines are drawn.
/// </summary>
public enum AxisLineType
{
    None,
    Line,
    Tick
}

public enum AxisMarkFormat
{
    Numeric,
    Percent
}

public enum AxisMarkType
{
    /// <summary>
    /// Default gridlines automatic calculation
    /// </summary>
    Automatic,
    Values,
    /// <summary>
    /// Manual selection of values where the gridlines will be desplayed
    /// </summary>
    Manual = Values
}

/// <summary>
/// Chart families. Radar is one of them alongside the Cartesian kinds.
/// </summary>
public enum ChartConfigurationType
{
    Scatter,
    Lines,
    Bars,
    Radar,
    Boxplot,
    Curve
}

public enum ChartInterpolation
{
    Linear,
    Cardinal,
    StepEnd,
    StepStart,
    StepCenter
}

public enum ChartSymbolType
{
    Circle,
    Square,
    Triangle,
    Diamond,
    Plus,
    /// <summary>
    /// Image uses a picture as the marker instead of a shape.
    /// </summary>
    Image,
    Star,
    RoundedSquare
}
