/*
 * Pushes popups onto the navigation's notification stack, acts on them through stubs (taps,
 * typing, hovering, resizing, picking), and checks sizes, colours, texts, callbacks and what stays
 * in Navigation.Popups. Helpers wrap pushing, tapping, typing, searching descendants and polling
 * for asynchronous closes. A local StartWithPage sets the screen size and an optional light theme,
 * then installs a navigation controller with one page. Many callbacks record Popups.Count when
 * they run, so a test can tell whether a callback ran before or after its popup closed.
 */
using LegacyForms.Notifications;
using Pelbedor.Components;
using Pelbedor.Core;
using Pelbedor.Notifications;
using Pelbedor.Stubs;
using Pelbedor.Theme;
using Pelbedor.Utils;
using Xunit;

namespace Pelbedor.Tests;

/// <summary>
/// Popups and notifications shown through the navigation, acted on as the user does.
/// </summary>
public class NotificationTests
{
    /// <summary>
    /// The navigation's popup list, read again each time it is used, so asserts see its current
    /// contents.
    /// </summary>
    static List<IAVPopup> Popups => Pelbedor.Instance.Navigation.Popups;

    static Task Show(IAVPopup popup) => Pelbedor.Instance.Navigation.PushNotificationAsync(popup);

    /// <summary>
    /// Taps the component through its touch stub. Tap has to be awaited for any handler work to
    /// finish.
    /// </summary>
    static Task Tap(object view) => TestPlatform.Stub<StubTouchView>(view).Tap();

    /// <summary>
    /// Searches every descendant of the view and keeps those of type T.
    /// </summary>
    static IEnumerable<T> All<T>(object view) => TestPlatform.Descendants(view).OfType<T>();

    /// <summary>
    /// Throws if no button has that text, which fails the test.
    /// </summary>
    static AVButton Button(object view, string text) => All<AVButton>(view).First(b => b.Text == text);

    static List<string> Texts(object view) => All<AVLabel>(view).Select(l => l.Text).ToList();

    static StubListView List(AVListView list) => TestPlatform.Stub<StubListView>(list);

    /// <summary>
    /// Types into the entry that sits inside the text field.
    /// </summary>
    static void Type(AVTextField field, string text) => TestPlatform.Stub<StubEntry>(field.Entry).Type(text);

    /// <summary>
    /// Polls every 20 ms until the condition holds or about ms milliseconds (5000 by default) have
    /// passed. The final assert makes a timeout fail instead of passing quietly.
    /// </summary>
    static async Task Until(Func<bool> done, int ms = 5000)
    {
        for (var waited = 0; !done() && waited < ms; waited += 20) await Task.Delay(20);
        Assert.True(done());
    }

    /// <summary>
    /// Starts on a screen of the given size with a navigation showing one page.
    /// </summary>
    static void StartWithPage(int width, int height = 768, bool dark = true)
    {
        TestPlatform.Start(width: width, height: height);
        // Only the light case swaps the theme. Otherwise the theme set by Start stays in place.
        if (!dark) Pelbedor.Instance.Theme = new LightTheme(AVColors.Blue, AVColors.Green);
        // A navigation controller must be in place before any popup is pushed.
        Pelbedor.Instance.Navigation = new AVNavigationController(new AVPage());
    }

    /// <summary>
    /// Counts OnDisappearing calls, so a test can tell popping apart from dismissing.
    /// </summary>
    class CountingPopup(AVComponent view) : AVGenericPopup(view)
    {
        public int Disappeared;
        public override void OnDisappearing() => Disappeared++;
    }

    /// <summary>
    /// A 400-wide dark screen is expected to give a 368 width request and 0.8 black dimming. A
    /// 1024-wide light screen is expected to give 600 and 0.6.
    /// </summary>
    [Theory]
    [InlineData(true, 400, 0.8, 368)]
    [InlineData(false, 1024, 0.6, 600)]
    public async Task Popup_IsDimmedSizedAndLogsWhenShown(bool dark, int width, double alpha, int widthRequest)
    {
        StartWithPage(width, dark: dark);
        var log = new List<string>();
        // The log receives one line for each popup shown, in the form "(Popup): " followed by the
        // type name.
        Pelbedor.Instance.Log = log.Add;
        var view = new AVLabel("hello");
        var popup = new AVGenericPopup(view);

        await Show(popup);

        var stub = TestPlatform.Stub<StubPopup>(popup);
        Assert.Same(view, stub.Content);
        Assert.Equal(widthRequest, stub.Get<int>("WidthRequest"));
        Assert.Equal(AVColors.Black.MultiplyAlpha((float)alpha), stub.Get<AVColor>("BackgroundColor"));
        Assert.Equal(PopupAlignment.Center, stub.Get<PopupAlignment>("VerticalAlignment"));
        Assert.Equal(["(Popup): AVGenericPopup"], log);
        Assert.Equal([popup], Popups);
    }

    /// <summary>
    /// A dismissable popup closes when its background is tapped, leaving 0 popups. A
    /// non-dismissable one stays, leaving 1.
    /// </summary>
    [Theory]
    [InlineData(true, 0)]
    [InlineData(false, 1)]
    public async Task GenericPopup_BackgroundTapClosesOnlyWhenDismissable(bool dismissable, int left)
    {
        TestPlatform.StartWithPage();
        var popup = new AVGenericPopup(new AVLabel("x"), dismissable);
        await Show(popup);

        await TestPlatform.Stub<StubPopup>(popup).TapBackground();

        Assert.Equal(left, Popups.Count);
    }

    [Fact]
    public async Task Popup_PopRunsOnDisappearingButDismissDoesNot()
    {
        TestPlatform.StartWithPage();
        var popped = new CountingPopup(new AVLabel("a"));
        var dismissed = new CountingPopup(new AVLabel("b"));
        await Show(popped);
        await Show(dismissed);

        // Dismiss closes the top popup without running OnDisappearing. The pop that follows
        // removes the other popup and runs it once.
        await dismissed.Dismiss();
        await Pelbedor.Instance.Navigation.PopNotificationAsync();

        Assert.Empty(Popups);
        Assert.Equal(1, popped.Disappeared);
        Assert.Equal(0, dismissed.Disappeared);
    }

    [Fact]
    public async Task Snackbar_ShowsMessageAndClosesItselfAfterAppearing()
    {
        TestPlatform.StartWithPage();
        var snackbar = new AVSnackbar("Saved");
        await Show(snackbar);

        Assert.Contains("Saved", Texts(snackbar));
        // A pass-through snackbar lets touches reach the page under it.
        Assert.True(TestPlatform.Stub<StubPopup>(snackbar).Get<bool>("IsPassThrough"));
        Assert.Single(Popups);
        // No step closes the snackbar, so the wait passes only if it removes itself after
        // appearing.
        await Until(() => Popups.Count == 0);
    }

    [Theory]
    [InlineData(ActionType.Success, ForegroundColor.SuccessPrimary)]
    [InlineData(ActionType.Warning, ForegroundColor.WarningPrimary)]
    [InlineData(ActionType.Error, ForegroundColor.ErrorPrimary)]
    public void Snackbar_IconFollowsType(ActionType type, ForegroundColor role)
    {
        TestPlatform.StartWithPage();
        var image = TestPlatform.Find<AVRoundImage>(new AVSnackbar("x", type));

        // Success and error use icon paths at regular size, while warning uses a fixed image file.
        // The round image's background takes the matching foreground colour.
        var expected = type switch
        {
            ActionType.Success => AVIcon.Check.Path(AVIconSize.Regular),
            ActionType.Warning => "icwarning2x.png",
            _ => AVIcon.XMark.Path(AVIconSize.Regular)
        };
        Assert.Equal(expected, image.SourceOne.Value);
        Assert.Equal(AVColors.Foreground(role), image.BackgroundColorOne);
    }

    /// <summary>
    /// On a 400-wide screen, content measured at 500 caps the frame at 368 and the label at 310.
    /// Content measured at 200 leaves both at -1, which means unset.
    /// </summary>
    [Theory]
    [InlineData(500, 368, 310)]
    [InlineData(200, -1, -1)]
    public void Snackbar_WidthIsCappedOnceWhenContentReachesTheCap(int measured, int frameWidth, int labelWidth)
    {
        StartWithPage(400);
        var snackbar = new AVSnackbar("x");
        var frame = (AVFrame)snackbar.Content;

        // Resizing the frame runs the snackbar's size handling.
        TestPlatform.Stub<StubFrame>(frame).Resize(measured, 40);

        Assert.Equal(frameWidth, frame.WidthRequest);
        Assert.Equal(labelWidth, All<AVFrame>(frame).Single(f => TestPlatform.Stub<StubFrame>(f).Content is AVLabel).WidthRequest);
    }

    [Fact]
    public async Task Modal_ShowsTextsAndButtonsWithTheDefaultLast()
    {
        TestPlatform.StartWithPage();
        var custom = new AVButton(ButtonStyle.Primary, "Retry");
        var order = new List<string>();
        // The custom button comes first and the default "OK" last. OnDismiss records whether the
        // modal is still in the popup list when it runs.
        var modal = new AVModal("Title", "Something went wrong", [custom], "OK")
        {
            OnDismiss = () => { order.Add(Popups.Count == 1 ? "dismiss while shown" : "dismiss after close"); return Task.CompletedTask; }
        };
        await Show(modal);

        Assert.Equal(["Retry", "OK"], modal.Buttons.Select(b => b.Text));
        Assert.Equal(["Retry", "OK"], All<AVButton>(modal).Select(b => b.Text));
        Assert.Contains("Title", Texts(modal));
        Assert.Contains("Something went wrong", Texts(modal));

        // A custom button leaves the modal open. Only the default button closes it.
        await Tap(custom);
        Assert.Single(Popups);
        await Tap(Button(modal, "OK"));
        Assert.Empty(Popups);
        // OnDismiss ran once, while the modal was still counted among the popups.
        Assert.Equal(["dismiss while shown"], order);
    }

    /// <summary>
    /// An empty description is hidden and gives null ScreenAttributes. The 60-character description
    /// is cut to its first 50 characters ("123456789 " five times) followed by "...". A modal made
    /// without buttons gets a single "Ok".
    /// </summary>
    [Theory]
    [InlineData("", false, null)]
    [InlineData("Short", true, "Short")]
    [InlineData("123456789 123456789 123456789 123456789 123456789 123456789 ", true, "123456789 123456789 123456789 123456789 123456789 ...")]
    public void Modal_DescriptionShowsAndIsLoggedCut(string description, bool shown, string? attributes)
    {
        TestPlatform.StartWithPage();
        var modal = new AVModal("T", description);

        var label = All<AVLabel>(modal).First(l => l.Style == TextStyle.Small);
        Assert.Equal(shown, TestPlatform.Stub<StubRenderer>(label).IsVisible);
        Assert.Equal(attributes, modal.ScreenAttributes);
        Assert.Equal(["Ok"], modal.Buttons.Select(b => b.Text));
    }

    /// <summary>
    /// With no maxHeight, the scroll view's MaxSize is expected to be 576 on the default screen.
    /// With 300, it is 300.
    /// </summary>
    [Theory]
    [InlineData(null, 576)]
    [InlineData(300.0, 300)]
    public async Task Modal_WithContentShowsItInAScrollingCard(double? maxHeight, int maxSize)
    {
        TestPlatform.StartWithPage();
        var view = new AVLabel("inside");
        var modal = new AVModal(view, maxHeight: maxHeight);
        await Show(modal);

        var frame = Assert.IsType<AVFrame>(modal.Content);
        var scroll = Assert.IsType<AVVerticalScrollView>(TestPlatform.Stub<StubFrame>(frame).Content);
        Assert.Equal(maxSize, scroll.MaxSize);
        Assert.Same(view, All<AVLabel>(scroll).Single());
        // The tap on the background is expected to close a content modal.
        await TestPlatform.Stub<StubPopup>(modal).TapBackground();
        Assert.Empty(Popups);
    }

    /// <summary>
    /// Five forms: title with message, title with content, title only, content only, and empty.
    /// Only the non-null title and text are expected as labels.
    /// </summary>
    [Theory]
    [InlineData(0, "Title", "Message")]
    [InlineData(1, "Title", "Content")]
    [InlineData(2, "Title", null)]
    [InlineData(3, null, "Content")]
    [InlineData(4, null, null)]
    public async Task BottomSheet_EachFormShowsNotchTitleAndContent(int form, string? title, string? text)
    {
        TestPlatform.StartWithPage();
        var content = new AVVerticalStack();
        content.Add(new AVLabel("Content"));
        // Picks the constructor form for this case.
        var sheet = form switch
        {
            0 => new AVBottomSheet("Title", "Message"),
            1 => new AVBottomSheet("Title", content),
            2 => new AVBottomSheet("Title"),
            3 => new AVBottomSheet(content),
            _ => new AVBottomSheet()
        };
        await Show(sheet);

        var stub = TestPlatform.Stub<StubPopup>(sheet);
        Assert.Equal(PresentationMode.BottomSheet, stub.Get<PresentationMode>("PresentationMode"));
        // Each sheet is expected to be 600 wide and to have a notch frame 64 wide as the first
        // frame in its stack.
        Assert.Equal(600, stub.Get<int>("WidthRequest"));
        var stack = All<AVVerticalStack>(sheet).First();
        var notch = Assert.IsType<AVFrame>(All<object>(stack).First(x => x is AVFrame));
        Assert.Equal(64, notch.WidthRequest);
        // OfType<string> drops the nulls, so the expected labels are only the title and text this
        // form provides.
        Assert.Equal(new[] { title, text }.OfType<string>(), Texts(sheet));
        await stub.TapBackground();
        Assert.Empty(Popups);
    }

    [Fact]
    public async Task OptionMenu_RowPopsTheSheetThenRunsItsAction()
    {
        TestPlatform.StartWithPage();
        var seen = new List<int>();
        // The second row has a null action.
        var menu = new AVOptionMenu("Menu",
        [
            new("edit.png", "Edit", () => { seen.Add(Popups.Count); return Task.CompletedTask; }),
            new("none.png", "Nothing", null!)
        ]);
        await Show(menu);
        var rows = All<AVTouchView>(menu).ToList();
        Assert.Equal(["Menu", "Edit", "Nothing"], Texts(menu));

        // rows[1] is "Nothing". Tapping it leaves the menu open.
        await Tap(rows[1]);
        Assert.Single(Popups);
        // Tapping "Edit" closes the menu before its action runs, so the action records 0 open
        // popups.
        await Tap(rows[0]);
        Assert.Empty(Popups);
        Assert.Equal([0], seen);
    }

    [Fact]
    public async Task DropDownSelector_TappedRowIsReportedAfterClosing()
    {
        TestPlatform.StartWithPage();
        var selector = new AVDropDownSelector(["Red", "Green", "Blue"]);
        var reported = new List<(int, int)>();
        // Records the index together with the popup count, to show the selection is reported after
        // the selector closes.
        selector.OnItemSelected = i => { reported.Add((i, Popups.Count)); return Task.CompletedTask; };
        selector.AddTitle("Title");
        selector.AddDescription("Description");
        await selector.Show();

        // Pressing row 2 reports (2, 0) and selects "Blue".
        await List(selector.ListView).PressRow(2);

        Assert.Equal([(2, 0)], reported);
        Assert.Equal("Blue", selector.SelectedItem);
        // The description label comes before the title among the descendants, although the title
        // was added first.
        Assert.Equal(["Description", "Title"], Texts(selector).Take(2));
    }

    /// <summary>
    /// Android with 30 items caps the list frame at 576, and Windows with 3 items gives 114. On iOS
    /// the height stays -1, which means unset.
    /// </summary>
    [Theory]
    [InlineData(Platform.Android, 30, 576)]
    [InlineData(Platform.Windows, 3, 114)]
    [InlineData(Platform.iOS, 3, -1)]
    public void DropDownSelector_ListHeightIsCappedOnWindowsAndAndroid(Platform platform, int count, int height)
    {
        TestPlatform.StartWithPage(platform);
        var selector = new AVDropDownSelector(Enumerable.Range(0, count).ToList());

        Assert.Equal(height, All<AVFrame>(selector).Single(f => TestPlatform.Stub<StubFrame>(f).Content is AVListView).HeightRequest);
    }

    /// <summary>
    /// With 4 items the search bar is hidden and the frame is 184 high. With 12 items the search
    /// bar shows and takes focus, and the height is expected to be 48 + 16 + 412.
    /// </summary>
    [Theory]
    [InlineData(4, false, 184)]
    [InlineData(12, true, 48 + 16 + 412)]
    public async Task TipSelector_SearchBarAboveTenItems(int count, bool search, int height)
    {
        TestPlatform.StartWithPage();
        var selector = new AVDropDownTipSelector(Enumerable.Range(0, count).ToList());
        var frame = (AVFrame)selector.Content;
        var field = All<AVTextField>(selector).Single();
        var focused = false;
        field.OnFocused = () => focused = true;

        // The frame is given a size before Show, so the height set on showing can be checked.
        TestPlatform.Stub<StubFrame>(frame).Resize(300, 200);
        await selector.Show();

        // The visibility checked is that of the field's parent container, not of the field itself.
        Assert.Equal(search, TestPlatform.Stub<StubRenderer>(TestPlatform.Stub<StubRenderer>(field).Parent!).IsVisible);
        Assert.Equal(search, focused);
        Assert.Equal(height, frame.HeightRequest);
    }

    [Fact]
    public async Task TipSelector_FilteredTapAndEnterReportIndexInFullList()
    {
        TestPlatform.StartWithPage();
        var items = Enumerable.Range(0, 12).Select(i => "item " + i).ToList();
        var reported = new List<int>();
        // Makes a new selector over the same twelve items each time, attached to an anchor label,
        // and records every reported index in the shared list.
        AVDropDownTipSelector Open()
        {
            var selector = new AVDropDownTipSelector(items) { OnItemSelected = i => { reported.Add(i); return Task.CompletedTask; } };
            selector.Attach(new AVLabel("anchor"));
            return selector;
        }

        var tapped = Open();
        await tapped.Show();
        // "item 1" matches item 1, item 10 and item 11, so three cells remain. Pressing row 2
        // reports 11, the index in the full list, and closes the selector.
        Type(All<AVTextField>(tapped).Single(), "item 1");
        Assert.Equal(3, List(tapped.ListView).Cells.Count);
        await List(tapped.ListView).PressRow(2);
        Assert.Empty(Popups);

        var entered = Open();
        await entered.Show();
        var field = All<AVTextField>(entered).Single();
        // Completing the entry after typing "M 1" reports index 1 and selects "item 1".
        Type(field, "M 1");
        TestPlatform.Stub<StubEntry>(field.Entry).Complete();

        Assert.Equal([11, 1], reported);
        Assert.Equal("item 1", entered.SelectedItem);
    }

    /// <summary>
    /// Three people. Only Anders carries the extra list of strings. The optional callback is passed
    /// to every item.
    /// </summary>
    static List<AVFinderNotification.ViewModel> People(Action<string>? onPress = null) =>
    [
        new("Anna", "Goal", "a.png", "p1", 0, null, onPress),
        new("Bob", "Back", "b.png", "p2", 1, null, onPress),
        new("Anders", "Wing", "c.png", "p3", 2, ["wing", "anders"], onPress)
    ];

    [Fact]
    public async Task Finder_SearchesAndReportsTappedItemThenCloses()
    {
        TestPlatform.StartWithPage();
        var pressed = new List<string>();
        var finder = new AVFinderNotification(People(), "Pick a player") { OnPress = pressed.Add };
        await Show(finder);
        var list = List(All<AVListView>(finder).Single());
        Assert.Equal(3, list.Cells.Count);

        // "AN" keeps Anna and Anders and drops Bob. The expected cells ignore the case of the
        // typed text.
        Type(All<AVTextField>(finder).Single(), "AN");

        var cells = list.Cells.Cast<AVFinderNotification.Cell>().ToList();
        Assert.Equal(["Anna", "Anders"], cells.Select(c => c.Title.Text));
        Assert.Equal("Wing", cells[1].Description.Text);
        Assert.Contains("Pick a player", Texts(finder));
        // Row 1 of the filtered list is Anders, so the finder's OnPress gets "p3" and the finder
        // closes.
        await list.PressRow(1);
        Assert.Equal(["p3"], pressed);
        Assert.Empty(Popups);
    }

    [Fact]
    public async Task Finder_ItemOwnPressWhenPopupHasNoneAndCloseButton()
    {
        TestPlatform.StartWithPage();
        var pressed = new List<string>();
        var finder = new AVFinderNotification(People(pressed.Add));
        await Show(finder);
        // This finder has no OnPress of its own, so pressing Bob runs the item's callback with
        // "p2".
        await List(All<AVListView>(finder).Single()).PressRow(1);
        Assert.Equal(["p2"], pressed);

        var other = new AVFinderNotification(People());
        await Show(other);
        // The finder's only button closes it.
        await Tap(All<AVButton>(other).Single());
        Assert.Empty(Popups);
    }

    [Fact]
    public async Task ColorPicker_ConfirmReportsPickedColourAndCloses()
    {
        TestPlatform.StartWithPage();
        var chosen = new List<AVColor>();
        var notification = new AVColorPickerNotification(AVColors.Red, false, "", chosen.Add);
        var picker = TestPlatform.Stub<StubColorPicker>(notification.ColorPicker);
        // The picker starts on red, and the expected label "Color picker" appears as a title,
        // although the text argument is empty.
        await notification.Present();
        Assert.Equal(AVColors.Red, picker.Color);
        Assert.Contains("Color picker", Texts(notification));

        picker.Pick(AVColors.Green);
        // The confirm button, labelled with the default confirm text, reports the picked green and
        // closes the popup.
        await Tap(Button(notification, Pelbedor.Instance.DefaultConfirmText));

        Assert.Equal([AVColors.Green], chosen);
        Assert.Empty(Popups);
    }

    /// <summary>
    /// Without groups, chips act as a single choice: tapping 1 replaces 0, and tapping the active 0
    /// clears it. With groups {0,1} and {2}, a tap keeps only the tapped chip's group. With 0 and 2
    /// active, tapping 1 gives 0 and 1, and tapping 2 when 0 is active gives 2 alone.
    /// </summary>
    [Theory]
    [InlineData(new[] { 0 }, false, 1, new[] { 1 })]
    [InlineData(new[] { 0 }, false, 0, new int[0])]
    [InlineData(new[] { 0 }, true, 0, new int[0])]
    [InlineData(new[] { 0, 2 }, true, 1, new[] { 0, 1 })]
    [InlineData(new[] { 0 }, true, 2, new[] { 2 })]
    public async Task Filter_ChipRowKeepsOnlyTheTappedGroup(int[] selected, bool grouped, int tap, int[] expected)
    {
        TestPlatform.StartWithPage();
        var filter = new AVFilter();
        var reported = new List<List<int>>();
        // Groups are passed only in grouped cases. The callback receives the active indexes as a
        // List<int>.
        filter.AddChipRow("Position", ["A", "B", "C"], selected.ToList(), grouped ? [[0, 1], [2]] : null,
            o => { reported.Add((List<int>)o); return Task.CompletedTask; });
        await Show(filter);

        await Tap(filter.GetChips("Position")[tap]);

        Assert.Equal(expected, reported.Single());
        // The active chips must match what was reported.
        Assert.Equal(expected, filter.GetChips("Position").Select((c, i) => (c, i)).Where(x => x.c.IsActive()).Select(x => x.i));
    }

    [Fact]
    public async Task Filter_SectionsReportAndApplyRunsBeforeClosing()
    {
        TestPlatform.StartWithPage();
        var filter = new AVFilter();
        var seen = new List<object>();
        Task Record(object o) { seen.Add(o); return Task.CompletedTask; }
        filter.AddDropDown("Team", ["X", "Y", "Z"], "X", Record);
        filter.AddSegmentedControl("Side", ["L", "R"], 0, i => Record(i));
        filter.AddSearchBar("Name", t => seen.Add(t));
        // Records the popup count, which shows Apply runs while the filter is still open.
        filter.OnApply = () => Record(Popups.Count);
        await Show(filter);
        string[] titles = ["Filters", "Team", "Side", "Name"];
        Assert.Equal(titles, Texts(filter).Where(titles.Contains));

        // The tap opens a tip selector on top of the filter, and pressing its row 2 reports 2.
        await Tap(TestPlatform.Find<AVTouchView>(filter.GetDropDown("Team")));
        var selector = Assert.IsType<AVDropDownTipSelector>(Popups[^1]);
        await List(selector.ListView).PressRow(2);
        var segments = TestPlatform.Stub<StubRenderer>(filter.GetSegmentedControl("Side"));
        // The stub sets the segment, then calls OnTabSelected itself to deliver index 1.
        segments.Set("SelectedIndex", 1);
        segments.Get<Action>("OnTabSelected")();
        Type(All<AVTextField>(filter).Single(), "ann");
        await Tap(Button(filter, "Apply"));

        // Dropdown 2, segment 1, the search text, then Apply with 1 popup open. After Apply the
        // filter closes.
        Assert.Equal([2, 1, "ann", 1], seen);
        Assert.Empty(Popups);
    }

    [Fact]
    public async Task Filter_ClearRunsOnClearOfFilterAndSectionsThenCloses()
    {
        TestPlatform.StartWithPage();
        var cleared = new List<string>();
        var chips = new FilterSectionViewModel("Position", ContentSize.Small) { OnClear = () => { cleared.Add("chips"); return Task.CompletedTask; } };
        chips.AddChipRow(["A", "B"], 0);
        var teams = new FilterSectionViewModel("Team", ContentSize.Small) { OnClear = () => { cleared.Add("team"); return Task.CompletedTask; } };
        // The selected value "W" is not in the list.
        teams.AddDropDown(["X", "Y"], "W");
        var filter = new AVFilter { OnClear = () => { cleared.Add("filter"); return Task.CompletedTask; } };
        filter.AddItem(chips);
        filter.AddDropDown(teams);
        await Show(filter);
        // A selected value not in the list shows the first one.
        Assert.Equal("X", filter.GetDropDown("Team").SelectedItem);

        await Tap(Button(filter, Pelbedor.Instance.DefaultClearText));

        // The filter's own OnClear runs first, then each section's, in the order they were added.
        Assert.Equal(["filter", "chips", "team"], cleared);
        Assert.Empty(Popups);
    }

    [Fact]
    public async Task FilterSectionView_BuildsChipsDropDownAndSearchFromItsViewModel()
    {
        TestPlatform.StartWithPage();
        var seen = new List<object>();
        Task Record(object o) { seen.Add(o); return Task.CompletedTask; }
        var chips = new FilterSectionViewModel("Position", ContentSize.Small);
        chips.AddChipRow(["A", "B", "C"], 0, [[0, 1]], Record);
        var team = new FilterSectionViewModel("Team", ContentSize.Small);
        team.AddDropDown(["X", "Y", "Z"], 0, Record);
        var search = new FilterSectionViewModel("Name", ContentSize.Small);
        search.AddSearchBar(Record);
        // Section views are built straight from their view models, without being shown.
        var views = new[] { chips, team, search }.Select(vm => new FilterSectionView(vm)).ToList();

        Assert.Equal(["Position", "A", "B", "C"], Texts(views[0]));
        Assert.Equal("Team", Texts(views[1])[0]);
        Assert.Equal("Name", Texts(views[2])[0]);
        // B is in group {0,1}, and A starts selected, so the tap reports 0 and 1.
        await Tap(All<AVChip>(views[0]).ElementAt(1));
        await Tap(TestPlatform.Find<AVTouchView>(All<AVDropDown>(views[1]).Single()));
        // Tapping the dropdown opened a tip selector, and row 2 reports 2.
        await List(((AVDropDownTipSelector)Popups[^1]).ListView).PressRow(2);
        Type(All<AVTextField>(views[2]).Single(), "bo");

        Assert.Equal([new List<int> { 0, 1 }, 2, "bo"], seen);
        Assert.Equal([0, 1], chips.SelectedValue);
        Assert.Equal([2], team.SelectedValue);

        // A chip in no group is single-choice, and a second press turns it off.
        seen.Clear();
        await Tap(All<AVChip>(views[0]).ElementAt(2));
        await Tap(All<AVChip>(views[0]).ElementAt(2));
        Assert.Equal([new List<int> { 2 }, new List<int>()], seen);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task Loading_FullScreenWithSpinnerTitleTipAndOptionalAd(bool ads)
    {
        TestPlatform.StartWithPage();
        // Title, tips, image, background colour and whether an ad is shown.
        var loading = new AVLoading("Loading", ["Drink water"], "logo.png", AVColors.Red, ads);
        await Show(loading);

        var stub = TestPlatform.Stub<StubPopup>(loading);
        Assert.Equal(PopupAlignment.Fill, stub.Get<PopupAlignment>("HorizontalAlignment"));
        Assert.Equal(AVColors.Red, stub.Get<AVColor>("BackgroundColor"));
        var children = TestPlatform.Stub<StubContainer>(loading.Content).Childrens;
        // The ad adds a sixth child, at index 2.
        Assert.Equal(ads ? 6 : 5, children.Count);
        Assert.Equal(ads, children[2] is InlineAdView);
        var spinner = All<AVActivityIndicator>(loading).Single();
        Assert.True(spinner.IsRunning);
        Assert.Equal(["Loading", "Drink water"], Texts(loading));

        // Tapping the background does not close the loading screen. Popping it stops the spinner.
        await stub.TapBackground();
        Assert.Single(Popups);
        await Pelbedor.Instance.Navigation.PopNotificationAsync();
        Assert.False(spinner.IsRunning);
    }

    [Fact]
    public void Loading_WithoutTitleHasNoLabel()
    {
        TestPlatform.StartWithPage();
        Assert.Empty(Texts(new AVLoading(image: "logo.png")));
    }

    /// <summary>
    /// "Wait" is dismissable and closes on a background tap. The empty text gives no label and a
    /// loader that stays open.
    /// </summary>
    [Theory]
    [InlineData("Wait", true, 0)]
    [InlineData("", false, 1)]
    public async Task Loader_SpinnerLabelAndDismissable(string text, bool dismissable, int left)
    {
        TestPlatform.StartWithPage();
        var loader = new AVLoader(text, dismissable);
        await Show(loader);

        Assert.True(All<AVActivityIndicator>(loader).Single().IsRunning);
        Assert.Equal(text == "" ? [] : [text], Texts(loader));
        await TestPlatform.Stub<StubPopup>(loader).TapBackground();
        Assert.Equal(left, Popups.Count);
    }

    /// <summary>
    /// A 100×50 tip by a 40×40 anchor. Below is anchor y + 40 and above is anchor y - 50. Leading x
    /// is the anchor's x, and trailing x is anchor x + 40 - 100. At y 740, below would not fit and
    /// the tip goes above (690). At y 20, above would not fit and it goes below (60). At x 980 it
    /// flips to trailing (920). Centred at x 0 it is expected at 0.
    /// </summary>
    [Theory]
    [InlineData(100, 100, AVPopover.Position.Leading, AVPopover.Position.Trailing, 100, 140)]
    [InlineData(100, 740, AVPopover.Position.Leading, AVPopover.Position.Trailing, 100, 690)]
    [InlineData(100, 20, AVPopover.Position.Leading, AVPopover.Position.Leading, 100, 60)]
    [InlineData(980, 100, AVPopover.Position.Leading, AVPopover.Position.Trailing, 920, 140)]
    [InlineData(0, 100, AVPopover.Position.Center, AVPopover.Position.Trailing, 0, 140)]
    public async Task Popover_PlacedByParentAndFlippedWhenItWouldOverflow(int x, int y, AVPopover.Position preferredX, AVPopover.Position preferredY, int expectedX, int expectedY)
    {
        TestPlatform.StartWithPage();
        var anchor = new AVLabel("anchor");
        var anchorStub = TestPlatform.Stub<StubRenderer>(anchor);
        anchorStub.Position = (x, y);
        anchorStub.Resize(40, 40);
        var tip = new AVToolTip("tip") { PreferredXPosition = preferredX, PreferredYPosition = preferredY };
        // Attaching ties the tip's placement to the anchor's position and size.
        tip.Attach(anchor);
        await Show(tip);

        // The placement is expected to be computed once the tip's content has a size.
        TestPlatform.Stub<StubFrame>(tip.Content).Resize(100, 50);

        Assert.Equal((expectedX, expectedY), (tip.TranslationX, tip.TranslationY));
    }

    [Fact]
    public async Task ToolTip_ShownAfterHoverAndHiddenWhenHoverEnds()
    {
        TestPlatform.StartWithPage();
        var button = new AVTouchView();
        var tip = new AVToolTip("Title", "Message");
        tip.Attach(button);
        var touch = TestPlatform.Stub<StubTouchView>(button);

        // Two rounds check that the tip can be shown and hidden again. It appears only after a
        // delay, so the list is still empty right after the hover starts.
        for (var hover = 0; hover < 2; hover++)
        {
            touch.Hover(true);
            Assert.Empty(Popups);
            await Until(() => Popups.Count == 1);
            touch.Hover(false);
            await Until(() => Popups.Count == 0);
        }
        Assert.Equal(["Title", "Message"], Texts(tip));
    }

    [Fact]
    public async Task ToolTip_HoverEndBeforeDelayCancelsTheShow()
    {
        TestPlatform.StartWithPage();
        var button = new AVTouchView();
        new AVToolTip("tip").Attach(button);
        var touch = TestPlatform.Stub<StubTouchView>(button);

        touch.Hover(true);
        touch.Hover(false);
        // Ending the hover before the show delay runs out means nothing is shown, even after 450
        // ms.
        await Task.Delay(450);

        Assert.Empty(Popups);
    }

    [Fact]
    public async Task ImagePicker_PickedPathReachesOnImagePicked()
    {
        var page = TestPlatform.StartWithPage();
        var picked = new List<string>();
        var picker = new AVImagePicker { OnImagePicked = picked.Add };

        // The picking flag is set as soon as SelectImage returns, before any file is picked. The
        // picker stub is found as the factory's latest one.
        await picker.SelectImage(page, "/tmp", "photo.png");
        Assert.True(picker.IsImageBeingPicked);
        var stub = ((StubFactory)Pelbedor.Instance.Factory).Latest<StubImagePicker>();
        // The stub's pick sends the path to OnImagePicked and clears the picking flag.
        stub.Pick("/tmp/photo.png");

        Assert.Equal(["/tmp/photo.png"], picked);
        Assert.False(picker.IsImageBeingPicked);
    }
}
