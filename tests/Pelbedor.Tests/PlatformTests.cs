/*
 * Tests that the library works end to end on the stub platform. Each test starts a fresh shared
 * instance through TestPlatform, builds views and then checks results through the stub renderers
 * the StubFactory attaches, such as a stub touch view for taps and a stub canvas picture for
 * drawing.
 */
using Pelbedor.Components;
using Pelbedor.Core;
using Pelbedor.Stubs;
using Xunit;

namespace Pelbedor.Tests;

/// <summary>
/// The library runs on the stand-in platform: started, navigated, tapped and drawn.
/// </summary>
public class PlatformTests
{
    [Fact]
    public void Init_and_navigation_show_the_root_page()
    {
        var factory = TestPlatform.Start();
        var page = new AVPage();
        var appeared = 0;
        // The count is checked after navigation is set up, and exactly one Appearing event is
        // expected.
        page.Appearing += (_, _) => appeared++;

        var navigation = new AVNavigationController(page);
        Pelbedor.Instance.Navigation = navigation;

        Assert.Same(factory, Pelbedor.Instance.Factory);
        // The factory's root page is the navigation controller itself, not the page inside it.
        Assert.Same(navigation, factory.RootPage);
        Assert.Equal([page], navigation.Pages);
        Assert.Equal(1, appeared);
    }

    [Fact]
    public async Task A_tap_on_a_button_runs_its_command()
    {
        var page = TestPlatform.StartWithPage();
        var label = new AVLabel("0");
        var button = new AVButton(ButtonStyle.Primary, "Add", onClick: () =>
        {
            label.Text = "1";
            return Task.CompletedTask;
        });
        page.Add(button);

        // Tap is awaited so the command's task has finished before the label is read.
        await TestPlatform.Stub<StubTouchView>(button).Tap();

        Assert.Equal("1", label.Text);
    }

    [Fact]
    public void A_chart_draws_its_series_on_the_canvas()
    {
        TestPlatform.StartWithPage();
        var chart = new AVChartView<(float X, float Y)>(ChartConfiguration.Lines(), [(0, 0), (1, 10), (2, 5)], p => p.X, p => p.Y)
        {
            ForegroundStyle = AVColors.Red
        };

        // The width is set after construction; with the default density of 1, the picture should
        // then be 200 pixels wide.
        chart.WidthRequest = 200;

        var picture = TestPlatform.Stub<StubCanvasView>(TestPlatform.Find<SKCanvasView>(chart)).Picture!;
        Assert.Equal(200, picture.Width);
        // A strongly red pixel shows that the series was drawn in the Red foreground style.
        Assert.Contains(picture.Pixels, c => c.Red > 200 && c.Green < 80 && c.Blue < 80);
    }
}
