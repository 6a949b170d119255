// Stand-in for the platform renderers: the progress bar, the letter image generator and the jersey.
using Pelbedor.Components;
using Pelbedor.Core;
using SkiaSharp;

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
/// The letter badge: Generate writes a PNG of the letter on a disc in the inside colour, ringed by
/// the inside and outside stroke colours, as high and wide as the height given at creation.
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

    public void Generate(string path)
    {
        var size = Get<int>("HeightRequest");
        using var surface = SKSurface.Create(new SKImageInfo(size, size));
        var canvas = surface.Canvas;
        canvas.Clear();
        float r = size / 2f;
        using var paint = new SKPaint { IsAntialias = true };
        foreach (var (color, radius) in new[] { (OutsideStrokeColor, r), (InsideStrokeColor, r * 0.9f), (InsideColor, r * 0.8f) })
        {
            paint.Color = color.ToSKColor();
            canvas.DrawCircle(r, r, radius, paint);
        }
        paint.Color = InsideStrokeColor.ToSKColor();
        paint.TextSize = size * 0.5f;
        paint.TextAlign = SKTextAlign.Center;
        canvas.DrawText(Letter, r, r + paint.TextSize * 0.35f, paint);
        using var image = surface.Snapshot();
        using var data = image.Encode(SKEncodedImageFormat.Png, 100);
        File.WriteAllBytes(path, data.ToArray());
    }
}

/// <summary>
/// The jersey: Build and Update paint a shirt at the view's size (100 × 100 before layout) and keep
/// the picture: body, sleeves and collar in the first three colours, the name and the number on
/// the body in their colours, with their strokes when asked.
/// </summary>
public class StubJersey : StubTouchView
{
    private (int[] One, int[] Two, int[] Three, int[] Name, bool NameStroke, int[] NameStrokeColor, int[] Number, bool NumberStroke, int[] NumberStrokeColor)? colors;

    public string Name { get; set; } = "";
    public string Number { get; set; } = "";
    public int Model { get; set; }
    public SKBitmap? Picture { get; private set; }

    public void Build(int model, int[] colorOne, int[] colorTwo, int[] colorThree, int[] nameColor, bool hasNameStroke,
        int[] nameStrokeColor, int[] numberColor, bool hasNumberStroke, int[] numberStrokeColor, string name, string number)
    {
        (Model, Name, Number) = (model, name, number);
        colors = (colorOne, colorTwo, colorThree, nameColor, hasNameStroke, nameStrokeColor, numberColor, hasNumberStroke, numberStrokeColor);
        Paint();
    }

    public void Update(string number)
    {
        Number = number;
        Paint();
    }

    public void SavePng(string path)
    {
        using var data = Picture!.Encode(SKEncodedImageFormat.Png, 100);
        File.WriteAllBytes(path, data.ToArray());
    }

    private static SKColor Color(int[] c) => new((byte)c[0], (byte)c[1], (byte)c[2], c.Length > 3 ? (byte)c[3] : (byte)255);

    private void Paint()
    {
        if (colors is not { } c) return;
        var density = Pelbedor.Instance.DensityPixel;
        float w = (float)((Width > 0 ? Width : 100) * density), h = (float)((Height > 0 ? Height : 100) * density);
        using var surface = SKSurface.Create(new SKImageInfo((int)w, (int)h));
        var canvas = surface.Canvas;
        canvas.Clear();
        using var paint = new SKPaint { IsAntialias = true, Color = Color(c.Two) };
        canvas.DrawRect(new SKRect(0, h * 0.1f, w, h * 0.4f), paint);
        paint.Color = Color(c.One);
        canvas.DrawRect(new SKRect(w * 0.2f, h * 0.1f, w * 0.8f, h), paint);
        paint.Color = Color(c.Three);
        canvas.DrawOval(new SKRect(w * 0.4f, h * 0.05f, w * 0.6f, h * 0.2f), paint);
        Text(canvas, Name, h * 0.3f, h * 0.12f, Color(c.Name), c.NameStroke ? Color(c.NameStrokeColor) : null);
        Text(canvas, Number, h * 0.8f, h * 0.4f, Color(c.Number), c.NumberStroke ? Color(c.NumberStrokeColor) : null);
        Picture?.Dispose();
        using var image = surface.Snapshot();
        Picture = SKBitmap.FromImage(image);

        void Text(SKCanvas canvas, string text, float y, float size, SKColor fill, SKColor? stroke)
        {
            using var paint = new SKPaint { IsAntialias = true, TextSize = size, TextAlign = SKTextAlign.Center, Color = fill };
            canvas.DrawText(text, w / 2, y, paint);
            if (stroke is null) return;
            paint.Style = SKPaintStyle.Stroke;
            paint.StrokeWidth = size / 20;
            paint.Color = stroke.Value;
            canvas.DrawText(text, w / 2, y, paint);
        }
    }
}
