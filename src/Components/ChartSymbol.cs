using SkiaSharp;

namespace Pelbedor.Components;

public enum BaseChartSymbol
{
    Circle, Square, Star, Triangle
}

public partial record ChartSymbol
{
    /// <summary>
    /// Builds the marker of the base shape; the symbol records of ChartSymbols.cs start here.
    /// </summary>
    public ChartSymbol(BaseChartSymbol symbol, bool hasStroke = false)
    {
        Type = Enum.Parse<ChartSymbolType>(symbol.ToString());
        HasStroke = hasStroke;
    }
}
