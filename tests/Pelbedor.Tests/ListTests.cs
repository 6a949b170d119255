/*
 * Builds list views, a data table, a single table row and settings groups on the test platform,
 * then asserts on what they render and what their callbacks log. Each test starts the platform
 * before it creates any component. Tests reach rendered cells, separators and taps through the
 * stubs that TestPlatform.Stub returns for a component. Note turns a log into async callbacks, so
 * a test can check the order in which presses, clicks and picks arrive. The settings tests share
 * EveryRow, which returns eleven rows, one of each kind, and the Row, Separators and Content
 * helpers.
 */
using Pelbedor.Components;
using Pelbedor.Core;
using Pelbedor.Stubs;
using Xunit;

namespace Pelbedor.Tests;

/// <summary>
/// The list view with cell templates, the data table and the settings screen, on the stand-in
/// platform.
/// </summary>
public class ListTests
{
    /// <summary>
    /// Minimal list item. The first test expects a cell's Id to follow the Id of the item bound to
    /// it, and the cell binder reads Name.
    /// </summary>
    private class Item : IAVListViewItem
    {
        public string Id { get; set; } = "";
        public string Name = "";
    }

    /// <summary>
    /// The text is produced when the callback runs, not when it is made, so the log shows state at
    /// call time, such as a value just picked. The returned task is already complete.
    /// </summary>
    private static Func<Task> Note(List<string> log, Func<string> text) => () =>
    {
        log.Add(text());
        return Task.CompletedTask;
    };

    [Fact]
    public async Task A_list_fills_its_cells_from_the_items_and_reports_presses()
    {
        TestPlatform.StartWithPage();
        var list = new AVListView();
        var presses = new List<string>();
        list.Template = () =>
        {
            // Each template call makes a new cell. Its binder casts the item to Item and the view
            // to AVLabel, so any other item or view type would throw.
            var cell = new AVViewCell(new AVLabel(""), (item, view) => ((AVLabel)view).Text = ((Item)item).Name);
            // The closure reads cell.Id at press time, after the cell has been bound, so the log
            // shows the Id of the item now in that row.
            cell.Press = (i, _) => Note(presses, () => $"press {i} {cell.Id}")();
            cell.LongPress = (i, _) => Note(presses, () => $"long {i} {cell.Id}")();
            return cell;
        };

        list.SetSource(new List<Item> { new() { Id = "a", Name = "Ann" }, new() { Id = "b", Name = "Bob" } });
        // Reload puts Cid at index 1 in place of Bob, so row 1 shows Cid and a press on it logs
        // "press 1 c".
        list.Reload(new Item { Id = "c", Name = "Cid" }, 1);
        var stub = TestPlatform.Stub<StubListView>(list);
        await stub.PressRow(1);
        await stub.LongPressRow(0);

        Assert.Equal(["Ann", "Cid"], stub.Cells.Select(c => ((AVLabel)((AVViewCell)c).Content).Text));
        Assert.Equal(["press 1 c", "long 0 a"], presses);
    }

    // Data table

    [Fact]
    public async Task A_data_table_builds_filters_orders_selects_and_presses_its_rows()
    {
        TestPlatform.StartWithPage();
        var text = Pelbedor.Instance.Theme.TextColor;
        // Rows are string arrays with one entry per header. TextColor holds one colour per row per
        // column: the theme text colour in column 0 and red in column 1.
        var table = new DataListView([["Ann", "30"], ["Bob", "25"], ["Cid", "40"]], ["Name", "Age"])
        {
            ListWidth = [100, 40],
            TextColor = [[text, AVColors.Red], [text, AVColors.Red], [text, AVColors.Red]],
            SelectedBackgroundColor = AVColors.White,
        };
        (int, object)? pressed = null;
        // Task.FromResult wraps the assigned tuple, so the handler records the index and row and
        // completes at once.
        table.Press = (i, row) => Task.FromResult(pressed = (i, row));

        // Build must run before the header texts and RowItems are read.
        table.Build();
        Assert.Equal(["Name", "Age"], TestPlatform.Stub<StubRenderer>(table).Get<string[]>("HeaderText"));
        Assert.Equal(["Ann", "Bob", "Cid"], table.RowItems.Select(r => r.Text[0]));
        // Keeps only ages above 26: Ann (30) and Cid (40). Ordering with true then sorts from high
        // to low, which gives Cid, Ann.
        table.FilterBy(r => int.Parse(r.Text[1]) > 26);
        table.OrderBy(r => int.Parse(r.Text[1]), true);
        Assert.Equal(["Cid", "Ann"], table.RowItems.Select(r => r.Text[0]));

        // Indexes refer to the filtered and ordered rows, so index 1 is Ann.
        table.Select(1);
        var ann = table.RowItems[1];
        Assert.True(table.IsSelected(1));
        // Selection uses the selected background. The column in the theme text colour switches to
        // that background's text colour, and the red column keeps its colour.
        Assert.Equal((AVColors.White, AVColors.White.GetTextColor(), AVColors.Red), (ann.BackgroundColor, ann.TextColor[0], ann.TextColor[1]));
        table.UnSelect(1);
        Assert.False(table.IsSelected(1));
        // Unselecting clears the background to null and puts back the original column colours.
        Assert.Equal((null, text, AVColors.Red), (ann.BackgroundColor, ann.TextColor[0], ann.TextColor[1]));

        await TestPlatform.Stub<StubDataListView>(table).Tap(1);
        Assert.Equal((1, ann), pressed);
    }

    [Fact]
    public void A_row_toggles_its_selection_and_fills_two_slots_per_star_potential()
    {
        TestPlatform.Start();
        var theme = Pelbedor.Instance.Theme;
        // Row 7 has two columns. Its starting colours are replaced by the SetColors call below.
        var row = new RowItem(7, ["a", "b"], [FontAttributes.None, FontAttributes.Bold], [theme.TextColor, AVColors.Red], [10, 10]);
        // Black is the normal background, yellow the selected one, and blue plus the theme text
        // colour are the column colours.
        row.SetColors(AVColors.Black, AVColors.Yellow, [AVColors.Blue, theme.TextColor]);
        var star = new DataListView.PotentialViewModel(AVPotentialType.Star, "5", AVColors.Red, false, 5, 4, "star.png");

        // Select toggles. This call selects, and the next identical call deselects. Only the
        // column in the theme text colour takes the yellow background's text colour.
        row.Select(false);
        Assert.Equal((true, AVColors.Yellow), (row.Selected, row.BackgroundColor));
        Assert.Equal([AVColors.Blue, AVColors.Yellow.GetTextColor()], row.TextColor);
        row.Select(false);
        Assert.Equal((false, AVColors.Black), (row.Selected, row.BackgroundColor));
        Assert.Equal([AVColors.Blue, theme.TextColor], row.TextColor);

        // Each potential fills two slots. The star fills slot 0 with its colour and image and slot
        // 1 with the light text colour and the "potential_left_five.png" image. The null entry
        // leaves slots 2 and 3 null, is not visible and has a value of 0.
        row.SetPotential([star, null!], new[] { 10, 10 });
        Assert.Equal([AVColors.Red.GetHexString(), theme.LightTextColor.GetHexString(), null, null], row.MotivationColor.ToList<string?>());
        Assert.Equal(["star.png", "potential_left_five.png", null, null], row.PotentialImageSource.ToList<string?>());
        Assert.Equal([true, false], row.PotentialsVisible);
        Assert.Equal([4, 0], row.PotentialValue);

        // A text-type potential fills only the first slot of its pair with its colour, so slot 3
        // stays null.
        var grade = new DataListView.PotentialViewModel(AVPotentialType.Text, "A", AVColors.Green, false, 1, 1, "a.png");
        row.SetPotential([star, grade], new[] { 10, 10 });
        Assert.Equal([AVColors.Red.GetHexString(), theme.LightTextColor.GetHexString(), AVColors.Green.GetHexString(), null], row.MotivationColor.ToList<string?>());
    }

    // Settings

    private static AVSettingsItem[] EveryRow() =>
    [
        new AVSettingsNavigator("Account"),
        new AVSettingsMultiValue("Language"),
        new AVSettingsMultiSelectionValue("Days"),
        new AVSettingsBoolean("Sound"),
        new AVSettingsSelect("Metric", true),
        new AVSettingsButton("Log out"),
        new AVSettingsText("Version", "1.0"),
        new AVSettingsTextField("Name", "Your name"),
        new AVSettingsSlider("Volume", "0", "10", 10),
        new AVSettingsKeyboard("Jump", [VirtualKey.M]),
        new AVSettingsMinMax("Age", 20, 30, 18, 99),
    ];

    /// <summary>
    /// Looks up the stub row behind a settings item.
    /// </summary>
    private static StubSettingsRow Row(object row) => TestPlatform.Stub<StubSettingsRow>(row);

    /// <summary>
    /// Reads HasTopSeparator for each row, in the order given.
    /// </summary>
    private static List<bool> Separators(IEnumerable<AVSettingsItem> rows) => rows.Select(r => Row(r).HasTopSeparator).ToList();

    private static List<object> Content(AVSettings settings) => TestPlatform.Descendants(settings).ToList();

    [Fact]
    public void Every_row_kind_joins_the_group_and_only_the_first_visible_row_has_no_separator()
    {
        TestPlatform.StartWithPage();
        var rows = EveryRow();
        // The title is shown upper-cased ("GENERAL"), and the expectation below finds the
        // description before it among the descendants.
        var settings = new AVSettings("General", "About you");

        settings.Add(rows);
        Assert.Equal(rows, Content(settings).OfType<AVSettingsItem>());
        Assert.Equal(["About you", "GENERAL"], Content(settings).OfType<AVLabel>().Select(l => l.Text));
        // Of the eleven rows, only the first has no top separator.
        Assert.Equal([false, .. Enumerable.Repeat(true, 10)], Separators(rows));

        // Hiding the first row moves the no-separator place to the second row. The hidden row also
        // reports no separator.
        rows[0].IsVisible = false;
        Assert.Equal([false, false, .. Enumerable.Repeat(true, 9)], Separators(rows));
        rows[0].IsVisible = true;
        // Making the first row visible again puts the separators back as they were.
        Assert.Equal([false, true], Separators(rows.Take(2)));
    }

    [Fact]
    public void A_group_inserts_counting_negative_indexes_from_the_end_removes_and_clears_rows()
    {
        TestPlatform.StartWithPage();
        var (a, b, c, d) = (new AVSettingsButton("a"), new AVSettingsText("b", ""), new AVSettingsButton("c"), new AVSettingsButton("d"));
        var settings = new AVSettings("Group", isFullWidth: true);

        // A label that is not a settings item can be passed along with rows, but it is not counted
        // among the rows.
        settings.Add(a, b, new AVLabel("not a row"));
        // -1 counts from the end, so c goes in before the last row: a, c, b. Inserting d at 0 then
        // gives d, a, c, b.
        settings.Insert(c, -1);
        settings.Insert(d, 0);
        Assert.Equal([d, a, c, b], Content(settings).OfType<AVSettingsItem>());
        Assert.Equal([false, true, true, true], Separators([d, a, c, b]));
        // Besides the four rows, exactly one label is expected, and exactly two AVSeparator
        // children.
        Assert.Single(Content(settings).OfType<AVLabel>());
        Assert.Equal(2, settings.Childrens.OfType<AVSeparator>().Count());

        // Remove accepts several rows at once.
        settings.Remove(d, c);
        Assert.Equal([a, b], Content(settings).OfType<AVSettingsItem>());
        settings.Clear();
        Assert.Empty(Content(settings).OfType<AVSettingsItem>());
        // Clear removes the rows but keeps the title, shown upper-cased.
        Assert.Equal("GROUP", Content(settings).OfType<AVLabel>().Single().Text);
    }

    [Fact]
    public async Task A_tap_runs_the_row_Click_unless_the_row_is_disabled()
    {
        TestPlatform.StartWithPage();
        var rows = EveryRow();
        var clicked = new List<string>();
        // Each foreach iteration captures its own row, so each Click logs that row's title.
        foreach (var row in rows) row.Click = Note(clicked, () => row.Title!);
        // Two ways to disable a row: Disable() on "Log out" and IsDisabled = true on "Version".
        // Taps on either must not run Click.
        rows[5].Disable();
        rows[6].IsDisabled = true;

        foreach (var row in rows) await Row(row).Tap();
        // Once Enable is called, a second tap on "Log out" runs Click, so "Log out" is logged
        // once, after all the others.
        rows[5].Enable();
        await Row(rows[5]).Tap();

        Assert.Equal([.. rows.Where((_, i) => i is not (5 or 6)).Select(r => r.Title!), "Log out"], clicked);
    }

    [Fact]
    public async Task Choice_rows_report_the_users_pick()
    {
        TestPlatform.StartWithPage();
        var language = new AVSettingsMultiValue("Language");
        var days = new AVSettingsMultiSelectionValue("Days");
        var log = new List<string>();
        language.OnClickBefore = Note(log, () => "before");
        language.OnSelectionPageAppears = Note(log, () => "choices");
        language.OnItemSelected = Note(log, () => "picked " + language.SelectedValue);
        days.OnItemSelected = Note(log, () => "days " + days.FormattedSelectedValue);
        // Starts at index 1 (French) among three options.
        language.SetValue(1, "English", "French", "German");
        // Days starts with Mon (index 0) selected.
        days.SetValues([0], "Mon", "Tue", "Wed");

        // The tap runs OnClickBefore and then opens the choices, which logs "before" and then
        // "choices".
        await Row(language).Tap();
        // Picking index 2 sets German and fires OnItemSelected.
        await TestPlatform.Stub<StubSettingsMultiValue>(language).Pick(2);
        // Adding Wed gives "Mon, Wed", and removing Mon then gives "Wed". Each change fires
        // OnItemSelected with the joined text.
        days.Select(2);
        days.UnSelect(0);

        Assert.Equal(["before", "choices", "picked German", "days Mon, Wed", "days Wed"], log);
        Assert.Equal((2, IAVSettingsMultiValue.Style.FullScreen), (language.SelectedIndex, language.PresentationStyle));
    }

    [Fact]
    public async Task Value_rows_keep_what_the_user_sets()
    {
        TestPlatform.StartWithPage();
        var sound = new AVSettingsBoolean("Sound");
        var volume = new AVSettingsSlider("Volume", "0", "10", 10);
        var jump = new AVSettingsKeyboard("Jump", [VirtualKey.M]);
        var name = new AVSettingsTextField("Name", "Your name");
        // Min 20, max 30, bounds 18 to 99, and a last argument of 5. The expectations below show
        // changed values adjusted before they are reported and stored: 26 arrives as 23, and 200
        // as 98.
        var age = new AVSettingsMinMax("Age", 20, 30, 18, 99, 5);
        var changes = new List<string>();
        age.OnMinValueChanged = v => Note(changes, () => "min " + v)();
        age.OnMaxValueChanged = v => Note(changes, () => "max " + v)();

        sound.SetValue(true);
        // SetValue(true) turns the switch on, and the tap toggles it back off, so IsOn() is
        // expected false.
        await Row(sound).Tap();
        volume.SetValue(3);
        // Tapping the keyboard row puts it in edit mode.
        await Row(jump).Tap();
        name.SetValue("Ann");
        await TestPlatform.Stub<StubSettingsMinMax>(age).ChangeMin(26);
        await TestPlatform.Stub<StubSettingsMinMax>(age).ChangeMax(200);

        Assert.Equal((false, 3, true), (sound.IsOn(), volume.Index, jump.IsEditMode()));
        Assert.Equal(("Ann", "Your name"), (name.Text, name.Entry.Placeholder));
        Assert.Equal(["min 23", "max 98"], changes);
        Assert.Equal((23, 98), (age.MinValue, age.MaxValue));
    }
}
