using SkiaSharp;

namespace Pelbedor.Components;

public enum BaseChartSymbol
{
    Circle, Square, Star, Triangle
}

public record ChartSymbol
{
    public bool HasStroke { get; set; } = false;

    public ChartSymbol(BaseChartSymbol symbol, bool hasStroke = false)
    {
        HasStroke = hasStroke;
    }

    public ChartSymbol(ChartSymbolType symbol, bool hasStroke = false)
    {
        HasStroke = hasStroke;
    }

    /// <summary>
    /// The base symbol draws nothing. Only the derived symbol records render a shape.
    /// </summary>
    public virtual void Draw(SKCanvas canvas, float x, float y, float size, SKPaint paint, SKPaint? background)
    {
        
    }
}
