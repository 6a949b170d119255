/*
 * xUnit tests that build display and layout components after starting TestPlatform and check what
 * reached each view's StubRenderer, or the stub behind it, rather than the component's own
 * properties. R finds a view's renderer, Get reads one named value from it, Children snapshots the
 * renderer's child list and All walks descendants by type. Animated results such as the progress
 * ring, indicator fade, multi bar and ticker are waited on through Until, which polls a condition,
 * and Settled, which polls until two successive reads agree. The platform is started at the top of
 * every test, directly or through the Ticker helper, and the help-label test uses StartWithPage.
 */
using Pelbedor.Components;
using Pelbedor.Core;
using Pelbedor.Notifications;
using Pelbedor.Stubs;
using Pelbedor.Utils;
using SkiaSharp;
using Xunit;

namespace Pelbedor.Tests;

/// <summary>
/// Display and layout components: labels, images, containers, progress displays, the jersey, the
/// ticker, banners and links, built as an app builds them on the stand-in platform.
/// </summary>
public class DisplayTests
{
    /// <summary>
    /// The null-forgiving operator only silences the compiler, so a view without a renderer returns
    /// null here and fails later, at the first member access on it, with a NullReferenceException.
    /// </summary>
    private static StubRenderer R(object view) => StubRenderer.RendererOf(view)!;

    /// <summary>
    /// Reads the value by name from the renderer, so a passing assertion shows the component
    /// forwarded the value to the platform side, not just stored it.
    /// </summary>
    private static T Get<T>(object view, string name) => R(view).Get<T>(name);

    /// <summary>
    /// ToList makes a new list, so a snapshot taken here does not follow later adds or removes on
    /// the renderer.
    /// </summary>
    private static List<object> Children(object view) => R(view).Childrens.Cast<object>().ToList();

    /// <summary>
    /// Several tests pick views by position with First, Last or ElementAt, so they depend on the
    /// order TestPlatform.Descendants yields.
    /// </summary>
    private static IEnumerable<T> All<T>(object view) => TestPlatform.Descendants(view).OfType<T>();

    /// <summary>
    /// Polls done every 20 ms until it returns true, failing the test once the counted waiting
    /// reaches timeout.
    /// </summary>
    private static async Task Until(Func<bool> done, int timeout = 5000)
    {
        // waited counts only the 20 ms delays, not time spent inside done, so real time can run
        // past timeout; with the default 5000 the assertion fails when waited reaches 5000, after
        // 250 delays and 251 checks.
        for (var waited = 0; !Try(done); waited += 20)
        {
            // The limit is checked after a failed try and before the delay, so done gets one more
            // try at waited equal to timeout minus 20.
            Assert.True(waited < timeout, "timed out");
            await Task.Delay(20);
        }

        // An InvalidOperationException counts as not yet true, so a condition that calls Last on a
        // sequence with no matching element, as LastPercent does before any SetPercent call, keeps
        // polling instead of failing.
        static bool Try(Func<bool> done)
        {
            try { return done(); }
            catch (InvalidOperationException) { return false; }
        }
    }

    /// <summary>
    /// Waits until the value stops changing, as an animation that has ended leaves it.
    /// </summary>
    private static async Task<T> Settled<T>(Func<T> current, Func<T, T, bool>? same = null) where T : class
    {
        // The first read happens before any delay, so the first comparison is between values 150
        // ms apart.
        var value = current();
        for (var waited = 0; ; waited += 150)
        {
            await Task.Delay(150);
            var previous = value;
            value = current();
            // The default comparison is ReferenceEquals, so a bitmap counts as settled only when
            // current returns the same object twice; a boxed float is a new object on each read,
            // which is why the ticker test passes its own comparer.
            if ((same ?? ReferenceEquals)(previous, value)) return value;
            // waited is 150 times the number of earlier loops, so the test fails on the 35th read
            // that still differs, when waited is 5100, after 5250 ms of delays.
            Assert.True(waited < 5000, "still changing");
        }
    }

    /// <summary>
    /// Only red, green and blue are compared, each within tolerance, and alpha is ignored; with the
    /// default 6 a pixel of (200, 10, 10) is near a colour of (205, 5, 10).
    /// </summary>
    private static bool Near(SKColor pixel, AVColor color, int tolerance = 6) =>
        Math.Abs(pixel.Red - color.Red) <= tolerance && Math.Abs(pixel.Green - color.Green) <= tolerance && Math.Abs(pixel.Blue - color.Blue) <= tolerance;

    // 1. Label

    [Fact]
    public void Label_sends_text_style_colour_decoration_alignment_and_lines_to_its_renderer()
    {
        TestPlatform.Start();
        var label = new AVLabel("Score", TextStyle.Title3);

        // The four defaults are compared as one tuple, so a failure shows all of them at once:
        // Start alignment and 0 minimum lines when only text and style are given.
        Assert.Equal(("Score", TextStyle.Title3, Alignment.Start, 0), (Get<string>(label, "Text"), Get<TextStyle>(label, "Style"), Get<Alignment>(label, "Alignment"), Get<int>(label, "MinimumLines")));
        // With no colour given the label's colour comes from AVColors for the primary text colour.
        Assert.Equal(AVColors.Text(TextColor.Primary), Get<AVColor>(label, "TextColor"));

        // Each setter is read back right after being set, with no refresh call, so every setter
        // must forward to the renderer by itself.
        label.TextColor = AVColors.Red;
        label.TextDecorations = TextDecorations.Underline;
        label.Alignment = Alignment.Center;
        label.MinimumLines = 2;
        label.FontAttributes = FontAttributes.Bold;

        Assert.Equal(AVColors.Red, Get<AVColor>(label, "TextColor"));
        Assert.Equal((TextDecorations.Underline, Alignment.Center, 2, FontAttributes.Bold),
            (Get<TextDecorations>(label, "TextDecorations"), Get<Alignment>(label, "Alignment"), Get<int>(label, "MinimumLines"), Get<FontAttributes>(label, "FontAttributes")));
    }

    [Fact]
    public void Disposed_label_drops_writes_and_its_getters_throw()
    {
        TestPlatform.Start();
        var label = new AVLabel("a");
        // After Dispose the label keeps no renderer to write to or read from, and the two calls
        // below check how each direction behaves.
        label.Dispose();

        // These writes must return normally, because any exception here fails the test before the
        // getter is checked.
        label.Text = "b";
        label.TextColor = AVColors.Red;

        // Unlike the setters, the Text getter throws NullReferenceException once the label is
        // disposed.
        Assert.Throws<NullReferenceException>(() => label.Text);
    }

    // 2. Images

    [Fact]
    public void Image_shows_a_file_or_an_icon_at_its_size()
    {
        TestPlatform.Start();
        // The two-number constructor sets width then height, 24 by 32, and the aspect is AspectFit
        // without being set.
        var photo = new AVImage(24, 32) { Source = "photo.png" };
        // The one-number constructor makes a square, 16 by 16, and an AVIcon source is turned into
        // a file name before reaching the renderer.
        var icon = new AVImage(16) { Source = AVIcon.Play, TintColor = AVColors.Red };

        Assert.Equal(("photo.png", 24, 32, Aspect.AspectFit), (Get<AVImage.ImageSource>(photo, "Source").Value, Get<int>(photo, "WidthRequest"), Get<int>(photo, "HeightRequest"), Get<Aspect>(photo, "Aspect")));
        Assert.Equal(("pelbedor_play.png", 16, 16), (Get<AVImage.ImageSource>(icon, "Source").Value, Get<int>(icon, "WidthRequest"), Get<int>(icon, "HeightRequest")));
        Assert.Equal(AVColors.Red, Get<AVColor>(icon, "TintColor"));
    }

    /// <summary>
    /// The icon file name gets _sm for Small and _white for a white tint, size suffix first;
    /// Regular with no tint is not among these rows.
    /// </summary>
    [Theory]
    [InlineData(AVIconSize.Small, null, "pelbedor_info_sm.png")]
    [InlineData(AVIconSize.Regular, "white", "pelbedor_info_white.png")]
    [InlineData(AVIconSize.Small, "white", "pelbedor_info_sm_white.png")]
    public void Icon_source_names_the_file_for_its_size_and_tint(AVIconSize size, string? tint, string file)
    {
        TestPlatform.Start();
        // The null-forgiving operator lets the null row pass a null tint, which must give the file
        // name with no tint suffix.
        var image = new AVImage { Source = new AVImage.ImageSource(AVIcon.Info, size, tint!) };

        Assert.Equal(file, Get<AVImage.ImageSource>(image, "Source").Value);
    }

    [Fact]
    public void Image_label_hands_its_text_image_and_size_to_the_renderer()
    {
        TestPlatform.Start();
        // The single size 20 is sent as both ImageWidth and ImageHeight, and Spacing reaches the
        // renderer as 8 without being set.
        var item = new AVImageLabel("Goals", "ball.png", 20, Distribution.Leading);

        Assert.Equal(("Goals", "ball.png", 20, 20, Distribution.Leading, 8),
            (Get<string>(item, "Text"), Get<AVImage.ImageSource>(item, "Source").Value, Get<int>(item, "ImageWidth"), Get<int>(item, "ImageHeight"), Get<Distribution>(item, "Distribution"), Get<int>(item, "Spacing")));
    }

    /// <summary>
    /// Each row pairs a platform and position style with the main picture width and the holder's
    /// left padding the round image must produce from its size of 50.
    /// </summary>
    [Theory]
    [InlineData(Platform.Windows, AVRoundImage.PositionStyle.Center, 38, 0)]
    [InlineData(Platform.Android, AVRoundImage.PositionStyle.Center, 38, 6)]
    [InlineData(Platform.iOS, AVRoundImage.PositionStyle.Full, 50, 0)]
    public async Task Round_image_sizes_its_picture_by_style_and_is_tappable_only_with_a_handler(Platform platform, AVRoundImage.PositionStyle style, int imageSize, float padding)
    {
        TestPlatform.Start(platform: platform);
        var avatar = new AVRoundImage(style, 50);
        avatar.SetImage("me.png", AVColors.Red);
        avatar.SetSecondaryImage("flag.png");
        // Views are picked by descendant order: the first frame is the round background and the
        // last frame holds the main picture, while the first image is the secondary one and the
        // last is the main one.
        var (back, secondary, holder, image) = (All<AVFrame>(avatar).First(), All<AVImage>(avatar).First(), All<AVFrame>(avatar).Last(), All<AVImage>(avatar).Last());

        // The corner radius is 25, half the 50 width, which makes the background a circle; the
        // main picture is 38 for Center and 50 for Full, and the secondary image is 40 in every
        // row.
        Assert.Equal((50, 25, imageSize, 40), (Get<int>(back, "WidthRequest"), Get<CornerRadius>(back, "CornerRadius").Size, Get<int>(image, "WidthRequest"), Get<int>(secondary, "WidthRequest")));
        // Only the Android Center row gets a left padding of 6 on the holder; Windows Center and
        // iOS Full get none.
        Assert.Equal(padding, Get<Thickness>(holder, "Padding").Left);
        // Full enlarges the picture to 1.2, and the other style leaves Scale read back as 0.
        Assert.Equal(style == AVRoundImage.PositionStyle.Full ? 1.2f : 0, Get<float>(image, "Scale"));
        // SetSecondaryImage must make the secondary image visible at full alpha as well as set its
        // source.
        Assert.Equal(("me.png", "flag.png", true, 1f), (Get<AVImage.ImageSource>(image, "Source").Value, Get<AVImage.ImageSource>(secondary, "Source").Value, secondary.IsVisible, R(secondary).Alpha));
        // GetColor hands back the colour passed to SetImage.
        Assert.Equal(AVColors.Red, avatar.GetColor());

        var taps = 0;
        // This tap happens before OnClick is set and must not throw or count, so the single
        // counted tap below proves the image reacts only once a handler exists.
        await TestPlatform.Stub<StubTouchView>(avatar).Tap();
        avatar.OnClick = () => { taps++; return Task.CompletedTask; };
        await TestPlatform.Stub<StubTouchView>(avatar).Tap();
        Assert.Equal(1, taps);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Round_icon_tints_its_icon_and_label_from_the_background(bool hasTint)
    {
        TestPlatform.Start();
        var badge = new AVRoundIcon("star.png", AVColors.Yellow, 16, hasTint, "NEW");

        Assert.Equal(("star.png", 16), (Get<AVImage.ImageSource>(badge.Image, "Source").Value, Get<int>(badge.Image, "WidthRequest")));
        // With hasTint the icon takes the text colour that contrasts with yellow; without it the
        // tint is Transparent.
        Assert.Equal(hasTint ? AVColors.Yellow.GetTextColor() : AVColors.Transparent, Get<AVColor>(badge.Image, "TintColor"));
        // The label always takes the contrasting text colour, whatever hasTint is.
        Assert.Equal(("NEW", AVColors.Yellow.GetTextColor()), (Get<string>(badge.Label, "Text"), Get<AVColor>(badge.Label, "TextColor")));
        Assert.Equal(AVColors.Yellow, Get<AVColor>(All<AVFrame>(badge).First(), "BackgroundColor"));
        // The corner radius of 8 is half the 16 passed as the icon size.
        Assert.Equal(8, Get<CornerRadius>(badge, "CornerRadius").Size);
    }

    [Fact]
    public void Image_generator_hands_the_letter_without_its_accent_and_its_colours_to_the_platform()
    {
        TestPlatform.Start();
        // The accent is removed from the letter on construction, so É is stored as E, while the
        // three colours are kept as given.
        var generator = new AVImageGenerator("É", AVColors.Red, AVColors.White, AVColors.Blue);

        Assert.Equal(("E", AVColors.Red, AVColors.White, AVColors.Blue), (generator.Letter, generator.InsideColor, generator.InsideStrokeColor, generator.OutsideStrokeColor));

        // Update replaces the letter and all three colours; Generate is then recorded by
        // StubImageGenerator with the file name as its first argument.
        generator.Update("B", AVColors.Green, AVColors.Black, AVColors.Yellow);
        generator.Generate("letter.png");
        Assert.Equal(("B", AVColors.Green), (generator.Letter, generator.InsideColor));
        Assert.Contains(TestPlatform.Stub<StubImageGenerator>(generator).Calls, c => c.Name == "Generate" && (string)c.Args[0]! == "letter.png");
    }

    // 3. Containers

    [Fact]
    public void Stack_keeps_its_children_in_order_through_add_insert_remove_and_clear()
    {
        TestPlatform.Start();
        var (a, b, c) = (new AVLabel("a"), new AVLabel("b"), new AVLabel("c"));
        // The collection initializer calls Add for a and then b, giving [a, b] before the insert.
        var stack = new AVVerticalStack { a, b };

        // Insert takes the view first and the index second; putting c at index 1 of [a, b] gives
        // [a, c, b].
        stack.Insert(c, 1);
        Assert.Equal([a, c, b], stack.ToList<object>());
        Assert.Equal(Orientation.Vertical, stack.Orientation);
        // A child's Parent is the stack's renderer, not the AVVerticalStack object itself.
        Assert.Same(stack.Renderer, a.Parent);
        // Spacing 16 with Fill distribution and Fill options are the defaults when nothing is set.
        Assert.Equal((16, Distribution.Fill, StackOptions.Fill), (Get<int>(stack, "Spacing"), Get<Distribution>(stack, "Distribution"), Get<StackOptions>(stack, "StackOptions")));

        // Remove(a) leaves [c, b] and RemoveAt(0) then drops c, leaving [b]; a removed child's
        // Parent goes back to null.
        stack.Remove(a);
        stack.RemoveAt(0);
        Assert.Equal([b], Children(stack));
        Assert.Null(a.Parent);

        stack.Clear();
        Assert.Empty(stack.Childrens);
    }

    /// <summary>
    /// A null spacing falls back to 16, while an explicit 0 is kept as 0 rather than taken as
    /// missing.
    /// </summary>
    [Theory]
    [InlineData(null, 16)]
    [InlineData(0, 0)]
    public void Horizontal_stack_takes_the_spacing_given_or_16(int? spacing, int expected)
    {
        TestPlatform.Start();
        var (a, b) = (new AVLabel("a"), new AVLabel("b"));
        var stack = new AVHorizontalStack(Distribution.Center, spacing);
        // This Add takes several views at once and keeps them in argument order.
        stack.Add(a, b);

        Assert.Equal((Orientation.Horizontal, expected, Distribution.Center), (stack.Orientation, Get<int>(stack, "Spacing"), Get<Distribution>(stack, "Distribution")));
        Assert.Equal([a, b], stack.ToList<object>());
    }

    [Fact]
    public void Depth_stack_layers_its_children_in_order()
    {
        TestPlatform.Start();
        var (back, front, badge) = (new AVFrame(), new AVLabel("x"), new AVImage());
        // SetPadding returns the stack so it can be chained; the single value 4 shows up as the
        // top of the Thickness sent to the renderer.
        var layers = new AVDepthStack(back, front).SetPadding(4);

        // Inserting at 1 puts the badge between back and front, giving [back, badge, front].
        layers.Insert(badge, 1);
        Assert.Equal([back, badge, front], layers.ToList<object>());
        Assert.Equal(4, Get<Thickness>(layers, "Padding").Top);

        // RemoveAt(0) drops back, and the renderer's child list then holds only [badge, front].
        layers.RemoveAt(0);
        Assert.Equal([badge, front], Children(layers));
    }

    [Fact]
    public void Scroll_views_hold_their_content_and_scroll_along_their_axis()
    {
        TestPlatform.Start();
        var list = new AVVerticalStack();
        var vertical = new AVVerticalScrollView { Content = list };
        var horizontal = new AVHorizontalScrollView { Content = new AVLabel("wide") };

        // ScrollTo takes x then y; each view here is moved only along its own axis, so the other
        // offset stays 0.
        vertical.ScrollTo(0, 120);
        horizontal.ScrollTo(50, 0);

        Assert.Equal((Orientation.Vertical, 0f, 120f), (vertical.Orientation, vertical.ScrollX, vertical.ScrollY));
        Assert.Equal((Orientation.Horizontal, 50f, 0f), (horizontal.Orientation, horizontal.ScrollX, horizontal.ScrollY));
        // Setting Content parents the content to the scroll view's renderer.
        Assert.Same(vertical.Renderer, list.Parent);
    }

    [Fact]
    public void Wrap_layout_spaces_its_children_by_8()
    {
        TestPlatform.Start();
        var (a, b) = (new AVLabel("a"), new AVLabel("b"));
        var wrap = new AVWrapLayout();
        wrap.Add(a, b);

        Assert.Equal(8, Get<int>(wrap, "Spacing"));
        Assert.Equal([a, b], Children(wrap));
        wrap.Clear();
        Assert.Empty(Children(wrap));
    }

    [Fact]
    public void Constraint_layout_adds_its_children_and_hands_every_constraint_to_the_renderer()
    {
        TestPlatform.Start();
        var (a, b) = (new AVLabel("a"), new AVImage());
        var layout = new AVConstraintLayout();
        // An AVConstraint built ahead of time bundles two views with two constraints and is handed
        // over whole later.
        var link = new AVConstraint(a, b, AVConstraints.TopToTop, AVConstraints.LeadingToLeading);

        layout.Add(a, b);
        // Each of the four Constraint overloads is recorded as one "Constraint" call and
        // InvalidateLayout as one more, in the order made.
        layout.Constraint(a, AVConstraints.CenterXToCenterX, AVConstraints.CenterYToCenterY);
        layout.Constraint(b, AVConstraints.Width, 40);
        layout.Constraint(b, 10, 20);
        layout.Constraint(link);
        layout.InvalidateLayout();

        Assert.Equal([a, b], layout.Childrens);
        Assert.Equal(["Constraint", "Constraint", "Constraint", "Constraint", "InvalidateLayout"], R(layout).Calls.Select(x => x.Name));
        var calls = R(layout).Calls;
        // The two constraints given for a arrive packed in one array after the view.
        Assert.Equal([a, new[] { AVConstraints.CenterXToCenterX, AVConstraints.CenterYToCenterY }], calls[0].Args);
        Assert.Equal([b, AVConstraints.Width, 40], calls[1].Args);
        Assert.Equal([b, 10, 20], calls[2].Args);
        // The prebuilt AVConstraint arrives as the first element of an AVConstraint array, and the
        // same object is passed through.
        Assert.Same(link, ((AVConstraint[])calls[3].Args[0]!)[0]);
    }

    [Fact]
    public void Responsive_view_sets_its_grid_and_fills_and_clears_its_cells()
    {
        TestPlatform.Start();
        var grid = new AVResponsiveView();
        var (main, side) = (new AVLabel("main"), new AVLabel("side"));

        // The 2 and 1 after the content size reach the renderer packed in one int array, as the
        // args assertion below shows.
        grid.SetGrid(ContentSize.Medium, 2, 1);
        // Add with no cell fills the stack read back by GetStackLayout() with no arguments, while
        // Add(side, 1, 0) fills the stack at 1, 0.
        grid.Add(main);
        grid.Add(side, 1, 0);

        Assert.Equal("SetGrid", R(grid).Calls[0].Name);
        Assert.Equal([ContentSize.Medium, new[] { 2, 1 }], R(grid).Calls[0].Args);
        Assert.Equal([main], grid.GetStackLayout()!.Childrens);
        Assert.Equal([side], grid.GetStackLayout(1, 0)!.Childrens);

        // Clearing one cell leaves the other alone: the default cell keeps main (count 1) and cell
        // 1, 0 is empty.
        grid.Clear(1, 0);
        Assert.Equal((1, 0), (grid.GetStackLayout()!.Childrens.Count, grid.GetStackLayout(1, 0)!.Childrens.Count));
        // Clear with no arguments empties every cell returned by GetStackLayouts.
        grid.Clear();
        Assert.All(grid.GetStackLayouts(), s => Assert.Empty(s.Childrens));
    }

    [Fact]
    public void Frame_holds_one_child_clipped_to_its_rounded_border()
    {
        TestPlatform.Start();
        var label = new AVLabel("in");
        // The integer Padding becomes a Thickness whose left is 8, and ClipToBounds reaches the
        // renderer as true without being set.
        var frame = new AVFrame { Content = label, Padding = 8, CornerRadius = 12, BorderThickness = 1, BorderColor = AVColors.Red };

        Assert.Same(frame.Renderer, label.Parent);
        Assert.Equal((true, 8f, 12, 1), (Get<bool>(frame, "ClipToBounds"), Get<Thickness>(frame, "Padding").Left, Get<CornerRadius>(frame, "CornerRadius").Size, Get<int>(frame, "BorderThickness")));
        Assert.Equal(AVColors.Red, Get<AVColor>(frame, "BorderColor"));

        // After Dispose a setter returns normally and WidthRequest reads 0 instead of throwing,
        // unlike the label's getter.
        frame.Dispose();
        frame.Padding = 2;
        Assert.Equal(0, frame.WidthRequest);
    }

    [Fact]
    public void Container_is_a_bordered_padded_stack_of_its_children()
    {
        TestPlatform.Start();
        var (a, b) = (new AVLabel("a"), new AVLabel("b"));
        // The constructor's views become the container's children in the order given.
        var box = new AVContainer(a, b);

        Assert.Equal([a, b], Children(box));
        // Without settings the container has padding 16, corner radius 16, border 1 and theme
        // border and background colours.
        Assert.Equal((16f, 16, 1), (Get<Thickness>(box, "Padding").Top, Get<int>(box, "CornerRadius"), Get<int>(box, "BorderThickness")));
        Assert.Equal((AVColors.Border(BorderColor.Secondary), AVColors.Background(BackgroundColor.PrimaryAlt)), (Get<AVColor>(box, "BorderColor"), Get<AVColor>(box, "BackgroundColor")));

        // RemovePadding clears both the padding and the border thickness, and SetSpacing changes
        // only the spacing.
        box.RemovePadding();
        box.SetSpacing(4);
        Assert.Equal((0f, 0, 4), (Get<Thickness>(box, "Padding").Top, Get<int>(box, "BorderThickness"), Get<int>(box, "Spacing")));
    }

    [Fact]
    public void Content_hands_out_its_renderer_and_releases_it_on_dispose()
    {
        TestPlatform.Start();
        var popup = new AVPopup();
        var renderer = R(popup);

        // Native<T> casts the renderer to the asked interface, so the popup's own interface
        // returns the renderer and an unrelated one throws InvalidCastException.
        Assert.Same(renderer, popup.Native<IAVPopup>());
        Assert.Throws<InvalidCastException>(() => popup.Native<IAVLabel>());

        // Dispose disposes the renderer and clears Renderer, so the renderer taken above is the
        // only handle left to check.
        popup.Dispose();
        Assert.True(renderer.IsDisposed);
        Assert.Null(popup.Renderer);
    }

    [Fact]
    public void Spacers_separator_view_and_key_cap_size_and_colour_themselves()
    {
        TestPlatform.Start();
        var theme = Pelbedor.Instance.Theme;

        // Both spacers default to 4 and take the size given, 10 wide or 12 high.
        Assert.Equal((4, 10), (Get<int>(new AVHorizontalSpacer(), "WidthRequest"), Get<int>(new AVHorizontalSpacer(10), "WidthRequest")));
        Assert.Equal((4, 12), (Get<int>(new AVVerticalSpacer(), "HeightRequest"), Get<int>(new AVVerticalSpacer(12), "HeightRequest")));
        var separator = new AVSeparator();
        // A separator is one unit high and coloured from the theme's SeparatorColor.
        Assert.Equal((1, theme.SeparatorColor), (Get<int>(separator, "HeightRequest"), Get<AVColor>(separator, "BackgroundColor")));
        var view = new AVView { WidthRequest = 2, HeightRequest = 8 };
        Assert.Equal((2, 8), (Get<int>(view, "WidthRequest"), Get<int>(view, "HeightRequest")));

        // The Escape key shows as the label text ESC, in bold small text.
        var key = new AVKeyboardIcon(VirtualKey.Escape);
        var label = All<AVLabel>(key).Single();
        Assert.Equal(("ESC", FontAttributes.Bold, TextStyle.Small), (Get<string>(label, "Text"), Get<FontAttributes>(label, "FontAttributes"), Get<TextStyle>(label, "Style")));
        // The key cap's background is the theme's drawer selected colour and its label uses the
        // text colour that contrasts with it.
        Assert.Equal((theme.DrawerSelectedColor, theme.DrawerSelectedColor.GetTextColor()), (Get<AVColor>(key, "BackgroundColor"), Get<AVColor>(label, "TextColor")));
        Assert.Equal((4f, 4), (Get<Thickness>(key, "Padding").Left, Get<CornerRadius>(key, "CornerRadius").Size));
    }

    // 4. Progress displays

    [Fact]
    public void Progress_bar_shows_its_percent_and_labels_in_the_theme_colour()
    {
        TestPlatform.Start();
        var bar = new AVProgressBar();
        // UpdateLabels replaces the pair set by AddLabels, so the stub holds ("0 km", "10 km").
        bar.AddLabels("0", "100");
        bar.SetPercent(40);
        bar.UpdateLabels("0 km", "10 km");

        var stub = TestPlatform.Stub<StubProgressBar>(bar);
        Assert.Equal((40, ("0 km", "10 km")), (stub.Percent, stub.Labels!.Value));
        // The bar colour comes from the theme's PrimaryColor without being set.
        Assert.Equal(Pelbedor.Instance.Theme.PrimaryColor, Get<AVColor>(bar, "ProgressColor"));
    }

    /// <summary>
    /// Finds the SKCanvasView inside the ring and returns the last bitmap its StubCanvasView drew.
    /// </summary>
    private static SKBitmap RingPicture(AVProgressRing ring) => TestPlatform.Stub<StubCanvasView>(TestPlatform.Find<SKCanvasView>(ring)).Picture!;

    /// <summary>
    /// The colour scale index falls as the percent rises: 50 uses ColorScale[3], 75 uses [2] and
    /// 100 uses [1].
    /// </summary>
    [Theory]
    [InlineData(50, 3)]
    [InlineData(75, 2)]
    [InlineData(100, 1)]
    public void Progress_ring_draws_its_value_in_the_theme_colour_scale(int percent, int scale)
    {
        TestPlatform.Start();
        var ring = new AVProgressRing();
        var track = Pelbedor.Instance.Theme.ProgressBarColor;

        ring.SetPercent(percent, "done");

        var picture = RingPicture(ring);
        var arc = Pelbedor.Instance.Theme.ColorScale[scale];
        // At the default density the picture is 60 pixels wide, so (30, 2) is the top and (30, 30)
        // the centre.
        Assert.Equal(60, picture.Width);
        Assert.Equal(percent.ToString(), Get<string>(ring.NumberLabel, "Text"));
        // The arc fills clockwise from the top: at 50 it runs down the right side to the bottom,
        // which reaches (34, 57) just right of bottom centre.
        Assert.True(Near(picture.GetPixel(30, 2), arc), "top");
        Assert.True(Near(picture.GetPixel(34, 57), arc), "bottom");
        // The upper left (11, 11) is the last quarter to fill, so only the 100 row shows the arc
        // there, while lower rows show the track colour.
        Assert.True(Near(picture.GetPixel(11, 11), percent == 100 ? arc : track), "upper left");
        // The lower left (11, 48) lies in the third quarter, covered from 75 upward and still
        // track colour at 50.
        Assert.True(Near(picture.GetPixel(11, 48), percent >= 75 ? arc : track), "lower left");
        // The centre pixel is fully transparent, so only a ring is drawn, never a filled disc.
        Assert.Equal(0, picture.GetPixel(30, 30).Alpha);
    }

    [Fact]
    public async Task Progress_ring_animates_to_its_value_or_draws_in_the_colour_given()
    {
        // Density 2 doubles the picture from 60 to 120 pixels wide.
        TestPlatform.Start(density: 2);
        var ring = new AVProgressRing();

        // A given progressColor is used in place of the theme colour scale.
        ring.SetPercent(25, progressColor: AVColors.Blue);
        var picture = RingPicture(ring);
        Assert.Equal(120, picture.Width);
        // At 25 the arc covers only the quarter from the top to the right: (115, 55) near the
        // right edge is blue, but (60, 115) at the bottom centre is not.
        Assert.True(Near(picture.GetPixel(115, 55), AVColors.Blue) && !Near(picture.GetPixel(60, 115), AVColors.Blue));

        // The number label changes to 75 at once, while the arc is redrawn over time, so the
        // picture is checked only after Settled sees the same bitmap twice.
        ring.SetPercent(75, animated: true);
        Assert.Equal("75", ring.NumberLabel.Text);
        picture = await Settled(() => RingPicture(ring));
        // After settling at 75, the lower left (21, 99) is in ColorScale[2] and the upper left
        // (21, 21) is not yet covered.
        Assert.True(Near(picture.GetPixel(21, 99), Pelbedor.Instance.Theme.ColorScale[2]) && !Near(picture.GetPixel(21, 21), Pelbedor.Instance.Theme.ColorScale[2]));
    }

    /// <summary>
    /// By descendant order the first frame's content renderer receives the SetPercent calls, and
    /// the second and third frames are the left and right bars.
    /// </summary>
    private static (AVFrame Left, AVFrame Right, StubRenderer Grid) Bars(AVComparatorBar bar)
    {
        var frames = All<AVFrame>(bar).ToList();
        return (frames[1], frames[2], R(frames[0].Content));
    }

    /// <summary>
    /// ToArray snapshots the call list before searching it; Last finds the latest SetPercent for
    /// this view by reference and throws InvalidOperationException when none exists, which Until
    /// treats as not yet.
    /// </summary>
    private static float LastPercent(StubRenderer stack, object view) =>
        (float)stack.Calls.ToArray().Last(c => c.Name == "SetPercent" && c.Args[0] == view).Args[1]!;

    /// <summary>
    /// The share is left divided by the total: 3 and 1 give 0.75; 0 and 0 give 0.5 with both shown;
    /// a side with a share of 0 is hidden.
    /// </summary>
    [Theory]
    [InlineData(3, 1, 0.75f, true, true)]
    [InlineData(0, 0, 0.5f, true, true)]
    [InlineData(0, 4, 0f, false, true)]
    [InlineData(4, 0, 1f, true, false)]
    public void Comparator_bar_splits_its_two_bars_by_the_left_share(int left, int right, float share, bool leftShown, bool rightShown)
    {
        TestPlatform.Start();
        var bar = new AVComparatorBar();
        var (leftBar, rightBar, grid) = Bars(bar);

        bar.SetPercent(left, right);
        bar.SetLabels(left, "vs", right, true);

        // The two bars always add up to 1, so the right bar's percent is one minus the left share.
        Assert.Equal((share, 1 - share), (LastPercent(grid, leftBar), LastPercent(grid, rightBar)));
        Assert.Equal((leftShown, rightShown), (leftBar.IsVisible, rightBar.IsVisible));
        // The first label shows the left share as a percent with one decimal in invariant culture,
        // for example 0.75 gives "75.0" and an even split gives "50.0".
        Assert.Equal((share * 100).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture), All<AVLabel>(bar).First().Text);
        // The separator text is the third label found under the bar.
        Assert.Equal("vs", All<AVLabel>(bar).ElementAt(2).Text);
    }

    [Theory]
    [InlineData(0, 100)]
    [InlineData(100, 0)]
    public void Comparator_bar_shows_the_full_side_after_the_other_extreme(int first, int then)
    {
        TestPlatform.Start();
        var bar = new AVComparatorBar();
        var (leftBar, rightBar, _) = Bars(bar);

        // Calling SetPercent with one value goes from one extreme straight to the other.
        bar.SetPercent(first);
        bar.SetPercent(then);

        // After the move, only the side at 100 is shown, so a bar hidden at the first extreme must
        // show again.
        Assert.Equal((then == 100, then == 0), (leftBar.IsVisible, rightBar.IsVisible));
    }

    [Fact]
    public async Task Multi_bar_splits_evenly_then_moves_to_the_percents_set()
    {
        TestPlatform.Start();
        // A Count of 3 builds three bar segments.
        var bar = new AVMultiBar { Count = 3 };
        // The bar's second child is the segment stack whose renderer records SetPercent, and its
        // first child holds two AVViews.
        var barStack = R(Children(bar)[1]);
        var segments = Children(Children(bar)[1]);

        // Before any percents are set each segment gets an even third, compared to three decimals.
        Assert.All(segments, s => Assert.Equal(1f / 3, LastPercent(barStack, s), 3));
        Assert.Equal(2, All<AVView>(Children(bar)[0]).Count());

        bar.SetColor(AVColors.Red, 0);
        bar.SetBarDetail("a.png", "Attack", 0);
        bar.SetPercents(0.5f, 0.3f, 0.2f);
        // The segments move to the new percents over time, so the check polls until all three
        // match within FloatComparer's tolerance.
        await Until(() => segments.Select(s => LastPercent(barStack, s)).SequenceEqual([0.5f, 0.3f, 0.2f], new FloatComparer()));
        Assert.Equal(AVColors.Red, Get<AVColor>(segments[0], "BackgroundColor"));
        var label = All<AVImageLabel>(bar).First();
        // SetBarDetail(image, text, 0) reaches the first AVImageLabel under the bar as its text
        // and source.
        Assert.Equal(("Attack", "a.png"), (Get<string>(label, "Text"), Get<AVImage.ImageSource>(label, "Source").Value));
    }

    /// <summary>
    /// Treats two floats as equal when they differ by less than 1e-4; every value hashes to 0, so
    /// any two values that compare equal also share a hash code.
    /// </summary>
    private class FloatComparer : IEqualityComparer<float>
    {
        public bool Equals(float x, float y) => Math.Abs(x - y) < 1e-4;
        public int GetHashCode(float obj) => 0;
    }

    /// <summary>
    /// Each row gives a value and the file name the second image must show; the value 10 leaves
    /// that source empty.
    /// </summary>
    [Theory]
    [InlineData(1, "potential_left_one.png")]
    [InlineData(4, "potential_left_two_and_half.png")]
    [InlineData(9, "potential_left_five.png")]
    [InlineData(10, "")]
    public void Potential_view_shows_half_stars_over_a_five_star_track(int value, string stars)
    {
        TestPlatform.Start();
        var potential = new AVPotentialView("", AVColors.Green, 1, AVPotentialType.Star);

        potential.SetPotentialValue(value);

        var images = All<AVImage>(potential).ToList();
        // The first image is the five-star track for every value and the second image holds the
        // stars for the value.
        Assert.Equal(("potential_left_five.png", stars), (Get<AVImage.ImageSource>(images[0], "Source").Value, Get<AVImage.ImageSource>(images[1], "Source").Value));
        // The track is tinted with the theme's LightTextColor and the stars with the colour passed
        // to the constructor.
        Assert.Equal((Pelbedor.Instance.Theme.LightTextColor, AVColors.Green), (Get<AVColor>(images[0], "TintColor"), Get<AVColor>(images[1], "TintColor")));
        // GetPotentialValue returns the value just set.
        Assert.Equal(value, potential.GetPotentialValue());
    }

    [Fact]
    public void Potential_view_of_text_type_is_a_coloured_chip()
    {
        TestPlatform.Start();
        var potential = new AVPotentialView("A+", AVColors.Green, 1, AVPotentialType.Text);

        Assert.Equal("A+", Get<string>(potential.Chip.Label, "Text"));
        Assert.Equal(AVColors.Green, potential.GetColor());
        // For the Text type the colour fills the chip's StackLayout background and is also
        // returned by GetColor.
        Assert.Equal(AVColors.Green, Get<AVColor>(potential.Chip.StackLayout, "BackgroundColor"));
    }

    [Fact]
    public async Task Page_indicator_dot_lights_up_when_active_and_fades_back()
    {
        TestPlatform.Start();
        var dot = new AVIndicator();
        // An inactive dot is 8 by 8 at alpha 0.5, coloured with the theme's TextColor.
        Assert.Equal((8, 8, 0.5f), (Get<int>(dot, "WidthRequest"), Get<int>(dot, "HeightRequest"), R(dot).Alpha));
        Assert.Equal(Pelbedor.Instance.Theme.TextColor, Get<AVColor>(dot, "BackgroundColor"));

        // Turning the dot on sets alpha to 1 at once, as the check with no wait shows, while
        // turning it off fades back and has to be polled.
        dot.IsActive = true;
        Assert.Equal(1f, R(dot).Alpha);

        dot.IsActive = false;
        await Until(() => R(dot).Alpha == 0.5f);
    }

    [Fact]
    public void Activity_indicator_runs_in_the_size_and_tint_given()
    {
        TestPlatform.Start();
        var spinner = new AVActivityIndicator(AVActivityIndicatorSize.Large) { IsRunning = true, TintColor = AVColors.Red };

        // Size and IsRunning reach the renderer as set in the initializer.
        Assert.Equal((AVActivityIndicatorSize.Large, true), (Get<AVActivityIndicatorSize>(spinner, "Size"), Get<bool>(spinner, "IsRunning")));
        Assert.Equal(AVColors.Red, Get<AVColor>(spinner, "TintColor"));
    }

    // 5. Jersey

    [Fact]
    public void Jersey_hands_its_colours_and_number_to_the_platform_and_then_a_new_number()
    {
        TestPlatform.Start();
        var jersey = new AVJersey { WidthRequest = 100, HeightRequest = 100 };

        // The arguments are the model, then colour arrays mixed with two booleans and then the
        // name and number.
        jersey.Build(2, [200, 0, 0], [0, 0, 200], [0, 200, 0], [255, 255, 255], false, [0, 0, 0], [255, 255, 0], true, [0, 0, 0], "SILVA", "10");

        var stub = TestPlatform.Stub<StubJersey>(jersey);
        Assert.Equal(("SILVA", "10", 2), (jersey.Name, jersey.Number, jersey.Model));
        // Colors counts only the colour arrays and skips the booleans, so index 5 is the sixth
        // array, [255, 255, 0].
        Assert.Equal([200, 0, 0], stub.Colors[0]);
        Assert.Equal([255, 255, 0], stub.Colors[5]);

        // Update changes only the number; the colours and name given to Build stay as they were.
        jersey.Update("7");
        Assert.Equal("7", jersey.Number);
    }

    // 6. Ticker

    private static (AVTickerViewModel, AVTicker) Ticker(params AVTickerEvent[] events)
    {
        // The helper starts the platform itself and adds every event to the model before the
        // ticker is built on it.
        TestPlatform.Start();
        var model = new AVTickerViewModel();
        foreach (var e in events) model.AddEvent(e);
        return (model, new AVTicker(model));
    }

    [Fact]
    public async Task Ticker_shows_its_first_event_then_scrolls_it_away_for_the_next()
    {
        var (model, ticker) = Ticker(new AVTickerEvent("Goal for Porto", "LIVE", "ball.png", AVColors.Blue, false),
            new AVTickerEvent("Lisbon leads", "SCORE", "cup.png", AVColors.Green, false));
        try
        {
            // The ticker appends two spaces to the event text; the first event shows at once,
            // before Start.
            Assert.Equal(("Goal for Porto  ", "LIVE", "ball.png"), (ticker.TextLabel.Text, ticker.TitleLabel.Text, Get<AVImage.ImageSource>(ticker.Image, "Source").Value));
            Assert.Equal(AVColors.White, Get<AVColor>(ticker.TitleStack, "BackgroundColor"));
            // The label's size is set on its renderer before Start.
            R(ticker.TextLabel).Resize(30, 20);

            // Start scrolls the text stack left, seen as a negative TranslationX, and then the
            // second event's text and title replace the first.
            model.Start();
            await Until(() => ticker.TextStack.TranslationX < 0);
            await Until(() => ticker.TextLabel.Text == "Lisbon leads  ");
            await Until(() => ticker.TitleLabel.Text == "SCORE");
        }
        finally { ticker.Dispose(); }
    }

    [Fact]
    public async Task Ticker_pauses_stops_and_starts_again()
    {
        var (model, ticker) = Ticker(new AVTickerEvent("Long news", "NEWS", "n.png", AVColors.Blue, false));
        try
        {
            // A width of 100000 keeps the text scrolling through the whole loop below.
            R(ticker.TextLabel).Resize(100000, 20);
            model.Start();
            await Until(() => ticker.TextStack.TranslationX < 0);

            // Pause and Stop each must halt the scroll, and Start after either must move it on.
            foreach (var halt in new Action[] { model.Pause, model.Stop })
            {
                halt();
                // The boxed offset is compared with Equals, since a new box is made on each read
                // and ReferenceEquals would never match.
                var stopped = await Settled(() => (object)ticker.TextStack.TranslationX, (a, b) => a.Equals(b));

                model.Start();
                // The offset has to drop below where it stopped, so scrolling resumes leftward.
                await Until(() => ticker.TextStack.TranslationX < (double)stopped);
            }

            // Breaking news shown while the text scrolls starts it again from the left edge.
            model.ShowBreakingNews(new AVTickerEvent("Transfer done", "FLASH", "f.png", AVColors.Green, true));
            await Until(() => ticker.TextLabel.Text == "Transfer done  ");
            await Until(() => ticker.TextStack.TranslationX < 0);
        }
        finally { ticker.Dispose(); }
    }

    [Fact]
    public async Task Ticker_cuts_in_breaking_news_under_a_red_banner()
    {
        var (model, ticker) = Ticker(new AVTickerEvent("Quiet day", "NEWS", "n.png", AVColors.Blue, false));
        try
        {
            model.Start();
            // An event marked important, added while running, cuts in ahead of the normal
            // rotation.
            model.AddEvent(new AVTickerEvent("Coach resigns", "BREAKING", "b.png", AVColors.Red, true));

            // The important title is set right away, with no wait, on a stack of the fixed colour
            // #a90007.
            Assert.Equal("BREAKING", ticker.ImportantTitleLabel.Text);
            Assert.Equal(new AVColor("#a90007"), Get<AVColor>(ticker.ImportantTitleStack, "BackgroundColor"));
            // The red title stack fades in, so the check polls until alpha passes 0.9.
            await Until(() => R(ticker.ImportantTitleStack).Alpha > 0.9f);
            await Until(() => ticker.TextLabel.Text == "Coach resigns  " && ticker.TitleLabel.Text == "BREAKING");

            // ShowBreakingNews replaces the important title at once, and the text and image follow
            // as the scroll changes over.
            model.ShowBreakingNews(new AVTickerEvent("Transfer done", "FLASH", "f.png", AVColors.Green, true));
            Assert.Equal("FLASH", ticker.ImportantTitleLabel.Text);
            await Until(() => ticker.TextLabel.Text == "Transfer done  " && Get<AVImage.ImageSource>(ticker.Image, "Source").Value == "f.png");
        }
        finally { ticker.Dispose(); }
    }

    // 7. Notices and links

    [Theory]
    [InlineData(AVBanner.BannerStyle.Normal, 0)]
    [InlineData(AVBanner.BannerStyle.Warning, 4)]
    [InlineData(AVBanner.BannerStyle.Error, 4)]
    [InlineData(AVBanner.BannerStyle.Information, 2)]
    public void Banner_style_colours_the_strip_its_message_and_its_link(AVBanner.BannerStyle style, int border)
    {
        TestPlatform.Start();
        var theme = Pelbedor.Instance.Theme;
        var banner = new AVBanner("Server down", "Retry", () => Task.CompletedTask) { Style = style };
        // Warning and Error use the theme's colours, Information a fixed dark blue and Normal the
        // theme's secondary background.
        var background = style switch
        {
            AVBanner.BannerStyle.Warning => theme.WarningColor,
            AVBanner.BannerStyle.Error => theme.ErrorColor,
            AVBanner.BannerStyle.Information => AVColors.Blue950,
            _ => theme.BackgroundSecondary
        };
        // Information text is a fixed lighter blue; every other style uses the text colour that
        // contrasts with its background.
        var text = style == AVBanner.BannerStyle.Information ? AVColors.Blue400 : background.GetTextColor();

        // The border is 0 for Normal, 4 for Warning and Error and 2 for Information.
        Assert.Equal((background, border), (Get<AVColor>(banner, "BackgroundColor"), Get<int>(banner, "BorderThickness")));
        var labels = All<AVLabel>(banner).ToList();
        // Every label, the link included, and the single image share the same text colour.
        Assert.All(labels, l => Assert.Equal(text, Get<AVColor>(l, "TextColor")));
        Assert.Equal(text, Get<AVColor>(All<AVImage>(banner).Single(), "TintColor"));
    }

    [Fact]
    public async Task Banner_link_runs_its_action_and_keeps_the_style_after_configure()
    {
        TestPlatform.Start();
        var (opened, retried) = (0, 0);
        var banner = new AVBanner("Update ready", "Open", () => { opened++; return Task.CompletedTask; }) { Style = AVBanner.BannerStyle.Warning };
        // The frame's content stack has three children while the banner has a link.
        var stack = TestPlatform.Stub<StubFrame>(banner).Content!;
        Assert.Equal(3, Children(stack).Count);
        await TestPlatform.Stub<StubTouchView>(banner.Button).Tap();

        // Configure replaces the message, link text and action, so the second tap runs only the
        // new action and each counter ends at 1.
        banner.Configure("Update failed", "Retry", () => { retried++; return Task.CompletedTask; });
        await TestPlatform.Stub<StubTouchView>(banner.Button).Tap();

        Assert.Equal((1, 1), (opened, retried));
        Assert.Equal(["Update failed", "Retry"], All<AVLabel>(banner).Select(l => l.Text));
        // The link keeps its underline and the contrasting colour of the warning background after
        // Configure.
        Assert.Equal((TextDecorations.Underline, Pelbedor.Instance.Theme.WarningColor.GetTextColor()), (Get<TextDecorations>(banner.ButtonLabel, "TextDecorations"), Get<AVColor>(banner.ButtonLabel, "TextColor")));

        // Configure with text only removes the link, leaving two children in the stack.
        banner.Configure("All good");
        Assert.Equal(2, Children(stack).Count);
        Assert.Equal("All good", banner.Text);
    }

    [Fact]
    public async Task Help_label_opens_a_bottom_sheet_with_its_title_and_content()
    {
        // StartWithPage is used here because tapping the help label has to open a popup through
        // navigation.
        TestPlatform.StartWithPage();
        var navigation = Pelbedor.Instance.Navigation;
        // The sheet's content comes from the factory passed in, called when the sheet opens.
        var help = new AVHelpLabel("What is this?", "Potential", () => new AVVerticalStack(new AVLabel("Stars rate growth")));
        Assert.Equal(("What is this?", TextDecorations.Underline), (Get<string>(help.Title, "Text"), Get<TextDecorations>(help.Title, "TextDecorations")));
        Assert.Equal("ichelp.png", Get<AVImage.ImageSource>(All<AVImage>(help).Single(), "Source").Value);

        await TestPlatform.Stub<StubTouchView>(help).Tap();

        // One tap opens exactly one popup, and it is an AVBottomSheet.
        var sheet = Assert.IsType<AVBottomSheet>(Assert.Single(navigation.Popups));
        // The sheet's labels are the help title first and then the content.
        Assert.Equal(["Potential", "Stars rate growth"], All<AVLabel>(sheet).Select(l => l.Text));

        // The first sheet is closed so that the next Assert.Single sees only the second.
        await navigation.PopNotificationAsync();
        // The string overload builds the content as a label, and an empty title hides the Title
        // label.
        var plain = new AVHelpLabel("", "Form", "Rate of recent results");
        Assert.False(plain.Title.IsVisible);
        await TestPlatform.Stub<StubTouchView>(plain).Tap();
        Assert.Equal(["Form", "Rate of recent results"], All<AVLabel>(Assert.Single(navigation.Popups)).Select(l => l.Text));
    }

    [Fact]
    public async Task Arrow_link_label_is_a_bold_text_with_a_chevron_that_taps()
    {
        TestPlatform.Start();
        var taps = 0;
        var link = new AVArrowLinkLabel("See all") { ImageSize = 20, TextColor = AVColors.Blue };
        link.OnClick = () => { taps++; return Task.CompletedTask; };

        var label = All<AVLabel>(link).Single();
        Assert.Equal(("See all", TextStyle.Title4, FontAttributes.Bold, AVColors.Blue), (Get<string>(label, "Text"), Get<TextStyle>(label, "Style"), Get<FontAttributes>(label, "FontAttributes"), Get<AVColor>(label, "TextColor")));
        // The arrow is the small right chevron icon, sized 20 by 20 from ImageSize.
        Assert.Equal(("pelbedor_chevron_right_sm.png", 20, 20), (Get<AVImage.ImageSource>(link.Arrow, "Source").Value, Get<int>(link.Arrow, "WidthRequest"), Get<int>(link.Arrow, "HeightRequest")));

        await TestPlatform.Stub<StubTouchView>(link).Tap();
        Assert.Equal(1, taps);
    }

    [Fact]
    public async Task Contact_row_runs_its_action_only_when_given_one()
    {
        TestPlatform.Start();
        var contact = new AVContact();
        var touch = TestPlatform.Stub<StubTouchView>(contact);
        var calls = 0;

        // With no action given the contact is disabled, and tapping it does nothing.
        contact.SetContact("mail.png", AVColors.Blue, "info@club.org");
        await touch.Tap();
        Assert.True(contact.IsDisabled);
        Assert.Equal("info@club.org", All<AVLabel>(contact).Single().Text);

        // Passing an action enables the row; a tap and a long tap each run it, giving 2 calls.
        contact.SetContact("phone.png", AVColors.Green, "+351 000", () => { calls++; return Task.CompletedTask; });
        await touch.Tap();
        await touch.LongTap();

        Assert.Equal(2, calls);
        Assert.False(contact.IsDisabled);
        // The row's round image takes the colour given to SetContact.
        Assert.Equal(AVColors.Green, All<AVRoundImage>(contact).Single().GetColor());
    }
}
