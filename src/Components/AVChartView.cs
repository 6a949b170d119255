/*
 * Draws a list of items as a scatter, line, bar or radar chart on a SkiaSharp canvas inside a
 * horizontal scroll view, with an optional legend below. The constructor orders a copy of the
 * items by X, builds the layout and installs the paint and pointer handlers. DrawRectangleChart
 * fixes the X and Y ranges and the padding, draws the grid, converts items to pixel positions
 * grouped by series id and passes them to DrawInterpolation, DrawBars or DrawPoints. DrawPoints
 * records hit rectangles that the hover and touch handlers search for tooltips. The nested style
 * classes hand out colours and symbols per series id, and the chart and the legend share them.
 */
using System.Globalization;
using Pelbedor.Core;
using Pelbedor.Notifications;
using Pelbedor.Utils;
using SkiaSharp;

namespace Pelbedor.Components;

public partial class AVChartView<T> : AVFrame
{
    private AVHorizontalScrollView ScrollView { get; set; }
    private ChartSymbolStyle       _SymbolStyle;
    private bool                   _HasLegend;
    /// <summary>
    /// Builds the tooltip content for the item under the pointer; a null result shows nothing. The
    /// constructor sets it to GetTooltipView last, and the handlers read it at each event, so a
    /// replacement set later takes effect.
    /// </summary>
    public  Func<T, AVComponent>   Tooltip { get; set; }
    /// <summary>
    /// Counts the current Data list, which the Data setter can replace.
    /// </summary>
    public int Count { get => Data.Count; }
    private SKCanvasView Canvas { get; set; }


    /// <summary>
    /// Hides the base HeightRequest so the canvas gets the same height, but only once the canvas
    /// has a renderer; before that only the frame's height is stored.
    /// </summary>
    public new int HeightRequest
    {
        get => base.HeightRequest;
        set
        {
            base.HeightRequest = value;
            if (((AVComponent)Canvas).Renderer is not null)
                Canvas.HeightRequest = value;
        }
    }

    /// <summary>
    /// Hides the base WidthRequest. The frame around the scroll view always takes the new width,
    /// and once the canvas has a renderer the canvas takes it too and repaints. A WidthRequest of
    /// -1 makes SizeAllocatedAction use the measured Width instead.
    /// </summary>
    public new int WidthRequest
    {
        get => base.WidthRequest;
        set
        {
            base.WidthRequest = value;
            ScrollViewFrame.WidthRequest = value;
            if (((AVComponent)Canvas).Renderer is not null){
                Canvas.WidthRequest = value;
                Canvas.InvalidateSurface();
            }
        }
    }

    /// <summary>
    /// XSelector gives the horizontal value of an item and YSelector the vertical one. In the radar
    /// chart X is the spoke index and Y is the distance from the centre as a fraction of the
    /// radius.
    /// </summary>
    private Func<T, float> XSelector { get; set; }
    private Func<T, float> YSelector { get; set; }

    /// <summary>
    /// XLabelsSelector turns an X grid value, not an item, into label text, and when set it
    /// replaces the axis Format. YLabelsSelector is read only for the value labels that ShowYValues
    /// draws above the points.
    /// </summary>
    public Func<float, string> XLabelsSelector { get; set; }
    public Func<T, string>     YLabelsSelector { get; set; }

    private List<T> _Data { get; set; }

    /// <summary>
    /// The setter stores the list as given: it is neither ordered by X nor repainted. Lines join
    /// points in list order, so a new list should already be ordered by X, and Redraw must be
    /// called before it shows.
    /// </summary>
    public List<T>   Data      { get => _Data; set => _Data = value; }

    /// <summary>
    /// A null scale makes DrawRectangleChart derive the range from the data. A set scale is used as
    /// is, and points outside it are drawn beyond the plot area because nothing clips them.
    /// </summary>
    public ChartScale ChartYScale { get; set; }
    public ChartScale ChartXScale { get; set; }

    /// <summary>
    /// Each mark draws its own set of grid lines and labels. Within one paint a value already drawn
    /// by an earlier mark is skipped by later ones, so the first mark to reach a value decides its
    /// line style.
    /// </summary>
    public AxisMark[] ChartYAxis { get; set; }
    public AxisMark[] ChartXAxis { get; set; }

    /// <summary>
    /// A non-null title adds 16 units of padding on its side even when it is empty, but the title
    /// itself is drawn only when it is non-empty.
    /// </summary>
    public string ChartXAxisLabel { get; set; }
    public string ChartYAxisLabel { get; set; }

    /// <summary>
    /// Setting a style applies the Lines stroke rule and rebuilds a visible legend, but it does not
    /// repaint the chart; Redraw does that.
    /// </summary>
    public ChartSymbolStyle SymbolStyle
    {
        get => _SymbolStyle;
        set
        {
            _SymbolStyle = value;
            // SetStrokes changes the symbols only for Lines charts whose style has a Selector.
            value.SetStrokes(Configuration.Type);
            if (HasLegend)
            {
                DrawLegend();
            }
        }
    }

    public ChartForegroundStyle ForegroundStyle { get; set; }

    private AVFrame         LegendFrame { get; set; }
    private AVWrapLayout    LegendStack { get; set; }
    private float           Density     { get; set; }

    /// <summary>
    /// Read only in SizeAllocatedAction, and only Lines and Scatter charts grow the canvas beyond
    /// the view width.
    /// </summary>
    public bool Scrollable { get; set; }

    /// <summary>
    /// Density-independent size. Every text paint multiplies it by Density, and the radar spoke
    /// titles add 2 more pixels.
    /// </summary>
    public int FontSize { get; set; } = 12;

    /// <summary>
    /// Controls if the chart has a legend or not
    /// </summary>
    public bool HasLegend
    {
        // Toggles the legend frame; turning it on rebuilds the entries from the current Data.
        get => _HasLegend;
        set
        {
            _HasLegend = value;
            LegendFrame.IsVisible = value;
            if (value)
            {
                DrawLegend();
            }
        }
    }

    /// <summary>
    /// Legend text per ForegroundStyle.Selector id. When set it takes precedence over Label, and an
    /// id without an entry gets empty text. It is not read when the foreground style has no
    /// Selector.
    /// </summary>
    public Dictionary<object, string> LegendValues { get; set; }

    /// <summary>
    /// Chosen at construction and fixed. It decides the default styles, which drawing passes run
    /// and how Scrollable widens the canvas.
    /// </summary>
    private ChartConfiguration Configuration { get; set; }

    private AVVerticalStack CanvasStack {get;set;}

    /// <summary>
    /// Holds the tooltip on screen and the rectangle of the point it belongs to. A pointer over the
    /// same rectangle keeps that tooltip; a different rectangle replaces it.
    /// </summary>
    private (AVToolTip, SKRect) PresentedTooltip { get; set; }

    private AVFrame ScrollViewFrame { get; set; }

    /// <summary>
    /// Starts true so the first paint renders. The paint handler clears it, and only Redraw sets it
    /// again.
    /// </summary>
    private bool NeedRedraw { get; set; } = true;
    /// <summary>
    /// Passed unscaled to symbol drawing, hit rectangles and the scroll width, while the bar width
    /// and the bar inset multiply it by Density.
    /// </summary>
    public int SymbolSize { get; set; } = 10;
    public bool HasGridLines { get; set; } = true;
    /// <summary>
    /// Filled only by DrawPoints, so bar and radar charts, and charts without symbols, have no hit
    /// rectangles and never show tooltips. Each DrawPoints call clears it and rebuilds it in Data
    /// order.
    /// </summary>
    public List<(SKRect, T)> DataPositions { get; set; } = new List<(SKRect, T)>();

    /// <summary>
    /// Holds every tooltip presented and not yet popped; when the pointer leaves all points they
    /// are popped together.
    /// </summary>
    private List<AVToolTip> PresentedTooltips { get; set; } = [];

    /// <summary>
    /// The list and both selectors must be non-null; the label selectors may stay null.
    /// </summary>
    public AVChartView(ChartConfiguration configuration, List<T> list, Func<T, float> x, Func<T, float> y, Func<float, string>? xLabels = null, Func<T, string>? yLabels = null)
    {
        Configuration = configuration;
        // Lines get stroked circles and a gradient that shifts the colour near the top of the Y
        // range; all other types get plain circles and a flat colour. The colour is blue in both
        // cases.
        if (configuration.Type == ChartConfigurationType.Lines)
        {
            _SymbolStyle = new ChartSymbolStyle(new ChartSymbol(ChartSymbolType.Circle, true), false);
            ForegroundStyle = new ChartForegroundStyle(AVColors.Blue, true);
        }
        else
        {
            _SymbolStyle = new ChartSymbolStyle(new ChartSymbol(ChartSymbolType.Circle, false), false);
            ForegroundStyle = new ChartForegroundStyle(AVColors.Blue, false);
        }
        // Default marks are one Y mark and one X mark. The X mark's AxisLine type Tick makes its
        // lines dashed, and its width is 0.5 times Density.
        ChartYAxis = [new AxisMark(true)];
        ChartXAxis = [new AxisMark(true, new AxisLine(AxisLineType.Tick, 0.5f))];
        LegendFrame = new AVFrame();
        LegendStack = new AVWrapLayout();
        Canvas      = new SKCanvasView();
        LegendFrame.Padding = new Thickness(16f, 0, 0, 0);
        LegendFrame.Content = LegendStack;
        // Goes through the hiding setter above, so the canvas height follows only if the canvas
        // already has a renderer.
        HeightRequest = 300;

        // Orders a copy, so later changes to the caller's list are not seen. OrderBy is stable, so
        // items with equal X keep their input order.
        _Data = list.OrderBy(i => x(i)).ToList();
        XSelector = x;
        YSelector = y;
        XLabelsSelector = xLabels;
        YLabelsSelector = yLabels;
        // The layout nests the outer stack, ScrollViewFrame, ScrollView, CanvasStack and Canvas in
        // that order, with LegendFrame under the scroll frame in the outer stack.
        ScrollView = new AVHorizontalScrollView();
        CanvasStack = new AVVerticalStack(Distribution.Fill);
        CanvasStack.Add(Canvas);
        ScrollViewFrame = new AVFrame();

        AVVerticalStack stack = new AVVerticalStack(Distribution.Fill){Spacing = 0};
        ScrollView.Content = CanvasStack;
        ScrollViewFrame.Content = ScrollView;
        stack.Add(ScrollViewFrame);
        stack.Add(LegendFrame);
        stack.SetFill(ScrollView);
        Content = stack;

        // Read once here and used as the scale factor for paddings, strokes and text.
        Density = Pelbedor.Instance.DensityPixel;
        // Renders the whole chart into _cachedBitmap only while NeedRedraw is set or the surface's
        // size is not the bitmap's. Every other paint just copies that bitmap, so any change to
        // data or style shows up only after Redraw() sets the flag again.
        Canvas.OnPaintSurface = e =>
        {
            var imageInfo = e.Info;
            var surface = e.Surface;
            var canvas = surface.Canvas;

            // On the first paint _cachedBitmap is null, so the null-conditional size is null, the
            // comparison is true and the chart renders.
            if (NeedRedraw || _cachedBitmap?.Info.Size != imageInfo.Size)
            {
                NeedRedraw = false;

                // Draw everything to a bitmap
                _cachedBitmap?.Dispose();
                // The bitmap is created with the surface's image info. SKSurface.Create then
                // writes straight into its pixels using the same imageInfo, so width, height and
                // color type must match.
                _cachedBitmap = new SKBitmap(imageInfo);

                using (var bitmapSurface = SKSurface.Create(imageInfo, _cachedBitmap.GetPixels()))
                {
                    var bitmapCanvas = bitmapSurface.Canvas;
                    bitmapCanvas.Clear(BackgroundColor.ToSKColor());
                    
                    var bounds  = new SKRect(0, 0, imageInfo.Width, imageInfo.Height);
                    // Left, top, right and bottom padding in density-independent units.
                    // DrawRectangleChart grows it and multiplies it by Density; the radar chart
                    // does not use it.
                    var padding = new Thickness(16, 16, 24, 16);
                    
                    // Manual X marks draw Count lines taken from their Values, and this cap keeps
                    // Count within the number of items, so with three items a Count of 10 becomes
                    // 3. The mark object itself is changed, so the lower Count stays for later
                    // paints even if Data grows.
                    foreach (var axis in ChartXAxis)
                    {
                        if (axis.Count > Data.Count)
                        {
                            axis.Count = Data.Count;
                        }
                    }

                    // Bars uses the rectangular layout with a bar pass instead of lines and
                    // symbols. Boxplot and Curve match neither branch, so they produce only the
                    // cleared background.
                    if (Configuration.Type == ChartConfigurationType.Scatter ||
                        Configuration.Type == ChartConfigurationType.Lines || 
                        Configuration.Type == ChartConfigurationType.Bars)
                    {
                        DrawRectangleChart(bitmapCanvas, padding, bounds, imageInfo);
                    }
                    else if (Configuration.Type == ChartConfigurationType.Radar)
                    {                  
                        DrawRadarChart(bitmapCanvas, padding, bounds, imageInfo);
                    }
                }
            }

            // Draw the cached bitmap
            if (_cachedBitmap != null)
            {
                // Copies the cached bitmap at the origin on every paint, whether or not it was
                // just rendered.
                canvas.DrawBitmap(_cachedBitmap, 0, 0);
            }
        };

        // Sizing runs through OnSizeAllocated, which detaches itself once the view has a renderer.
        SizeAllocated += OnSizeAllocated;

        // Windows uses pointer hover and every other platform uses touch, with the same lookup and
        // tooltip rules.
        if (Pelbedor.Instance.Platform == Platform.Windows)
        {
            Canvas.OnHovered = async (float x, float y) =>
            {
                var cursorPoints = new SKPoint(x, y);

                // Takes the first rectangle that contains the point, so where symbols overlap the
                // earlier item in Data wins. With no match the default tuple has an empty
                // rectangle, which the IsEmpty check below treats as no point.
                var data = DataPositions.FirstOrDefault(c => c.Item1.Contains(cursorPoints));
                
                var focusedPoint = data.Item1;

                // The lookup runs first, but when Tooltip is null nothing is shown or dismissed.
                if (Tooltip is null)
                    return;
                    
                if (!focusedPoint.IsEmpty)
                {
                    // Moving within the same rectangle keeps the current tooltip instead of
                    // presenting it again.
                    if (PresentedTooltip.Item2 != focusedPoint)
                    {
                        if (PresentedTooltip.Item1 is not null)
                        {
                            // The previous tooltip is popped without waiting, and it stays in
                            // PresentedTooltips until the pointer leaves all points.
                            Pelbedor.Instance.Navigation.PopNotificationAsync(PresentedTooltip.Item1);
                        }
                        
                        // Point rectangles are in canvas coordinates, so the canvas position is
                        // added to place the tooltip over the point.
                        var canvasPosition = Canvas.GetRelativePosition();
                        
                        var view = Tooltip(data.Item2);
                        if (view is not null)
                        {
                            var toolTip = new AVToolTip(view);
                            PresentedTooltip = (toolTip, focusedPoint);
                            PresentedTooltips.Add(toolTip);
                    
                            toolTip.SetPosition(canvasPosition.Item1 + focusedPoint.Left, canvasPosition.Item2 + focusedPoint.Top, focusedPoint.Width, focusedPoint.Height);
                            toolTip.Present();
                        }
                    }
                }
                else
                {
                    // Clears the current tooltip before awaiting its dismissal, so events that
                    // arrive meanwhile start from an empty state.
                    var tooltip = PresentedTooltip.Item1;
                    PresentedTooltip = (null, default);
                    if (tooltip is not null)
                    {
                        await tooltip.Dismiss();
                    }
                    
                    // Iterates a snapshot so that items can be removed from the list inside the
                    // loop.
                    lock (PresentedTooltips)
                    {
                        var presentedTooltips = PresentedTooltips.ToList();
                        foreach (var item in presentedTooltips)
                        {
                            Pelbedor.Instance.Navigation.PopNotificationAsync(item);
                            PresentedTooltips.Remove(item);
                        }
                    }
                }
            };
        }
        else
        {
            // The touch version of the handler above, with the same rules: a touch on a point
            // shows its tooltip, and a touch elsewhere dismisses all tooltips.
            Canvas.OnTouched = async (cursorPoints) =>
            {
                var data = DataPositions.FirstOrDefault(c => c.Item1.Contains(cursorPoints));

                var focusedPoint = data.Item1;

                if (Tooltip is null)
                    return;

                if (!focusedPoint.IsEmpty)
                {
                    if (PresentedTooltip.Item2 != focusedPoint)
                    {
                        if (PresentedTooltip.Item1 is not null)
                        {
                            Pelbedor.Instance.Navigation.PopNotificationAsync(PresentedTooltip.Item1);
                        }

                        var canvasPosition = Canvas.GetRelativePosition();

                        var view = Tooltip(data.Item2);
                        if (view is not null)
                        {
                            var toolTip = new AVToolTip(view);
                            PresentedTooltip = (toolTip, focusedPoint);
                            PresentedTooltips.Add(toolTip);

                            toolTip.SetPosition(canvasPosition.Item1 + focusedPoint.Left, canvasPosition.Item2 + focusedPoint.Top, focusedPoint.Width, focusedPoint.Height);
                            toolTip.Present();
                        }
                    }
                }
                else
                {
                    var tooltip = PresentedTooltip.Item1;
                    PresentedTooltip = (null, default);
                    if (tooltip is not null)
                    {
                        await tooltip.Dismiss();
                    }

                    lock (PresentedTooltips)
                    {
                        var presentedTooltips = PresentedTooltips.ToList();
                        foreach (var item in presentedTooltips)
                        {
                            Pelbedor.Instance.Navigation.PopNotificationAsync(item);
                            PresentedTooltips.Remove(item);
                        }
                    }
                }
            };
        }

        // The default tooltip is built from ForegroundStyle.Label. It is assigned after the
        // handlers, which read the property at each event.
        Tooltip = GetTooltipView;
    }

    /// <summary>
    /// Shows the ForegroundStyle.Label text of the item in a small label with 8 units of padding.
    /// When there is no Label, or the text is null or empty, it returns null and no tooltip
    /// appears.
    /// </summary>
    private AVComponent GetTooltipView(T data)
    {
        if (ForegroundStyle.Label is not null)
        {
            var text = ForegroundStyle.Label(data)?.ToString();
            if (text is null or "")
            {
                return null;
            }
            else
            {
                AVHorizontalStack stack = new AVHorizontalStack(Distribution.Fill) { Padding = 8 };
                AVLabel           label = new AVLabel(TextStyle.Small) { Text = text };
                stack.Add(label);
                return stack;
            }
        }
        else
            return null;
    }

    /// <summary>
    /// Owned by this view: each full render replaces and disposes it, and Dispose frees it.
    /// </summary>
    private SKBitmap _cachedBitmap;
    
    /// <summary>
    /// Draws one spoke per distinct X value, five polygon rings, one semi-transparent filled
    /// polygon per series and a title outside each spoke. An item with X k and Y v sits at angle
    /// 2πk divided by the spoke count and at distance v times the radius. With four spokes, radius
    /// 100 and an item at X 1, Y 0.5, the angle is π/2 and the point lies 50 pixels below the
    /// centre, since canvas Y grows downward.
    /// </summary>
    private void DrawRadarChart(SKCanvas canvas, Thickness padding, SKRect bounds, SKImageInfo info)
    {
        // Agrupar los puntos por categoría
        var axes         = Data.GroupBy(x => XSelector(x)).ToList();
        // Title i is the Label of the first item of the i-th X group and is drawn on spoke i, so
        // the titles match the points only when the X values run 0, 1, and so on in Data order.
        var axesTitles   = new List<string>();

        foreach (var axe in axes)
        {
            if (ForegroundStyle.Label is not null)
                axesTitles.Add(ForegroundStyle.Label(axe.First())?.ToString() ?? "");
            else
                axesTitles.Add("");
        }
        
        var axesCount = axes.Count;
        // The radius is 35% of the shorter side, so a 400 by 300 surface gives 105 pixels.
        var radius    = Math.Min(info.Width, info.Height) * 0.35f;
        var center    = new SKPoint(info.Width / 2, info.Height / 2);

        // Dibujar líneas de la cuadrícula
        using var gridLinePaint = new SKPaint
        {
            Style     = SKPaintStyle.Stroke,
            Color     = Pelbedor.Instance.Theme.SeparatorColor.ToSKColor(),
            StrokeWidth = Density * 1f,
            IsAntialias = true
        };

        using var _textPaintCategoryLabel = new SKPaint
        {
            TextSize = (Density * FontSize) + 2,
            Color    = Pelbedor.Instance.Theme.LightTextColor.ToSKColor(),
            IsAntialias = true,
            TextAlign = SKTextAlign.Center // Alinear el texto en el centro
        };
        
        // Five rings at 1/5 to 5/5 of the radius, each a polygon with one corner per spoke; with
        // no items the paths stay empty.
        for (int circle = 1; circle <= 5; circle++)
        {
            var r    = radius * circle / 5;
            using var path = new SKPath();
            for (int i = 0; i < axesCount; i++)
            {
                var angle = 2 * Math.PI * i / axesCount;
                
                var x = center.X + (float)(r     * Math.Cos(angle));
                var y = center.Y + (float)(r * Math.Sin(angle));
                if (i == 0)
                    path.MoveTo(x, y);
                else
                    path.LineTo(x, y);
            }
            path.Close();
            canvas.DrawPath(path, gridLinePaint);
        }

        // One group per ForegroundStyle.Selector id; without a Selector every item falls into a
        // single group keyed by null.
        var groups = Data.GroupBy(x => ForegroundStyle.Selector?.Invoke(x) ?? null);
        
        // Dibujar los puntos y líneas de los datos
        foreach (var categoryGroup in groups)
        {
            // The paint comes from the first item of the group, so one colour serves the whole
            // series, drawn at alpha 128 of 255.
            SKPaint? pathPaint = null;
            using SKPath?  path      = new SKPath();

            foreach (var item in categoryGroup.OrderBy(x => XSelector(x)))
            {
                if (pathPaint is null)
                {
                    // With a Selector the colour comes from the series id. Without one, the Y
                    // value itself is passed as the id, with no maximum, so there is no gradient.
                    if (ForegroundStyle.Selector is not null)
                    {
                        var id = ForegroundStyle.Selector(item);
                        pathPaint = new SKPaint
                        {
                            Style       = SKPaintStyle.StrokeAndFill,
                            Color       = ForegroundStyle.GetColor(id, YSelector(item)).ToSKColor().WithAlpha(128),
                            StrokeWidth = Density * 2f,
                            IsAntialias = true
                        };
                    }
                    else
                        pathPaint = new SKPaint
                        {
                            Style       = SKPaintStyle.StrokeAndFill,
                            Color       = ForegroundStyle.GetColor(YSelector(item), YSelector(item)).ToSKColor().WithAlpha(128),
                            StrokeWidth = Density * 2f,
                            IsAntialias = true
                        };
                }
                
                // Angle 0 points right, and angles increase clockwise on screen.
                var angle = 2 * Math.PI * XSelector(item) / axesCount;
                
                var x = center.X + (float)(radius * YSelector(item) * Math.Cos(angle));
                var y = center.Y + (float)(radius * YSelector(item) * Math.Sin(angle));
                
                // The item at X 0 opens the path and later items extend it, which relies on the
                // group being ordered by X.
                if (XSelector(item) == 0)
                    path.MoveTo(x, y);
                else
                    path.LineTo(x, y);
            }
            path.Close();
            canvas.DrawPath(path, pathPaint);
            pathPaint?.Dispose();
        }

        // Title offsets in pixels, not scaled by Density: 32 beyond the radius horizontally and 16
        // vertically.
        float paddingBetweenAxes = 16;
        float paddingBetweenAxesText = 32;

        // Dibujar las categorías en la parte exterior de cada eje
        for (int i = 0; i < axesCount; i++)
        {
            var angle = 2 * Math.PI * i / axesCount;
            var xOuter = center.X + ((radius + paddingBetweenAxesText) * (float)Math.Cos(angle));
            var yOuter = center.Y + ((radius + paddingBetweenAxes) * (float)Math.Sin(angle));

            canvas.DrawText(axesTitles[i], xOuter, yOuter, _textPaintCategoryLabel);
        }
    }

    /// <summary>
    /// Needs both axis arrays and at least one item; otherwise only the background remains. The
    /// steps run in order: X range, Y range (which may add a zero mark), padding, Y grid, bar
    /// inset, X grid, pixel positions per series with optional value text, then lines, bars and
    /// symbols, so symbols sit on top of lines.
    /// </summary>
    private void DrawRectangleChart(SKCanvas canvas, Thickness padding, SKRect bounds, SKImageInfo info)
    {        
        if (ChartYAxis is null || ChartXAxis is null)
            return;
        
        var xValues = Data.Select(XSelector).ToList();
        if (Data.Count == 0) return;

        float xMin;
        float xMax;
        if (ChartXScale is null)
        {
            xMin = xValues.Min();
            xMax = xValues.Max();
        }
        else
        {
            xMin = ChartXScale.Min;
            xMax = ChartXScale.Max;
        }
        
        // An empty X range is widened by one, so items all at X 5 give a range of 5 to 6, which
        // keeps the divisions below finite.
        if (xMax == xMin) xMax++; // Asegurarse de que no sea cero

        float yMin;
        float yMax;
        if (ChartYScale is null)
        {
            
            // The automatic Y range starts at zero, so values from 3 to 8 give a range of 0 to 8.
            yMin = 0f;
            var yValues = Data.Select(YSelector).ToList();
            yMax        = yValues.Max();
            var min = yValues.Min();
            // A negative value makes the range symmetric around zero: min −10 and max 4 give −10
            // to 10, and min −2 and max 8 give −8 to 8.
            if (min < 0)
            {
                yMin = Math.Min(min, -1f *yMax);
                yMax = Math.Max(min * -1, yMax);
                // The zero line is added once; later paints find it in ChartYAxis.
                if (!ChartYAxis.Any(a => a.Values is [0]))
                {
                    // Appends a mark at value 0 drawn as a solid line of width 1.
                    var axis = ChartYAxis.ToList() ?? new List<AxisMark>();
                    axis.Add(new AxisMark([0], line: new AxisLine(AxisLineType.Line, 1)));
                    ChartYAxis = axis.ToArray();
                }
            }
        }
        else
        {
            yMin = ChartYScale.Min;
            yMax = ChartYScale.Max;
        }

        // All-zero data with an automatic scale gives a range of 0 to 1.
        if (yMax == yMin) yMax++; // Asegurarse de que no sea cero
        
        // Right padding grows by 16 once when either axis shows value labels. Bottom padding grows
        // by 16 for X value labels and by 16 more for an X title, right padding by 16 for a Y
        // title, and top padding by 8 for ShowYValues. With value labels on both axes and both
        // titles, padding (16, 16, 24, 16) becomes (16, 16, 56, 48) before scaling by Density.
        if (ChartYAxis.Any(x => x.ShowValueLabel))
        {
            padding = new Thickness(padding.Left, padding.Top, padding.Right + 16, padding.Bottom);
        }
        else if (ChartXAxis.Any(x => x.ShowValueLabel))
        {
            padding = new Thickness(padding.Left, padding.Top, padding.Right + 16, padding.Bottom);
        }
        
        if (ChartXAxis.Any(x => x.ShowValueLabel))
        {
            padding = new Thickness(padding.Left, padding.Top, padding.Right, padding.Bottom + 16);
        }

        if (ChartXAxisLabel is not null)
        {
            padding = new Thickness(padding.Left, padding.Top, padding.Right, padding.Bottom + 16);
        }
        
        if (ChartYAxisLabel is not null)
        {
            padding = new Thickness(padding.Left, padding.Top, padding.Right + 16, padding.Bottom);
        }

        if (Configuration.ShowYValues)
        {
            padding = new Thickness(padding.Left, padding.Top + 8, padding.Right, padding.Bottom);
        }

        // Ajustar el área dentro del canvas considerando el padding
        var paddedBounds = new SKRect(
            0 + (padding.Left * Density), 
            0 + (padding.Top * Density), 
            info.Width  - (padding.Right * Density), 
            info.Height - (padding.Bottom * Density)
        );

        // Dibujar líneas de la cuadrícula en el eje Y
        DrawYGridLines(canvas, paddedBounds, yMin, yMax);
        // Bars leave room for half a group of bars on each side of the plot, so that every bar
        // lies inside it and still stands over its X label.
        if (Configuration.Type == ChartConfigurationType.Bars)
        {
            // Counts the distinct series ids from ForegroundStyle.Selector, else from
            // SymbolStyle.Selector, else one. With SymbolSize 10, Density 2 and three series, the
            // plot shrinks by 30 pixels on each side, half of the 60-pixel group of bars.
            var groups = Data.Select(ForegroundStyle.Selector ?? SymbolStyle.Selector ?? (_ => 0)).Distinct().Count();
            paddedBounds.Inflate(-SymbolSize * Density * groups / 2f, 0);
        }
        DrawXGridLines(canvas, paddedBounds, bounds, xMin, xMax);
        
        // Maps each series id to its pixel points, in Data order, with their colours; the line,
        // bar and symbol passes all read it.
        var pointsData = new Dictionary<object, List<(float, float, SKColor)>>();
        foreach (var item in Data)
        {
            var xValue = XSelector(item);
            var yValue = YSelector(item);

            // A single item is placed in the middle of the X range instead of at its own X. With
            // xMin 3 and xMax 4, the position is 3.5.
            if (Data.Count == 1)
            {
                xValue = xMin + (xMax - xMin) * 0.5f;
            }

            // The series key prefers ForegroundStyle.Selector, falls back to SymbolStyle.Selector,
            // and then to 0, which puts everything in one series.
            Func<T, object>? selector = null;  
            var color = SKColors.Black;
            if (ForegroundStyle.Selector is not null)
            {
                selector = ForegroundStyle.Selector;
                var id = ForegroundStyle.Selector(item);
                // The colour comes from the series id, with yValue divided by yMax as the gradient
                // position; without a selector the Y value itself is the colour id.
                color = ForegroundStyle.GetColor(id, yValue, yMax).ToSKColor();
            }
            else
                color = ForegroundStyle.GetColor(yValue, yValue, yMax).ToSKColor();

            if (SymbolStyle.Selector is not null)
            {
                if (selector is null)
                {
                    selector = SymbolStyle.Selector;
                }
            }
            
            // Normalizar los valores de X e Y dentro del área del canvas con el padding
            var x = paddedBounds.Left   + ((xValue - xMin) / (xMax - xMin) * paddedBounds.Width);
            var y = paddedBounds.Bottom - ((yValue - yMin) / (yMax - yMin) * paddedBounds.Height);

            

            // Key 0 is boxed, so every item lands in the same list when there is no selector.
            var id2 = selector is not null ? selector(item) : 0;
            if (!pointsData.ContainsKey(id2))
            {
                pointsData[id2] = new List<(float, float, SKColor)>();
            }
            pointsData[id2].Add((x, y, color));

            // The value text goes 8 pixels above the top of the plot at the point's X, in the
            // point's colour, not beside the point.
            if (Configuration.ShowYValues)
            {
                using var paint = new SKPaint
                {
                    Color       = color,
                    TextSize    = this.FontSize * Density,
                    IsAntialias = true,
                    TextAlign   = SKTextAlign.Center // Alinear el texto en el centro
                };

                // Formatear el texto si tienes un formateador, de lo contrario usar ToString()
                if (YLabelsSelector is not null)
                {
                    canvas.DrawText(YLabelsSelector(item), x, paddedBounds.Top - 8, paint);
                }
                else
                {
                    canvas.DrawText(yValue.ToString("0.##"), x, paddedBounds.Top - 8, paint);
                }
            }
        }

        if (Configuration.Type == ChartConfigurationType.Lines)
        {
            DrawInterpolation(canvas, pointsData);
        }

        if (Configuration.Type == ChartConfigurationType.Bars)
        {
            DrawBars(canvas, pointsData, paddedBounds, yMin, yMax);
        }

        if (Configuration.Type == ChartConfigurationType.Scatter || Configuration.Type == ChartConfigurationType.Lines)
        {
            // Runs only when symbols are enabled. This also decides whether tooltips can appear,
            // because DrawPoints fills DataPositions.
            if (Configuration.HasSymbols)
            {
                DrawPoints(canvas, paddedBounds, yMin, yMax, xMin, xMax);
            }
        }
    }

    /// <summary>
    /// Needed after any change to Data or styles, since paints otherwise reuse the cached bitmap.
    /// When the canvas width was never set, it also runs the sizing.
    /// </summary>
    public void Redraw()
    {
        NeedRedraw = true;
        Canvas.InvalidateSurface();
        if (Canvas.WidthRequest == -1)
        {
            SizeAllocatedAction();
        }
    }

    public new void InvalidateLayout()
    {
        base.InvalidateLayout();
    }
    
    /// <summary>
    /// Runs the sizing on the main thread and then detaches once the view has a renderer, so later
    /// size changes of the view no longer resize the canvas; the WidthRequest setter still does.
    /// </summary>
    private void OnSizeAllocated(object sender, EventArgs e)
    {
        Device.BeginInvokeOnMainThread(() =>
        {
            SizeAllocatedAction();

            if (((AVComponent)this).Renderer is not null)
                SizeAllocated -= OnSizeAllocated;
        });
        
        
    }

    /// <summary>
    /// Sizes the scroll view to WidthRequest, or to the measured Width when WidthRequest is -1, and
    /// sizes the canvas to match. Nothing happens until there is a renderer and a positive width.
    /// </summary>
    private void SizeAllocatedAction()
    {
        if (((AVComponent)this).Renderer is not null && Width > 0)
        {
            ScrollView.WidthRequest = WidthRequest == -1 ? Convert.ToInt32(Width) : WidthRequest;
            Canvas.WidthRequest = ScrollView.WidthRequest;
            CanvasStack.InvalidateLayout();

            if (Scrollable)
            {
                if (Configuration.Type == ChartConfigurationType.Lines)
                {
                    // Lines allow SymbolSize plus 8 per distinct X, so with SymbolSize 10 and 50
                    // distinct X values the canvas is 900 wide and a 400-wide view scrolls. The
                    // canvas never becomes narrower than the view.
                    var width = (SymbolSize + 8) * Data.DistinctBy(x => XSelector(x)).Count();
                    Canvas.WidthRequest = Math.Max(width, ScrollView.WidthRequest);
                }
                else if (Configuration.Type == ChartConfigurationType.Scatter)
                {
                    // Scatter allows SymbolSize per distinct X, so the same 50 values need a width
                    // of 500.
                    var width = SymbolSize * Data.DistinctBy(x => XSelector(x)).Count();
                    Canvas.WidthRequest = Math.Max(width, ScrollView.WidthRequest);
                }
            }
        }
    }

    /// <summary>
    /// Recomputes each item's position the same way DrawRectangleChart does, rebuilds DataPositions
    /// and draws the symbols. Symbols come from SymbolStyle by series id or, without a Selector,
    /// are its base symbol.
    /// </summary>
    private void DrawPoints(SKCanvas canvas, SKRect paddedBounds, float yMin, float yMax, float xMin, float xMax)
    {
        Dictionary<object, float> lastX = new Dictionary<object, float>();

        // For ShowOnlyOnLast, finds the largest X in each symbol series so that only items at that
        // X get a symbol. Without a Selector the option has no effect and every item is drawn.
        if (SymbolStyle.ShowOnlyOnLast)
        {
            if (SymbolStyle.Selector is not null)
            {
                foreach (var item in Data)
                {
                    var id = SymbolStyle.Selector(item);
                    if (lastX.ContainsKey(id))
                    {
                        lastX[id] = Math.Max(lastX[id], XSelector(item));
                    }
                    else
                    {
                        lastX[id] = XSelector(item);
                    }
                }
            }
        }

        // Cleared here and refilled below with one rectangle per item, even when that item's
        // symbol is skipped.
        DataPositions.Clear();

        foreach (var item in Data)
        {
            var xValue = XSelector(item);
            var yValue = YSelector(item);

            if (Data.Count == 1)
            {
                xValue = xMin + (xMax - xMin) * 0.5f;
            }
            
            var color = SKColors.Black;
            if (ForegroundStyle.Selector is not null)
            {
                var id = ForegroundStyle.Selector(item);
                color = ForegroundStyle.GetColor(id, yValue, yMax).ToSKColor();
            }
            else
                color = ForegroundStyle.GetColor(yValue, yValue, yMax).ToSKColor();

            using var paint = new SKPaint
            {
                Color       = color,
                IsAntialias = true
            };
            
            ChartSymbol symbol;
            if (SymbolStyle.Selector is not null)
            {
                var id = SymbolStyle.Selector(item);
                symbol = SymbolStyle.GetSymbol(id);
            }
            else
                symbol        = SymbolStyle.GetSymbol(yValue);

            // Stroked symbols receive a background paint; the circle uses it to cut out its centre
            // and form a ring.
            SKPaint? symbolBackground = null;
            if (symbol.HasStroke)
            {
                symbolBackground = new SKPaint
                {
                    Color       = BackgroundColor.ToSKColor(),
                    IsAntialias = true
                };
            }

            // Normalizar los valores de X e Y dentro del área del canvas con el padding
            var x = paddedBounds.Left   + ((xValue - xMin) / (xMax - xMin) * paddedBounds.Width);
            var y = paddedBounds.Bottom - ((yValue - yMin) / (yMax - yMin) * paddedBounds.Height);

            // The hit rectangle is a square of SymbolSize pixels around the point, halved with
            // integer division, so SymbolSize 10 and 11 both give plus or minus 5.
            DataPositions.Add((new SKRect(x - SymbolSize / 2, y - SymbolSize / 2, x + SymbolSize / 2, y + SymbolSize / 2), item));
            
            if (SymbolStyle.ShowOnlyOnLast && SymbolStyle.Selector is not null)
            {
                if (lastX[SymbolStyle.Selector(item)] == xValue)
                {
                    // Dibujar el símbolo seleccionado (circulo, triangulo, etc.)
                    symbol.Draw(canvas, x, y, SymbolSize, paint, symbolBackground);
                }
            }
            else
            {
                // Dibujar el símbolo seleccionado (circulo, triangulo, etc.)
                symbol.Draw(canvas, x, y, SymbolSize, paint, symbolBackground);
            }
            symbolBackground?.Dispose();
        }
    }

    /// <summary>
    /// One bar per point, from zero (or the nearer end of the Y range when zero lies outside it) to
    /// the point. The series of one X stand side by side, each SymbolSize wide.
    /// </summary>
    private void DrawBars(SKCanvas canvas, Dictionary<object, List<(float, float, SKColor)>> pointsData, SKRect paddedBounds, float yMin, float yMax)
    {
        var width = SymbolSize * Density;
        // The bar base is zero clamped into the Y range: with −8 to 8 it is the middle of the
        // plot, and with 2 to 10 it is the bottom.
        var zero  = paddedBounds.Bottom - ((Math.Min(Math.Max(0f, yMin), yMax) - yMin) / (yMax - yMin) * paddedBounds.Height);
        var index = 0;
        using var paint = new SKPaint { Style = SKPaintStyle.Fill, IsAntialias = true };
        foreach (var points in pointsData.Values)
        {
            // The offsets centre the group of series on each X, so three series of width 20 get
            // −20, 0 and 20. The order follows the dictionary's enumeration.
            var offset = (index++ - (pointsData.Count - 1) / 2f) * width;
            foreach (var (x, y, color) in points)
            {
                paint.Color = color;
                // Taking the Min and Max of the top and the base lets negative values hang below
                // zero.
                canvas.DrawRect(new SKRect(x + offset - width / 2, Math.Min(y, zero), x + offset + width / 2, Math.Max(y, zero)), paint);
            }
        }
    }

    /// <summary>
    /// Draws each series that has two or more points using Configuration.Interpolation. Every
    /// segment gets its own linear gradient from its start colour to its end colour. An
    /// interpolation value without a case draws nothing.
    /// </summary>
    private void DrawInterpolation(SKCanvas canvas, Dictionary<object, List<(float, float, SKColor)>> pointsData)
    {
        foreach (var points in pointsData.Values)
        {
            if (points.Count < 2)
            {
                continue;
            }
            
            using var paint = new SKPaint
            {
                Style       = SKPaintStyle.Stroke,
                StrokeWidth = Density * Configuration.Stroke,
                IsAntialias = true
            };

            using var path = new SKPath();
            switch (Configuration.Interpolation)
            {
                case ChartInterpolation.Linear:
                    
                    for (int i = 0; i < points.Count - 1; i++)
                    {
                        var start     = new SKPoint(points[i].Item1, points[i].Item2);
                        var end       = new SKPoint(points[i + 1].Item1, points[i + 1].Item2);

                        using var shader = SKShader.CreateLinearGradient(start, end, new SKColor[] { points[i].Item3, points[i + 1].Item3 }, new float[] { 0, 1 }, SKShaderTileMode.Clamp);
                        paint.Shader = shader;
                        canvas.DrawLine(start, end, paint);
                    }
                    
                    
                    break;

                // A cardinal spline through neighbouring points; at the ends, the missing
                // neighbour is the end point itself. Each segment is sampled every 0.1 of t.
                case ChartInterpolation.Cardinal:
                    // Interpolación suavizada (Cardinal Spline)
                    float               tension     = 0.1f; // Ajusta la tensión según tus preferencias

                    path.MoveTo(points[0].Item1, points[0].Item2);

                    for (int i = 0; i < points.Count - 1; i++)
                    {
                        var p0 = i > 0 ? new SKPoint(points[i - 1].Item1, points[i - 1].Item2) : new SKPoint(points[i].Item1, points[i].Item2);
                        var p1 = new SKPoint(points[i].Item1, points[i].Item2);
                        var p2 = new SKPoint(points[i + 1].Item1, points[i + 1].Item2);
                        var p3 = i < points.Count - 2 ? new SKPoint(points[i + 2].Item1, points[i + 2].Item2) : new SKPoint(points[i + 1].Item1, points[i + 1].Item2);

                        using var curvePath = new SKPath();
                        curvePath.MoveTo(p1);

                        using var shader = SKShader.CreateLinearGradient(p1, p2, new SKColor[] { points[i].Item3, points[i + 1].Item3 }, new float[] { 0, 1 }, SKShaderTileMode.Clamp);
                        paint.Shader = shader;
                        // Float steps of 0.1 may stop short of 1, so the extra evaluation at t = 1
                        // ends the segment exactly at p2.
                        for (float t = 0; t <= 1; t += 0.1f)
                        {
                            var interpolatedPoint = CardinalSpline(p0, p1, p2, p3, t, tension);
                            curvePath.LineTo(interpolatedPoint);
                        }

                        var endPoint = CardinalSpline(p0, p1, p2, p3, 1, tension);
                        curvePath.LineTo(endPoint);
                        canvas.DrawPath(curvePath, paint);
                    }

                    break;

                // Goes horizontally to the next X, then vertically. The gradient spans only the
                // horizontal leg, and the clamped shader gives the vertical leg the end colour.
                case ChartInterpolation.StepEnd:
                    // Aumenta primero en el eje X y luego pasa al eje Y
                    for (int i = 0; i < points.Count - 1; i++)
                    {
                        var start1 = new SKPoint(points[i].Item1, points[i].Item2);
                        var end1   = new SKPoint(points[i + 1].Item1, points[i].Item2);
                        var end2   = new SKPoint(points[i + 1].Item1, points[i + 1].Item2);
                        
                        using var shader = SKShader.CreateLinearGradient(start1, end1, new SKColor[] { points[i].Item3, points[i + 1].Item3 }, new float[] { 0, 1 }, SKShaderTileMode.Clamp);
                        paint.Shader = shader;
                        canvas.DrawLine(start1, end1, paint); // Movimiento en el eje X
                        canvas.DrawLine(end1, end2, paint);   // Movimiento en el eje Y
                    }
                    break;

                // Each segment is its own path from the current point, drawn with its own
                // gradient, and the path restarts at the next point.
                case ChartInterpolation.StepStart:
                    // Aumenta primero en el eje Y y luego pasa al eje X
                    path.MoveTo(points[0].Item1, points[0].Item2);

                    for (int i = 0; i < points.Count - 1; i++)
                    {
                        var current     = points[i];
                        var next        = points[i + 1];
                        
                        path.LineTo(current.Item1, next.Item2);  // Movimiento en el eje Y
                        path.LineTo(next.Item1,    next.Item2);    // Movimiento en el eje X

                        using var shader = SKShader.CreateLinearGradient(new SKPoint(current.Item1, current.Item2), new SKPoint(next.Item1, next.Item2), new SKColor[] { current.Item3, next.Item3 }, new float[] { 0, 1 }, SKShaderTileMode.Clamp);
                        paint.Shader = shader;
                        canvas.DrawPath(path, paint);
                        shader?.Dispose();

                        path.Reset();
                        path.MoveTo(next.Item1, next.Item2); // Empezar de nuevo el camino para la siguiente línea
                    }
                    path.LineTo(points.Last().Item1, points.Last().Item2);
                    canvas.DrawPath(path, paint);
                    break;

                // The step falls halfway, so points at x 100 and 140 jump at 120.
                case ChartInterpolation.StepCenter:
                    // Cambia en el eje X y luego en el eje Y, aproximadamente a la mitad entre dos puntos
                    path.MoveTo(points[0].Item1, points[0].Item2);

                    for (int i = 0; i < points.Count - 1; i++)
                    {
                        var current   = points[i];
                        var next      = points[i + 1];
                        var midX      = (current.Item1 + next.Item1) / 2;
                        path.LineTo(midX,       current.Item2);  // Movimiento en el eje X
                        path.LineTo(midX,       next.Item2);  // Movimiento en el eje Y
                        path.LineTo(next.Item1, next.Item2);

                        using var shader = SKShader.CreateLinearGradient(new SKPoint(current.Item1, current.Item2), new SKPoint(next.Item1, next.Item2), new SKColor[] { current.Item3, next.Item3 }, new float[] { 0, 1 }, SKShaderTileMode.Clamp);
                        paint.Shader = shader;
                        canvas.DrawPath(path, paint);
                        shader?.Dispose();
                        
                        path.Reset();
                        path.MoveTo(next.Item1, next.Item2); // Empezar de nuevo el camino para la siguiente línea
                    }
                    path.LineTo(points.Last().Item1, points.Last().Item2);
                    canvas.DrawPath(path, paint);
                    break;
            }
        }
    }

    // Función para calcular puntos intermedios usando Cardinal Spline
    private SKPoint CardinalSpline(SKPoint p0, SKPoint p1, SKPoint p2, SKPoint p3, float t, float tension)
    {
        float t2 = t * t;
        float t3 = t2 * t;

        float s    = (1 - tension) / 2;
        float b1   = -s * t3 + 2 * s * t2 - s * t;
        float b2   = (2 - s) * t3 + (s - 3) * t2 + 1;
        float b3   = (s - 2) * t3 + (3 - 2 * s) * t2 + s * t;
        float b4   = s * t3 - s * t2;
        float xVal = p0.X * b1 + p1.X * b2 + p2.X * b3 + p3.X * b4;
        float yVal = p0.Y * b1 + p1.Y * b2 + p2.Y * b3 + p3.Y * b4;

        return new SKPoint(xVal, yVal);
    }

    /// <summary>
    /// Rebuilds the legend with one entry per distinct series id, taking the first item of each.
    /// With a foreground Selector the text comes from LegendValues, else from Label, else from the
    /// id; with only a symbol Selector it comes from that style's Label or the id. Colours are
    /// assigned on first request, so whichever of the legend and the chart asks first fixes the
    /// pairing of ids to colours, and both then agree.
    /// </summary>
    private void DrawLegend()
    {
        LegendStack.Clear();
        
        if (ForegroundStyle.Selector is not null)
        {
            var ids = Data.DistinctBy(x => ForegroundStyle.Selector(x)).ToList().OfType<T>().ToList();
            foreach (var id in ids)
            {
                if (id is null)
                {
                    continue;
                }

                string text;
                if (LegendValues is not null)
                    text = LegendValues.GetValueOrDefault(ForegroundStyle.Selector(id)) ?? "";
                else if (ForegroundStyle.Label is not null)
                    text = ForegroundStyle.Label(id)?.ToString() ?? "";
                else
                    text = ForegroundStyle.Selector(id)?.ToString() ?? "";
                
                ChartSymbol symbol;
                if (SymbolStyle.Selector is not null)
                {
                    var symbolId = SymbolStyle.Selector(id);
                    symbol = SymbolStyle.GetSymbol(symbolId);
                }
                else
                    symbol = SymbolStyle.GetSymbol(id);

                // The colour is requested without Y values, so the legend shows the plain series
                // colour without a gradient.
                var component = new LegendView(symbol, ForegroundStyle.GetColor(ForegroundStyle.Selector(id)), text, BackgroundColor);
                
                LegendStack.Add(component);
            }
        }
        else if (SymbolStyle.Selector is not null)
        {
            var ids = Data.DistinctBy(x => SymbolStyle.Selector(x)).ToList().OfType<T>().ToList();
            foreach (var id in ids)
            {
                if (id is null)
                {
                    continue;
                }
                
                string text = "";
                
                if (SymbolStyle.Label is not null)
                    text = SymbolStyle.Label(id)?.ToString() ?? "";
                else if (SymbolStyle.Selector is not null)
                    text = SymbolStyle.Selector(id)?.ToString() ?? "";

                ChartSymbol symbol;
                if (SymbolStyle.Selector is not null)
                {
                    var symbolId = SymbolStyle.Selector(id);
                    symbol = SymbolStyle.GetSymbol(symbolId);
                }
                else
                    symbol = SymbolStyle.GetSymbol(id);

                // With only a symbol Selector, the item itself is passed as the colour id.
                var component = new LegendView(symbol, ForegroundStyle.GetColor(id), text, BackgroundColor);
                
                LegendStack.Add(component);
            }
        }
    }
    
    /// <summary>
    /// For each Y mark, draws horizontal lines and right-hand labels, then the rotated Y title.
    /// Automatic marks space CalculateBestGridlinesCount lines evenly from yMin to yMax, so 0 to 8
    /// with five lines gives 0, 2, 4, 6, 8. Other marks draw the first Count entries of Values, so
    /// Count must not exceed its length.
    /// </summary>
    private void DrawYGridLines(SKCanvas canvas, SKRect paddedBounds, float yMin, float yMax)
    {
        // Pintura para las etiquetas de la cuadrícula
        using var gridPaint = new SKPaint
        {
            Color       = Pelbedor.Instance.Theme.LightTextColor.ToSKColor(),
            TextSize    = Density * FontSize,
            IsAntialias = true,
            TextAlign   = SKTextAlign.Left
        };
        
        // Shared across all marks in this paint, so a value is drawn once, by the first mark that
        // reaches it.
        var drawedValues = new List<double>();
        
        // Calcular los valores del eje Y para las líneas horizontales
        foreach (var axis in ChartYAxis ?? [])
        {
            using var paint = new SKPaint()
            {
                Color       = Pelbedor.Instance.Theme.SeparatorColor.ToSKColor(),
                Style       = SKPaintStyle.Stroke,
                StrokeWidth = Density * axis.Line.LineWidth,
                IsAntialias = true
            };

            if (axis.Line.Type == AxisLineType.Tick)
            {
                paint.PathEffect = SKPathEffect.CreateDash(new float[] { 3, 3 }, 0);
            }

            int numberOfLines;
            
            double[] axisValues = null;
            bool displayLabels;
            
            
            if (axis.Type == AxisMarkType.Automatic)
            {
                numberOfLines = this.CalculateBestGridlinesCount(yMin, yMax);
                displayLabels = axis.ShowValueLabel;
            }
            else
            {
                numberOfLines = axis.Count;
                axisValues = axis.Values;
                displayLabels = axis.ShowValueLabel;
            }

            for (int i = 0; i < numberOfLines; i++)
            {
                float yValue;
                if (axisValues is null)
                {
                    yValue = yMin + (float)i / (float)(numberOfLines - 1) * (yMax - yMin);
                }
                else
                {
                    yValue = (float)axisValues[i];
                }

                var y = paddedBounds.Bottom - ((yValue - yMin) / (yMax - yMin) * paddedBounds.Height);

                // A line at the bottom of the range is lifted 8 pixels, along with its label.
                if (yValue - yMin == 0)
                {
                    y -= 8;
                }
                
                if (!drawedValues.Contains(yValue))
                {
                    if (HasGridLines)
                    {
                        // Dibujar la línea horizontal
                        canvas.DrawLine(paddedBounds.Left, y, paddedBounds.Right, y, paint);
                    }

                    // Dibujar la leyenda del valor del eje Y en el lado derecho
                    var textX = paddedBounds.Right + 8;
                    var textY = y + gridPaint.TextSize / 3; // Ajustar la posición vertical del texto

                    if (displayLabels)
                    {
                        var format = axis.Format;
                        // Formatear el valor del eje Y en el lado derecho
                        if (format is not null)
                        {
                            canvas.DrawText(format.Format(yValue), textX, textY, gridPaint);
                        }
                        else
                        {
                            canvas.DrawText(yValue.ToString("0.##"), textX, textY, gridPaint);
                        }
                    }

                    drawedValues.Add(yValue);
                }
            }
        }

        if (!string.IsNullOrEmpty(ChartYAxisLabel))
        {
            using var textPaints = new SKPaint
            {
                Color       = Pelbedor.Instance.Theme.LightTextColor.ToSKColor(),
                TextSize    = Density * FontSize,
                IsAntialias = true,
                TextAlign   = SKTextAlign.Center
            };
            
            // The title sits 2.5 text sizes plus 16 pixels to the right of the plot, rotated 90
            // degrees about its own anchor.
            var textX = paddedBounds.Right + (gridPaint.TextSize * 2.5f) + 16;
            var textY = paddedBounds.Top + (paddedBounds.Height / 2);

            // Rotar el texto para el eje Y
            canvas.Save();
            canvas.RotateDegrees(90, textX, textY);
            canvas.DrawText(ChartYAxisLabel, textX, textY, textPaints);
            canvas.Restore();
        }
    }
    
    /// <summary>
    /// Mirrors DrawYGridLines for vertical lines, with labels below the plot and the X title under
    /// them.
    /// </summary>
    private void DrawXGridLines(SKCanvas canvas, SKRect paddedBounds, SKRect bounds, float xMin, float xMax)
    {
        // Pintura para las etiquetas de la cuadrícula
        using var gridPaint = new SKPaint
        {
            Color       = Pelbedor.Instance.Theme.LightTextColor.ToSKColor(),
            TextSize    = Density * FontSize,
            IsAntialias = true,
            TextAlign   = SKTextAlign.Right
        };

        // When any Y mark shows labels, an automatic X mark leaves out its last label.
        var hasYLabels = ChartYAxis?.Any(a => a.ShowValueLabel) ?? false;
        
        var drawedValues = new List<double>();
        // Calcular los valores del eje X para las líneas verticales
        foreach (var axis in ChartXAxis ?? [])
        {
            using var paint = new SKPaint()
            {
                Color       = Pelbedor.Instance.Theme.SeparatorColor.ToSKColor(),
                Style       = SKPaintStyle.Stroke,
                StrokeWidth = Density * axis.Line.LineWidth,
                IsAntialias = true
            };

            if (axis.Line.Type == AxisLineType.Tick)
            {
                paint.PathEffect = SKPathEffect.CreateDash(new float[] { 3, 3 }, 0);
            }

            int numberOfLines;
            double[] axisValues = null;
            bool displayLabels;

            if (axis.Type == AxisMarkType.Automatic)
            {
                numberOfLines = this.CalculateBestGridlinesCount(xMin, xMax);
                displayLabels = axis.ShowValueLabel;
            }
            else
            {
                numberOfLines = axis.Count;
                axisValues = axis.Values;
                displayLabels = axis.ShowValueLabel;
            }

            for (int i = 0; i < numberOfLines; i++)
            {
                float xValue;
                if (axisValues is null)
                {
                    // A single automatic line sits at X 0.
                    if (numberOfLines == 1)
                        xValue = 0;
                    else
                        xValue = xMin + ((float)i / (float)(numberOfLines - 1)) * (xMax - xMin);
                }
                else
                {
                    xValue = (float)axisValues[i];
                }

                // With one item, every line moves to the centre, where the item is drawn, and the
                // shared list keeps only the first line.
                if (Data.Count == 1)
                {
                    xValue = xMin + (xMax - xMin) * 0.5f;
                }

                var x = paddedBounds.Left + ((xValue - xMin) / (xMax - xMin) * paddedBounds.Width);

                if (!drawedValues.Contains(xValue))
                {
                    if (HasGridLines)
                    {
                        // Dibujar la línea vertical
                        canvas.DrawLine(x, paddedBounds.Top, x, paddedBounds.Bottom + 16, paint);
                    }

                    // Dibujar la etiqueta del valor del eje X debajo
                    var textX = x;
                    var textY = paddedBounds.Bottom + gridPaint.TextSize; // Ajustar la posición vertical del texto

                    if (displayLabels && (!(hasYLabels && axis.Type == AxisMarkType.Automatic) || i < numberOfLines - 1))
                    {
                        string formattedText;
                        if (XLabelsSelector is null)
                        {
                            var format = axis.Format;
                            // Formatear el valor del eje X
                            if (format is not null)
                            {
                                formattedText = format.Format(xValue);
                            }
                            else
                            {
                                formattedText = xValue.ToString("0.##");
                            }
                        }
                        else
                            formattedText = XLabelsSelector(xValue);

                        // The text is right-aligned, so drawing it at x + 4 + its width puts its
                        // left edge 4 pixels to the right of the grid line. Without grid lines, x
                        // + half the width centres it on the line's X, 4 pixels lower.
                        if (HasGridLines)
                        {
                            textX += 4;
                            var value = gridPaint.MeasureText(formattedText);
                            canvas.DrawText(formattedText, textX + value, textY, gridPaint);
                        }
                        else
                        {
                            var value = gridPaint.MeasureText(formattedText);
                            textX += value / 2;
                            canvas.DrawText(formattedText, textX, textY + 4, gridPaint);
                        }
                    }

                    drawedValues.Add(xValue);
                }
            }
        }

        if (!string.IsNullOrEmpty(ChartXAxisLabel))
        {
            using var textPaints = new SKPaint
            {
                Color       = Pelbedor.Instance.Theme.LightTextColor.ToSKColor(),
                TextSize    = Density * FontSize,
                IsAntialias = true,
                TextAlign = SKTextAlign.Center
            };
            
            var textX = paddedBounds.Left + (paddedBounds.Width / 2);
            // The title goes 2.5 text sizes below the plot, centred on it.
            var textY = paddedBounds.Bottom + (gridPaint.TextSize * 2.5f);

            canvas.DrawText(ChartXAxisLabel, textX, textY, textPaints);
        }
    }
    
    /// <summary>
    /// True for whole numbers, so 3 gives true and 2.5 gives false.
    /// </summary>
    bool IsFullNumber(float number)
    {
        return number % 1 == 0;
    }

    /// <summary>
    /// Multiples of 2 or 5 count as nice. Otherwise a short invariant decimal string is scaled to
    /// an integer by its number of decimal places and tested again: 2.5 becomes 25, a multiple of
    /// 5, so it is nice; 7 has no decimal point and is not nice.
    /// </summary>
    bool IsNiceNumber(float number)
    {
        if (number % 2 == 0 || number % 5 == 0)
            return true;

        string str = number.ToString("G", CultureInfo.InvariantCulture);
        if (str.Contains(".") && str.Length <= 6)
        {
            int decimalPlaces = str.Split('.')[1].Length;
            float f = (float)Math.Pow(10, decimalPlaces);
            int x = (int)(number * f);

            if (x % 2 == 0
                    || x % 5 == 0)
                return true;
            return false;
        }
        else
        {
            return false;
        }
    }
    
    /// <summary>
    /// Tries 5, 4 and 3 evenly spaced values across the range. Each is scored by twice the share of
    /// values that are not nice plus those that are not whole. The lowest score wins, and ties go
    /// to the larger count, since OrderBy is stable and larger counts are added first. For 0 to 6,
    /// the five values 0, 1.5, 3, 4.5, 6 score 1.2 and the four values 0, 2, 4, 6 score 0, so 4 is
    /// chosen.
    /// </summary>
    public int CalculateBestGridlinesCount(float min, float max, int maxTicks = 5)
    {
        var diff = max - min;
        
        int minTick = 3;

        List<(int, float)> scores = new List<(int, float)>();
        for (int i = maxTicks; i >= minTick; i--)
        {
            float step   = diff / ((float)i - 1);
            var   values = new List<(float, bool, bool)>();
            for (int j = 0; j < i; j++)
            {
                var value = min + j * step;
                values.Add((value, IsNiceNumber(value), IsFullNumber(value)));
            }

            float score;
            score = values.Count(x => x.Item2 == false) + values.Count(x => x.Item3 == false);
            score /= (float)values.Count();
            score *= 2f;
            scores.Add((i, score));
        }

        return scores.OrderBy(x => x.Item2).First().Item1;
    }

    /// <summary>
    /// Does nothing unless IsDisposable. Otherwise it detaches the paint, size and pointer handlers
    /// and frees the cached bitmap before the base disposal.
    /// </summary>
    public override void Dispose()
    {
        if (!IsDisposable)
            return;
        
        Canvas.OnPaintSurface = null;
        SizeAllocated -= OnSizeAllocated;
        Canvas.OnHovered = null;
        Canvas.OnTouched = null;
        _cachedBitmap?.Dispose();
        base.Dispose();
    }

    /// <summary>
    /// Turns a series id or a value into a colour through ColorFormatter, optionally moving it
    /// toward a luminosity-0.6 variant near the top of the Y range. The four constructors choose
    /// how ids map to colours.
    /// </summary>
    public class ChartForegroundStyle
    {
        private Func<object, AVColor>          ColorFormatter { get; set; }
        public Func<T, object>                 Selector       { get; set; }
        public Func<T, object>                 Label          { get; set; }
        public bool                            HasGradient    { get; set; }
        /// <summary>
        /// A palette of eight colours handed out in turn by the selector constructor; ColorsMapping
        /// remembers the colour of each id.
        /// </summary>
        private int                            ColorIndex;
        private Dictionary<object, AVColor>    ColorsMapping;
        private List<AVColor>                  Colors;


        /// <summary>
        /// Every value maps to blue, and HasGradient stays false.
        /// </summary>
        public ChartForegroundStyle()
        {
            ColorIndex    = 0;
            ColorsMapping = new Dictionary<object, AVColor>();
            Colors = new List<AVColor>(new[]
            {
                AVColors.Blue,
                AVColors.Green,
                AVColors.Red,
                AVColors.Orange,
                AVColors.Cyan,
                AVColors.Magenta,
                AVColors.Yellow,
                Pelbedor.Instance.Theme.TextColor,
            });
            ColorFormatter = (v) =>
            {
                return AVColors.Blue;
            };
        }
        
        /// <summary>
        /// Every value maps to the given colour, or to blue when the colour is null.
        /// </summary>
        public ChartForegroundStyle(AVColor color, bool hasGradient)
        {
            ColorIndex    = 0;
            ColorsMapping = new Dictionary<object, AVColor>();
            Colors        = new List<AVColor>(new[]
            {
                AVColors.Blue,
                AVColors.Green,
                AVColors.Red,
                AVColors.Orange,
                AVColors.Cyan,
                AVColors.Magenta,
                AVColors.Yellow,
                Pelbedor.Instance.Theme.TextColor,
            });
            HasGradient = hasGradient;
            if (color != null!)
            {
                ColorFormatter = (v) =>
                {
                    return color;
                };
            }
            else
            {
                ColorFormatter = (v) =>
                {
                    return AVColors.Blue;
                };
            }
        }

        /// <summary>
        /// The value is converted to double with the invariant culture and passed to the function.
        /// Values that are not IConvertible, or that fail conversion such as the string "abc", get
        /// the theme's first scale colour.
        /// </summary>
        public ChartForegroundStyle(Func<double, AVColor> color)
        {
            ColorIndex    = 0;
            ColorsMapping = new Dictionary<object, AVColor>();
            Colors        = new List<AVColor>(new[]
            {
                AVColors.Blue,
                AVColors.Green,
                AVColors.Red,
                AVColors.Orange,
                AVColors.Cyan,
                AVColors.Magenta,
                AVColors.Yellow,
                Pelbedor.Instance.Theme.TextColor,
            });
            ColorFormatter = (v) =>
            {
                if (v is IConvertible convertible)
                {
                    try
                    {
                        var valueDouble = convertible.ToDouble(CultureInfo.InvariantCulture);
                        return color(valueDouble);
                    }
                    catch (Exception e) when (e is InvalidCastException || e is FormatException)
                    {
                        return Pelbedor.Instance.Theme.ColorScale[0];
                    }
                }
                else 
                    return Pelbedor.Instance.Theme.ColorScale[0];
            };
        }
        
        /// <summary>
        /// Each new id takes the next palette colour, wrapping after eight, so the ninth id gets
        /// blue again. A passed dictionary is used directly, so the caller's dictionary gains the
        /// ids assigned here. Ids must be non-null, since Dictionary rejects null keys.
        /// </summary>
        public ChartForegroundStyle(Func<T, object> selector, Func<T, object> label = null, Dictionary<object, AVColor> colors = null!, bool hasGradient=true)
        {
            ColorIndex    = 0;
            ColorsMapping = new Dictionary<object, AVColor>();
            Colors        = new List<AVColor>(new[]
            {
                AVColors.Blue,
                AVColors.Green,
                AVColors.Red,
                AVColors.Orange,
                AVColors.Cyan,
                AVColors.Magenta,
                AVColors.Yellow,
                Pelbedor.Instance.Theme.TextColor,
            });
            HasGradient = hasGradient;
            Label       = label;
            if (colors is not null)
            {
                ColorsMapping = colors;
            }

            Selector = selector;
            ColorFormatter = (id) =>
            {
                if (ColorsMapping.ContainsKey(id))
                {
                    return ColorsMapping[id];
                }
                else if (Colors.Count > 0)
                {
                    ColorsMapping.Add(id, Colors[ColorIndex]);
                    ColorIndex++;
                    if (ColorIndex >= Colors.Count)
                    {
                        ColorIndex = 0;
                    }

                    return ColorsMapping[id];
                }
                else
                    return AVColors.Random;
            };
        }

        /// <summary>
        /// With HasGradient set and both numbers given, axisValue divided by maxValue is the
        /// position passed to GetGradientColor, between the base colour and its luminosity-0.6
        /// variant.
        /// </summary>
        public AVColor GetColor(object value, float? axisValue = null, float? maxValue = null)
        {
            var originalColor = ColorFormatter(value);

            if (HasGradient && maxValue is not null && axisValue is not null)
            {
                var max              = maxValue.Value;
                var axis             = axisValue.Value;
                var normalizedValue3 = axis / (float)max;
                originalColor = GetGradientColor(originalColor, originalColor.WithLuminosity(0.6f), normalizedValue3);
            }

            return originalColor;
        }
        
        
        /// <summary>
        /// Positions up to 0.85 return colorA unchanged; above that, the colour blends toward
        /// colorB. For 9.25 of 10 the position is 0.925 and the blend is halfway. Out-of-range
        /// positions are clamped, so negative values give colorA.
        /// </summary>
        private AVColor GetGradientColor(AVColor colorA, AVColor colorB, float t)
        {
            t = Math.Clamp(t, 0f, 1f);

            // Dividir en dos tramos: 0 a 0.85 y 0.85 a 1
            if (t <= 0.85f)
            {
                // De 0 a 0.85 devuelve el color completo (colorA)
                float localT = t / 0.85f;
                return InterpolateColor(colorA, colorA, localT);
            }
            else
            {
                // De 0.85 a 1, interpola entre colorA y colorB
                float localT = (t - 0.85f) / (1f - 0.85f);
                return InterpolateColor(colorA, colorB, localT);
            }
        }

        /// <summary>
        /// Blends each channel linearly and truncates the result toward zero.
        /// </summary>
        private AVColor InterpolateColor(AVColor colorA, AVColor colorB, float t)
        {
            int r = (int)(colorA.Red   * (1 - t) + colorB.Red   * t);
            int g = (int)(colorA.Green * (1 - t) + colorB.Green * t);
            int b = (int)(colorA.Blue  * (1 - t) + colorB.Blue  * t);
            int a = (int)(colorA.Alpha * (1 - t) + colorB.Alpha * t);

            return new AVColor(r, g, b, a);
        }

        /// <summary>
        /// Lets an AVColor be assigned where a style is expected, as a flat colour without a
        /// gradient.
        /// </summary>
        public static implicit operator ChartForegroundStyle(AVColor color)
        {
            return new ChartForegroundStyle(color, false);
        }
    }

    public partial class ChartSymbolStyle
    {
        /// <summary>
        /// Label gives the legend text for symbol series.
        /// </summary>
        public  Func<T, object>                 Label          { get; set; }
        private Func<object, ChartSymbol>       SymbolFormatter { get; set; }
        public  Func<T, object>                 Selector       { get; set; }
        public  bool                            ShowOnlyOnLast { get; set; }
        /// <summary>
        /// SymbolIndex and SymbolMapping hand out Symbols in turn per id, wrapping at the end.
        /// </summary>
        private int                             SymbolIndex { get; set; }
        private Dictionary<object, ChartSymbol> SymbolMapping;
        private List<ChartSymbol>               Symbols;

        /// <summary>
        /// Every point gets the given symbol. With a Selector, each id gets its own symbol in order
        /// of first request: the given one, then the other shapes.
        /// </summary>
        public ChartSymbolStyle(ChartSymbol symbol, bool showOnlyOnLast)
        {
            SymbolIndex    = 0;
            SymbolMapping  = new Dictionary<object, ChartSymbol>();
            // The given symbol comes first, then every other ChartSymbolType except Image, all
            // sharing its stroke flag.
            Symbols        = [symbol, .. Enum.GetValues<ChartSymbolType>()
                .Where(x => x != symbol.Type && x != ChartSymbolType.Image)
                .Select(x => new ChartSymbol(x, symbol.HasStroke))];
            ShowOnlyOnLast  = showOnlyOnLast;
            // Reads Selector at call time, so a Selector set after construction switches to per-id
            // symbols.
            SymbolFormatter = (id) => Selector is null ? symbol : GetMappedSymbol(id);
        }

        /// <summary>
        /// For Lines charts with a Selector, marks every palette symbol as stroked; other types,
        /// and styles without a Selector, are unchanged. It changes the symbol objects themselves.
        /// </summary>
        public void SetStrokes(ChartConfigurationType type)
        {
            if (Selector is not null)
            {
                foreach (var symbol in Symbols)
                {
                    if (type == ChartConfigurationType.Lines)
                    {
                        symbol.HasStroke = true;
                    }
                }
            }
        }

        public ChartSymbol GetSymbol(object value)
        {
            return SymbolFormatter(value);
        }
        
        public static implicit operator ChartSymbolStyle(ChartSymbol symbol)
        {
            return new ChartSymbolStyle(symbol, false);
        }
        
        /// <summary>
        /// Uses the same rotation as the colour palette: a new id takes the next symbol, and the
        /// index wraps back to the first.
        /// </summary>
        private ChartSymbol GetMappedSymbol(object id)
        {
            if (SymbolMapping.ContainsKey(id))
            {
                return SymbolMapping[id];
            }
            else if (Symbols.Count > 0)
            {
                SymbolMapping.Add(id, Symbols[SymbolIndex]);
                SymbolIndex++;
                if (SymbolIndex >= Symbols.Count)
                {
                    SymbolIndex = 0;
                } 
                
                return SymbolMapping[id];
            }
            else
                return new ChartSymbol(ChartSymbolType.Circle);
        }
    }

    private partial class LegendView : AVHorizontalStack
    {
        private SKCanvasView Canvas { get; set; }
        private AVLabel      Label { get; set; }

        /// <summary>
        /// The series symbol in its colour, stroked symbols punched out with the background, then
        /// the series text.
        /// </summary>
        public LegendView(ChartSymbol symbol, AVColor color, string text, AVColor background) : base(Distribution.Fill, 4)
        {
            // A 16 by 16 canvas with the symbol always drawn at size 10, whatever the chart's
            // SymbolSize.
            Canvas = new SKCanvasView { WidthRequest = 16, HeightRequest = 16 };
            Canvas.OnPaintSurface = (e) =>
            {
                var canvas = e.Surface.Canvas;
                canvas.Clear();
                using var paint = new SKPaint { Color = color.ToSKColor(), IsAntialias = true };
                using var innerPaint = symbol.HasStroke ? new SKPaint { Color = background.ToSKColor(), IsAntialias = true } : null;
                symbol.Draw(canvas, e.Info.Width / 2f, e.Info.Height / 2f, 10, paint, innerPaint);
            };
            Label = new AVLabel(text, TextStyle.Small);
            Add(Canvas, Label);
            Canvas.InvalidateSurface();
        }
    }
}
