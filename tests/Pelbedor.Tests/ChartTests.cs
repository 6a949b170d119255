/*
 * Builds charts, a tree diagram and a dot chart on the test platform, triggers their first paint
 * with a width or height request, then reads back the bitmap each StubCanvasView captured and
 * checks colours at computed pixels. The helpers form one chain: Chart makes and sizes a chart,
 * Picture fetches its painted bitmap, At turns data values into plot pixels, and Is, Near and
 * InBox compare colours within a tolerance. Tests that draw call TestPlatform.Start first, so
 * every chart reads a freshly started platform and theme. DataPositions gives each drawn point's
 * rectangle and item, so tests use it rather than recomputing positions.
 */
using System.Globalization;
using Pelbedor.Components;
using Pelbedor.Core;
using Pelbedor.Notifications;
using Pelbedor.Stubs;
using SkiaSharp;
using Xunit;

namespace Pelbedor.Tests;

/// <summary>
/// Charts and drawn diagrams, checked on the pixels the stand-in canvas painted.
/// </summary>
public class ChartTests
{
    /// <summary>
    /// One data item: S names its series, X and Y are the plotted values.
    /// </summary>
    public record P(string S, float X, float Y);

    private static readonly AVColor Red = AVColors.Red, Green = AVColors.Green;

    /// <summary>
    /// Accepts the canvas itself or any view that contains one, so whole charts and legend swatches
    /// both resolve to their StubCanvasView.
    /// </summary>
    private static StubCanvasView Canvas(object view) => TestPlatform.Stub<StubCanvasView>(view as SKCanvasView ?? TestPlatform.Find<SKCanvasView>(view));

    /// <summary>
    /// The bitmap exists only after a paint, so the null-forgiving operator relies on a width or
    /// height request or a redraw having happened already.
    /// </summary>
    private static SKBitmap Picture(object view) => Canvas(view).Picture!;

    /// <summary>
    /// A chart 400 wide and 300 high (its default), painted once by the width request.
    /// </summary>
    private static AVChartView<P> Chart(ChartConfiguration configuration, List<P> data, Action<AVChartView<P>>? setup = null)
    {
        // Red is the default foreground, so single-series tests can look for red without setting a
        // style.
        var chart = new AVChartView<P>(configuration, data, p => p.X, p => p.Y) { ForegroundStyle = Red };
        // Setup runs before the width is set, so the first paint already uses every setting it
        // changes.
        setup?.Invoke(chart);
        chart.WidthRequest = 400;
        return chart;
    }

    /// <summary>
    /// Series a in red, series b in green, without the gradient.
    /// </summary>
    private static AVChartView<P>.ChartForegroundStyle Series(Func<P, object>? label = null) =>
        new(p => p.S, label!, new Dictionary<object, AVColor> { ["a"] = Red, ["b"] = Green }, false);

    /// <summary>
    /// Where a value lies on a 400×300 chart with Y labels and X labels shown: the plot spans
    /// 16..360 across and 16..268 down.
    /// </summary>
    private static (float X, float Y) At(float x, float y, float xMin, float xMax, float yMin, float yMax) =>
        (16 + (x - xMin) / (xMax - xMin) * 344, 268 - (y - yMin) / (yMax - yMin) * 252);

    /// <summary>
    /// Alpha must reach minAlpha and each channel must lie within 39 of the colour, so antialiased
    /// and shaded pixels still count. A pixel 30 off in red and 10 off in green matches; one 40 off
    /// in any channel does not.
    /// </summary>
    private static bool Is(SKColor pixel, AVColor color, int minAlpha = 200) =>
        pixel.Alpha >= minAlpha && Math.Abs(pixel.Red - color.Red) < 40 && Math.Abs(pixel.Green - color.Green) < 40 && Math.Abs(pixel.Blue - color.Blue) < 40;

    /// <summary>
    /// Scans a square of (2·radius+1)² pixels around the point, 25 at the default radius, so a line
    /// passing a pixel or two off the computed spot is still found. The lower default minAlpha of
    /// 100 admits the faint edges of thin antialiased lines.
    /// </summary>
    private static bool Near(SKBitmap picture, float x, float y, AVColor color, int radius = 2, int minAlpha = 100)
    {
        for (var dx = -radius; dx <= radius; dx++)
            for (var dy = -radius; dy <= radius; dy++)
                if (Is(picture.GetPixel((int)x + dx, (int)y + dy), color, minAlpha)) return true;
        return false;
    }

    /// <summary>
    /// Whether any pixel in the box (left, top, width, height) has the colour.
    /// </summary>
    private static bool InBox(SKBitmap picture, int left, int top, int width, int height, AVColor color) =>
        Enumerable.Range(top, height).Any(y => Enumerable.Range(left, width).Any(x => Is(picture.GetPixel(x, y), color, 100)));

    private static (float X, float Y) Center(SKRect rect) => (rect.MidX, rect.MidY);

    // ---- Lines and scatter ----

    [Fact]
    public void Lines_draw_each_series_in_its_colour_through_its_points()
    {
        TestPlatform.Start();
        var chart = Chart(ChartConfiguration.Lines(interpolation: ChartInterpolation.Linear, hasSymbols: true),
            [new("a", 0, 2), new("b", 0, 8), new("a", 4, 8), new("b", 4, 2)], c => c.ForegroundStyle = Series());
        var picture = Picture(chart);

        Assert.Equal((400, 300), (picture.Width, picture.Height));
        // Each point's rectangle must be centred exactly on its At position, and its centre pixel
        // must be its series colour: red for a, green for b.
        foreach (var (rect, item) in chart.DataPositions)
        {
            Assert.Equal(At(item.X, item.Y, 0, 4, 0, 8), Center(rect));
            Assert.True(Is(picture.GetPixel((int)rect.MidX, (int)rect.MidY), item.S == "a" ? Red : Green));
        }
        // a rises from (0, 2) to (4, 8) and b falls; at X 1 each is a quarter of the way.
        var (x, ya) = At(1, 3.5f, 0, 4, 0, 8);
        // X 1 lies at 16 + 344/4 = 102; a's 3.5 lies at 268 − 110.25 = 157.75 and b's 6.5 at 268 −
        // 204.75 = 63.25.
        var yb = At(1, 6.5f, 0, 4, 0, 8).Y;
        Assert.True(Near(picture, x, ya, Red));
        Assert.True(Near(picture, x, yb, Green));
        // Checking for green at a's spot shows the two series stay apart there, not merely that
        // some line passes.
        Assert.False(Near(picture, x, ya, Green));
    }

    /// <summary>
    /// Linear passes the midpoint (102, 142) between the first two points; Cardinal bulges above it
    /// and misses it; StepEnd holds y 205 until X 2; StepStart jumps to y 79 at once; StepCenter
    /// switches at x 102, so x 59 still shows the first value and x 145 already the second.
    /// </summary>
    [Theory]
    [InlineData(ChartInterpolation.Linear, 102, 142, 102, 205)]
    [InlineData(ChartInterpolation.Cardinal, 92, 135, 102, 142)]
    [InlineData(ChartInterpolation.StepEnd, 102, 205, 102, 142)]
    [InlineData(ChartInterpolation.StepStart, 102, 79, 102, 142)]
    [InlineData(ChartInterpolation.StepCenter, 59, 205, 145, 205)]
    public void Each_interpolation_joins_the_points_its_own_way(ChartInterpolation interpolation, int onX, int onY, int offX, int offY)
    {
        // (0, 1), (2, 3), (4, 1) on a 0..4 scale lie at (16, 205), (188, 79) and (360, 205).
        TestPlatform.Start();
        var chart = Chart(ChartConfiguration.Lines(interpolation: interpolation), [new("a", 0, 1), new("a", 2, 3), new("a", 4, 1)], c =>
        {
            // Fixing the Y scale at 0..4 pins the pixel positions in the case data instead of
            // leaving them to an automatic range.
            c.ChartYScale = new ChartScale(0, 4);
            // Without grid lines, only the series' own strokes are drawn near the tested points.
            c.HasGridLines = false;
        });

        Assert.True(Near(Picture(chart), onX, onY, Red));
        Assert.False(Near(Picture(chart), offX, offY, Red));
    }

    [Theory]
    [InlineData(1f)]
    [InlineData(6f)]
    public void The_stroke_of_Lines_sets_the_line_width(float stroke)
    {
        TestPlatform.Start();
        var chart = Chart(ChartConfiguration.Lines(stroke, ChartInterpolation.Linear), [new("a", 0, 2), new("a", 4, 2)], c =>
        {
            c.ChartYScale = new ChartScale(0, 4);
            c.HasGridLines = false;
        });
        var picture = Picture(chart);

        // The line at Y 2 on a 0..4 scale lies at y 142. Summing alpha down column 150, rows 100
        // to 179, adds up its coverage, which matches the stroke width within half a pixel however
        // antialiasing splits it across rows.
        var ink = Enumerable.Range(100, 80).Sum(y => picture.GetPixel(150, y).Alpha / 255f);
        Assert.InRange(ink, stroke - 0.5f, stroke + 0.5f);
    }

    /// <summary>
    /// Offsets are from the centre of the point (1, 2). With SymbolSize 20, each on offset falls
    /// inside the shape and each off offset outside it, on the white background. (−8, −8) lies 11.3
    /// from the centre, outside a radius of 10. The stroked circle leaves its centre white, so only
    /// its outline is drawn.
    /// </summary>
    [Theory]
    [InlineData(ChartSymbolType.Circle, false, -8, 0, -8, -8)]
    [InlineData(ChartSymbolType.Circle, true, -8, 0, 0, 0)]
    [InlineData(ChartSymbolType.Square, false, -8, -8, 0, -13)]
    [InlineData(ChartSymbolType.Triangle, false, -7, 8, -7, -7)]
    [InlineData(ChartSymbolType.Diamond, false, -8, 0, -7, -7)]
    [InlineData(ChartSymbolType.Plus, false, 0, -8, -6, -6)]
    [InlineData(ChartSymbolType.Star, false, 0, -8, 0, 8)]
    [InlineData(ChartSymbolType.RoundedSquare, false, -8, -8, 0, -13)]
    public void Every_symbol_shape_is_drawn_at_its_point(ChartSymbolType type, bool hasStroke, int onX, int onY, int offX, int offY)
    {
        TestPlatform.Start();
        var chart = Chart(ChartConfiguration.Scatter(), [new("a", 0, 1), new("a", 1, 2), new("a", 2, 3)], c =>
        {
            c.SymbolStyle = new ChartSymbol(type, hasStroke);
            c.SymbolSize = 20;
            c.HasGridLines = false;
            // A white background makes off pixels white rather than transparent, so Is can test
            // them against a colour.
            c.BackgroundColor = AVColors.White;
            c.ChartYScale = new ChartScale(0, 4);
        });
        var picture = Picture(chart);
        var (x, y) = Center(chart.DataPositions[1].Item1);

        Assert.True(Is(picture.GetPixel((int)x + onX, (int)y + onY), Red));
        Assert.True(Is(picture.GetPixel((int)x + offX, (int)y + offY), AVColors.White));
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void An_image_symbol_draws_the_image_at_its_point(float density)
    {
        // Density sets how many pixels one unit becomes, so the check at 4·density from the centre
        // stays inside the image at both densities.
        TestPlatform.Start(density: density);
        // A unique temporary name keeps runs from sharing a file.
        var path = Path.Combine(Path.GetTempPath(), $"chart-symbol-{Guid.NewGuid():N}.png");
        using (var bitmap = new SKBitmap(8, 8))
        {
            bitmap.Erase(SKColors.Lime);
            using var png = bitmap.Encode(SKEncodedImageFormat.Png, 100);
            File.WriteAllBytes(path, png.ToArray());
        }

        var chart = Chart(ChartConfiguration.Scatter(), [new("a", 0, 1), new("a", 1, 2), new("a", 2, 3)], c =>
        {
            c.SymbolStyle = new ChartSymbol(ChartSymbolType.Image, path);
            c.HasGridLines = false;
        });
        // Deleting the file right after construction works because the width request in Chart has
        // already painted, and so loaded the image.
        File.Delete(path);
        var (x, y) = Center(chart.DataPositions[1].Item1);

        Assert.Equal(SKColors.Lime, Picture(chart).GetPixel((int)x, (int)y));
        // The image is SymbolSize wide in density-independent units, centred on the point.
        Assert.Equal(SKColors.Lime, Picture(chart).GetPixel((int)(x + 4 * density), (int)(y + 4 * density)));
        // The image replaces the symbol: no pixel in the red foreground appears anywhere.
        Assert.DoesNotContain(Picture(chart).Pixels, p => Is(p, Red));
    }

    [Fact]
    public void A_value_colour_style_colours_by_value_and_gives_a_text_id_the_first_scale_colour()
    {
        TestPlatform.Start();
        // The selector receives each point's Y: 2 maps to red and 8 to green.
        var chart = Chart(ChartConfiguration.Scatter(), [new("a", 0, 2), new("b", 1, 8)], c => c.ForegroundStyle = new((double v) => v > 5 ? Green : Red));
        var picture = Picture(chart);
        Assert.True(Is(picture.GetPixel((int)Center(chart.DataPositions[0].Item1).X, (int)Center(chart.DataPositions[0].Item1).Y), Red));
        Assert.True(Is(picture.GetPixel((int)Center(chart.DataPositions[1].Item1).X, (int)Center(chart.DataPositions[1].Item1).Y), Green));

        // With the selector returning the series text, the value is no longer a number. The test
        // expects b's point to take the first colour of the theme's ColorScale.
        chart.ForegroundStyle.Selector = p => p.S;
        // Redraw repaints with the new selector before the pixel is read.
        chart.Redraw();
        var (x, y) = Center(chart.DataPositions[1].Item1);
        Assert.True(Is(Picture(chart).GetPixel((int)x, (int)y), Pelbedor.Instance.Theme.ColorScale[0]));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void The_gradient_darkens_points_near_the_maximum(bool hasGradient)
    {
        TestPlatform.Start();
        // Y 5 and 10, so the second point sits at the top of the range.
        var chart = Chart(ChartConfiguration.Scatter(), [new("a", 0, 5), new("a", 1, 10)], c => c.ForegroundStyle = new(Red, hasGradient));
        var picture = Picture(chart);
        var half = Center(chart.DataPositions[0].Item1);
        var top = Center(chart.DataPositions[1].Item1);

        Assert.True(Is(picture.GetPixel((int)half.X, (int)half.Y), Red));
        // Without the gradient, the top point's pixel equals the half point's exactly; with it,
        // the two differ.
        Assert.Equal(!hasGradient, picture.GetPixel((int)top.X, (int)top.Y) == picture.GetPixel((int)half.X, (int)half.Y));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Y_values_are_written_above_the_plot(bool showYValues)
    {
        TestPlatform.Start();
        var labels = 0;
        // yLabels counts its calls, so the test can tell whether labels are built at all, not only
        // whether they are drawn.
        var chart = new AVChartView<P>(ChartConfiguration.Lines(showYValues: showYValues), [new("a", 0, 5), new("a", 2, 10), new("a", 4, 5)],
            p => p.X, p => p.Y, yLabels: p => { labels++; return p.Y.ToString(); })
        {
            ForegroundStyle = Red,
            ChartYScale = new ChartScale(0, 20)
        };
        chart.WidthRequest = 400;

        // The labels sit on a baseline 8 above the plot, over each point's X.
        var top = Picture(chart);
        // X 2 on 0..4 lies at 188 across. The box from 178 to 197 across and 0 to 16 down sits
        // above the plot top at 16, and holds red label text only when labels are shown.
        Assert.Equal(showYValues, InBox(top, 178, 0, 20, 17, Red));
        // One call per point, three in all, when shown; none otherwise.
        Assert.Equal(showYValues ? 3 : 0, labels);
    }

    [Fact]
    public void Redraw_shows_changed_data_that_a_plain_repaint_does_not()
    {
        TestPlatform.Start();
        var chart = Chart(ChartConfiguration.Scatter(), [new("a", 0, 0), new("a", 2, 10)]);
        var canvas = Canvas(chart);
        var (x, y) = Center(chart.DataPositions[1].Item1);

        chart.Data = [new("a", 0, 10), new("a", 2, 0)];
        // A plain repaint keeps the old geometry: the spot where (2, 10) was drawn is still red.
        canvas.InvalidateSurface();
        Assert.True(Is(canvas.Picture!.GetPixel((int)x, (int)y), Red));

        // Redraw recomputes from Data, so (2, 0) moves to the bottom and (0, 10) takes the top
        // row, where its symbol centred at x 16 covers x 20.
        chart.Redraw();
        Assert.False(Is(canvas.Picture!.GetPixel((int)x, (int)y), Red));
        Assert.True(Is(canvas.Picture!.GetPixel(20, (int)y), Red));
    }

    [Theory]
    [InlineData(ChartConfigurationType.Lines, true, 900)]
    [InlineData(ChartConfigurationType.Scatter, true, 500)]
    [InlineData(ChartConfigurationType.Lines, false, 400)]
    public void A_scrollable_chart_gets_room_for_every_x(ChartConfigurationType type, bool scrollable, int width)
    {
        TestPlatform.Start();
        // Fifty points with X 0..49 and Y cycling through 0..6.
        var data = Enumerable.Range(0, 50).Select(i => new P("a", i, i % 7)).ToList();
        var configuration = type == ChartConfigurationType.Lines ? ChartConfiguration.Lines(hasSymbols: true) : ChartConfiguration.Scatter();
        var chart = new AVChartView<P>(configuration, data, p => p.X, p => p.Y) { Scrollable = scrollable };

        // Resizing through the renderer gives the chart 400×300, as a platform layout would.
        StubRenderer.RendererOf(chart)!.Resize(400, 300);

        // Scrolling widens the bitmap to 900 for lines with symbols and 500 for scatter, while a
        // fixed chart keeps 400.
        Assert.Equal((width, 300), (Picture(chart).Width, Picture(chart).Height));
        // The last point (49, 0) is drawn, and tapped, at the plot's right end.
        var (x, y) = Center(chart.DataPositions[^1].Item1);
        // The plot's right end sits 40 short of the width, as 360 does in 400; Y 0 lies on the
        // bottom edge at 268.
        Assert.Equal((width - 40f, 268f), (x, y));
        Assert.NotEqual(0, Picture(chart).GetPixel((int)x, (int)y).Alpha);
    }

    [Theory]
    [InlineData(Platform.Windows)]
    [InlineData(Platform.Android)]
    public async Task Touching_or_hovering_a_symbol_shows_its_tooltip(Platform platform)
    {
        TestPlatform.StartWithPage(platform);
        var chart = Chart(ChartConfiguration.Scatter(), [new("a", 0, 1), new("b", 1, 2), new("a", 2, 3)],
            c => c.ForegroundStyle = Series(p => $"{p.S} at {p.X}"));
        var canvas = TestPlatform.Find<SKCanvasView>(chart);
        var popups = Pelbedor.Instance.Navigation.Popups;
        // Windows hovers while Android touches. The 450 ms pause lets the tooltip appear or close
        // before the check.
        async Task Point(float x, float y)
        {
            if (platform == Platform.Windows) canvas.OnHovered(x, y);
            else await Canvas(chart).Touch(x, y);
            await Task.Delay(450);
        }

        var (x, y) = Center(chart.DataPositions[1].Item1);
        // A point 2 pixels off the centre still hits the symbol.
        await Point(x + 2, y - 2);

        var tooltip = Assert.IsType<AVToolTip>(Assert.Single(popups));
        Assert.Equal("b at 1", TestPlatform.Find<AVLabel>(tooltip).Text);
        await Point(x - 2, y + 2);
        // Moving within the same symbol keeps the same popup rather than opening another.
        Assert.Same(tooltip, Assert.Single(popups));

        await Point(100, 100);
        // Pointing at empty plot area closes it.
        Assert.Empty(popups);
    }

    // ---- Axes ----

    private sealed class Recorder : IFormatter
    {
        /// <summary>
        /// Values are kept rounded to two places, so 10/3 compares as 3.33.
        /// </summary>
        public List<double> Values { get; } = [];

        public string Format(object value)
        {
            Values.Add(Math.Round(Convert.ToDouble(value), 2));
            // Returning empty text leaves no label ink, so the pixel column at 45 sees only grid
            // lines.
            return "";
        }
    }

    /// <summary>
    /// A flat 0..0 range widens to 0..1. −15..6 gets steps of 10 reaching 15. Explicit values draw
    /// only those marks. A count of 4 spaces four marks evenly. Auto marks plus 5 and 3 record 5
    /// only once.
    /// </summary>
    [Theory]
    [InlineData(0, 10, "auto", "0|5|10", 3)]
    [InlineData(0, 9, "auto", "0|3|6|9", 4)]
    [InlineData(0, 0, "auto", "0|0.5|1", 3)]
    [InlineData(-8, 8, "auto", "-8|-4|0|4|8", 5)]
    [InlineData(-15, 6, "auto", "-15|-5|5|15", 5)]
    [InlineData(0, 10, "values", "2|5", 2)]
    [InlineData(0, 10, "count", "0|3.33|6.67|10", 4)]
    [InlineData(0, 10, "auto+values", "0|5|10|3", 4)]
    public void Y_gridlines_follow_the_range_and_the_marks(float min, float max, string marks, string labels, int lines)
    {
        TestPlatform.Start();
        var recorder = new Recorder();
        var chart = Chart(ChartConfiguration.Scatter(), [new("a", 0, min), new("a", 4, max)], c => c.ChartYAxis = marks switch
        {
            "auto" => [new AxisMark(true) { Format = recorder }],
            "values" => [new AxisMark([2.0, 5.0], recorder)],
            "count" => [new AxisMark(4, recorder)],
            _ => [new AxisMark(true) { Format = recorder }, new AxisMark([5.0, 3.0], recorder)]
        });

        Assert.Equal(labels.Split('|').Select(v => double.Parse(v, CultureInfo.InvariantCulture)), recorder.Values);
        // A column clear of symbols and vertical lines crosses each horizontal line once.
        var picture = Picture(chart);
        // Counts rows where column 45 turns from transparent to drawn, which is the top edge of
        // each horizontal line. The points at x 16 and 360 are far from it.
        var crossings = Enumerable.Range(1, picture.Height - 1).Count(y => picture.GetPixel(45, y).Alpha > 0 && picture.GetPixel(45, y - 1).Alpha == 0);
        Assert.Equal(lines, crossings);
    }

    [Theory]
    [InlineData(AxisLineType.Line, 1f)]
    [InlineData(AxisLineType.Line, 3f)]
    [InlineData(AxisLineType.Tick, 1f)]
    public void Axis_lines_are_solid_or_dashed_at_their_width(AxisLineType type, float width)
    {
        TestPlatform.Start();
        var chart = Chart(ChartConfiguration.Scatter(), [new("a", 0, 0), new("a", 4, 10)], c =>
        {
            // A single X mark at 0 keeps vertical lines away from columns 50..299.
            c.ChartXAxis = [new AxisMark([0.0])];
            c.ChartYAxis = [new AxisMark([5.0], line: new AxisLine(type, width))];
        });
        var picture = Picture(chart);
        // Y 5 on 0..10 lies at 268 − 126 = 142.
        var y = (int)At(0, 5, 0, 4, 0, 10).Y;

        // A column counts as a gap when the line's row and both neighbours are transparent. A
        // solid line leaves none; ticks leave more than 30.
        var gaps = Enumerable.Range(50, 250).Count(x => picture.GetPixel(x, y).Alpha == 0 && picture.GetPixel(x, y - 1).Alpha == 0 && picture.GetPixel(x, y + 1).Alpha == 0);
        Assert.Equal(type == AxisLineType.Tick, gaps > 30);
        // Takes the largest coverage over six columns, so one column landing in a dash gap does
        // not decide the result. The alpha sum over 12 rows must match the width within half a
        // pixel.
        Assert.InRange(Enumerable.Range(100, 6).Max(x => Enumerable.Range(y - 6, 12).Sum(r => picture.GetPixel(x, r).Alpha / 255f)), width - 0.5f, width + 0.5f);
    }

    [Fact]
    public void The_zero_line_of_negative_data_is_added_once()
    {
        TestPlatform.Start();
        // Data reaching −3 makes the chart add a mark at 0 to ChartYAxis.
        var chart = Chart(ChartConfiguration.Lines(), [new("a", 0, -3), new("a", 1, 4)]);

        chart.Redraw();
        // Repeated redraws must not append that mark again: the axis keeps two entries, the second
        // holding only 0.
        chart.Redraw();

        Assert.Equal(2, chart.ChartYAxis.Length);
        Assert.Equal([0.0], chart.ChartYAxis[1].Values!);
    }

    [Theory]
    [InlineData(0.01, 0.5, "50%")]
    [InlineData(1.0, 12.345, "12.35%")]
    [InlineData(1.0, null, "")]
    [InlineData(1.0, "abc", "abc")]
    public void The_percentage_formatter_scales_and_writes_with_a_dot(double scale, object? value, string text)
    {
        var culture = CultureInfo.CurrentCulture;
        // German formatting uses a comma as the decimal separator, so "12.35%" shows the formatter
        // writes a dot regardless of culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            // The value is divided by the scale, so 0.5 / 0.01 gives 50. 12.345 rounds to two
            // places. Null gives empty text, and a non-number comes back as its own text.
            Assert.Equal(text, new PercentageFormatter(scale).Format(value));
            // A zero scale is refused at construction.
            Assert.Throws<ArgumentException>(() => new PercentageFormatter(0));
        }
        finally
        {
            // CurrentCulture belongs to the thread, so it is restored for later tests on that
            // thread.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Theory]
    [InlineData(ChartConfigurationType.Lines)]
    [InlineData(ChartConfigurationType.Scatter)]
    [InlineData(ChartConfigurationType.Bars)]
    [InlineData(ChartConfigurationType.Radar)]
    public void A_chart_without_data_is_only_its_background(ChartConfigurationType type)
    {
        TestPlatform.Start();
        var configuration = type switch
        {
            ChartConfigurationType.Lines => ChartConfiguration.Lines(),
            ChartConfigurationType.Scatter => ChartConfiguration.Scatter(),
            ChartConfigurationType.Bars => ChartConfiguration.Bars(),
            _ => ChartConfiguration.Radar()
        };

        var chart = Chart(configuration, []);

        // Every pixel stays transparent: no axes, grid or labels are drawn without data.
        Assert.All(Picture(chart).Pixels, p => Assert.Equal(0, p.Alpha));
    }

    [Theory]
    [InlineData(ChartConfigurationType.Scatter)]
    [InlineData(ChartConfigurationType.Bars)]
    public void A_single_point_stands_in_the_middle_of_the_range(ChartConfigurationType type)
    {
        TestPlatform.Start();
        // The check at (188, 20) sits near the plot top, which both the scatter symbol and the top
        // of the bar reach.
        var chart = Chart(type == ChartConfigurationType.Bars ? ChartConfiguration.Bars() : ChartConfiguration.Scatter(), [new("a", 10, 3)]);

        // X 10 widens to the range 10..11; its middle is the middle of the plot.
        Assert.True(Is(Picture(chart).GetPixel(188, 20), Red));
    }

    // ---- Bars and radar ----

    [Fact]
    public void Bars_rise_from_zero_to_each_value_side_by_side()
    {
        TestPlatform.Start();
        var chart = Chart(ChartConfiguration.Bars(),
            [new("a", 0, 2), new("b", 0, 4), new("a", 1, 6), new("b", 1, 2), new("a", 2, 4), new("b", 2, 8)],
            c => c.ForegroundStyle = Series());
        var picture = Picture(chart);

        // At X 1 (188 across) a stands left of the middle and b right of it.
        var zero = At(1, 0, 0, 2, 0, 8).Y;
        // X 0, 1 and 2 lie at 16, 188 and 360. Four pixels above zero (row 264), a's bar covers x
        // 183 and b's covers x 193.
        Assert.True(Is(picture.GetPixel(183, (int)zero - 4), Red));
        Assert.True(Is(picture.GetPixel(193, (int)zero - 4), Green));
        // a's 6 reaches past 5.5 (y 94.75) but not 6.5 (y 63.25).
        Assert.True(Is(picture.GetPixel(183, (int)At(1, 5.5f, 0, 2, 0, 8).Y), Red));
        Assert.False(Is(picture.GetPixel(183, (int)At(1, 6.5f, 0, 2, 0, 8).Y), Red));
        // b's value at X 1 is 2, so its bar stops below 2.5 (y 189.25).
        Assert.False(Is(picture.GetPixel(193, (int)At(1, 2.5f, 0, 2, 0, 8).Y), Green));
        // Counts where a run of red or green begins along row 264: six bars, three per series.
        Assert.Equal(6, Enumerable.Range(0, 400).Count(x => Is(picture.GetPixel(x, (int)zero - 4), Red) && !Is(picture.GetPixel(x - 1, (int)zero - 4), Red))
            + Enumerable.Range(0, 400).Count(x => Is(picture.GetPixel(x, (int)zero - 4), Green) && !Is(picture.GetPixel(x - 1, (int)zero - 4), Green)));
        // Every bar lies inside the plot (16..360), clear of the Y labels on its right.
        var bars = Enumerable.Range(0, 400).Where(x => Is(picture.GetPixel(x, (int)zero - 4), Red) || Is(picture.GetPixel(x, (int)zero - 4), Green)).ToList();
        // The bars start at 16 and end at 359, the last pixel before 360.
        Assert.Equal((16, 359), (bars.Min(), bars.Max()));
    }

    [Fact]
    public void A_negative_bar_hangs_below_the_zero_line()
    {
        TestPlatform.Start();
        var chart = Chart(ChartConfiguration.Bars(), [new("a", 0, -3), new("a", 1, 4), new("a", 2, 2)]);
        var picture = Picture(chart);

        // The range becomes -4..4.
        Assert.True(Is(picture.GetPixel(16, (int)At(0, -2, 0, 2, -4, 4).Y), Red));
        // On −4..4, zero lies at y 142. The bar at X 0 hangs to −3 at 236.5, so it covers −2 at
        // 205 but not +1 at 110.5.
        Assert.False(Is(picture.GetPixel(16, (int)At(0, 1, 0, 2, -4, 4).Y), Red));
        // The bar at X 1 rises from 142 to 4 at y 16, covering 3 at 47.5 but not −1 at 173.5.
        Assert.True(Is(picture.GetPixel(188, (int)At(1, 3, 0, 2, -4, 4).Y), Red));
        Assert.False(Is(picture.GetPixel(188, (int)At(1, -1, 0, 2, -4, 4).Y), Red));
    }

    [Fact]
    public void A_radar_fills_one_polygon_per_series_along_its_axes()
    {
        TestPlatform.Start();
        var chart = Chart(ChartConfiguration.Radar(),
            [new("a", 0, .8f), new("a", 1, .5f), new("a", 2, .9f), new("a", 3, .3f), new("b", 0, .4f), new("b", 1, .9f), new("b", 2, .2f), new("b", 3, .6f)],
            c => c.ForegroundStyle = Series(p => $"axis {p.X}"));
        // a's 0.8 on axis 0 reaches 84 right of the centre, so 70 right is inside red. b's 0.9 on
        // axis 1 reaches 94.5 down, so 75 down is inside green. An alpha floor of 100 allows
        // translucent fills.
        var picture = Picture(chart);

        // Centre (200, 150), radius 105; axis 0 points right, axis 1 down.
        Assert.True(Is(picture.GetPixel(200 + 70, 150), Red, 100));
        Assert.True(Is(picture.GetPixel(200, 150 + 75), Green, 100));
        // Both spots lie beyond the outer reach of each polygon along those axes, so they stay
        // transparent.
        Assert.Equal(0, picture.GetPixel(200 + 95, 150 + 5).Alpha);
        Assert.Equal(0, picture.GetPixel(200 + 5, 150 + 100).Alpha);
    }

    // ---- Legend ----

    [Theory]
    [InlineData("values", "Alpha|Beta")]
    [InlineData("label", "Series a|Series b")]
    [InlineData("selector", "a|b")]
    [InlineData("null label", "|Series b")]
    public void The_legend_shows_symbol_colour_and_text_per_series(string text, string expected)
    {
        TestPlatform.Start();
        var chart = Chart(ChartConfiguration.Lines(hasSymbols: true), [new("a", 0, 1), new("b", 0, 2), new("a", 1, 3), new("b", 1, 1)], c =>
        {
            c.ForegroundStyle = Series(text switch
            {
                "label" => p => $"Series {p.S}",
                "null label" => p => p.S == "a" ? null! : $"Series {p.S}",
                _ => null
            });
            // LegendValues overrides each series' entry text.
            if (text == "values") c.LegendValues = new() { ["a"] = "Alpha", ["b"] = "Beta" };
            c.HasLegend = true;
        });

        // The labels, in tree order, are the legend entries.
        var entries = TestPlatform.Descendants(chart).OfType<AVLabel>().Select(l => l.Text);
        // The first canvas is the chart's plot; the rest are one swatch per series.
        var swatches = TestPlatform.Descendants(chart).OfType<SKCanvasView>().Skip(1).Select(v => Canvas(v).Picture!).ToList();
        Assert.Equal(expected.Split('|'), entries);
        Assert.Equal(2, swatches.Count);
        // (8, 8) is the centre of the swatch symbol, drawn in the series colour.
        Assert.True(Is(swatches[0].GetPixel(8, 8), Red));
        Assert.True(Is(swatches[1].GetPixel(8, 8), Green));
    }

    [Fact]
    public void A_symbol_selector_gives_each_series_its_own_symbol_in_plot_and_legend()
    {
        TestPlatform.Start();
        var chart = Chart(ChartConfiguration.Scatter(), [new("a", 0, 1), new("b", 1, 2), new("a", 2, 3)], c =>
        {
            c.SymbolSize = 20;
            c.HasGridLines = false;
            c.ChartYScale = new ChartScale(0, 4);
            // The selector returns the series text. The test expects a to keep a round symbol
            // while b gets one that fills its corners.
            c.SymbolStyle = new AVChartView<P>.ChartSymbolStyle(new ChartSymbol(ChartSymbolType.Circle), false) { Selector = p => p.S };
            c.HasLegend = true;
        });
        var picture = Picture(chart);
        // With SymbolSize 20, a point 8 up and 8 left of the centre is outside a circle of radius
        // 10 but inside a shape with square corners.
        bool Corner(SKBitmap bitmap, float x, float y, int d) => Is(bitmap.GetPixel((int)x - d, (int)y - d), Red);

        var (ax, ay) = Center(chart.DataPositions[0].Item1);
        var (bx, by) = Center(chart.DataPositions[1].Item1);
        Assert.False(Corner(picture, ax, ay, 8));
        Assert.True(Corner(picture, bx, by, 8));

        var swatches = TestPlatform.Descendants(chart).OfType<SKCanvasView>().Skip(1).Select(v => Canvas(v).Picture!).ToList();
        // With no series label given, the legend shows the selector's text.
        Assert.Equal(["a", "b"], TestPlatform.Descendants(chart).OfType<AVLabel>().Select(l => l.Text));
        // The swatches repeat the plot's symbols at a smaller size, so they are checked 4 pixels
        // off centre.
        Assert.False(Corner(swatches[0], 8, 8, 4));
        Assert.True(Corner(swatches[1], 8, 8, 4));
    }

    // ---- AVChartView3 ----

    [Fact]
    public void ChartView3_draws_coloured_dots_with_labels_below_and_values_above()
    {
        TestPlatform.Start();
        // Each point carries its own colours: ColorX for the label below it and ValueLabelColor
        // for the value text above it.
        var chart = new AVChartView3
        {
            Points =
            [
                new(0, 3) { Label = "Mo", ValueLabel = "3", Color = Red },
                new(1, 9) { Label = "Tu", ValueLabel = "9", Color = Green, ColorX = AVColors.Yellow, ValueLabelColor = AVColors.Orange },
                new(2, 6) { Label = "We", ValueLabel = "6", Color = AVColors.Blue },
            ]
        };
        chart.HeightRequest = 200;
        chart.WidthRequest = 300;
        var picture = Picture(chart);

        // The middle point: x = 8 + (300 - 16) / 2, y = 200 - 9 · (200 - 64) / 15 - 32.
        var y = 200 - 9 * (200 - 64) / 15f - 32;
        // Worked out, y = 200 − 81.6 − 32 = 86.4 and x = 8 + 142 = 150.
        Assert.True(Is(picture.GetPixel(150, (int)y), Green));
        Assert.Contains(picture.Pixels, p => Is(p, Red));
        Assert.Contains(picture.Pixels, p => Is(p, AVColors.Blue));
        // Yellow label text lies below the middle point in rows 170..199, and orange value text
        // above it in rows 0..21.
        Assert.True(InBox(picture, 135, 170, 30, 30, AVColors.Yellow));
        Assert.True(InBox(picture, 135, 0, 30, 22, AVColors.Orange));

        // A point with no label is drawn without one.
        chart.Points.Add(new(3, 4) { Color = AVColors.Magenta });
        // InvalidateSurface repaints, so the fourth point, which has no label or value label, is
        // drawn in magenta.
        Canvas(chart).InvalidateSurface();
        Assert.Contains(Picture(chart).Pixels, p => Is(p, AVColors.Magenta));
    }

    // ---- AVTreeView ----

    private static (AVTreeView Tree, List<string> Taps) Tree()
    {
        // Tap actions record their node titles in the order they run.
        var taps = new List<string>();
        // OnCick logs, then returns a completed task, so a tap's effect is visible as soon as
        // Touch returns.
        AVTreeView.Branch Node(string title, AVColor color) => new(title)
        {
            BackgroundColor = color,
            OnCick = () => { taps.Add(title); return Task.CompletedTask; }
        };
        // One root branch, "Start", with two coloured children; the 500×400 size request paints
        // the tree.
        var tree = new AVTreeView(new AVTreeView.RootBranch([new AVTreeView.Branch("Start", [Node("Left", Red), Node("Right", Green)])]));
        tree.HeightRequest = 400;
        tree.WidthRequest = 500;
        return (tree, taps);
    }

    private static SKRectI Box(SKBitmap picture, AVColor color)
    {
        // Only fully opaque matches count, so antialiased edges do not widen the box. Right and
        // Bottom are exclusive, one past the last matching pixel.
        var points = Enumerable.Range(0, picture.Width).SelectMany(x => Enumerable.Range(0, picture.Height).Select(y => (x, y)))
            .Where(p => Is(picture.GetPixel(p.x, p.y), color, 255)).ToList();
        return new SKRectI(points.Min(p => p.x), points.Min(p => p.y), points.Max(p => p.x) + 1, points.Max(p => p.y) + 1);
    }

    [Fact]
    public async Task A_tap_on_a_tree_node_runs_its_action()
    {
        TestPlatform.Start();
        var (tree, taps) = Tree();
        var canvas = Canvas(tree);
        var left = Box(canvas.Picture!, Red);
        var right = Box(canvas.Picture!, Green);

        // The children sit below the root and side by side, red to the left of green.
        Assert.True(left.MidY > 120 && left.Right < right.Left);
        await canvas.Touch(left.MidX, left.MidY);
        // A tap on empty space at (5, 5) runs no action, so taps lists only the two nodes.
        await canvas.Touch(5, 5);
        await canvas.Touch(right.MidX, right.MidY);

        Assert.Equal(["Left", "Right"], taps);
    }

    [Fact]
    public async Task Pan_and_zoom_move_the_tree_and_its_taps()
    {
        TestPlatform.Start();
        var (tree, taps) = Tree();
        var canvas = Canvas(tree);
        var view = TestPlatform.Find<SKCanvasView>(tree);
        var before = Box(canvas.Picture!, Red);

        // Panning by (40, −30) moves the drawn node by exactly that amount.
        view.OnPan(40, -30);
        var panned = Box(canvas.Picture!, Red);
        Assert.Equal((before.Left + 40, before.Top - 30), (panned.Left, panned.Top));
        // Touching where the node used to be hits nothing, so hit testing follows the pan.
        await canvas.Touch(before.Left + 2, before.Bottom - 2);
        Assert.Empty(taps);

        // Zooming by 2 about the node's top-left corner keeps that corner within 2 pixels and
        // doubles the width within 3.
        view.OnZoom(2, panned.Left, panned.Top);
        var zoomed = Box(canvas.Picture!, Red);
        Assert.Equal((panned.Left, panned.Top), (zoomed.Left, zoomed.Top), new Close());
        Assert.InRange(zoomed.Width, panned.Width * 2 - 3, panned.Width * 2 + 3);
        // A point just past the old bottom-right corner now lies inside the enlarged node, so the
        // tap reaches Left.
        await canvas.Touch(panned.Right + 4, panned.Bottom + 4);
        Assert.Equal(["Left"], taps);
    }

    private sealed class Close : IEqualityComparer<(int, int)>
    {
        /// <summary>
        /// Two pairs match when each part is within 2 pixels.
        /// </summary>
        public bool Equals((int, int) a, (int, int) b) => Math.Abs(a.Item1 - b.Item1) <= 2 && Math.Abs(a.Item2 - b.Item2) <= 2;
        /// <summary>
        /// Near pairs cannot be given matching real hashes, so a constant hash puts all pairs
        /// together and leaves Equals to decide.
        /// </summary>
        public int GetHashCode((int, int) obj) => 0;
    }
}
