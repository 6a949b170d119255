/*
 * Holds a chart's type and drawing options. The private constructor fixes the type, so a
 * configuration comes from one of the four factories. Scatter turns symbols on, and Radar and Bars
 * leave them off. Lines sets the stroke, interpolation, symbols and value labels, defaulting to
 * width 2, Cardinal curves and no symbols.
 */
using SkiaSharp;

namespace Pelbedor.Components;

public class ChartConfiguration
{
    public ChartConfigurationType Type { get; set; }
    /// <summary>
    /// Line width before scaling by Density. Only the Lines factory sets it, so other types keep 0.
    /// </summary>
    public float Stroke { get; set; }
    public ChartInterpolation     Interpolation { get; set; } = ChartInterpolation.Linear;
    public bool                   HasSymbols { get; set; }
    public bool ShowXValues { get; set; }
    public bool ShowYValues { get; set; }

    private ChartConfiguration(ChartConfigurationType type)
    {
        Type = type;
    }

    public static ChartConfiguration Scatter() {
        return new ChartConfiguration(ChartConfigurationType.Scatter)
        {
            HasSymbols = true,
        };
    }

    public static ChartConfiguration Radar()
    {
        return new ChartConfiguration(ChartConfigurationType.Radar)
        {
            HasSymbols = false,
        };
    }

    public static ChartConfiguration Bars()
    {
        return new ChartConfiguration(ChartConfigurationType.Bars)
        {
            HasSymbols = false,
        };
    }

    public static ChartConfiguration Lines(float stroke = 2.0f, ChartInterpolation interpolation = ChartInterpolation.Cardinal, bool hasSymbols = false, bool showYValues = false)
    {
        return new ChartConfiguration(ChartConfigurationType.Lines)
        {
            Stroke = stroke,
            Interpolation = interpolation,
            HasSymbols = hasSymbols,
            ShowYValues = showYValues,
        };
    }

}
