/*
 * Exercises the singleton Pelbedor.Instance and the component base on the test platform: start-up
 * and resizing, keyboard commands and the global lock, themes and colour arithmetic, generator
 * helpers, animation, gestures, audio and the States set. Most tests begin with
 * TestPlatform.Start, which hands the singleton a new factory, then read the renderer a component
 * received, through StubRenderer, to see what reached the platform side. Shortcut logs commands as
 * they run, AnimatingFactory captures animations and main-thread work, SizeProbe records sizes,
 * Named looks up colours by name, and Until polls for outcomes that arrive asynchronously.
 */
using System.Collections.Concurrent;
using Pelbedor.Components;
using Pelbedor.Core;
using Pelbedor.Gestures;
using Pelbedor.Stubs;
using Pelbedor.Theme;
using Pelbedor.Utils;
using Xunit;

namespace Pelbedor.Tests;

/// <summary>
/// A renderer that a platform with its own label hooks hands out.
/// </summary>
public interface IPlatformLabel : IAVLabel, IAVLabeliOS, IAVLabelAndroid
{
}

/// <summary>
/// The core jobs: start-up and sizes, keyboard commands, themes, colours, helpers, animation,
/// gestures, audio and the component base.
/// </summary>
public class CoreTests
{
    private static Pelbedor Library => Pelbedor.Instance;

    /// <summary>
    /// A keyboard shortcut an app registers; it logs its name when it runs.
    /// </summary>
    private sealed class Shortcut : AVCommand
    {
        private readonly string name;
        private readonly List<string> log;
        public Func<Task>? Body { get; set; }
        /// <summary>
        /// Keys is a settable override, so both constructors can fill it from the params array.
        /// </summary>
        public override List<VirtualKey> Keys { get; set; }

        public Shortcut(string name, List<string> log, params VirtualKey[] keys)
        {
            this.name = name;
            this.log = log;
            Keys = [.. keys];
        }

        /// <summary>
        /// Builds a command only for listing: it sets Type and ExtraAttribute, uses an empty name
        /// and discards its log.
        /// </summary>
        public Shortcut(int type, string extra, params VirtualKey[] keys) : this("", [], keys)
        {
            // The int is cast straight to CommandType, so any number passes through to
            // GetCommandsString.
            Type = (CommandType)type;
            ExtraAttribute = extra;
        }

        public override Task Execute()
        {
            log.Add(name);
            // Body lets a test make the command fail or hang; without one, the command completes
            // at once.
            return Body?.Invoke() ?? Task.CompletedTask;
        }
    }

    /// <summary>
    /// A host whose platform animates by itself and reports where main-thread work comes from.
    /// </summary>
    private sealed class AnimatingFactory : StubFactory, IFactory
    {
        /// <summary>
        /// Naming IFactory again in the class header maps the interface onto the members declared
        /// here with new, so calls made through IFactory reach them instead of the hidden base
        /// members.
        /// </summary>
        public List<AVComponent> Sources { get; } = [];
        public List<(double Start, double End, uint Duration)> Animations { get; } = [];

        /// <summary>
        /// Runs the action inline and records which component asked.
        /// </summary>
        public new void BeginInvokeOnMainThread(Action action, AVComponent source)
        {
            Sources.Add(source);
            action();
        }

        /// <summary>
        /// Records the animation and returns true without calling the step or completion callbacks.
        /// The test then expects AVAnimation to leave the work to the platform.
        /// </summary>
        public new bool Animation(IAVComponent sender, Action<double> animation, double start, double end, uint duration = 250, uint refreshRate = 16, Easing? easing = null, Action? onCompletion = null)
        {
            Animations.Add((start, end, duration));
            return true;
        }
    }

    /// <summary>
    /// The primary constructor wraps a plain view from the current factory, so TestPlatform.Start
    /// must run before a probe is built.
    /// </summary>
    private sealed class SizeProbe() : AVComponent(Pelbedor.Instance.Factory.AVView())
    {
        public List<(double Height, double Width)> Sizes { get; } = [];

        /// <summary>
        /// Height arrives first, then width.
        /// </summary>
        protected override void OnSizeAllocated(double height, double width) => Sizes.Add((height, width));
    }

    /// <summary>
    /// Reads the static AVColors property with that name, so theory data can name colours as
    /// strings.
    /// </summary>
    private static AVColor Named(string name) => (AVColor)typeof(AVColors).GetProperty(name)!.GetValue(null)!;

    /// <summary>
    /// Polls every 5 ms and fails the test after 5 seconds.
    /// </summary>
    private static async Task Until(Func<bool> condition)
    {
        var deadline = DateTime.UtcNow.AddSeconds(5);
        while (!condition())
        {
            Assert.True(DateTime.UtcNow < deadline, "timed out");
            await Task.Delay(5);
        }
    }

    // Init and sizes

    [Fact]
    public void Init_hands_the_platform_over_and_size_changes_reach_the_app()
    {
        var factory = TestPlatform.Start(Idiom.Tablet, Platform.Android, 1000, 700, density: 2);
        Assert.Same(factory, Library.Factory);
        Assert.Equal(Platform.Android, Library.Platform);
        Assert.Equal(2, Library.DensityPixel);
        Assert.Equal(0.8f, Library.NotificationRatio);
        Assert.True(Library.IsCommandEnabled);
        // 1000×700 counts as Medium and, being wider than tall, as Horizontal.
        Assert.Equal((ContentSize.Medium, ContentOrientation.Horizontal), (Library.ContentSize, Library.Orientation));

        var traits = new List<AVTraitCollection>();
        var sizes = 0;
        Library.OnContentSizeChanged = traits.Add;
        Library.OnSizeChanged = () => sizes++;

        // An unchanged size fires neither callback.
        Library.SetSize(1000, 700);
        Assert.Equal((0, 0), (traits.Count, sizes));
        // 1100×650 changes the size but stays Medium and Horizontal, so only OnSizeChanged fires.
        Library.SetSize(1100, 650);
        Assert.Equal((0, 1), (traits.Count, sizes));
        // 1300 wide moves to Large, giving the first trait record. 1300×1400 then turns Vertical,
        // giving the second. Each record carries the previous values too.
        Library.SetSize(1300, 650);
        Library.SetSize(1300, 1400);

        Assert.Equal(3, sizes);
        Assert.Collection(traits,
            t => Assert.Equal((ContentSize.Large, ContentSize.Medium, ContentOrientation.Horizontal, ContentOrientation.Horizontal),
                (t.ContentSize, t.PreviousContentSize, t.Orientation, t.PreviousOrientation)),
            t => Assert.Equal((ContentSize.Large, ContentSize.Large, ContentOrientation.Vertical, ContentOrientation.Horizontal),
                (t.ContentSize, t.PreviousContentSize, t.Orientation, t.PreviousOrientation)));
    }

    [Fact]
    public void SetNavigation_sets_the_root_page_only_when_asked()
    {
        var factory = TestPlatform.Start();
        var first = new AVNavigationController(new AVPage());
        var second = new AVNavigationController(new AVPage());

        // With false, Navigation changes but the factory's root page stays unset.
        Library.SetNavigation(first, false);
        Assert.Same(first, Library.Navigation);
        Assert.Null(factory.RootPage);

        Library.SetNavigation(second, true);
        Assert.Same(second, Library.Navigation);
        Assert.Same(second, factory.RootPage);
    }

    [Fact]
    public void LastTouchedButton_and_DebugString_call_back_on_every_assignment()
    {
        TestPlatform.Start();
        var buttons = new List<string>();
        var debug = new List<string>();
        Library.OnLastButtonChanged = () => buttons.Add(Library.LastTouchedButton);
        Library.OnDebugStringChanged = () => debug.Add(Library.DebugString);

        // Assigning the same value twice still calls back twice.
        Library.LastTouchedButton = "btn.ok";
        Library.LastTouchedButton = "btn.ok";
        Library.DebugString = "fps 60";

        Assert.Equal(["btn.ok", "btn.ok"], buttons);
        Assert.Equal(["fps 60"], debug);
    }

    // Keyboard commands

    [Fact]
    public void A_held_combination_runs_the_longest_matching_command_once()
    {
        TestPlatform.Start();
        var log = new List<string>();
        var pressed = 0;
        var released = 0;
        Library.OnKeyPressed = () => pressed++;
        Library.OnKeyReleased = () => released++;
        // Both commands use M; Shift+M has more keys.
        Library.AddCommand(new Shortcut("M", log, VirtualKey.M));
        Library.AddCommand(new Shortcut("Shift+M", log, VirtualKey.Shift, VirtualKey.M));

        // Shift alone matches no command, so nothing runs, but the key is held.
        Library.AddKeyPress(VirtualKey.Shift);
        Assert.Empty(log);
        Assert.True(Library.IsKeyPressed(VirtualKey.Shift));
        // With Shift and M held, the longer Shift+M wins over M, and the held keys are cleared
        // once it runs.
        Library.AddKeyPress(VirtualKey.M);
        Assert.Equal(["Shift+M"], log);
        Assert.Empty(Library.GetKeyPressed());

        // Shift is released before M is pressed, so only M is held and the single-key command
        // runs.
        Library.AddKeyPress(VirtualKey.Shift);
        Library.RemoveKeyPress(VirtualKey.Shift);
        Library.AddKeyPress(VirtualKey.M);
        Assert.Equal(["Shift+M", "M"], log);
        // OnKeyPressed fires for each of the four AddKeyPress calls, and OnKeyReleased for the one
        // RemoveKeyPress.
        Assert.Equal((4, 1), (pressed, released));
    }

    /// <summary>
    /// Runs work inline and keeps what it throws, as a UI thread hands an async void failure on.
    /// </summary>
    private sealed class FailureCatcher : SynchronizationContext
    {
        public List<Exception> Failures { get; } = [];

        /// <summary>
        /// Running the callback inline keeps the test synchronous, and catching here stands for a
        /// UI thread's failure handler.
        /// </summary>
        public override void Post(SendOrPostCallback work, object? state)
        {
            try { work(state); }
            catch (Exception e) { Failures.Add(e); }
        }
    }

    [Fact]
    public void A_command_that_fails_leaves_the_keyboard_working()
    {
        TestPlatform.Start();
        var log = new List<string>();
        // M's body returns a faulted task.
        Library.AddCommand(new Shortcut("M", log, VirtualKey.M) { Body = () => Task.FromException(new InvalidOperationException()) });
        Library.AddCommand(new Shortcut("Esc", log, VirtualKey.Escape));
        var previous = SynchronizationContext.Current;
        var catcher = new FailureCatcher();
        // Exceptions from async void code are posted to the current SynchronizationContext, so
        // installing the catcher before the presses collects the failure.
        SynchronizationContext.SetSynchronizationContext(catcher);
        try
        {
            Library.AddKeyPress(VirtualKey.M);
            Library.RemoveKeyPress(VirtualKey.M);
            Library.AddKeyPress(VirtualKey.Escape);
        }
        finally { SynchronizationContext.SetSynchronizationContext(previous); }

        // There is exactly one failure, the command's own, and Escape still ran after it.
        Assert.IsType<InvalidOperationException>(Assert.Single(catcher.Failures));
        Assert.Equal(["M", "Esc"], log);
    }

    [Fact]
    public async Task Presses_while_a_command_runs_are_dropped()
    {
        TestPlatform.Start();
        var log = new List<string>();
        var running = new TaskCompletionSource();
        // The command stays running until running is completed.
        var slow = new Shortcut("M", log, VirtualKey.M) { Body = () => running.Task };
        Library.AddCommand(slow);
        Library.AddCommand(new Shortcut("Esc", log, VirtualKey.Escape));

        Library.AddKeyPress(VirtualKey.M);
        // Escape arrives mid-run and is dropped; it is not even held.
        Library.AddKeyPress(VirtualKey.Escape);
        Assert.False(Library.IsKeyPressed(VirtualKey.Escape));
        // The test expects Lock to return true while M is still running.
        Assert.True(Library.GlobalLock.Lock());

        slow.Body = null;
        running.SetResult();
        // Presses during a run are dropped, and the run ends asynchronously after SetResult, so
        // Escape is pressed again on each poll until it runs.
        await Until(() =>
        {
            Library.AddKeyPress(VirtualKey.Escape);
            return log.Count == 2;
        });
        Assert.Equal(["M", "Esc"], log);
    }

    [Fact]
    public void A_held_GlobalLock_or_disabled_commands_stop_a_command()
    {
        TestPlatform.Start();
        var log = new List<string>();
        Library.AddCommand(new Shortcut("M", log, VirtualKey.M));

        // With the lock held, M is pressed but nothing runs.
        Library.GlobalLock.Lock();
        Library.AddKeyPress(VirtualKey.M);
        Assert.Empty(log);

        Library.GlobalLock.Unlock();
        // ClearKeyPresses empties the key left held by the blocked press, so the next press starts
        // fresh.
        Library.ClearKeyPresses();
        // Disabled commands block a press just as the lock does.
        Library.IsCommandEnabled = false;
        Library.AddKeyPress(VirtualKey.M);
        Assert.Empty(log);

        Library.IsCommandEnabled = true;
        Library.ClearKeyPresses();
        Library.AddKeyPress(VirtualKey.M);
        Assert.Equal(["M"], log);
        // After M has completed, the test expects Lock to return false.
        Assert.False(Library.GlobalLock.Lock());
    }

    [Fact]
    public void GetCommandsString_lists_the_commands_longest_first()
    {
        TestPlatform.Start();
        Library.AddCommand(new Shortcut(0, "", VirtualKey.M));
        Library.AddCommand(new Shortcut(3, "x", VirtualKey.Control, VirtualKey.S));
        Library.AddCommand(new Shortcut(2, "y", VirtualKey.F5));

        // Each entry is type;extra;key values. The two-key command comes first, and the single-key
        // ones follow in registration order.
        Assert.Equal(["3;x;17;83", "0;;77", "2;y;116"], Library.GetCommandsString());
    }

    [Theory]
    [InlineData(Platform.Windows, true)]
    [InlineData(Platform.Android, false)]
    [InlineData(Platform.iOS, false)]
    public void Only_Windows_supports_the_keyboard(Platform platform, bool supported)
    {
        TestPlatform.Start(platform: platform);
        Assert.Equal(supported, Library.IsKeyboardSupported());
    }

    [Theory]
    [InlineData(VirtualKey.Control, "CTRL")]
    [InlineData(VirtualKey.Menu, "ALT")]
    [InlineData(VirtualKey.Escape, "ESC")]
    [InlineData(VirtualKey.Number7, "7")]
    [InlineData(VirtualKey.F5, "F5")]
    public void A_keyboard_icon_shows_the_key_name(VirtualKey key, string shown)
    {
        TestPlatform.Start();
        // Modifier keys are spelled in capitals, digit keys as the bare digit and function keys by
        // name.
        var icon = new AVKeyboardIcon(key);
        Assert.Equal(shown, TestPlatform.Find<AVLabel>(icon).Text);
    }

    // Themes and colours

    [Fact]
    public void SetTheme_switches_the_colours_and_tells_the_app()
    {
        TestPlatform.Start();
        var changed = 0;
        Library.OnThemeChanged = () => changed++;
        // Start leaves the dark theme active.
        Assert.True(Library.Theme.IsDarkTheme);
        Assert.Equal(AVColors.GrayDark950, Library.Theme.BackgroundPrimary);
        Assert.Equal(AVColors.GrayDark50, Library.Theme.TextColor);

        var light = new LightTheme(AVColors.Red, AVColors.Blue);
        // SetTheme fires OnThemeChanged once and makes the new theme current. Components built
        // afterwards, such as the keyboard icon, take its colours.
        Library.SetTheme(light);

        Assert.Equal(1, changed);
        Assert.Same(light, Library.Theme);
        Assert.False(Library.Theme.IsDarkTheme);
        Assert.Equal(AVColors.White, Library.Theme.BackgroundPrimary);
        Assert.Equal(AVColors.Gray900, Library.Theme.TextColor);
        Assert.Equal(AVColors.Gray100, new AVKeyboardIcon(VirtualKey.A).BackgroundColor);
    }

    [Theory]
    [InlineData(true, "Background", "GrayDark950")]
    [InlineData(false, "Background", "White")]
    [InlineData(true, "Foreground", "White")]
    [InlineData(false, "Foreground", "Gray900")]
    [InlineData(true, "Border", "GrayDark700")]
    [InlineData(false, "Border", "Gray300")]
    [InlineData(true, "Text", "GrayDark50")]
    [InlineData(false, "Text", "Gray900")]
    [InlineData(true, "ErrorBorder", "Error400")]
    [InlineData(false, "ErrorText", "Error600")]
    [InlineData(true, "Utility", "Error950")]
    [InlineData(false, "Utility", "Error50")]
    [InlineData(true, "Unknown", "Gray500")]
    [InlineData(false, "Unknown", "Gray500")]
    public void Semantic_colours_follow_the_current_theme(bool dark, string role, string expected)
    {
        TestPlatform.Start();
        Library.SetTheme(dark ? new DarkTheme(AVColors.Blue, AVColors.Green) : new LightTheme(AVColors.Blue, AVColors.Green));

        // The out-of-range value 999 falls back to Gray500 in both themes.
        var colour = role switch
        {
            "Background" => AVColors.Background(BackgroundColor.Primary),
            "Foreground" => AVColors.Foreground(ForegroundColor.Primary),
            "Border" => AVColors.Border(BorderColor.Primary),
            "Text" => AVColors.Text(TextColor.Primary),
            "ErrorBorder" => AVColors.Border(BorderColor.Error),
            "ErrorText" => AVColors.Text(TextColor.Error),
            "Utility" => AVColors.Utility(UtilityColor.Error, ShadeColor.Shade50),
            _ => AVColors.Background((BackgroundColor)999)
        };

        Assert.Equal(Named(expected), colour);
    }

    [Theory]
    [InlineData("#007AFF", 0, 122, 255)]
    [InlineData("#d5a133", 213, 161, 51)]
    [InlineData("zzz", 255, 255, 255)]
    public void A_hex_code_gives_the_channels(string hex, int red, int green, int blue)
    {
        // Upper- and lower-case hex digits both parse; unparseable text gives opaque white.
        var colour = new AVColor(hex);
        Assert.Equal((red, green, blue, 255), (colour.Red, colour.Green, colour.Blue, colour.Alpha));
        Assert.Equal(new AVColor(red, green, blue), colour);
    }

    [Fact]
    public void A_colour_keeps_its_channels_and_derived_values()
    {
        var green = new AVColor(0, 255, 0);
        // Hue runs on a 0..255 scale, so green's 120° is 85 and blue's 240° is 170. Pure green's
        // HSL lightness of one half gives 128.
        Assert.Equal((85, 255, 128), (green.LuminosityHue, green.LuminositySaturation, green.Luminosity));
        Assert.Equal((85, 255, 255), (green.ValueHue, green.ValueSaturation, green.Value));
        var blue = new AVColor(0, 0, 255);
        Assert.Equal((170, 170), (blue.LuminosityHue, blue.ValueHue));

        // Channels above 255 clamp to 255.
        Assert.Equal(255, new AVColor(300, 0, 0).Red);
        Assert.Equal("#007AFF", AVColors.Blue.GetHexString());
        // The three-argument form blends two colours: half way from black to white is grey 128.
        Assert.Equal(new AVColor(128, 128, 128), new AVColor(AVColors.Black, AVColors.White, 0.5f));
        Assert.Equal(128, AVColors.Red.MultiplyAlpha(0.5f).Alpha);
        Assert.NotEqual(AVColors.Black, AVColors.Transparent);
        Assert.True(AVColors.Black != AVColors.Transparent);
        // Equal channels give equal hashes, so three reds collapse into one set entry.
        Assert.Single(new HashSet<AVColor> { AVColors.Red, AVColors.Red, new AVColor(AVColors.Red) });
    }

    /// <summary>
    /// One step is 255/20 = 12.75, so 100 + 12.75 rounds to 113 and 100 − 12.75 to 87, while 20
    /// steps clamp to 255 or 0. The test expects ScaleLuminosity to lighten grey 10 to 23 but
    /// darken grey 100 to 87. WithLuminosity sets lightness outright: 0.2 × 255 = 51.
    /// </summary>
    [Theory]
    [InlineData(100, "Add", 1, 113)]
    [InlineData(100, "Add", 20, 255)]
    [InlineData(100, "Remove", 1, 87)]
    [InlineData(100, "Remove", 20, 0)]
    [InlineData(10, "Scale", 1, 23)]
    [InlineData(100, "Scale", 1, 87)]
    [InlineData(100, "With", 20, 51)]
    public void Luminosity_steps_by_a_twentieth_within_black_and_white(int grey, string change, int steps, int expected)
    {
        var colour = new AVColor(grey, grey, grey);

        var result = change switch
        {
            "Add" => colour.AddLuminosity(steps),
            "Remove" => colour.RemoveLuminosity(steps),
            "Scale" => colour.ScaleLuminosity(steps),
            _ => colour.WithLuminosity(steps / 100.0)
        };

        Assert.Equal(new AVColor(expected, expected, expected), result);
    }

    [Fact]
    public void Contrast_picks_a_readable_colour()
    {
        TestPlatform.Start();
        // Contrast is the WCAG ratio: black on white gives 21, a colour against itself gives 1,
        // and the order of the two colours does not matter.
        Assert.Equal(21, AVColors.Black.GetContrast(AVColors.White), 3);
        Assert.Equal(AVColors.White.GetContrast(AVColors.Blue), AVColors.Blue.GetContrast(AVColors.White), 6);
        Assert.Equal(1, AVColors.Red.GetContrast(AVColors.Red), 6);

        // GetTextColor picks the theme's dark text on white and its light text on black.
        Assert.Equal(AVColors.Gray900, AVColors.White.GetTextColor());
        Assert.Equal(AVColors.GrayDark50, AVColors.Black.GetTextColor());
        // Red stays readable on white, while yellow is too faint there and is replaced by Gray900.
        Assert.Equal(AVColors.Red, AVColors.Red.GetVisibleColor(AVColors.White));
        Assert.Equal(AVColors.Gray900, AVColors.Yellow.GetVisibleColor(AVColors.White));
        Assert.Equal(AVColors.Blue, AVColors.Blue.GetColorFromBackground(AVColors.White));
        Assert.Equal(AVColors.Gray900, AVColors.Yellow.GetColorFromBackground(AVColors.White));
    }

    [Theory]
    [InlineData("Yellow", "Red", "White", "Red")]
    [InlineData("Blue", "Red", "White", "Blue")]
    [InlineData("Yellow", "White", "White", "Black")]
    [InlineData("GrayDark900", "Black", "Black", "White")]
    public void A_second_colour_then_white_or_black_stand_in_for_a_faint_one(string colour, string secondary, string background, string expected)
    {
        // The secondary colour is tried when the first is faint on the background. When both are
        // faint, white or black is used, so yellow and white on white give Black.
        Assert.Equal(Named(expected), Named(colour).GetColorFromBackground(Named(secondary), Named(background)));
    }

    [Theory]
    [InlineData(0.25f, 128, 128, 0)]
    [InlineData(0.5f, 0, 255, 0)]
    [InlineData(0.75f, 0, 128, 128)]
    [InlineData(1f, 0, 0, 255)]
    public void ColorFromGradient_blends_the_two_stops_around_the_percent(float percent, int red, int green, int blue)
    {
        TestPlatform.Start();
        // Stops sit at 0, 0.5 and 1. Their alpha of 100 is not carried over, so the result is
        // opaque.
        AVColor[] stops = [new(255, 0, 0, 100), new(0, 255, 0, 100), new(0, 0, 255, 100)];

        // 0.25 lies half way between the first two stops, giving (128, 128, 0); 0.75 lies half way
        // between the last two.
        var colour = Library.ColorFromGradient(percent, stops, [0f, 0.5f, 1f]);

        Assert.Equal(new AVColor(red, green, blue, 255), colour);
    }

    // Text and array helpers

    [Fact]
    public void RemoveAccent_and_AttributeText_clean_up_text()
    {
        TestPlatform.Start();
        // Accents are removed and the ligature æ becomes "ae".
        Assert.Equal("Elephant a cote, naive, aeon", Library.RemoveAccent("Éléphant à côté, naïve, æon"));
        // <br> becomes Environment.NewLine.
        Assert.Equal("one" + Environment.NewLine + "two", Library.AttributeText("one<br>two"));
    }

    [Fact]
    public void The_Generate_helpers_fill_arrays_of_the_given_length()
    {
        TestPlatform.Start();
        // Without a colour, text colour arrays default to the theme's text colour, GrayDark50 in
        // the dark theme.
        Assert.Equal([AVColors.GrayDark50, AVColors.GrayDark50], Library.GenerateTextColorArray(2));
        Assert.Equal([AVColors.Red, AVColors.Red, AVColors.Red], Library.GenerateTextColorArray(3, AVColors.Red));
        // Plain colour arrays default to Transparent, font attribute arrays to None and text
        // arrays to empty strings.
        Assert.Equal([AVColors.Transparent], Library.GenerateColorArray(1));
        Assert.Equal([FontAttributes.Bold, FontAttributes.Bold], Library.GenerateFontAttributeArray(2, FontAttributes.Bold));
        Assert.Equal([FontAttributes.None], Library.GenerateFontAttributeArray(1));
        Assert.Equal(["", ""], Library.GenerateTextArray(2));
        var potentials = Library.GeneratePotentialViewArray(2);
        Assert.Equal(2, potentials.Length);
        Assert.All(potentials, Assert.Null);
    }

    [Fact]
    public void GenerateAlertButtons_makes_one_primary_button_per_text()
    {
        TestPlatform.Start();

        var buttons = Library.GenerateAlertButtons("OK", "Cancel");

        Assert.Equal(["OK", "Cancel"], buttons.Select(b => b.Text));
        Assert.All(buttons, b => Assert.Equal(ButtonStyle.Primary, b.Style));
    }

    [Theory]
    [InlineData("IAVStack", Distribution.Fill)]
    [InlineData("Vertical", Distribution.Center)]
    [InlineData("Horizontal", Distribution.Fill)]
    public void GetNothingYet_replaces_the_content_with_a_placeholder(string parentKind, Distribution distribution)
    {
        TestPlatform.Start();
        Library.DefaultNothingYet = "Nothing here";
        var vertical = new AVVerticalStack();
        var horizontal = new AVHorizontalStack();
        // The "IAVStack" case passes the vertical stack typed as the interface, which selects the
        // other overload. That call gets Fill, while the same stack passed as AVVerticalStack gets
        // Center.
        IAVStack parent = parentKind == "Horizontal" ? horizontal : vertical;
        parent.Add(new AVLabel("old"));

        switch (parentKind)
        {
            case "IAVStack": Library.GetNothingYet(parent, padding: 20, description: "Add one"); break;
            case "Vertical": Library.GetNothingYet(vertical, padding: 20, description: "Add one"); break;
            default: Library.GetNothingYet(horizontal, padding: 20, description: "Add one"); break;
        }

        // The old label is gone: the parent holds a single vertical stack carrying the title and
        // the description.
        var stack = Assert.IsType<AVVerticalStack>(Assert.Single(parent.Childrens));
        Assert.Equal(distribution, stack.Distribution);
        Assert.Equal(20, stack.Padding.Top);
        var labels = stack.Childrens.Cast<AVLabel>().ToList();
        Assert.Equal([("Nothing here", TextStyle.Title4), ("Add one", TextStyle.Body)], labels.Select(l => (l.Text, l.Style)));
        // The description uses the theme's lighter text colour.
        Assert.Equal(Library.Theme.LightTextColor, labels[1].TextColor);

        // Without a description, only the title label is added, and the given text replaces
        // DefaultNothingYet.
        Library.GetNothingYet(vertical, "No games");
        Assert.Equal("No games", Assert.Single(((AVVerticalStack)Assert.Single(vertical.Childrens)).Childrens.Cast<AVLabel>()).Text);
    }

    // Tokens and icons

    [Theory]
    [InlineData(Radius.None, 0)]
    [InlineData(Radius.DoubleExtraSmall, 2)]
    [InlineData(Radius.ExtraSmall, 4)]
    [InlineData(Radius.Small, 6)]
    [InlineData(Radius.Medium, 8)]
    [InlineData(Radius.Large, 10)]
    [InlineData(Radius.ExtraLarge, 12)]
    [InlineData(Radius.DoubleExtraLarge, 16)]
    [InlineData(Radius.TriplExtraLarge, 20)]
    [InlineData(Radius.QuadrupuleExtraLarge, 24)]
    public void A_radius_token_gives_its_corner_size(Radius token, int size)
    {
        // Both an enum token and a plain int convert implicitly to CornerRadius.
        CornerRadius fromToken = token;
        CornerRadius fromInt = size;
        Assert.Equal(size, fromToken.Size);
        Assert.Equal(size, fromInt.Size);
    }

    [Theory]
    [InlineData(AVIcon.Bell, AVIconSize.Regular, null, "pelbedor_bell.png")]
    [InlineData(AVIcon.Bell, AVIconSize.Small, null, "pelbedor_bell_sm.png")]
    [InlineData(AVIcon.Calendar, AVIconSize.Small, "white", "pelbedor_calendar_sm_white.png")]
    [InlineData(AVIcon.Play, AVIconSize.Regular, "red", "pelbedor_play_red.png")]
    public void An_icon_path_names_the_size_and_tint(AVIcon icon, AVIconSize size, string? tint, string path)
    {
        // The file name joins the icon name, "_sm" for the small size and the tint. Regular size
        // and a null tint add nothing.
        Assert.Equal(path, icon.Path(size, tint!));
    }

    // Animation and main thread

    [Fact]
    public async Task Animate_steps_from_start_to_end_and_completes_once()
    {
        TestPlatform.Start();
        // Steps may arrive off the test thread, so a ConcurrentQueue collects them.
        var values = new ConcurrentQueue<double>();
        var completions = 0;
        var done = new TaskCompletionSource();

        // 160 ms at a 16 ms refresh gives ten steps.
        AVAnimation.Animate(new AVView(), values.Enqueue, 0, 100, 160, 16, Easing.CubicInOut, () =>
        {
            Interlocked.Increment(ref completions);
            done.TrySetResult();
        });
        await done.Task.WaitAsync(TimeSpan.FromSeconds(5));
        // Waiting past completion catches any stray step or second completion.
        await Task.Delay(60);

        var steps = values.ToArray();
        Assert.Equal(10, steps.Length);
        // The first step is the eased value at a tenth of the time; the last lands exactly on 100.
        Assert.Equal(100 * Easing.CubicInOut.Ease(0.1), steps[0], 3);
        Assert.Equal(100, steps[^1], 6);
        Assert.Equal(1, completions);
    }

    [Fact]
    public async Task TranslateTo_moves_the_view_to_the_target()
    {
        TestPlatform.Start();
        // Starting from TranslationX 5 shows the move targets absolute coordinates rather than
        // offsets.
        var view = new AVView { TranslationX = 5 };

        view.TranslateTo(30, -20, 64, Easing.Linear);

        await Until(() => view.TranslationX == 30 && view.TranslationY == -20);

        // A move shorter than one step still ends at the target.
        view.TranslateTo(0, 0, 0, Easing.Linear);
        await Until(() => view.TranslationX == 0 && view.TranslationY == 0);
    }

    [Fact]
    public void A_platform_animator_and_main_thread_get_the_work()
    {
        TestPlatform.Start();
        var factory = new AnimatingFactory();
        // Init replaces the factory Start installed with the capturing one.
        Library.Init(new DarkTheme(AVColors.Blue, AVColors.Green), 1024, 768, Idiom.Tablet, factory, Platform.iOS);
        var view = new AVView();
        var ran = new List<string>();

        // AnimatingFactory takes the animation, so neither the step nor the completion runs here.
        AVAnimation.Animate(view, v => ran.Add("step"), 2, 8, 100, onCompletion: () => ran.Add("done"));
        Device.BeginInvokeOnMainThread(() => ran.Add("plain"));
        // Only the call that names a source component is recorded by the factory; the plain call
        // runs without being recorded.
        Device.BeginInvokeOnMainThread(() => ran.Add("from view"), view);

        Assert.Equal([(2d, 8d, 100u)], factory.Animations);
        Assert.Equal(["plain", "from view"], ran);
        Assert.Equal([view], factory.Sources);
    }

    // Gestures and audio

    [Fact]
    public void A_pan_on_a_view_reaches_the_app()
    {
        TestPlatform.Start();
        var view = new AVView();
        var pan = new AVPanGestureRecognizer();
        var seen = new List<(GestureStatus, double, double)>();
        void OnPan(object? sender, PanUpdatedEventArgs e) => seen.Add((e.StatusType, e.TotalX, e.TotalY));
        pan.PanUpdated += OnPan;
        view.AddGestureRecognizer(pan);

        // Pans from the platform recognizer reach the app through PanUpdated.
        var platformPan = TestPlatform.Stub<StubPanGestureRecognizer>(pan);
        platformPan.Pan(GestureStatus.Running, 12, -4);
        platformPan.Pan(GestureStatus.Completed, 30, -4);
        pan.PanUpdated -= OnPan;
        // After the handler is removed, further pans go unseen.
        platformPan.Pan(GestureStatus.Running, 1, 1);

        Assert.Equal([(GestureStatus.Running, 12d, -4d), (GestureStatus.Completed, 30d, -4d)], seen);
        // The view's renderer holds the recognizer once it has been added.
        Assert.Equal([pan], StubRenderer.RendererOf(view)!.GestureRecognizers);
    }

    [Fact]
    public async Task The_audio_player_drives_the_platform_player()
    {
        var factory = TestPlatform.Start();
        var player = new AVAudioPlayer();
        // Latest fetches the last platform player the factory made, the one behind the new
        // AVAudioPlayer.
        var platform = StubRenderer.RendererOf(factory.Latest<IAVAudioPlayer>())!;
        using var stream = new MemoryStream([1, 2, 3]);

        player.Play("goal.mp3");
        player.Play(stream);
        await player.FadeOut(300);
        player.Stop();

        Assert.Equal(["Play", "Play", "FadeOut", "Stop"], platform.Calls.Select(c => c.Name));
        // Each call's single argument, or null for Stop, which takes none.
        Assert.Equal(new object?[] { "goal.mp3", stream, 300, null }, platform.Calls.Select(c => c.Args.SingleOrDefault()));
    }

    // Component base and states

    [Fact]
    public void A_component_hands_its_look_to_the_platform_view()
    {
        TestPlatform.Start();
        var view = new AVView { IsVisible = false, BackgroundColor = AVColors.Red, Alpha = 0.4f, TranslationX = 3, TranslationY = 4 };
        var platform = StubRenderer.RendererOf(view)!;

        // Each property set in the initializer is forwarded to the renderer, and the component
        // reads the same values back.
        Assert.Equal((false, 0.4f), (platform.IsVisible, platform.Alpha));
        Assert.Equal(AVColors.Red, platform.Get<AVColor>("BackgroundColor"));
        Assert.Equal((3d, 4d), (platform.Get<double>("TranslationX"), platform.Get<double>("TranslationY")));
        Assert.Equal((false, 0.4f, AVColors.Red, 3d, 4d), (view.IsVisible, view.Alpha, view.BackgroundColor, view.TranslationX, view.TranslationY));
    }

    [Fact]
    public void A_new_size_reaches_OnSizeAllocated_as_height_then_width()
    {
        TestPlatform.Start();
        var view = new SizeProbe();

        // Resize takes width then height, and OnSizeAllocated receives them in reverse order.
        StubRenderer.RendererOf(view)!.Resize(30, 40);

        Assert.Equal([(40d, 30d)], view.Sizes);
        Assert.Equal((30d, 40d), (view.Width, view.Height));
    }

    [Fact]
    public void Dispose_releases_the_platform_view_unless_kept()
    {
        TestPlatform.Start();
        // IsDisposable false makes Dispose leave the platform view alone.
        var kept = new AVView { IsDisposable = false };
        var dropped = new AVView();
        var droppedPlatform = StubRenderer.RendererOf(dropped)!;

        kept.Dispose();
        dropped.Dispose();

        Assert.False(StubRenderer.RendererOf(kept)!.IsDisposed);
        Assert.True(droppedPlatform.IsDisposed);
        // After disposal the renderer reference is cleared and later property writes have no
        // effect: reads give Transparent and 0.
        Assert.Null(dropped.Renderer);
        dropped.BackgroundColor = AVColors.Red;
        dropped.TranslationX = 9;
        Assert.Equal((AVColors.Transparent, 0d), (dropped.BackgroundColor, dropped.TranslationX));
    }

    [Fact]
    public void Native_finds_the_platform_view_through_wrappers_and_RemoveFromParent_detaches_it()
    {
        TestPlatform.Start();
        var label = new AVLabel("x");
        // Native looks through the wrapping AVComponent to the label's renderer, and returns null
        // when that renderer is not of the requested type.
        var outer = new AVComponent(label);
        var stack = new AVVerticalStack();
        stack.Add(label);

        Assert.Same(label.Renderer, outer.Native<IAVLabel>());
        Assert.Null(outer.Native<IAVImage>());

        // RemoveFromParent takes the label out of the stack it was added to.
        label.RemoveFromParent();
        Assert.Empty(stack.Childrens);
        Assert.Null(label.Parent);
    }

    [Theory]
    [InlineData(Platform.iOS, "iOS")]
    [InlineData(Platform.Android, "Android")]
    [InlineData(Platform.Windows, "")]
    public void Platform_hooks_run_only_on_their_platform(Platform platform, string expected)
    {
        TestPlatform.Start(platform: platform);
        // This renderer implements the platform hook interfaces; the plain label's hooks are
        // expected never to run.
        var label = new AVLabel("x") { Renderer = StubRenderer.Make<IPlatformLabel, StubRenderer>() };
        var plain = new AVLabel("y");
        var ran = new List<string>();

#pragma warning disable CA1416 // the hooks call platform-only members, as a platform build does
        label.OniOS(native => { native.SetContentHuggingPriority(1, Orientation.Horizontal); ran.Add("iOS"); });
        label.OnAndroid(native => { native.Fill(); ran.Add("Android"); });
        plain.OniOS(_ => ran.Add("plain iOS"));
        plain.OnAndroid(_ => ran.Add("plain Android"));
#pragma warning restore CA1416

        // Each hook runs only on its own platform, and Windows runs neither.
        Assert.Equal(expected, string.Concat(ran));
        var calls = StubRenderer.RendererOf(label)!.Calls.Select(c => c.Name).ToList();
        // The platform call made inside the hook reaches the renderer.
        Assert.Equal(expected switch { "iOS" => ["SetContentHuggingPriority"], "Android" => ["Fill"], _ => new List<string>() }, calls);
    }

    [Fact]
    public void States_keep_their_rules_and_compare_in_any_order()
    {
        // Normal is kept only while nothing else is set, so adding Hovered replaces it.
        var states = new States(ControlState.Normal);
        states.Add(ControlState.Hovered);
        Assert.Equal([ControlState.Hovered], states);
        states.Add(ControlState.Active, ControlState.Pressed);
        Assert.Equal([ControlState.Active, ControlState.Pressed], states);
        // Adding Active again keeps a single copy, and removing both states brings back Normal.
        states.Add(ControlState.Active);
        states.Remove(ControlState.Active, ControlState.Pressed);
        Assert.Equal([ControlState.Normal], states);

        // Equality ignores order and hashing agrees with it, so a dictionary finds the entry under
        // either order. A single ControlState converts to a States key.
        Assert.True(new States(ControlState.Active, ControlState.Disabled) == new States(ControlState.Disabled, ControlState.Active));
        Assert.True(new States(ControlState.Active) != new States(ControlState.Active, ControlState.Disabled));
        var looks = new Dictionary<States, string> { [new States(ControlState.Disabled, ControlState.Active)] = "dim" };
        Assert.Equal("dim", looks[new States(ControlState.Active, ControlState.Disabled)]);
        var selectorLooks = new Dictionary<States, string>(new StatesEqualityComparer()) { [new States(ControlState.Disabled, ControlState.Active)] = "dim" };
        Assert.Equal("dim", selectorLooks[new States(ControlState.Active, ControlState.Disabled)]);
        Assert.Equal("dim", new Dictionary<States, string> { [ControlState.Pressed] = "dim" }[ControlState.Pressed]);
    }

#nullable disable
    /// <summary>
    /// With nullable checks off, null goes through the States operators: a set is unequal to null,
    /// and a null variable is not unequal to null.
    /// </summary>
    [Fact]
    public void States_compare_with_null_so_a_hover_reaches_the_app()
    {
        TestPlatform.Start();
        States none = null;
        Assert.True(new States(ControlState.Normal) != null);
        Assert.False(none != null);

        var view = new AVTouchView();
        var hovers = new List<string>();
        view.OnHoverStarted = () => { hovers.Add("in"); return Task.CompletedTask; };
        view.OnHoverEnded = () => { hovers.Add("out"); return Task.CompletedTask; };

        var platform = TestPlatform.Stub<StubTouchView>(view);
        // Hovering in and then out on the platform view runs OnHoverStarted and then OnHoverEnded.
        platform.Hover(true);
        platform.Hover(false);

        Assert.Equal(["in", "out"], hovers);
    }
#nullable restore
}
