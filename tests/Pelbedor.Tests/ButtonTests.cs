/*
 * These tests drive the UI components through stub platform views, acting as a user would. Each
 * test first calls TestPlatform.Start, or StartWithPage when popups are involved, and then builds
 * a component. It reaches the inner views through TestPlatform.Find, fakes taps, long taps and
 * hovers on the stub touch view, and reads back what the renderer stub recorded. The Touch, Bg and
 * PressedBg helpers wrap these lookups. PressedBg samples inside the click callback, so the
 * pressed look is read while the finger is still down rather than after release.
 */
using Pelbedor.Components;
using Pelbedor.Core;
using Pelbedor.Notifications;
using Pelbedor.Stubs;
using Xunit;

namespace Pelbedor.Tests;

/// <summary>
/// Touch views, buttons, chips and the button group, tapped, long-tapped and hovered as a user does.
/// </summary>
public class ButtonTests
{
    /// <summary>
    /// Gets the stub that stands in for the component's platform touch view. Tests tap and hover
    /// through it and read platform-side values such as Alpha, Padding or CornerRadius from it.
    /// </summary>
    static StubTouchView Touch(object view) => TestPlatform.Stub<StubTouchView>(view);

    /// <summary>The background colour that reached the platform view.</summary>
    static AVColor Bg(object view) => StubRenderer.RendererOf(view)!.Get<AVColor>("BackgroundColor");

    /// <summary>
    /// Flattens a Thickness into left, top, right, bottom order so one Assert.Equal can compare all
    /// four sides. Expected tuples in the tests follow this order, for example (side, top, side,
    /// bottom).
    /// </summary>
    static (float, float, float, float) Pad(Thickness t) => (t.Left, t.Top, t.Right, t.Bottom);

    /// <summary>Taps and returns the background of the view while the finger is down.</summary>
    static async Task<AVColor> PressedBg(AVTouchView view, object painted)
    {
        AVColor? seen = null;
        var stub = Touch(view);
        // Keeps the stub's current click handler so the wrapper can still call it and it can be
        // put back afterwards. Without this chaining the component's own command would not run,
        // and tests that count runs through PressedBg would see zero.
        var click = stub.OnClick;
        // The background is read before the original handler is awaited, so it reflects the
        // pressed state rather than the state after the handler completes.
        stub.OnClick = async () => { seen = Bg(painted); if (click != null) await click(); };
        await stub.Tap();
        // Restores the original handler so later taps in the same test are not sampled again.
        stub.OnClick = click;
        // seen stays null if the stub never called OnClick during the tap, so callers must expect
        // a click to happen.
        return seen!;
    }

    // ---- AVTouchView ----

    [Fact]
    public async Task Touch_view_shows_the_appearance_of_each_state()
    {
        TestPlatform.Start();
        var view = new AVTouchView(new AVLabel("x"));
        view.SetAppearance(ControlState.Pressed, new Appearance { BackgroundColor = AVColors.Red });
        view.SetAppearance(ControlState.Hovered, new Appearance { BackgroundColor = AVColors.Blue, Alpha = 0.8f });
        view.SetAppearance(ControlState.Active, new Appearance { BackgroundColor = AVColors.Green });
        view.SetAppearance(ControlState.Disabled, new Appearance { Alpha = 0.3f });
        var stub = Touch(view);

        // Colours set directly act as the normal look. The stub shows them, and the getters return
        // them rather than any state's appearance.
        view.BackgroundColor = AVColors.White;
        view.Alpha = 0.9f;
        Assert.Equal(AVColors.White, Bg(view));
        Assert.Equal(0.9f, stub.Alpha);
        Assert.Equal(AVColors.White, view.BackgroundColor);
        Assert.Equal(0.9f, view.Alpha);

        // Hovering applies both fields of the Hovered appearance, colour and alpha. Leaving hover
        // brings back White and 0.9.
        stub.Hover(true);
        Assert.Equal((AVColors.Blue, 0.8f), (Bg(view), stub.Alpha));
        stub.Hover(false);
        Assert.Equal((AVColors.White, 0.9f), (Bg(view), stub.Alpha));

        // During the click the background is red; once the tap completes it returns to white.
        Assert.Equal(AVColors.Red, await PressedBg(view, view));
        Assert.Equal(AVColors.White, Bg(view));

        // The Active appearance is shown while IsActive is true and removed when it is cleared.
        view.IsActive = true;
        Assert.True(view.IsActive);
        Assert.Equal(AVColors.Green, Bg(view));
        view.IsActive = false;
        Assert.Equal(AVColors.White, Bg(view));

        // The Disabled appearance sets only Alpha, so only alpha changes: 0.3 while disabled, then
        // back to the 0.9 set earlier.
        view.IsDisabled = true;
        Assert.True(view.IsDisabled);
        Assert.Equal(0.3f, stub.Alpha);
        view.IsDisabled = false;
        Assert.Equal(0.9f, stub.Alpha);
    }

    [Fact]
    public async Task Opacity_and_colour_effects_change_the_given_view_on_press_and_hover()
    {
        TestPlatform.Start();
        var faded = new AVLabel("a");
        var opacity = new AVTouchView(faded);
        // The opacity effect targets the inner label, not the touch view, so alpha is read from
        // the label's renderer.
        opacity.SetOpacityEffect(faded);
        var tinted = new AVLabel("b");
        var colour = new AVTouchView(tinted);
        colour.SetColorChangeEffect(tinted);

        // The click callback captures the label's alpha while the tap is in progress, which is
        // when the pressed value applies.
        float? pressedAlpha = null;
        opacity.OnClick = () => { pressedAlpha = StubRenderer.RendererOf(faded)!.Alpha; return Task.CompletedTask; };
        await Touch(opacity).Tap();
        // Hover is started after the tap and never ended, so the 0.75 checked below is read while
        // still hovered, and 0.5 is the pressed value.
        Touch(opacity).Hover(true);

        Assert.Equal(0.5f, pressedAlpha);
        Assert.Equal(0.75f, StubRenderer.RendererOf(faded)!.Alpha);

        // An OnClick is set before pressing. Touch_view_without_a_click_loses_its_pressed_look
        // shows that a null click removes the Pressed appearance, so without it no pressed colour
        // would appear.
        colour.OnClick = () => Task.CompletedTask;
        // The pressed colour lands on the tinted label and comes from the theme's chip background
        // colour. Hover uses the theme's progress bar colour instead.
        Assert.Equal(Pelbedor.Instance.Theme.ChipBackgroundColor, await PressedBg(colour, tinted));
        Touch(colour).Hover(true);
        Assert.Equal(Pelbedor.Instance.Theme.ProgressBarColor, Bg(tinted));
    }

    [Fact]
    public async Task Touch_view_runs_click_long_click_and_hover_callbacks()
    {
        TestPlatform.Start();
        var view = new AVTouchView(new AVLabel("x"));
        var log = new List<string>();
        view.OnClick = () => { log.Add("click"); return Task.CompletedTask; };
        view.OnLongClick = () => { log.Add("long"); return Task.CompletedTask; };
        view.OnHoverStarted = () => { log.Add("in"); return Task.CompletedTask; };
        view.OnHoverEnded = () => { log.Add("out"); return Task.CompletedTask; };
        var stub = Touch(view);

        await stub.Tap();
        await stub.LongTap();
        stub.Hover(true);
        stub.Hover(false);
        // After disabling, the tap below adds nothing to the log, so the log ends with exactly
        // four entries in the order the gestures were made.
        view.IsDisabled = true;
        await stub.Tap();

        Assert.Equal(["click", "long", "in", "out"], log);
    }

    [Fact]
    public void Touch_view_without_a_click_loses_its_pressed_look()
    {
        TestPlatform.Start();
        var view = new AVTouchView(new AVLabel("x"));
        view.SetAppearance(ControlState.Pressed, new Appearance { BackgroundColor = AVColors.Red });

        // Clearing the click handler also drops the Pressed entry from AppearanceForState, so a
        // view that cannot be clicked shows no pressed look.
        view.OnClick = null;

        Assert.False(view.AppearanceForState.ContainsKey(ControlState.Pressed));
    }

    [Theory]
    [InlineData(ControlState.Pressed)]
    [InlineData(ControlState.Hovered)]
    public async Task Effect_turned_off_and_on_again_comes_back(ControlState state)
    {
        TestPlatform.Start();
        var view = new AVTouchView(new AVLabel("x")) { BackgroundColor = AVColors.White };
        view.SetAppearance(state, new Appearance { BackgroundColor = AVColors.Red });
        view.OnClick = () => Task.CompletedTask;
        // Maps the theory's state to the matching switch, HasPressedEffect or HasHoverEffect, so
        // one test body covers both effects.
        void Set(bool on) { if (state == ControlState.Pressed) view.HasPressedEffect = on; else view.HasHoverEffect = on; }
        async Task<AVColor> Look()
        {
            // For Pressed the colour is sampled during a tap. For Hovered it is read while
            // hovered, and hover is ended again so the next Look starts from an unhovered view.
            if (state == ControlState.Pressed) return await PressedBg(view, view);
            Touch(view).Hover(true);
            var seen = Bg(view);
            Touch(view).Hover(false);
            return seen;
        }

        // Turning the effect off keeps the white background in that state.
        Set(false);
        Assert.Equal(AVColors.White, await Look());
        // Two offs followed by one on still bring the red look back, so repeated offs do not have
        // to be matched by the same number of ons.
        Set(false);
        Set(true);
        Assert.Equal(AVColors.Red, await Look());
    }

    // ---- AVButton ----

    [Fact]
    public async Task Button_tap_runs_its_command_with_the_pressed_colour()
    {
        TestPlatform.Start();
        var runs = 0;
        var button = new AVButton(ButtonStyle.Primary, "Save", AVColors.Red, () => { runs++; return Task.CompletedTask; });
        // The fill colour sits on the vertical stack inside the button, not on the touch view
        // itself, so backgrounds are read from the stack.
        var stack = TestPlatform.Find<AVVerticalStack>(button);

        var pressed = await PressedBg(button, stack);

        Assert.Equal(1, runs);
        // While pressed, the stack shows the given colour scaled by luminosity step 2; after
        // release it shows the plain colour again.
        Assert.Equal(AVColors.Red.ScaleLuminosity(2), pressed);
        Assert.Equal(AVColors.Red, Bg(stack));
        // The identifier is "btn." followed by the button text, and the label's text colour comes
        // from GetTextColor of the fill colour.
        Assert.Equal("btn.Save", button.Identifier);
        Assert.Equal("Save", TestPlatform.Find<AVLabel>(button).Text);
        Assert.Equal(AVColors.Red.GetTextColor(), TestPlatform.Find<AVLabel>(button).TextColor);
    }

    [Theory]
    [InlineData(Platform.Windows)]
    [InlineData(Platform.iOS)]
    public void Primary_button_colours_follow_its_state(Platform platform)
    {
        TestPlatform.Start(platform: platform);
        var color = AVColors.Red;
        var button = new AVButton(ButtonStyle.Primary, "Go", color);
        var stack = TestPlatform.Find<AVVerticalStack>(button);
        var frame = TestPlatform.Find<AVFrame>(button);
        var stub = Touch(button);
        (AVColor, AVColor, AVColor) Look() => (Bg(stack), Bg(frame), platform == Platform.iOS ? frame.BorderColor : button.BorderColor);

        // Traced with red: at rest the result is (red, step 1, step 2); hovered it is (step 1,
        // step 1, step 2); active it is (step 2, step 3, step 4).
        Assert.Equal((color, color.ScaleLuminosity(1), color.ScaleLuminosity(2)), Look());
        stub.Hover(true);
        Assert.Equal((color.ScaleLuminosity(1), color.ScaleLuminosity(1), color.ScaleLuminosity(2)), Look());
        stub.Hover(false);
        button.IsActive = true;
        Assert.Equal((color.ScaleLuminosity(2), color.ScaleLuminosity(3), color.ScaleLuminosity(4)), Look());
        // Hovering an active button leaves the active colours unchanged, so the active state takes
        // precedence over hover.
        stub.Hover(true);
        Assert.Equal((color.ScaleLuminosity(2), color.ScaleLuminosity(3), color.ScaleLuminosity(4)), Look());
        stub.Hover(false);
        button.IsActive = false;
        // Disable swaps the fill and label to the Disabled background and foreground colours;
        // Enable brings back the given colour.
        button.Disable();
        Assert.Equal(AVColors.Background(BackgroundColor.Disabled), Bg(stack));
        Assert.Equal(AVColors.Foreground(ForegroundColor.Disabled), TestPlatform.Find<AVLabel>(button).TextColor);
        button.Enable();
        Assert.Equal(color, Bg(stack));
    }

    [Fact]
    public void Button_styles_take_theme_colours_and_links_underline_on_hover()
    {
        TestPlatform.Start();
        var secondary = new AVButton(ButtonStyle.Secondary, "S", AVColors.Red);
        var tertiary = new AVButton(ButtonStyle.Tertiary, "T", AVColors.Red);
        var link = new AVButton(ButtonStyle.Link, "L", AVColors.Red);
        var linkLabel = TestPlatform.Find<AVLabel>(link);

        // Secondary buttons ignore the given red. They use the Primary background, Secondary text
        // and a border of 1, while Tertiary has no border.
        Assert.Equal(AVColors.Background(BackgroundColor.Primary), Bg(TestPlatform.Find<AVVerticalStack>(secondary)));
        Assert.Equal(AVColors.Text(TextColor.Secondary), TestPlatform.Find<AVLabel>(secondary).TextColor);
        Assert.Equal(1, secondary.BorderThickness);
        Assert.Equal(AVColors.Text(TextColor.Tertiary), TestPlatform.Find<AVLabel>(tertiary).TextColor);
        Assert.Equal(0, tertiary.BorderThickness);
        // A link's label takes the given colour directly. Hover scales it by luminosity step 1 and
        // underlines it, and leaving hover removes both.
        Assert.Equal(AVColors.Red, linkLabel.TextColor);
        Assert.Equal(TextDecorations.None, linkLabel.TextDecorations);

        Touch(link).Hover(true);
        Assert.Equal((AVColors.Red.ScaleLuminosity(1), TextDecorations.Underline), (linkLabel.TextColor, linkLabel.TextDecorations));
        Touch(link).Hover(false);
        Assert.Equal((AVColors.Red, TextDecorations.None), (linkLabel.TextColor, linkLabel.TextDecorations));

        // The colour set while the button is Secondary is the one used once its style changes to
        // Primary.
        secondary.SetColor(AVColors.Green);
        secondary.Style = ButtonStyle.Primary;
        Assert.Equal(AVColors.Green, Bg(TestPlatform.Find<AVVerticalStack>(secondary)));
    }

    [Theory]
    [InlineData(ButtonStyle.Primary, ButtonSize.Large, "A", 16f, 10f, 9f, TextStyle.Body, 1f)]
    [InlineData(ButtonStyle.Primary, ButtonSize.Medium, "A", 14f, 10f, 9f, TextStyle.Small, 1f)]
    [InlineData(ButtonStyle.Secondary, ButtonSize.Small, "A", 12f, 8f, 7f, TextStyle.Small, 1f)]
    [InlineData(ButtonStyle.Primary, ButtonSize.Large, "", 12f, 12f, 11f, TextStyle.Body, 1f)]
    [InlineData(ButtonStyle.Tertiary, ButtonSize.Medium, "", 10f, 10f, 9f, TextStyle.Small, 1f)]
    [InlineData(ButtonStyle.Primary, ButtonSize.Small, "", 8f, 8f, 7f, TextStyle.Small, 1f)]
    [InlineData(ButtonStyle.Link, ButtonSize.Large, "A", 0f, 0f, 0f, TextStyle.Body, 0f)]
    [InlineData(ButtonStyle.LinkSecondary, ButtonSize.Medium, "A", 0f, 0f, 0f, TextStyle.Small, 0f)]
    public void Button_size_and_style_set_the_padding(ButtonStyle style, ButtonSize size, string text, float side, float top, float bottom, TextStyle textStyle, float inset)
    {
        TestPlatform.Start();
        var button = new AVButton(style, text) { Size = size };

        Assert.Equal((side, top, side, bottom), Pad(TestPlatform.Find<AVHorizontalStack>(button).Padding));
        Assert.Equal((0f, 0f, 0f, inset), Pad(TestPlatform.Find<AVFrame>(button).Padding));
        Assert.Equal(textStyle, TestPlatform.Find<AVLabel>(button).Style);
        // The label is visible exactly when the text is non-empty.
        Assert.Equal(text != "", TestPlatform.Find<AVLabel>(button).IsVisible);
    }

    [Fact]
    public void Icon_button_gets_a_title_after_its_icon()
    {
        TestPlatform.Start();
        // An icon-only button takes its identifier from the icon name. Its padding matches the
        // Large, empty-text row of the padding theory, with spacing 6 and no label at all.
        var button = new AVButton(AVIcon.Search, ButtonStyle.Primary, AVColors.Red);
        var row = TestPlatform.Find<AVHorizontalStack>(button);
        Assert.Equal("btn.Search", button.Identifier);
        Assert.Equal((12f, 12f, 12f, 11f), Pad(row.Padding));
        Assert.Equal(6, row.Spacing);
        Assert.Empty(TestPlatform.Descendants(button).OfType<AVLabel>());

        // Giving the icon button text adds a label after the image. The identifier then follows
        // the text, and Medium size gives the same padding as a Medium button with text, with the
        // spacing dropping to 4.
        button.Text = "Find";
        button.Size = ButtonSize.Medium;

        // Any child that is not a label is mapped to "Image", so this checks both the order and
        // that the row holds exactly two children.
        Assert.Equal(["Image", "Find"], StubRenderer.RendererOf(row)!.Childrens.Select(c => c is AVLabel l ? l.Text : "Image"));
        Assert.Equal("btn.Find", button.Identifier);
        Assert.Equal((14f, 10f, 14f, 9f), Pad(row.Padding));
        Assert.Equal(4, row.Spacing);
        // The icon is tinted with the text colour derived from the fill colour.
        Assert.Equal(AVColors.Red.GetTextColor(), TestPlatform.Find<AVImage>(button).TintColor);
    }

    [Fact]
    public void Text_button_shows_an_icon_when_given_one()
    {
        TestPlatform.Start();
        var button = new AVButton(ButtonStyle.Primary, "Go");
        // A text button holds a hidden image from the start. Setting Icon shows that same instance
        // and changes the row spacing from 0 to 6; setting it to null hides it again.
        var image = TestPlatform.Find<AVImage>(button);
        Assert.False(image.IsVisible);
        Assert.Equal(0, TestPlatform.Find<AVHorizontalStack>(button).Spacing);

        button.Icon = AVIcon.Search;

        Assert.True(image.IsVisible);
        Assert.Equal(6, TestPlatform.Find<AVHorizontalStack>(button).Spacing);

        button.Icon = null;
        Assert.False(image.IsVisible);
    }

    [Fact]
    public void Button_rounds_all_layers_alike()
    {
        TestPlatform.Start();
        var button = new AVButton(ButtonStyle.Primary, "Go");
        var frame = TestPlatform.Find<AVFrame>(button);
        var row = TestPlatform.Find<AVHorizontalStack>(button);
        (int, int, int) Radii() => (Touch(button).Get<CornerRadius>("CornerRadius").Size, frame.CornerRadius.Size, row.CornerRadius);
        Assert.Equal((8, 8, 8), Radii());

        // Corner radius and active corners set on the button reach all three layers, replacing the
        // default radius of 8.
        button.CornerRadius = 4;
        button.ActiveCorners = [Corner.TopLeading, Corner.TopTrailing];

        Assert.Equal((4, 4, 4), Radii());
        Assert.All(new[] { Touch(button).Get<Corner[]>("ActiveCorners"), frame.ActiveCorners, row.ActiveCorners }, c => Assert.Equal([Corner.TopLeading, Corner.TopTrailing], c));
    }

    [Fact]
    public async Task Disabled_button_ignores_taps_until_enabled()
    {
        TestPlatform.Start();
        var runs = 0;
        var button = new AVButton(ButtonStyle.Primary, "Go", onClick: () => { runs++; return Task.CompletedTask; });

        // A tap on a disabled button does not run the command; after Enable the next tap does.
        button.Disable();
        await Touch(button).Tap();
        Assert.Equal(0, runs);

        button.Enable();
        await Touch(button).Tap();
        Assert.Equal(1, runs);
    }

    [Fact]
    public async Task Second_tap_is_dropped_while_the_first_command_runs()
    {
        TestPlatform.Start();
        var gate = new TaskCompletionSource();
        var runs = 0;
        var longRuns = 0;
        // The command waits on the gate, so it stays running until the gate is completed below.
        var button = new AVButton(ButtonStyle.Primary, "Go", onClick: async () => { runs++; await gate.Task; });
        button.OnButtonLongClick = () => { longRuns++; return Task.CompletedTask; };
        var stub = Touch(button);

        // The first tap is not awaited and stays in progress. The second tap and the long tap made
        // meanwhile are both dropped, so one in-flight command blocks click and long click alike.
        var first = stub.Tap();
        await stub.Tap();
        await stub.LongTap();
        Assert.Equal((1, 0), (runs, longRuns));

        // Once the first command finishes, the button takes a tap and a long tap again, which
        // brings the counts to (2, 1).
        gate.SetResult();
        await first;
        await stub.Tap();
        await stub.LongTap();
        Assert.Equal((2, 1), (runs, longRuns));
    }

    [Theory]
    [InlineData("text")]
    [InlineData("icon")]
    [InlineData("button2")]
    public async Task A_command_that_fails_leaves_the_button_taking_taps(string kind)
    {
        TestPlatform.Start();
        var runs = 0;
        // The Task.Yield makes the exception surface after the command has gone asynchronous, not
        // synchronously when it is called.
        Func<Task> fail = async () => { runs++; await Task.Yield(); throw new InvalidOperationException(); };
        AVTouchView button = kind switch
        {
            "text" => new AVButton(ButtonStyle.Primary, "Go", onClick: fail) { OnButtonLongClick = fail },
            "icon" => new AVButton(AVIcon.Search, onClick: fail) { OnButtonLongClick = fail },
            _ => new AVButton2(ButtonStyle.Primary, "OK", AVColors.Red, fail) { OnButtonLongClick = fail },
        };

        // Every gesture rethrows the command's exception to the caller. Since runs reaches 3, a
        // failed command does not leave the button blocked for later taps, for any of the three
        // button kinds.
        await Assert.ThrowsAsync<InvalidOperationException>(Touch(button).Tap);
        await Assert.ThrowsAsync<InvalidOperationException>(Touch(button).LongTap);
        await Assert.ThrowsAsync<InvalidOperationException>(Touch(button).Tap);
        Assert.Equal(3, runs);
    }

    [Fact]
    public async Task Long_click_handler_turns_right_click_on_and_runs_on_long_tap()
    {
        TestPlatform.Start();
        var button = new AVButton(ButtonStyle.Primary, "Go");
        var stub = Touch(button);
        // Right click is off while there is no long-click handler. Setting one turns it on, and
        // clearing it turns it off again.
        Assert.False(stub.Get<bool>("IsRightClickEnabled"));
        var runs = 0;

        button.OnButtonLongClick = () => { runs++; return Task.CompletedTask; };
        await stub.LongTap();

        Assert.True(stub.Get<bool>("IsRightClickEnabled"));
        Assert.Equal(1, runs);
        button.OnButtonLongClick = null;
        Assert.False(stub.Get<bool>("IsRightClickEnabled"));
    }

    [Fact]
    public async Task Button_text_colour_shows_at_once_and_the_pressed_effect_can_be_turned_off()
    {
        TestPlatform.Start();
        var button = new AVButton(ButtonStyle.Primary, "Go", AVColors.Red, () => Task.CompletedTask);
        var stack = TestPlatform.Find<AVVerticalStack>(button);

        // A text colour set on the button reaches the label at once, and the getter returns the
        // same value.
        button.TextColor = AVColors.Green;
        Assert.Equal(AVColors.Green, TestPlatform.Find<AVLabel>(button).TextColor);
        Assert.Equal(AVColors.Green, button.TextColor);

        // With the pressed effect off the stack keeps red during a tap. Turning it back on
        // restores the luminosity step 2 pressed colour.
        button.HasPressedEffect = false;
        Assert.Equal(AVColors.Red, await PressedBg(button, stack));
        button.HasPressedEffect = true;
        Assert.Equal(AVColors.Red.ScaleLuminosity(2), await PressedBg(button, stack));
    }

    [Fact]
    public void Disposed_button_drops_its_handlers()
    {
        TestPlatform.Start();
        var button = new AVButton(ButtonStyle.Primary, "Go", onClick: () => Task.CompletedTask);
        button.OnButtonLongClick = () => Task.CompletedTask;

        // Disposing clears both the click and the long-click handler properties.
        button.Dispose();

        Assert.Null(button.OnButtonClick);
        Assert.Null(button.OnButtonLongClick);
    }

    // ---- AVButton2 ----

    [Fact]
    public async Task Button2_colours_sizes_and_runs_one_command_at_a_time()
    {
        TestPlatform.Start();
        var gate = new TaskCompletionSource();
        var runs = 0;
        var button = new AVButton2(ButtonStyle.Primary, "OK", AVColors.Red, async () => { runs++; await gate.Task; });
        var label = TestPlatform.Find<AVLabel>(button);
        Assert.Equal("btn.OK", button.Identifier);
        // AVButton2 carries the fill on its own touch view, not on an inner stack, so Bg reads the
        // button itself.
        Assert.Equal((AVColors.Red, AVColors.Red.GetTextColor()), (Bg(button), label.TextColor));
        Assert.Equal((20f, 14f, 20f, 14f), Pad(Touch(button).Get<Thickness>("Padding")));

        // The default size pads (20, 14, 20, 14). Medium gives (14, 7, 14, 7) with a corner radius
        // of 17, and font size and text pass straight to the label and identifier.
        button.Size = ButtonSize.Medium;
        button.FontSize = 12;
        button.Text = "Yes";
        Assert.Equal((14f, 7f, 14f, 7f), Pad(Touch(button).Get<Thickness>("Padding")));
        Assert.Equal(17, Touch(button).Get<CornerRadius>("CornerRadius").Size);
        Assert.Equal((12, "Yes", "btn.Yes"), (label.FontSize, label.Text, button.Identifier));

        // The second tap falls while the first command is held by the gate and is dropped, and the
        // tap on the disabled button is dropped too. That leaves one run until the button is
        // enabled again.
        var first = Touch(button).Tap();
        await Touch(button).Tap();
        gate.SetResult();
        await first;
        button.Disable();
        await Touch(button).Tap();
        Assert.Equal(1, runs);
        button.Enable();
        await Touch(button).Tap();
        Assert.Equal(2, runs);
    }

    [Fact]
    public async Task Button2_pressed_effect_can_be_turned_off()
    {
        TestPlatform.Start();
        var button = new AVButton2(ButtonStyle.Primary, "OK", AVColors.Red, () => Task.CompletedTask);
        // Even an explicitly set Pressed appearance is not shown once HasPressedEffect is false;
        // the fill stays red.
        button.SetAppearance(ControlState.Pressed, new Appearance { BackgroundColor = AVColors.Green });

        button.HasPressedEffect = false;

        Assert.Equal(AVColors.Red, await PressedBg(button, button));
    }

    // ---- AVImageButton, AVIconButton, AVSmallButton ----

    [Fact]
    public async Task Image_button_runs_its_command_and_greys_out_when_disabled()
    {
        TestPlatform.Start();
        var theme = Pelbedor.Instance.Theme;
        var runs = 0;
        var button = new AVImageButton(ButtonStyle.Primary, "pic.png", "Go", AVColors.Red, () => { runs++; return Task.CompletedTask; });
        var label = TestPlatform.Find<AVLabel>(button);
        Assert.Equal((AVColors.Red, AVColors.Red.GetTextColor()), (Bg(button), label.TextColor));
        // The image is tinted with the same derived text colour as the label.
        Assert.Equal(AVColors.Red.GetTextColor(), TestPlatform.Find<AVImage>(button).TintColor);

        // The pressed fill is the red with luminosity 0.30 and the hovered fill uses 0.35. The tap
        // made inside PressedBg is the one counted by runs.
        Assert.Equal(AVColors.Red.WithLuminosity(0.30f), await PressedBg(button, button));
        Touch(button).Hover(true);
        Assert.Equal(AVColors.Red.WithLuminosity(0.35f), Bg(button));
        Touch(button).Hover(false);
        Assert.Equal(1, runs);

        // While disabled, the tap is ignored and the fill and text switch to the theme's two grey
        // shades. Enable restores red and the derived text colour.
        button.Disable();
        await Touch(button).Tap();
        Assert.Equal((1, theme.GrayShadeOne, theme.GrayShadeTwo), (runs, Bg(button), label.TextColor));

        button.Enable();
        await Touch(button).Tap();
        Assert.Equal((2, AVColors.Red, AVColors.Red.GetTextColor()), (runs, Bg(button), label.TextColor));
    }

    [Fact]
    public async Task Image_button_drops_a_second_tap_and_its_secondary_style_is_transparent()
    {
        TestPlatform.Start();
        var gate = new TaskCompletionSource();
        var runs = 0;
        var button = new AVImageButton(ButtonStyle.Secondary, "pic.png", "Go", AVColors.Red, async () => { runs++; await gate.Task; });
        // Secondary image buttons have a transparent fill. Their text colour is what
        // GetColorFromBackground returns for red over the theme's primary background with the
        // given factor.
        var text = AVColors.Red.GetColorFromBackground(Pelbedor.Instance.Theme.BackgroundPrimary, 2.4f);
        Assert.Equal((AVColors.Transparent, text), (Bg(button), TestPlatform.Find<AVLabel>(button).TextColor));

        // The second tap lands while the gated first command runs and is dropped, so only one run
        // is counted.
        var first = Touch(button).Tap();
        await Touch(button).Tap();
        gate.SetResult();
        await first;

        Assert.Equal(1, runs);
        // Clearing Source hides the image.
        button.Source = null;
        Assert.False(TestPlatform.Find<AVImage>(button).IsVisible);
    }

    [Fact]
    public async Task Icon_button_highlights_on_hover_and_shows_its_tooltip()
    {
        // StartWithPage is used because the tooltip is checked in the navigation's popup list.
        TestPlatform.StartWithPage();
        var navigation = Pelbedor.Instance.Navigation;
        var button = new AVIconButton(20) { Source = "search.png", Description = "Search" };
        // A size of 20 produces width and height requests of 36.
        Assert.Equal((36, 36), (button.WidthRequest, button.HeightRequest));

        Touch(button).Hover(true);
        // Hovering fills the button with the theme text colour at 0.2 alpha. The test then waits
        // one second before looking for the tooltip.
        Assert.Equal(Pelbedor.Instance.Theme.TextColor.MultiplyAlpha(0.2f), Bg(button));
        await Task.Delay(1000);

        // Exactly one popup is open, and it is a tooltip whose label shows the Description.
        var tip = Assert.IsType<AVToolTip>(Assert.Single(navigation.Popups));
        Assert.Equal("Search", TestPlatform.Find<AVLabel>(tip).Text);

        // Ending hover clears the fill to transparent and removes the tooltip popup.
        Touch(button).Hover(false);
        Assert.Equal(AVColors.Transparent, Bg(button));
        Assert.Empty(navigation.Popups);
    }

    [Theory]
    [InlineData("Find", 1)]
    [InlineData(null, 0)]
    public async Task Icon_button_keeps_only_its_latest_tooltip(string? latest, int shown)
    {
        TestPlatform.StartWithPage();
        var button = new AVIconButton(20) { Description = "Search" };

        // The description is replaced before hovering, so only the latest value counts. With null
        // no tooltip appears, and Assert.All passes over the empty list.
        button.Description = latest;
        Touch(button).Hover(true);
        await Task.Delay(1000);

        var popups = Pelbedor.Instance.Navigation.Popups;
        Assert.Equal(shown, popups.Count);
        Assert.All(popups, p => Assert.Equal(latest, TestPlatform.Find<AVLabel>(p).Text));
    }

    [Fact]
    public async Task Small_button_disables_and_enables()
    {
        TestPlatform.Start();
        var theme = Pelbedor.Instance.Theme;
        var runs = 0;
        var button = new AVSmallButton("Go", "pic.png", AVColors.Red, () => { runs++; return Task.CompletedTask; });
        var label = TestPlatform.Find<AVLabel>(button);
        // The first tap runs the command with the normal colours. Disabling ignores the next tap
        // and greys the fill, label and image tint with the theme's two shades.
        await Touch(button).Tap();
        Assert.Equal((1, AVColors.Red, AVColors.Red.GetTextColor()), (runs, Bg(button), label.TextColor));

        button.Disable();
        await Touch(button).Tap();
        Assert.Equal((1, theme.GrayShadeOne, theme.GrayShadeTwo), (runs, Bg(button), label.TextColor));
        Assert.Equal(theme.GrayShadeTwo, TestPlatform.Find<AVImage>(button).TintColor);

        button.Enable();
        await Touch(button).Tap();
        Assert.Equal((2, AVColors.Red, AVColors.Red.GetTextColor()), (runs, Bg(button), label.TextColor));
        // After Enable the pressed fill is red at luminosity 0.30, the same as the image button's.
        Assert.Equal(AVColors.Red.WithLuminosity(0.30f), await PressedBg(button, button));
    }

    // ---- AVButtonGroup, AVChip ----

    [Fact]
    public async Task Button_group_selects_one_button_at_a_time()
    {
        TestPlatform.Start();
        var picked = new List<(string, int)>();
        AVButtonGroup? group = null;
        // The command reads group through the captured variable, which is assigned after the
        // buttons are built. It is only called on a tap, by which time group is set.
        AVButton Make(string t) => new(ButtonStyle.Primary, t, AVColors.Red, () => { picked.Add((t, group!.SelectedIndex)); return Task.CompletedTask; });
        var buttons = new[] { Make("A"), Make("B"), Make("C") };
        group = new AVButtonGroup(buttons) { NumberOfSelections = 1 };
        var active = AVColors.Background(BackgroundColor.PrimaryPressed);

        // With one selection allowed, tapping B makes it the only active button with the
        // PrimaryPressed background. Tapping C moves the selection, and B falls back to the
        // Primary background, not to the red it was built with.
        await Touch(buttons[1]).Tap();
        Assert.Equal([false, true, false], buttons.Select(b => b.IsActive));
        Assert.Equal(active, Bg(TestPlatform.Find<AVVerticalStack>(buttons[1])));
        await Touch(buttons[2]).Tap();
        Assert.Equal([false, false, true], buttons.Select(b => b.IsActive));
        Assert.Equal(AVColors.Background(BackgroundColor.Primary), Bg(TestPlatform.Find<AVVerticalStack>(buttons[1])));
        // Each command sees SelectedIndex already pointing at its own button, so the selection is
        // updated before the command runs.
        Assert.Equal([("B", 1), ("C", 2)], picked);

        // Setting SelectedIndex to -1 clears the active state of every button.
        group.SelectedIndex = -1;
        Assert.All(buttons, b => Assert.False(b.IsActive));
    }

    [Fact]
    public async Task Button_group_without_selections_only_runs_the_commands()
    {
        TestPlatform.Start();
        var runs = 0;
        // The second button has no command, and tapping it does not fail.
        var buttons = new[] { new AVButton(ButtonStyle.Primary, "A", onClick: () => { runs++; return Task.CompletedTask; }), new AVButton(ButtonStyle.Primary, "B") };
        var group = new AVButtonGroup(buttons);

        await Touch(buttons[0]).Tap();
        await Touch(buttons[1]).Tap();

        Assert.Equal(1, runs);
        // Without NumberOfSelections, taps only run commands: SelectedIndex stays -1 and no button
        // becomes active.
        Assert.Equal(-1, group.SelectedIndex);
        Assert.All(buttons, b => Assert.False(b.IsActive));
        // The group draws a border of 1 with radius 8 and a Primary border colour fill. Its
        // buttons are switched to Secondary with no border and radius 0.
        Assert.Equal((1, 8, AVColors.Border(BorderColor.Primary)), (group.BorderThickness, StubRenderer.RendererOf(group)!.Get<CornerRadius>("CornerRadius").Size, Bg(group)));
        Assert.All(buttons, b => Assert.Equal((ButtonStyle.Secondary, 0, 0), (b.Style, b.BorderThickness, Touch(b).Get<CornerRadius>("CornerRadius").Size)));
    }

    [Fact]
    public async Task Chip_toggles_on_tap_and_shows_its_active_colour()
    {
        TestPlatform.Start();
        var primary = Pelbedor.Instance.Theme.PrimaryColor;
        var normal = AVColors.Background(BackgroundColor.Tertiary);
        var chip = new AVChip("Tag");
        // A chip's identifier is "chp." followed by its text.
        Assert.Equal("chp.Tag", chip.Identifier);

        // Each tap toggles the chip. Active shows the theme primary colour with its derived text
        // colour; inactive shows the Tertiary background.
        await Touch(chip).Tap();
        Assert.True(chip.IsActive());
        Assert.Equal((primary, primary.GetTextColor()), (Bg(chip.StackLayout), chip.Label.TextColor));
        // Hovering an active chip uses the primary colour at luminosity 0.3.
        Touch(chip).Hover(true);
        Assert.Equal(primary.WithLuminosity(0.3f), Bg(chip.StackLayout));
        Touch(chip).Hover(false);

        await Touch(chip).Tap();
        Assert.False(chip.IsActive());
        Assert.Equal((normal, normal.GetTextColor()), (Bg(chip.StackLayout), chip.Label.TextColor));

        // SetActiveColor replaces the primary colour as the active fill once the chip is set
        // active.
        chip.SetActiveColor(AVColors.Red);
        chip.SetActive(true);
        Assert.Equal(AVColors.Red, Bg(chip.StackLayout));

        // With IsActivable off a tap does not toggle, so the chip stays active.
        chip.IsActivable = false;
        await Touch(chip).Tap();
        Assert.True(chip.IsActive());
        chip.IsActivable = true;
        chip.SetActive(false);
        // A disabled chip ignores taps and is shown at alpha 0.5.
        chip.IsDisabled = true;
        await Touch(chip).Tap();
        Assert.False(chip.IsActive());
        Assert.Equal(0.5f, Touch(chip).Alpha);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task Chip_icon_comes_first_and_is_tinted_only_when_asked(bool hasTint)
    {
        TestPlatform.Start();
        var primary = Pelbedor.Instance.Theme.PrimaryColor;
        var normal = AVColors.Background(BackgroundColor.Tertiary);
        var chip = new AVChip("Tag");

        // SetIcon places the image as the first child of the stack. The image is tinted with the
        // current text colour only when tint is asked for, and is transparent otherwise.
        chip.SetIcon("tag.png", hasTint);
        var image = Assert.IsType<AVImage>(StubRenderer.RendererOf(chip.StackLayout)!.Childrens[0]);
        Assert.Equal(hasTint ? normal.GetTextColor() : AVColors.Transparent, image.TintColor);
        // Activating the chip retints the icon along with the label when tinting is on.
        await Touch(chip).Tap();
        Assert.Equal(hasTint ? primary.GetTextColor() : AVColors.Transparent, image.TintColor);
        Assert.Equal((primary, primary.GetTextColor()), (Bg(chip.StackLayout), chip.Label.TextColor));

        // A second SetIcon updates the same image's source instead of adding another child, so the
        // stack still holds the icon and the label.
        chip.SetIcon("other.png", !hasTint);
        Assert.Equal("other.png", image.Source.Value);
        Assert.Equal(2, StubRenderer.RendererOf(chip.StackLayout)!.Childrens.Count);
    }

    [Fact]
    public void Chip_colours_and_sizes()
    {
        TestPlatform.Start();
        var chip = new AVChip("Tag");
        // Default chip layout: corner radius 12 and padding 10 on the sides, 5 on top and bottom.
        Assert.Equal((12, 10f, 5f, 10f, 5f), (chip.StackLayout.CornerRadius, chip.StackLayout.Padding.Left, chip.StackLayout.Padding.Top, chip.StackLayout.Padding.Right, chip.StackLayout.Padding.Bottom));

        // SetColor sets the fill and derives the label colour from it. Hovering uses that colour
        // at luminosity 0.3.
        chip.SetColor(AVColors.Red);
        Assert.Equal((AVColors.Red, AVColors.Red.GetTextColor()), (Bg(chip.StackLayout), chip.Label.TextColor));
        Touch(chip).Hover(true);
        Assert.Equal(AVColors.Red.WithLuminosity(0.3f), Bg(chip.StackLayout));
        Touch(chip).Hover(false);

        // A text colour set through SetTextColor still applies after the text changes and after
        // SetSmall, which sets the radius to 8 and the side padding to 6.
        chip.SetTextColor(AVColors.Green);
        chip.Text = "New";
        chip.SetSmall();
        Assert.Equal((AVColors.Red, AVColors.Green), (Bg(chip.StackLayout), chip.Label.TextColor));
        Assert.Equal(("New", "chp.New", 8, 6f), (chip.Label.Text, chip.Identifier, chip.StackLayout.CornerRadius, chip.StackLayout.Padding.Left));
    }
}
