/*
 * Concrete markers drawn centred on (x, y) with a given size and paint. Each record exposes a
 * static shared Instance and fixes its base shape and stroke flag through the ChartSymbol
 * constructor. Only the circle is stroked, and only the circle uses the background paint.
 */
using SkiaSharp;

namespace Pelbedor.Components;

/// <summary>
/// Representa el circulo
/// </summary>
public record ChartCircleSymbol : ChartSymbol
{
    public static new ChartCircleSymbol Instance = new();
    public ChartCircleSymbol() : base(BaseChartSymbol.Circle, true)
    {
        
    }
    /// <summary>
    /// Size is used as the radius here, so the circle spans twice size while the square and
    /// triangle span size. An inner disc of radius size / 2 is punched out with the background
    /// paint.
    /// </summary>
    public override void Draw(SKCanvas canvas, float x, float y, float size, SKPaint paint, SKPaint? background)
    {
        canvas.DrawCircle(x, y, size, paint);
        if (background != null)
            canvas.DrawCircle(x, y, size / 2, background);
    }
}

/// <summary>
/// Representa el cuadrado
/// </summary>
public record ChartSquareSymbol : ChartSymbol
{
    public static new ChartSquareSymbol Instance = new();
    public ChartSquareSymbol() : base(BaseChartSymbol.Square, false)
    {
        
    }
    public override void Draw(SKCanvas canvas, float x, float y, float size, SKPaint paint, SKPaint? background)
    {
        // A square of side size centred on the point.
        canvas.DrawRect(x - size / 2, y - size / 2, size, size, paint);
    }
}

/// <summary>
/// Representa el triangulo
/// </summary>
public record ChartTriangleSymbol : ChartSymbol
{
    public static new ChartTriangleSymbol Instance = new();
    public ChartTriangleSymbol() : base(BaseChartSymbol.Triangle, false)
    {
        
    }
    /// <summary>
    /// The apex is straight above the centre, and the base runs along the bottom edge of a size by
    /// size box.
    /// </summary>
    public override void Draw(SKCanvas canvas, float x, float y, float size, SKPaint paint, SKPaint? background)
    {
        var path = new SKPath();
        path.MoveTo(x, y - size / 2);
        path.LineTo(x - size / 2, y + size / 2);
        path.LineTo(x + size / 2, y + size / 2);
        path.Close();
        canvas.DrawPath(path, paint);
    }
}

/// <summary>
/// Representa la base de una estrella
/// </summary>
public record ChartStarSymbol : ChartSymbol
{
    public static new ChartStarSymbol Instance = new();
    public ChartStarSymbol() : base(BaseChartSymbol.Star, false)
    {
        
    }
    public override void Draw(SKCanvas canvas, float x, float y, float size, SKPaint paint, SKPaint? background)
    {
        // Five outer points at radius size / 2, the first straight up at −π/2, each followed by an
        // inner point 36 degrees further on at half that radius.
        var star = new SKPath();
        for (int i = 0; i < 5; i++)
        {
            float angle = (float)(i * 2 * Math.PI / 5 - Math.PI / 2);
            float radius = size / 2;
            float px = x + (float)(Math.Cos(angle) * radius);
            float py = y + (float)(Math.Sin(angle) * radius);
            if (i == 0) star.MoveTo(px, py);
            else star.LineTo(px, py);

            angle += (float)(Math.PI / 5);
            px = x + (float)(Math.Cos(angle) * radius / 2);
            py = y + (float)(Math.Sin(angle) * radius / 2);
            star.LineTo(px, py);
        }
        star.Close();
        canvas.DrawPath(star, paint);
    }
}

/// <summary>
/// Representa el cuadrado redondeado
/// </summary>
public record RoundedSquare : ChartSymbol
{
    public static new RoundedSquare Instance = new();
    public RoundedSquare() : base(BaseChartSymbol.Square, false)
    {
        
    }
    public override void Draw(SKCanvas canvas, float x, float y, float size, SKPaint paint, SKPaint? background)
    {
        // The corner radius scales with the device density, which is read at each draw, so density
        // 2 gives 8 pixels.
        var radius  = 4 * Pelbedor.Instance.DensityPixel;
        var roundRect = new SKRoundRect(new SKRect(x - size / 2, y - size / 2, x + size / 2, y + size / 2), radius);
        canvas.DrawRoundRect(roundRect, paint);
    }
}
