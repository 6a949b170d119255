/*
 * Xunit tests drive the Pelbedor UI layer through its global navigation controller, then check the
 * results in renderer call logs, page lifecycle counters and component properties. Every test
 * first starts a platform with TestPlatform.StartWithPage or TestPlatform.Start, directly or
 * through a helper, so state on Pelbedor.Instance is set up before any component is built. Until
 * polls for effects that finish asynchronously, and Called searches a view's recorded renderer
 * calls. TestPage counts its lifecycle hooks so tests can assert how often each one ran. The tab
 * and carousel tests share factory helpers that return the built components together with lists
 * that capture their callbacks.
 */
using Pelbedor.Components;
using Pelbedor.Core;
using Pelbedor.Gestures;
using Pelbedor.Stubs;
using Pelbedor.Utils;
using Xunit;

namespace Pelbedor.Tests;

/// <summary>
/// Navigation, the page lifecycle, tabs and the carousel, on the stand-in platform.
/// </summary>
public class PageTests
{
    /// <summary>
    /// Reads Pelbedor.Instance on every access instead of caching it, so it follows the controller
    /// installed by the most recent start.
    /// </summary>
    private static IAVNavigationController Navigation => Pelbedor.Instance.Navigation;

    /// <summary>
    /// Polls up to 500 times at 10 ms intervals, about five seconds in all, for effects that
    /// complete after an await.
    /// </summary>
    private static async Task Until(Func<bool> condition)
    {
        for (var i = 0; i < 500 && !condition(); i++) await Task.Delay(10);
        // Checks the condition once more after the loop, so a timeout fails the test instead of
        // returning silently.
        Assert.True(condition());
    }

    /// <summary>
    /// Matches on the call name and on a prefix of the arguments: only the first args.Length
    /// recorded arguments are compared, so Called(page, "SetListMode") with no args matches any
    /// SetListMode call. The renderer is dereferenced with !, so a view without a renderer throws
    /// rather than returning false.
    /// </summary>
    private static bool Called(object view, string name, params object?[] args) =>
        StubRenderer.RendererOf(view)!.Calls.Any(c => c.Name == name && c.Args.Take(args.Length).SequenceEqual(args));

    private class TestPage : AVPage
    {
        /// <summary>
        /// Counts of how often each lifecycle hook ran; tests compare them as tuples.
        /// </summary>
        public int Rendered, First, Again, Gone;
        /// <summary>
        /// Optional hook run inside OnRendering, which lets a test make rendering throw.
        /// </summary>
        public Action? Render;
        /// <summary>
        /// Exposes the protected Tabs so tests can see which bar AddTabs built.
        /// </summary>
        public IAVBottomNavigation? TabBar => Tabs;
        protected override void OnRendering()
        {
            Rendered++;
            Render?.Invoke();
        }
        protected override void OnFirstAppearing() => First++;
        protected override void OnReappearing() => Again++;
        protected override void OnDisappearing() => Gone++;
        public void ShowTabs(params (string, string)[] pages) => AddTabs(pages);
    }

    private class TestWidget : AVWidget
    {
        /// <summary>
        /// The auto-property initializer builds the label once for each widget instance.
        /// </summary>
        public override AVComponent View { get; } = new AVLabel("w");
    }

    // Navigation

    [Fact]
    public async Task Navigation_pushes_pops_removes_and_force_pushes_pages()
    {
        var root = TestPlatform.StartWithPage();
        AVPage a = new(), b = new(), c = new(), d = new(), e = new();

        await root.PushAsync(a);
        await Navigation.PushAsync(Task.FromResult(b));
        // Each ForcePush overload is used (page, task and interface), and each one must append
        // like a normal push.
        await Navigation.ForcePush(c);
        await Navigation.ForcePush(Task.FromResult(d));
        await Navigation.ForcePush((IAVPage)e);
        Assert.Equal([root, a, b, c, d, e], Navigation.Pages);

        // Removing b leaves [root, a, c, d, e]. Removing index 1 then drops a, and the pop removes
        // e, which leaves [root, c, d].
        Navigation.RemovePage(b);
        Navigation.RemovePage(1);
        await root.PopAsync();
        Assert.Equal([root, c, d], Navigation.Pages);

        await Navigation.PopToRootAsync();
        Assert.Equal([root], Navigation.Pages);
    }

    [Fact]
    public async Task Null_pages_push_nothing()
    {
        var root = TestPlatform.StartWithPage();

        // Null arrives both directly and inside completed tasks, through every push overload; the
        // stack must stay [root].
        await Navigation.PushAsync((AVPage)null!);
        await Navigation.PushAsync(Task.FromResult<AVPage>(null!));
        await Navigation.ForcePush(Task.FromResult<AVPage>(null!));
        await root.PushAsync((AVPage?)null);
        await root.PushAsync(Task.FromResult<AVPage?>(null));

        Assert.Equal([root], Navigation.Pages);
    }

    [Fact]
    public async Task Toolbar_colour_recolours_the_top_page_only()
    {
        var root = TestPlatform.StartWithPage();
        var top = new AVPage();
        await root.PushAsync(top);

        ((AVNavigationController)Navigation).SetToolbarColor(AVColors.Red);

        // Only the top page's renderer may record SetThemeColor with red; the root page must not.
        Assert.True(Called(top, "SetThemeColor", AVColors.Red));
        Assert.False(Called(root, "SetThemeColor", AVColors.Red));
    }

    [Fact]
    public async Task A_widget_pushes_and_pops_pages_and_popups()
    {
        var root = TestPlatform.StartWithPage();
        var widget = new TestWidget();
        var page = new AVPage();
        var popup = new AVPopup();

        // Two pushes and one pop leave only page above root. The null popup below must be ignored,
        // so Popups holds just popup.
        await widget.PushAsync(page);
        await widget.PushAsync(Task.FromResult(new AVPage()));
        await widget.PopAsync();
        await widget.PushNotificationAsync(popup);
        await widget.PushNotificationAsync(null!);

        Assert.Equal([root, page], Navigation.Pages);
        Assert.Equal([popup], Navigation.Popups);
        await widget.PopNotificationAsync();
        Assert.Empty(Navigation.Popups);
    }

    // Page lifecycle

    [Fact]
    public async Task A_page_renders_once_appears_first_then_again_and_disappears()
    {
        var root = TestPlatform.StartWithPage();
        var page = new TestPage { ThemeColor = AVColors.Red };

        // Push, cover with another page, then uncover: rendering, first appearance, reappearance
        // and disappearance must each run exactly once.
        await root.PushAsync(page);
        await page.PushAsync(new AVPage());
        await page.PopAsync();

        Assert.Equal((1, 1, 1, 1), (page.Rendered, page.First, page.Again, page.Gone));
        Assert.True(page.Appeared);
        // Expects red to be applied twice to the page's renderer across this push, cover and
        // uncover sequence.
        Assert.Equal(2, StubRenderer.RendererOf(page)!.Calls.Count(c => c.Name == "SetThemeColor" && Equals(c.Args[0], AVColors.Red)));
    }

    [Fact]
    public async Task FirstAppearing_runs_once_and_keeps_the_page_lifecycle()
    {
        var root = TestPlatform.StartWithPage();
        var page = new TestPage();
        var first = 0;
        // Setting the FirstAppearing delegate must not replace the overridden OnFirstAppearing;
        // both run once, and OnReappearing still runs on return.
        page.FirstAppearing = (_, _) => first++;

        await root.PushAsync(page);
        await page.PushAsync(new AVPage());
        await page.PopAsync();

        Assert.Equal(1, first);
        Assert.Equal((1, 1), (page.First, page.Again));
    }

    [Fact]
    public async Task A_rendering_error_is_wrapped_and_sent_to_OnError()
    {
        var root = TestPlatform.StartWithPage();
        Exception? error = null;
        // Replaces the global error handler to capture what is reported. The Render hook then
        // throws inside OnRendering.
        Pelbedor.Instance.OnError = e => error = e;
        var page = new TestPage { Render = () => throw new InvalidOperationException("boom") };

        await root.PushAsync(page);

        // The wrapped message is prefixed with the page's type name. The page must still reach its
        // first appearance after the failure.
        Assert.Equal("TestPage: boom", Assert.IsType<RenderingException>(error).Message);
        Assert.Equal(1, page.First);
    }

    [Fact]
    public async Task Toolbar_items_run_their_action()
    {
        TestPlatform.StartWithPage();
        var page = new AVGenericPage("Tools");
        var clicks = 0;

        // clicks++ returns the old value wrapped in a task; only the increment matters. Tapping
        // the returned button's touch view runs the action.
        var button = page.AddToolbarItem("Bell", AVIcon.Bell, () => Task.FromResult(clicks++));
        await TestPlatform.Stub<StubTouchView>(button).Tap();

        Assert.Equal(1, clicks);
        Assert.Equal("pelbedor_bell_sm.png", button.Source.Value);
    }

    [Theory]
    [InlineData(ContentSize.Small, false)]
    [InlineData(ContentSize.ExtraSmall, true)]
    public void AddTabs_puts_tabs_in_the_toolbar_above_extra_small_else_a_bottom_bar(ContentSize size, bool bottomBar)
    {
        TestPlatform.StartWithPage();
        // ContentSize is changed after the start. Small should give tabs in the toolbar, and
        // ExtraSmall a bottom bar.
        Pelbedor.Instance.ContentSize = size;
        var page = new TestPage();

        page.ShowTabs(("A", "a.png"), ("B", "b.png"));
        var first = page.TabBar!;
        // Calling AddTabs a second time must build a new tab bar rather than reuse the first one.
        page.ShowTabs(("A", "a.png"), ("B", "b.png"), ("C", "c.png"));

        Assert.NotSame(first, page.TabBar);
        if (bottomBar)
        {
            Assert.IsType<AVBottomNavigation>(page.TabBar);
            // The bar must be added as a static view with 0 as its first extra argument, and the
            // static area takes the theme's secondary background.
            Assert.True(Called(page, "AddStaticView", page.TabBar, 0));
            Assert.Equal(Pelbedor.Instance.Theme.BackgroundSecondary, page.StaticViewBackgroundColor);
        }
        else
        {
            Assert.IsType<AVTabs>(page.TabBar);
            Assert.True(Called(page.Toolbar, "SetTabs", page.TabBar));
        }
    }

    /// <summary>
    /// A platform whose touch views start with no appearance at all.
    /// </summary>
    private sealed class BareTouchViewFactory : StubFactory, IFactory
    {
        /// <summary>
        /// The new keyword hides the base method; BareTouchViewFactory re-lists IFactory, so calls
        /// through the interface reach this version. Each touch view it makes has its state
        /// appearances cleared.
        /// </summary>
        public new IAVTouchView AVTouchView() => StubRenderer.Make<IAVTouchView, StubTouchView>(r => r.AppearanceForState.Clear());
    }

    [Fact]
    public void Toolbar_tabs_build_on_touch_views_without_a_normal_appearance()
    {
        TestPlatform.Start();
        // Re-initialises with the custom factory, a tablet idiom and a 1024 by 768 size, while
        // keeping the current theme.
        Pelbedor.Instance.Init(Pelbedor.Instance.Theme, 1024, 768, Idiom.Tablet, new BareTouchViewFactory(), Platform.Windows);

        var tabs = new AVTabs(("A", "a.png"), ("B", "b.png"));

        var first = TestPlatform.Descendants(tabs).OfType<AVTouchView>().First();
        // The selected first tab must still get a visible highlight, and the renderer must hold
        // the same colour as the component.
        Assert.NotEqual(AVColors.Transparent, first.BackgroundColor);
        Assert.Equal(first.BackgroundColor, TestPlatform.Stub<StubTouchView>(first).Get<AVColor>("BackgroundColor"));
    }

    [Fact]
    public async Task A_generic_page_builds_its_view_on_first_render_only()
    {
        var root = TestPlatform.StartWithPage();
        var built = 0;
        // The builder bumps built on each run, so the label text shows which build is on screen.
        var page = new AVGenericPage("Title", () => new AVLabel("built " + ++built));
        var (shown, hidden) = (0, 0);
        page.OnAppearingAction = () => shown++;
        page.OnDisapearingAction = () => hidden++;

        await root.PushAsync(page);
        await page.PushAsync(new AVPage());
        await page.PopAsync();
        page.SetFullListMode();

        // Expects one build although the page was shown twice, and hidden once while covered.
        Assert.Equal((1, 2, 1), (built, shown, hidden));
        Assert.Equal("built 1", TestPlatform.Find<AVLabel>(page).Text);
        Assert.True(Called(page, "SetTitle", "Title"));
        // SetFullListMode must zero the left padding and also call SetListMode on the renderer.
        Assert.Equal(0, page.Padding.Left);
        Assert.True(Called(page, "SetListMode"));
    }

    [Fact]
    public async Task A_flyout_page_navigates_and_presents_its_menu()
    {
        TestPlatform.StartWithPage();
        var main = new TestPage();
        var menu = new AVPage();
        var flyout = new AVFlyoutPage(main, menu);
        // The flyout becomes the global controller. The null task pushed below must leave its
        // pages unchanged.
        Pelbedor.Instance.Navigation = flyout;
        var other = new AVPage();

        await flyout.PushAsync(other);
        await flyout.ForcePush(Task.FromResult<AVPage>(null!));
        Assert.Equal([main, other], flyout.Pages);
        await flyout.PopAsync();
        var done = false;
        // No await follows, so the callback must already have run when the assert below checks
        // done.
        flyout.SetPresented(true, () => done = true);

        Assert.Equal([main], flyout.Pages);
        Assert.Same(menu, flyout.FlyoutPage);
        Assert.True(flyout.IsPresented && done);
        // main appeared once at first, and again after other was popped.
        Assert.Equal((1, 1), (main.First, main.Again));
    }

    // Tabs

    private static List<AVTouchView> Touches(object view) => TestPlatform.Descendants(view).OfType<AVTouchView>().ToList();

    private static List<AVLabel> Labels(object view) => TestPlatform.Descendants(view).OfType<AVLabel>().ToList();

    [Fact]
    public async Task A_toolbar_tab_tap_highlights_it_then_runs_its_action_and_OnTabSelected()
    {
        TestPlatform.StartWithPage();
        var tabs = new AVTabs(("One", "one.png"), ("Two", ""), ("Three", ""));
        var log = new List<string>();
        // Only tab 1 gets an action. The log records both the order of events and the SelectedTab
        // that the action sees.
        tabs.SetOnClick(1, () => { log.Add("action " + tabs.SelectedTab); return Task.CompletedTask; });
        tabs.OnTabSelected = () => { log.Add("selected"); return Task.CompletedTask; };
        var tab = Touches(tabs);
        // Records the highlight colour of the initially selected first tab, for comparison after
        // the tap.
        var active = tab[0].BackgroundColor;

        await TestPlatform.Stub<StubTouchView>(tab[1]).Tap();

        // The action sees SelectedTab already at 1, so toolbar tabs select before running the
        // action, and OnTabSelected comes last.
        Assert.Equal(["action 1", "selected"], log);
        Assert.NotEqual(AVColors.Transparent, active);
        // The highlight moves to tab 1, and the other tabs become transparent.
        Assert.Equal([AVColors.Transparent, active, AVColors.Transparent], tab.Select(t => ((AVComponent)t).BackgroundColor));
    }

    [Fact]
    public async Task A_bottom_bar_tap_runs_its_action_then_highlights_and_records_the_tab()
    {
        TestPlatform.StartWithPage();
        var bar = new AVBottomNavigation(("Home", "home.png"), ("Search", "search.png"));
        var log = new List<string>();
        bar.SetOnClick(1, () => { log.Add("action " + bar.SelectedTab); return Task.CompletedTask; });
        bar.OnTabSelected = () => { log.Add("selected " + bar.SelectedTab); return Task.CompletedTask; };
        var labels = Labels(bar);
        var active = labels[0].TextColor;

        await TestPlatform.Stub<StubTouchView>(Touches(bar)[1]).Tap();

        // The bottom bar works the other way round: the action still sees 0, and the selection is
        // recorded only afterwards.
        Assert.Equal(["action 0", "selected 1"], log);
        // The last touched button is recorded as "tabs." followed by the tab's label.
        Assert.Equal("tabs.Search", Pelbedor.Instance.LastTouchedButton);
        // The previously active label drops to LightTextColor, and the tapped one takes the active
        // colour.
        Assert.Equal([Pelbedor.Instance.Theme.LightTextColor, active], labels.Select(l => l.TextColor));
    }

    [Fact]
    public void The_page_theme_colour_reaches_its_bottom_bar()
    {
        TestPlatform.StartWithPage();
        Pelbedor.Instance.ContentSize = ContentSize.ExtraSmall;
        var page = new TestPage();
        page.ShowTabs(("A", "a.png"), ("B", "b.png"));

        page.SetThemeColor(AVColors.Yellow);

        // Yellow reaches only the selected tab's label; the other label keeps LightTextColor.
        Assert.Equal([AVColors.Yellow, Pelbedor.Instance.Theme.LightTextColor], Labels(page.TabBar!).Select(l => l.TextColor));
    }

    [Fact]
    public void Toolbar_tabs_take_the_theme_colour()
    {
        TestPlatform.StartWithPage();
        var tabs = new AVTabs(("One", ""), ("Two", ""));

        tabs.SetThemeColor(AVColors.White, AVColors.Black);

        // The unselected second tab's label takes the text colour derived from white.
        Assert.Equal(AVColors.White.GetTextColor(), Labels(tabs)[1].TextColor);
    }

    private static (AVTabContainer Container, AVComponent[] Views, List<int> Rendered, List<int> Selected) TabContainer()
    {
        TestPlatform.StartWithPage();
        var views = new AVComponent[] { new AVLabel("0"), new AVLabel("1"), new AVLabel("2") };
        // Starts on tab 0 with three views. The two callbacks append the indices they receive.
        var container = new AVTabContainer(0, views);
        var (rendered, selected) = (new List<int>(), new List<int>());
        container.OnTabRendered = rendered.Add;
        container.OnTabSelected = selected.Add;
        return (container, views, rendered, selected);
    }

    [Fact]
    public async Task A_segmented_control_switches_tabs_adding_each_view_once_when_first_shown()
    {
        var (container, views, rendered, selected) = TabContainer();
        var segments = new AVSegmentedControl("0", "1", "2");
        container.Connect(segments);
        // Views are added lazily, so tab 2 is absent until it is first selected.
        Assert.DoesNotContain(views[2], TestPlatform.Descendants(container));

        int[] picks = [2, 0, 2];
        for (var i = 0; i < picks.Length; i++)
        {
            // Setting SelectedIndex alone raises nothing, so OnTabSelected is called by hand to
            // mimic the notification.
            segments.SelectedIndex = picks[i]; // the user taps a segment
            segments.OnTabSelected();
            // Selection completes asynchronously, so the loop waits for each callback before
            // making the next pick.
            await Until(() => selected.Count == i + 1);
            // The first child is skipped; of the next three, only tab 2 may be visible after the
            // first pick.
            if (i == 0) await Until(() => container.Childrens.Skip(1).Select(c => c.IsVisible).SequenceEqual([false, false, true]));
        }

        Assert.Equal([2, 0, 2], selected);
        // Tab 2 is rendered once although it is picked twice, and tab 1 is never added.
        Assert.Equal([0, 2], rendered);
        Assert.Contains(views[2], TestPlatform.Descendants(container));
        Assert.DoesNotContain(views[1], TestPlatform.Descendants(container));
    }

    [Fact]
    public async Task A_bottom_bar_switches_tabs()
    {
        var (container, views, rendered, selected) = TabContainer();
        var bar = new AVBottomNavigation(("0", ""), ("1", ""), ("2", ""));
        container.Connect(bar);

        await TestPlatform.Stub<StubTouchView>(Touches(bar)[1]).Tap();

        Assert.Equal([1], selected);
        // Rendered holds 0 from the initial tab and then 1 from the tap.
        Assert.Equal([0, 1], rendered);
        Assert.Contains(views[1], TestPlatform.Descendants(container));
    }

    [Fact]
    public async Task Switching_tabs_scrolls_the_enclosing_scroll_view_to_the_top()
    {
        var (container, _, _, _) = TabContainer();
        var scroll = new AVVerticalScrollView { Content = container };
        scroll.ScrollTo(0, 300);

        await container.Select(1, false);

        // Switching tabs resets the enclosing scroll view from 300 back to 0.
        Assert.Equal(0, scroll.ScrollY);
    }

    // Carousel

    private static async Task<(AVCarouselView Carousel, List<AVComponent> Views, List<AVIndicator> Dots, Func<int> Changes)> Carousel()
    {
        TestPlatform.StartWithPage();
        var views = Enumerable.Range(0, 3).Select(i => (AVComponent)new AVVerticalStack(new AVLabel(i.ToString()))).ToList();
        var dots = views.Select(_ => new AVIndicator()).ToList();
        // Three pages, each a stack wrapping one label, with one indicator per page.
        var carousel = new AVCarouselView(views, dots) { Time = 32 };
        var changes = 0;
        carousel.OnPageChanged = () => changes++;
        // The 400 width sets every translation checked below.
        TestPlatform.Stub<StubRenderer>(carousel).Resize(400, 200);
        // The first placement ends when the shown page is laid out again.
        await Until(() => Called(views[0], "InvalidateLayout"));
        return (carousel, views, dots, () => changes);
    }

    [Fact]
    public async Task The_carousel_places_its_pages_and_an_arrow_shows_the_next_one()
    {
        var (carousel, views, dots, changes) = await Carousel();
        // Page 0 is centred, page 1 sits one width to the right and page 2 one width to the left,
        // so the last page wraps around before the first.
        Assert.Equal([0d, 400, -400], views.Select(v => v.TranslationX));
        Assert.Equal([true, false, false], dots.Select(d => d.IsActive));
        // The first two touch views are the left and right arrows, in that order.
        Assert.Equal(["pelbedor_arrow_left.png", "pelbedor_arrow_right.png"], Touches(carousel).Take(2).Select(t => TestPlatform.Find<AVImage>(t).Source.Value));

        await TestPlatform.Stub<StubTouchView>(Touches(carousel)[1]).Tap();
        await Until(() => changes() == 1);

        Assert.Equal(1, carousel.ActivePage);
        Assert.Equal([false, true, false], dots.Select(d => d.IsActive));
        // After moving to page 1, page 0 shifts left and page 2 wraps to the right.
        await Until(() => views.Select(v => v.TranslationX).SequenceEqual([-400d, 0, 400]));

        // The left arrow returns to page 0 and raises a second change.
        await TestPlatform.Stub<StubTouchView>(Touches(carousel)[0]).Tap();
        await Until(() => changes() == 2);
        Assert.Equal(0, carousel.ActivePage);
    }

    [Theory]
    [InlineData(-100, 1)]
    [InlineData(100, 2)]
    [InlineData(-40, 0)]
    [InlineData(40, 0)]
    public async Task A_swipe_past_the_threshold_changes_page_else_the_page_snaps_back(double drag, int page)
    {
        var (carousel, views, _, changes) = await Carousel();
        var pan = TestPlatform.Stub<StubPanGestureRecognizer>(StubRenderer.RendererOf(carousel)!.GestureRecognizers.Single());

        pan.Pan(GestureStatus.Running, drag, 0);
        // While running, every page follows the drag from its resting place; with -100 the
        // translations are -100, 300 and -500.
        Assert.Equal([drag, drag + 400, drag - 400], views.Select(v => v.TranslationX));
        pan.Pan(GestureStatus.Completed, drag, 0);

        // Waits until the target page is centred: -100 moves to page 1, 100 wraps to page 2, and
        // 40 in either direction snaps back to page 0.
        await Until(() => views[page].TranslationX == 0);
        Assert.Equal(page, carousel.ActivePage);
        // The delay lets any late callbacks arrive. A snap back must raise no change, and a switch
        // exactly one.
        await Task.Delay(100);
        Assert.Equal(page == 0 ? 0 : 1, changes());
    }
}
