/*
 * Drives the library's input components through stub renderers: each test starts the platform,
 * builds a component, reaches its renderer through the TestPlatform lookups, simulates what a user
 * does and then checks callbacks, component state and renderer properties. The private helpers all
 * read the shared Pelbedor singleton, its factory and its popup stack. Pickers that open a list
 * push a popup onto that stack, which TopPopup and ListOf then search. Every test calls
 * TestPlatform.Start or StartWithPage before it builds anything, so the lookups see the instance
 * that test set up.
 */
using Pelbedor.Components;
using Pelbedor.Core;
using Pelbedor.Notifications;
using Pelbedor.Stubs;
using SkiaSharp;
using Xunit;
using static Pelbedor.Notifications.AVFinderNotification;

namespace Pelbedor.Tests;

/// <summary>
/// Input components on the stand-in platform: the user types, slides, toggles, steps and picks.
/// </summary>
public class InputTests
{
    /// <summary>
    /// Shared singleton; it is read after the test has started the platform, never before.
    /// </summary>
    private static Pelbedor Lib => Pelbedor.Instance;

    /// <summary>
    /// The latest renderer of a stand-in type that the platform handed out, also one a wrapper keeps private.
    /// </summary>
    private static T Latest<T>() where T : class => ((StubFactory)Lib.Factory).Latest<T>();

    /// <summary>
    /// Searches the whole view tree for the first AVEntry and returns its stub renderer. This
    /// reaches the entry inside a text field and the search box inside a finder popup.
    /// </summary>
    private static StubEntry EntryOf(object view) => TestPlatform.Stub<StubEntry>(TestPlatform.Find<AVEntry>(view));

    /// <summary>
    /// Tests index this list by position, so it relies on the order Descendants yields: index 0 is
    /// a field's title, 1 a dropdown's shown value and 2 the stepper's value label.
    /// </summary>
    private static List<AVLabel> Labels(object view) => TestPlatform.Descendants(view).OfType<AVLabel>().ToList();

    /// <summary>
    /// Maps each touch view to its stub renderer so a test can Tap it, in the same tree order as
    /// Labels.
    /// </summary>
    private static List<StubTouchView> Touches(object view) =>
        TestPlatform.Descendants(view).OfType<AVTouchView>().Select(TestPlatform.Stub<StubTouchView>).ToList();

    /// <summary>
    /// The newest popup sits at the end of the list. Last throws InvalidOperationException when
    /// none is open, so tests read this only after a tap that should open one.
    /// </summary>
    private static IAVPopup TopPopup => Lib.Navigation.Popups.Last();

    private static StubListView ListOf(object popup) => TestPlatform.Stub<StubListView>(TestPlatform.Find<AVListView>(popup));

    // ---- Job 1: text input ----

    [Fact]
    public void An_entry_forwards_its_settings_and_reports_typing_focus_and_completion()
    {
        TestPlatform.Start();
        var entry = new AVEntry { Placeholder = "Name", InputType = AVInputType.Numeric };
        var seen = new List<string>();
        entry.EditingChanged += (_, _) => seen.Add("changed:" + entry.Text);
        entry.OnFocused += (_, _) => seen.Add("focused");
        entry.OnUnfocused += (_, _) => seen.Add("unfocused");
        entry.Completed = () => seen.Add("completed");
        // The renderer of the entry itself, with no wrapper in between.
        var stub = TestPlatform.Stub<StubEntry>(entry);

        // Each simulated event fires in the order called, and that order sets the expected
        // sequence below.
        stub.Focus();
        stub.Type("42");
        stub.Complete();
        stub.Unfocus();

        Assert.Equal("Name", stub.Get<string>("Placeholder"));
        Assert.Equal(AVInputType.Numeric, stub.Get<AVInputType>("InputType"));
        // A single "changed:42" shows that Type sets the whole text in one step and the handler
        // already sees the new Text.
        Assert.Equal(["focused", "changed:42", "completed", "unfocused"], seen);
    }

    [Fact]
    public void A_text_field_shows_its_title_and_reports_focus_typing_and_unfocus()
    {
        TestPlatform.Start();
        var field = new AVTextField("Name");
        var seen = new List<string>();
        field.OnFocused = () => seen.Add("focused");
        field.OnTextChanged = () => seen.Add("changed:" + field.Text);
        field.OnUnfocused = () => seen.Add("unfocused");
        // Switches the inner entry's input type, which the check on Password confirms at the
        // renderer.
        field.SetPassword();
        var entry = EntryOf(field);

        entry.Focus();
        entry.Type("Ada");
        entry.Unfocus();

        Assert.Equal("Name", Labels(field)[0].Text);
        Assert.Equal(AVInputType.Password, entry.Get<AVInputType>("InputType"));
        Assert.Equal(["focused", "changed:Ada", "unfocused"], seen);
    }

    [Fact]
    public void A_text_box_shows_its_title_and_reports_typing_in_its_editor()
    {
        TestPlatform.Start();
        var box = new AVTextBox("Notes");
        var texts = new List<string>();
        box.OnTextChanged = () => texts.Add(box.Text);

        // A text box holds an AVEditor, yet its renderer is also a StubEntry, so the same Type
        // call drives it.
        TestPlatform.Stub<StubEntry>(TestPlatform.Find<AVEditor>(box)).Type("hello");

        Assert.Equal("Notes", Labels(box)[0].Text);
        Assert.Equal(["hello"], texts);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Error_text_replaces_the_title_until_the_error_is_cleared(bool isBox)
    {
        TestPlatform.Start();
        // Both input types derive from AVVerticalStack, so one body covers both, with the setters
        // bound to the concrete type.
        AVVerticalStack input = isBox ? new AVTextBox("Name") : new AVTextField("Name");
        Action<string> setErrorText = isBox ? ((AVTextBox)input).SetErrorText : ((AVTextField)input).SetErrorText;
        Action<bool> setError = isBox ? ((AVTextBox)input).SetError : ((AVTextField)input).SetError;
        // The title label and its colour are captured before the error so the same label can be
        // checked for the swap and the restore.
        var title = Labels(input)[0];
        var colour = title.TextColor;

        setErrorText("Required");
        setError(true);
        // While the error is on, the title shows the error text in the theme's ErrorColor.
        Assert.Equal(("Required", Lib.Theme.ErrorColor), (title.Text, title.TextColor));

        setError(false);
        // Clearing the error restores the original title text and the colour saved earlier.
        Assert.Equal(("Name", colour), (title.Text, title.TextColor));
    }

    /// <summary>
    /// Empty, whitespace-only and null input count as empty, while " a " holds a visible character
    /// and does not.
    /// </summary>
    [Theory]
    [InlineData("", true)]
    [InlineData("   ", true)]
    [InlineData(null, true)]
    [InlineData(" a ", false)]
    public void A_blank_text_field_is_empty(string? typed, bool empty)
    {
        TestPlatform.Start();
        var field = new AVTextField("Name");

        // The null row passes through the null-forgiving operator, so Type must accept null.
        EntryOf(field).Type(typed!);

        Assert.Equal(empty, field.IsEmpty());
    }

    // ---- Job 2: slider, switch, segmented control ----

    [Fact]
    public void A_slider_reports_the_value_the_user_slides_to()
    {
        TestPlatform.Start();
        var slider = new AVSlider { Maximum = 10 };
        var values = new List<int>();
        slider.ValueChanged += (_, _) => values.Add(slider.Value);

        // Maximum is 10, so 7 is in range and arrives as one ValueChanged with Value 7.
        TestPlatform.Stub<StubSlider>(slider).Slide(7);

        // The renderer's track takes the theme's PrimaryColor.
        Assert.Equal(Lib.Theme.PrimaryColor, TestPlatform.Stub<StubSlider>(slider).Get<AVColor>("TrackColor"));
        Assert.Equal([7], values);
    }

    [Fact]
    public void A_switch_reports_its_new_state()
    {
        TestPlatform.Start();
        var toggle = new AVSwitch();
        var states = new List<bool>();
        toggle.Toggled = states.Add;

        // Two toggles go from off to on and back, and each reports its new state once.
        TestPlatform.Stub<StubSwitch>(toggle).Toggle();
        TestPlatform.Stub<StubSwitch>(toggle).Toggle();

        Assert.Equal([true, false], states);
        Assert.False(toggle.IsToggled);
    }

    [Fact]
    public void A_disabled_slider_and_switch_ignore_the_user()
    {
        TestPlatform.Start();
        var slider = new AVSlider { IsDisabled = true };
        var toggle = new AVSwitch { IsDisabled = true };
        var calls = 0;
        slider.ValueChanged += (_, _) => calls++;
        toggle.Toggled = _ => calls++;

        TestPlatform.Stub<StubSlider>(slider).Slide(3);
        TestPlatform.Stub<StubSwitch>(toggle).Toggle();

        // Expects no callbacks, a slider still at 0 and a switch still off.
        Assert.Equal((0, 0, false), (calls, slider.Value, toggle.IsToggled));
    }

    [Fact]
    public void A_segmented_control_has_the_new_index_when_its_tab_callback_runs()
    {
        TestPlatform.Start();
        var control = new AVSegmentedControl(0, SegmentedControlStyle.Small, "Day", "Week", "Month");
        var seen = new List<int>();
        // The handler reads SelectedIndex, so recording 2 shows the index is updated before the
        // callback runs.
        control.OnTabSelected = () => seen.Add(control.SelectedIndex);

        TestPlatform.Stub<StubSegmentedControl>(control).Select(2);

        Assert.Equal([2], seen);
    }

    // ---- Job 3: stepper ----

    private static AVStepper Stepper(List<object[]> picks)
    {
        // A three-item stepper whose picks arrive as an object[] of index and item, as the [1,
        // "M"] checks show.
        var stepper = new AVStepper("Size");
        stepper.SetItemSource("S", "M", "L");
        stepper.OnItemSelected = item =>
        {
            picks.Add((object[])item);
            // The handler returns a Task, so a completed one stands for synchronous work.
            return Task.CompletedTask;
        };
        return stepper;
    }

    /// <summary>
    /// The stepper's touch views: minus, value, plus.
    /// </summary>
    private static (StubTouchView Minus, StubTouchView Value, StubTouchView Plus) Buttons(AVStepper stepper)
    {
        var touches = Touches(stepper);
        // Throws ArgumentOutOfRangeException if the stepper yields fewer than three touch views.
        return (touches[0], touches[1], touches[2]);
    }

    [Fact]
    public async Task A_stepper_steps_through_its_items_and_reports_each_step()
    {
        TestPlatform.Start();
        var picks = new List<object[]>();
        var stepper = Stepper(picks);
        var (minus, _, plus) = Buttons(stepper);

        await plus.Tap();
        // One plus moves from index 0 to 1. Label 2 shows "M", and the last-touched key joins the
        // title and the item.
        Assert.Equal(("M", "ddn.Size.M"), (Labels(stepper)[2].Text, Lib.LastTouchedButton));
        await plus.Tap();
        await minus.Tap();

        // The trace plus, plus, minus gives the indexes 0 to 1 to 2 and back to 1, each reported
        // as a pick.
        Assert.Equal([[1, "M"], [2, "L"], [1, "M"]], picks);
        Assert.Equal((1, "M"), (stepper.SelectedIndex, stepper.SelectedItem));

        // A new list starts again at its first item.
        stepper.SetItemSource("XS", "S");
        // SetItemSource reset the index to 0, so one plus lands on index 1, item "S".
        await plus.Tap();
        Assert.Equal((1, "S"), (stepper.SelectedIndex, stepper.SelectedItem));
    }

    /// <summary>
    /// Rows: cycling wraps plus at the last item to the first; without cycling plus at the end and
    /// minus at index 0 stay put; descending makes plus step down, so plus at 0 stays, plus at 2
    /// gives "M" and minus at 2 stays.
    /// </summary>
    [Theory]
    [InlineData(true, false, true, 2, "S")]
    [InlineData(false, false, true, 2, "L")]
    [InlineData(false, false, false, 0, "S")]
    [InlineData(false, true, true, 0, "S")]
    [InlineData(false, true, true, 2, "M")]
    [InlineData(false, true, false, 2, "L")]
    public async Task A_stepper_at_an_end_cycles_only_when_cycling_is_on(bool cycle, bool descending, bool plus, int start, string expected)
    {
        TestPlatform.Start();
        var picks = new List<object[]>();
        var stepper = Stepper(picks);
        stepper.IsCycleEnabled = cycle;
        stepper.IsDescending = descending;
        // Setting SelectedIndex directly fires no pick, which the zero-count rows depend on.
        stepper.SelectedIndex = start;
        var buttons = Buttons(stepper);

        await (plus ? buttons.Plus : buttons.Minus).Tap();

        Assert.Equal(expected, stepper.SelectedItem);
        // A pick is reported only when the item changed. If it ended where it started, the count
        // is 0.
        Assert.Equal(expected == stepper.ItemsSource[start] ? 0 : 1, picks.Count);
    }

    [Fact]
    public async Task A_disabled_stepper_ignores_taps_and_gets_its_effects_back_when_enabled()
    {
        // The iOS page hosts the popup that a value tap would open.
        TestPlatform.StartWithPage(Platform.iOS);
        var picks = new List<object[]>();
        var stepper = Stepper(picks);
        var (minus, value, plus) = Buttons(stepper);

        stepper.Disable();
        await plus.Tap();
        await value.Tap();
        // While disabled, no pick is made, no popup opens and the container's alpha drops to 0.3.
        Assert.Equal((0, 0, 0.3f), (picks.Count, Lib.Navigation.Popups.Count, TestPlatform.Stub<StubContainer>(stepper).Alpha));
        // Disable removes the pressed appearance from all three buttons.
        Assert.All([minus, value, plus], t => Assert.False(t.AppearanceForState.ContainsKey(ControlState.Pressed)));

        stepper.Enable();
        await plus.Tap();
        // Enable restores both the pressed and hovered appearances.
        Assert.All([minus, value, plus], t => Assert.True(t.AppearanceForState.ContainsKey(ControlState.Pressed)
            && t.AppearanceForState.ContainsKey(ControlState.Hovered)));
        // Only the tap made after Enable counts, moving from index 0 to "M".
        Assert.Equal([[1, "M"]], picks);
    }

    [Theory]
    [InlineData(Platform.iOS)]
    [InlineData(Platform.Windows)]
    public async Task A_tap_on_the_stepper_value_opens_a_list_to_pick_from(Platform platform)
    {
        TestPlatform.StartWithPage(platform);
        var picks = new List<object[]>();
        var stepper = Stepper(picks);

        await Buttons(stepper).Value.Tap();
        // Pressing row 2 picks "L" and closes the popup, with the same result on both platforms.
        await ListOf(TopPopup).PressRow(2);

        Assert.Equal([[2, "L"]], picks);
        Assert.Empty(Lib.Navigation.Popups);
    }

    // ---- Job 4: dropdowns and dates ----

    [Theory]
    [InlineData(Platform.iOS)]
    [InlineData(Platform.Windows)]
    public async Task A_dropdown_takes_the_item_picked_in_its_selector(Platform platform)
    {
        TestPlatform.StartWithPage(platform);
        var dropDown = new AVDropDown("Size");
        dropDown.SetItemSource("S", "M", "L");
        var picks = new List<object[]>();
        dropDown.OnItemSelected = item =>
        {
            picks.Add((object[])item);
            return Task.CompletedTask;
        };

        await Touches(dropDown)[0].Tap();
        var popup = TopPopup;
        // The popup lists one cell per item.
        Assert.Equal(3, ListOf(popup).Cells.Count);
        await ListOf(popup).PressRow(2);

        Assert.Equal([[2, "L"]], picks);
        // The pick updates the index, the item and the label shown at index 1.
        Assert.Equal((2, "L", "L"), (dropDown.SelectedIndex, dropDown.SelectedItem, Labels(dropDown)[1].Text));
        Assert.Equal("ddn.Size.L", Lib.LastTouchedButton);
        Assert.Empty(Lib.Navigation.Popups);
    }

    [Theory]
    [InlineData(null, 0, 1f)]
    [InlineData(2, 2, 0.5f)]
    public void A_dropdown_with_no_selection_falls_back_to_its_empty_entry_or_the_first(int? emptyIndex, int index, float alpha)
    {
        TestPlatform.Start();
        var dropDown = new AVDropDown("Size") { EmptyIndex = emptyIndex };
        dropDown.SetItemSource("S", "M", "Pick one");
        // Index 1 is selected first, so the fallback must move away from it.
        dropDown.SelectedIndex = 1;

        dropDown.SetSelectedItem("XL");

        var label = Labels(dropDown)[1];
        Assert.Equal((index, dropDown.ItemsSource[index], alpha), (dropDown.SelectedIndex, label.Text, label.Alpha));
    }

    [Theory]
    [InlineData("drop")]
    [InlineData("finder")]
    [InlineData("date")]
    public async Task A_disabled_picker_opens_nothing_and_gets_its_effects_back_when_enabled(string kind)
    {
        TestPlatform.StartWithPage();
        AVVerticalStack view;
        Action disable, enable;
        switch (kind)
        {
            case "drop":
                var dropDown = new AVDropDown("Size");
                dropDown.SetItemSource("S", "M");
                (view, disable, enable) = (dropDown, dropDown.Disable, dropDown.Enable);
                break;
            case "finder":
                var finder = new AVFinderDropDown("Player");
                (view, disable, enable) = (finder, finder.Disable, finder.Enable);
                break;
            default:
                var date = new AVDateDropDown("Day");
                (view, disable, enable) = (date, date.Disable, date.Enable);
                break;
        }
        // A date picker is not a popup, so opening is checked on the latest date picker renderer;
        // the other kinds check the popup stack.
        Func<bool> opened = kind == "date"
            ? () => Latest<StubDatePicker>().IsShown
            : () => Lib.Navigation.Popups.Count > 0;
        // The first touch view is the one that opens the picker.
        var touch = Touches(view)[0];

        disable();
        await touch.Tap();
        Assert.False(opened());
        // Disable also drops the pressed appearance.
        Assert.False(touch.AppearanceForState.ContainsKey(ControlState.Pressed));

        enable();
        Assert.True(touch.AppearanceForState.ContainsKey(ControlState.Pressed) && touch.AppearanceForState.ContainsKey(ControlState.Hovered));
        await touch.Tap();
        Assert.True(opened());
    }

    /// <summary>
    /// Three entries. Finding the second one by id 9 shows that ids are matched on the fourth
    /// argument, and the third carries extra search keywords.
    /// </summary>
    private static List<ViewModel> Players() =>
    [
        new("Alice", "", "", "7", 0),
        new("Bob", "", "", "9", 1),
        new("Alina", "", "", "11", 2, ["alina", "goalkeeper"]),
    ];

    [Fact]
    public async Task A_finder_dropdown_searches_and_takes_the_player_picked()
    {
        TestPlatform.StartWithPage();
        var finder = new AVFinderDropDown("Player");
        finder.SetItemSource(Players());
        var picks = new List<ViewModel>();
        finder.OnItemSelected = item =>
        {
            picks.Add(item);
            return Task.CompletedTask;
        };

        await Touches(finder)[0].Tap();
        var popup = TopPopup;
        // Upper-case "ALI" matches titles that start lower-case after the capital, so the search
        // ignores case and drops the second entry.
        EntryOf(popup).Type("ALI");
        var list = ListOf(popup);
        Assert.Equal(["Alice", "Alina"], list.Items.Cast<ViewModel>().Select(x => x.Title));
        // Row 1 of the filtered list is the third player.
        await list.PressRow(1);

        Assert.Equal(["Alina"], picks.Select(x => x.Title));
        Assert.Equal(("Alina", "Alina"), (finder.SelectedItem.Title, Labels(finder)[1].Text));
        Assert.Empty(Lib.Navigation.Popups);
    }

    [Fact]
    public async Task A_finder_dropdown_opens_with_its_preset_search()
    {
        TestPlatform.StartWithPage();
        var finder = new AVFinderDropDown("Player");
        finder.SetItemSource(Players());
        // The preset search matches only through the third entry's keyword list, not through any
        // title.
        finder.SetText("goal");

        await Touches(finder)[0].Tap();

        Assert.Equal(["Alina"], ListOf(TopPopup).Items.Cast<ViewModel>().Select(x => x.Title));
    }

    [Theory]
    [InlineData(9, "Bob", 1)]
    [InlineData(8, "Alice", 0)]
    public void A_finder_dropdown_selects_by_player_id_and_ignores_an_unknown_one(int id, string title, int calls)
    {
        TestPlatform.Start();
        var finder = new AVFinderDropDown("Player");
        finder.SetItemSource(Players());
        // The first item is selected before the handler is attached, so this selection is not
        // counted.
        finder.SetSelectedItem(finder.ItemsSource[0]);
        var picks = 0;
        finder.OnItemSelected = _ =>
        {
            picks++;
            return Task.CompletedTask;
        };

        finder.SetSelectedItem(id);

        // A known id selects that entry and reports once. An unknown id keeps the first entry and
        // reports nothing.
        Assert.Equal((title, calls), (finder.SelectedItem.Title, picks));
    }

    [Fact]
    public async Task A_date_dropdown_shows_its_range_in_the_picker_and_takes_the_date_chosen()
    {
        TestPlatform.StartWithPage();
        var dropDown = new AVDateDropDown("Day");
        dropDown.SetDates(new DateTime(2024, 1, 1), new DateTime(2024, 12, 31), new DateTime(2024, 6, 1));
        // Setting MaximumDate after SetDates replaces the maximum the picker shows.
        dropDown.MaximumDate = new DateTime(2024, 9, 30);
        var picks = new List<object>();
        dropDown.OnItemSelected = date =>
        {
            picks.Add(date);
            return Task.CompletedTask;
        };

        await Touches(dropDown)[0].Tap();
        var picker = Latest<StubDatePicker>();
        Assert.Equal((true, new DateTime(2024, 1, 1), new DateTime(2024, 9, 30), new DateTime(2024, 6, 1)),
            (picker.IsShown, picker.MinimumDate!.Value, picker.MaximumDate!.Value, picker.Get<DateTime>("Date")));
        await picker.Choose(new DateTime(2024, 7, 14));

        Assert.Equal(new object[] { new DateTime(2024, 7, 14) }, picks);
        // The label format is year, full month name and day without a leading zero, formatted with
        // the current culture.
        Assert.Equal(new DateTime(2024, 7, 14).ToString("yyyy MMMM d"), Labels(dropDown)[1].Text);
    }

    /// <summary>
    /// Rows: bounds inside the picker's range are kept; a minimum below its floor becomes the
    /// floor; a maximum past its ceiling becomes the ceiling; a maximum below the minimum leaves
    /// the ceiling unchanged.
    /// </summary>
    [Theory]
    [InlineData("2000-01-01", "2030-01-01", "2000-01-01", "2030-01-01")]
    [InlineData("1800-01-01", "2030-01-01", "1900-01-01", "2030-01-01")]
    [InlineData("2000-01-01", "2200-01-01", "2000-01-01", "2100-12-31")]
    [InlineData("2030-01-01", "2020-01-01", "2030-01-01", "2100-12-31")]
    public void Set_dates_only_narrows_the_range(string min, string max, string keptMin, string keptMax)
    {
        TestPlatform.Start();
        var dropDown = new AVDateDropDown("Day");

        dropDown.SetDates(DateTime.Parse(min), DateTime.Parse(max), new DateTime(2024, 6, 1));

        // No tap happens, so the picker renderer exists from construction on.
        var picker = Latest<StubDatePicker>();
        Assert.Equal((DateTime.Parse(keptMin), DateTime.Parse(keptMax)), (picker.MinimumDate!.Value, picker.MaximumDate!.Value));
    }

    // ---- Job 5: colour, file, map ----

    private static SKColor Middle(AVColorDisplay display)
    {
        var canvas = TestPlatform.Stub<StubCanvasView>(TestPlatform.Find<SKCanvasView>(display));
        // Resizing renders the picture. Pixel (35, 17) is its middle by integer halving.
        canvas.Resize(70, 35);
        return canvas.Picture!.GetPixel(35, 17);
    }

    [Fact]
    public async Task A_colour_display_shows_its_colour_and_takes_the_one_picked_in_the_popup()
    {
        TestPlatform.StartWithPage();
        var display = new AVColorDisplay("Tint");
        display.SetColor(new AVColor(200, 30, 40), false);
        Assert.Equal(new SKColor(200, 30, 40), Middle(display));
        var picked = new List<AVColor>();
        display.OnColorPicked = color =>
        {
            picked.Add(color);
            return Task.CompletedTask;
        };

        await TestPlatform.Stub<StubTouchView>(display).Tap();
        // The colour display's tap opens a colour picker popup, which the cast expects.
        var popup = (AVColorPickerNotification)TopPopup;
        var picker = TestPlatform.Stub<StubColorPicker>(popup.ColorPicker);
        // The picker opens preset to the display's current colour.
        Assert.Equal(new AVColor(200, 30, 40), picker.Color);
        picker.Pick(new AVColor(20, 60, 220));
        // Tapping the popup's button confirms the pick: the colour is reported, the display
        // redraws and the popup closes.
        await TestPlatform.Stub<StubTouchView>(TestPlatform.Find<AVButton>(popup)).Tap();

        Assert.Equal([new AVColor(20, 60, 220)], picked);
        Assert.Equal(new SKColor(20, 60, 220), Middle(display));
        Assert.Empty(Lib.Navigation.Popups);
    }

    [Fact]
    public void A_transparent_colour_shows_the_checkerboard()
    {
        TestPlatform.Start();
        var display = new AVColorDisplay("Tint");
        display.SetColor(new AVColor(200, 30, 40, 0), true);

        var canvas = TestPlatform.Stub<StubCanvasView>(TestPlatform.Find<SKCanvasView>(display));
        canvas.Resize(70, 35);

        // The two pixels are expected to fall in squares of different colour.
        Assert.Equal([SKColors.LightGray, SKColors.White], new[] { canvas.Picture!.GetPixel(1, 1), canvas.Picture.GetPixel(8, 1) });
    }

    [Fact]
    public void A_colour_picker_shows_the_colour_set_and_reports_the_one_picked()
    {
        TestPlatform.Start();
        var picker = new AVColorPicker();
        picker.SetColor(AVColors.Red);
        var stub = TestPlatform.Stub<StubColorPicker>(picker);
        // The picker renderer has alpha turned on and holds the colour set.
        Assert.Equal((true, AVColors.Red), (stub.Get<bool>("IsAlphaEnabled"), picker.Color));

        stub.Pick(AVColors.Green);

        Assert.Equal(AVColors.Green, picker.Color);
    }

    [Fact]
    public async Task A_file_picker_hands_over_the_file_picked_and_saves_through_the_platform()
    {
        var page = TestPlatform.StartWithPage();
        var picker = new AVFilePicker();
        var files = new List<(string, string)>();
        picker.OnFilePicked = (name, stream) => files.Add((name, new StreamReader(stream).ReadToEnd()));
        // The file picker renderer is created with the component, before any call on it.
        var stub = Latest<StubFilePicker>();

        await picker.SelectFile(page);
        // The flag is set from SelectFile until the user picks.
        Assert.True(picker.IsFileBeingPicked);
        // The handler reads the stream with StreamReader, whose default decoding is UTF-8, so
        // "hello" comes back as text.
        stub.Pick("notes.txt", "hello"u8.ToArray());
        await picker.SaveFile(page, [1, 2, 3], "report", "csv");

        Assert.Equal([("notes.txt", "hello")], files);
        Assert.False(picker.IsFileBeingPicked);
        // SaveFile hands the platform exactly one save, carrying its bytes, name and extension.
        var saved = Assert.Single(stub.Saved);
        Assert.Equal(new byte[] { 1, 2, 3 }, saved.Bytes);
        Assert.Equal(("report", "csv"), (saved.Name, saved.Extension));
    }

    [Fact]
    public void A_map_shows_its_pins_and_reports_where_it_is_clicked()
    {
        TestPlatform.Start();
        var map = new AVMap(48.85, 2.35);
        var clicks = new List<(double, double)>();
        map.MapClicked = (_, e) => clicks.Add((e.Latitude, e.Longitude));
        var stub = TestPlatform.Stub<StubMap>(map);

        // The out-of-range pin is clamped at the renderer to latitude 90 and longitude -180, and
        // the map's own position stays unchanged.
        map.AddPin(new Pin("Far", "", 95, -200));
        Assert.Equal((48.85, 2.35), (map.Latitude, map.Longitude));
        Assert.Equal((90d, -180d), (stub.Pins[0].Latitude, stub.Pins[0].Longitude));
        map.ClearPins();
        // Clicks are still reported after ClearPins, which empties the renderer's pins.
        stub.Click(51.5, -0.12);

        Assert.Empty(stub.Pins);
        Assert.Equal([(51.5, -0.12)], clicks);
    }
}
