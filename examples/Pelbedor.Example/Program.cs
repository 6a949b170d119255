// Starts the library as an app does, on the in-memory stand-in platform of stubs/: a page with a
// label, a button and a stack, a tap on the button, and a line chart drawn to a PNG.
using Pelbedor;
using Pelbedor.Components;
using Pelbedor.Core;
using Pelbedor.Stubs;
using Pelbedor.Theme;

// The chart path comes from the first command-line argument, otherwise chart.png in the working
// folder.
var output = args.Length > 0 ? args[0] : "chart.png";
var library = Pelbedor.Pelbedor.Instance;
// Init comes first because components such as InlineAdView fetch their renderers from
// Pelbedor.Instance.Factory in their constructors; here that factory is the in-memory StubFactory.
library.Init(new DarkTheme(AVColors.Blue, AVColors.Green), 1024, 768, Idiom.Tablet, new StubFactory(), Platform.Windows);

var page = new AVPage();
library.Navigation = new AVNavigationController(page);

var taps = 0;
var label = new AVLabel("Taps: 0", TextStyle.Title4);
var button = new AVButton(ButtonStyle.Primary, "Tap me", onClick: () =>
{
    // The prefix increment counts this tap before the text is formatted, so the first tap writes
    // Taps: 1.
    label.Text = $"Taps: {++taps}";
    return Task.CompletedTask;
});
var stack = new AVVerticalStack();
stack.Add(label, button);
page.Add(stack);

// Taps the button through its StubTouchView renderer and awaits the returned task before the chart
// is built.
await StubRenderer.Of<StubTouchView>(button).Tap();

var samples = new List<(string Series, float X, float Y)>();
// x runs from 0 to 10 inclusive, giving 11 points per series and 22 samples; at x = 2 the sin
// value is 50 + 40 * sin(1), about 83.7, and every value stays between 10 and 90.
for (var x = 0; x <= 10; x++)
{
    samples.Add(("sin", x, (float)(50 + 40 * Math.Sin(x / 2.0))));
    samples.Add(("cos", x, (float)(50 + 40 * Math.Cos(x / 2.0))));
}
var chart = new AVChartView<(string Series, float X, float Y)>(ChartConfiguration.Lines(hasSymbols: true), samples, s => s.X, s => s.Y)
{
    ForegroundStyle = new AVChartView<(string Series, float X, float Y)>.ChartForegroundStyle(s => s.Series),
    HasLegend = true
};
page.Add(chart);
StubRenderer.RendererOf(chart)!.Resize(600, 300);

var canvas = FindCanvas(chart);
canvas!.SavePng(output);
Console.WriteLine($"chart: {Path.GetFullPath(output)} ({canvas.Picture!.Width}x{canvas.Picture.Height})");
Print(page.Content, 0);

// Searches depth first: a frame is searched only through its Content, and other renderers through
// Childrens; the first canvas that holds a Picture wins, and a view without a renderer yields
// null.
static StubCanvasView? FindCanvas(object view)
{
    var renderer = StubRenderer.RendererOf(view);
    if (renderer is StubCanvasView canvas && canvas.Picture != null) return canvas;
    var children = renderer is StubFrame frame && frame.Content != null ? [frame.Content] : renderer?.Childrens.Cast<object>() ?? [];
    return children.Select(FindCanvas).FirstOrDefault(x => x != null);
}

// Writes one line per view, indented two spaces per depth level; Visible is blank where a view has
// no renderer, and a frame's Content is printed before its Childrens.
static void Print(object? view, int depth)
{
    if (view == null) return;
    var renderer = StubRenderer.RendererOf(view);
    var details = view switch
    {
        AVLabel l => $" Text=\"{l.Text}\" Style={l.Style}",
        AVButton b => $" Text=\"{b.Text}\" States={b.States}",
        AVVerticalStack s => $" Spacing={s.Spacing} Distribution={s.Distribution}",
        AVHorizontalStack s => $" Spacing={s.Spacing} Distribution={s.Distribution}",
        _ => ""
    };
    Console.WriteLine($"{new string(' ', depth * 2)}{view.GetType().Name}{details} Visible={renderer?.IsVisible}");
    if (renderer is StubFrame frame) Print(frame.Content, depth + 1);
    foreach (var child in renderer?.Childrens ?? []) Print(child, depth + 1);
}
