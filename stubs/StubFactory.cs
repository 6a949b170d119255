// Stand-in for the platform renderers: the IFactory an app hands to Pelbedor.Instance.Init. It
// returns an in-memory renderer for every component; ads, billing, analytics, review and update
// services show and send nothing.
using Pelbedor.Components;
using Pelbedor.Core;
using Pelbedor.Gestures;
using Pelbedor.Notifications;
using Pelbedor.Utils;
using SkiaSharp;

namespace Pelbedor.Stubs;

public class StubFactory(float density = 1) : IFactory
{
    public IAVContent? RootPage { get; private set; }
    public List<Uri> OpenedUris { get; } = [];

    /// <summary>
    /// Every renderer this factory handed out, oldest first, also those a wrapper keeps private.
    /// </summary>
    public List<StubRenderer> Renderers { get; } = [];

    /// <summary>
    /// The latest renderer of this stand-in type or renderer interface that the factory handed out.
    /// </summary>
    public T Latest<T>() where T : class => Renderers.OfType<T>().Last();

    private TInterface Make<TInterface, TStub>(Action<TStub>? init = null) where TInterface : class where TStub : StubRenderer
    {
        var renderer = StubRenderer.Make<TInterface, TStub>(init);
        // Every renderer passes through here, which lets Renderers and Latest see it.
        Renderers.Add((StubRenderer)(object)renderer);
        return renderer;
    }

    private TInterface Make<TInterface>(Action<StubRenderer>? init = null) where TInterface : class => Make<TInterface, StubRenderer>(init);

    private TInterface Settings<TInterface, TStub>(string title, string imageSource, AVColor? themeColor, string description) where TInterface : class where TStub : StubSettingsRow =>
        Make<TInterface, TStub>(r =>
        {
            r.Set("Title", title);
            r.Set("ImageSource", imageSource);
            r.Set("ThemeColor", themeColor);
            r.Set("Description", description);
        });

    public IAVActivityIndicator AVActivityIndicator(AVActivityIndicatorSize size) => Make<IAVActivityIndicator>(r => r.Set("Size", size));
    public IAVEntry AVEntry() => Make<IAVEntry, StubEntry>();
    public IAdView AdView() => Make<IAdView>();
    public IAdView InlineAdView() => Make<IAdView>();
    public IAVEditor AVEditor() => Make<IAVEditor, StubEntry>();
    public IAVSlider AVSlider() => Make<IAVSlider, StubSlider>();
    public IAVListView AVListView(Orientation orientation) => Make<IAVListView, StubListView>(r => r.Orientation = orientation);
    public IAVAudioPlayer AVAudioPlayer() => Make<IAVAudioPlayer>();
    public IAVView AVView() => Make<IAVView>();
    public IAVImage AVImage() => Make<IAVImage>();
    /// <summary>
    /// Built directly rather than through Make, so this popup never enters Renderers and Latest
    /// cannot return it.
    /// </summary>
    public IAVColorPickerNotification AVColorPickerNotification(AVColor color, bool isAlphaEnabled, string title = "", Action<AVColor>? onColorSelected = null) =>
        new AVColorPickerNotification(color, isAlphaEnabled, title, onColorSelected);
    public IAVLabel AVLabel() => Make<IAVLabel>();
    public IAVImageLabel AVImageLabel(string text, string image, int size, Distribution distribution = Distribution.Center, ImagePosition position = ImagePosition.Leading) =>
        Make<IAVImageLabel>(r =>
        {
            r.Set("Text", text);
            r.Set("Source", new AVImage.ImageSource(image));
            r.Set("ImageWidth", size);
            r.Set("ImageHeight", size);
            r.Set("Distribution", distribution);
            r.Set("Position", position);
        });
    public IAVSwitch AVSwitch() => Make<IAVSwitch, StubSwitch>();
    public ISKCanvasView SKCanvasView() => Make<ISKCanvasView, StubCanvasView>();
    public IAVDatePicker AVDatePicker() => Make<IAVDatePicker, StubDatePicker>();
    public IAVConstraintLayout AVConstraintLayout() => Make<IAVConstraintLayout, StubContainer>();
    public IAVProgressBar AVProgressBar() => Make<IAVProgressBar, StubProgressBar>();
    public IAVStack AVStack(Orientation orientation) => Make<IAVStack, StubContainer>(r => r.Orientation = orientation);
    public IAVDepthStack AVDepthStack() => Make<IAVDepthStack, StubContainer>();
    public IAVScrollView AVScrollView(Orientation orientation) => Make<IAVScrollView, StubScrollView>(r => r.Orientation = orientation);
    public IAVImagePicker AVImagePicker() => Make<IAVImagePicker, StubImagePicker>();
    public IAVFilePicker AVFilePicker() => Make<IAVFilePicker, StubFilePicker>();
    public IAVFrame AVFrame() => Make<IAVFrame, StubFrame>();
    public IAVMap AVMap(double latitude, double longitude) => Make<IAVMap, StubMap>(r =>
    {
        r.Set("Latitude", latitude);
        r.Set("Longitude", longitude);
    });
    public IAVWrapLayout AVWrapLayout() => Make<IAVWrapLayout, StubContainer>();
    public IAVResponsiveView AVResponsiveView() => Make<IAVResponsiveView, StubResponsiveView>();
    public IAVTouchView AVTouchView() => Make<IAVTouchView, StubTouchView>();
    public IAVPage AVPage() => Make<IAVPage, StubPage>();
    public IAVFlyoutPage AVFlyoutPage(AVPage page, AVPage flyoutPageProvider) => Make<IAVFlyoutPage, StubFlyoutPage>(r =>
    {
        r.Pages.Add(page);
        r.FlyoutPage = flyoutPageProvider;
    });
    public IAVNavigationController AVNavigationController(IAVPage rootPage) => Make<IAVNavigationController, StubNavigationController>(r =>
    {
        // Only an AVPage root is stacked; any other IAVPage leaves Pages empty.
        if (rootPage is AVPage page) r.Pages.Add(page);
    });
    public IAVPopup AVPopup() => Make<IAVPopup, StubPopup>();
    public IDataListView DataListView(List<string[]> list, string[] headerText) => Make<IDataListView, StubDataListView>(r =>
    {
        r.Set("Items", list);
        r.Set("HeaderText", headerText);
    });
    public IAVSegmentedControl AVSegmentedControl(params string[] items) => Make<IAVSegmentedControl, StubSegmentedControl>(r => r.Set("Titles", items));
    public IAVSegmentedControl AVSegmentedControl(int selectedIndex, SegmentedControlStyle style, params string[] segments) => Make<IAVSegmentedControl, StubSegmentedControl>(r =>
    {
        r.Set("Titles", segments);
        r.Set("SelectedIndex", selectedIndex);
        r.Set("Style", style);
    });
    public IAVJersey AVJersey() => Make<IAVJersey, StubJersey>();
    public IAVColorPicker AVColorPicker() => Make<IAVColorPicker, StubColorPicker>();
    public IAVImageGenerator AVImageGenerator(string letter, AVColor insideColor, AVColor insideStrokeColor, AVColor outsideStrokeColor, int height = 62) =>
        Make<IAVImageGenerator, StubImageGenerator>(r =>
        {
            r.Update(letter, insideColor, insideStrokeColor, outsideStrokeColor);
            r.Set("HeightRequest", height);
        });
    public IAVSettings AVSettingsNavigator(string title, string imageSource = "", AVColor? themeColor = null, string description = "") =>
        Settings<IAVSettingsNavigator, StubSettingsRow>(title, imageSource, themeColor, description);
    public IAVSettings AVSettingsMultiValue(string title, string imageSource = "", AVColor? themeColor = null, string description = "") =>
        Settings<IAVSettingsMultiValue, StubSettingsMultiValue>(title, imageSource, themeColor, description);
    public IAVSettingsBoolean AVSettingsBoolean(string title, string imageSource = "", AVColor? themeColor = null, string description = "") =>
        Settings<IAVSettingsBoolean, StubSettingsValue>(title, imageSource, themeColor, description);
    public IAVSettingsSelect AVSettingsSelect(string title, bool selected, string imageSource = "", AVColor? themeColor = null, string description = "")
    {
        var row = Settings<IAVSettingsSelect, StubSettingsValue>(title, imageSource, themeColor, description);
        row.Selected = selected;
        return row;
    }
    public IAVSettings AVSettingsButton(string title, string imageSource = "", AVColor? themeColor = null, string description = "") =>
        Settings<IAVSettings, StubSettingsRow>(title, imageSource, themeColor, description);
    public IAVSettingsText AVSettingsText(string title, string text, string imageSource = "", AVColor? themeColor = null, string description = "")
    {
        var row = Settings<IAVSettingsText, StubSettingsRow>(title, imageSource, themeColor, description);
        row.Text = text;
        return row;
    }
    public IAVSettingsEntry AVSettingsTextField(string title, string placeholder, string imageSource = "", AVColor? themeColor = null, string description = "")
    {
        var row = Settings<IAVSettingsEntry, StubSettingsValue>(title, imageSource, themeColor, description);
        row.Entry = new AVEntry { Placeholder = placeholder };
        StubRenderer.RendererOf(row)!.Set("TitleLabel", new AVLabel(title));
        return row;
    }
    public IAVSettingsSlider AVSettingsSlider(string title, string min, string max, int steps, string imageSource = "", AVColor? themeColor = null, string description = "")
    {
        var row = Settings<IAVSettingsSlider, StubSettingsValue>(title, imageSource, themeColor, description);
        var renderer = StubRenderer.RendererOf(row)!;
        renderer.Set("Min", min);
        renderer.Set("Max", max);
        renderer.Set("Steps", steps);
        return row;
    }
    public IAVSettingsKeyboard AVSettingsKeyboard(string title, List<VirtualKey> keys, string imageSource = "", AVColor? themeColor = null, string description = "")
    {
        var row = Settings<IAVSettingsKeyboard, StubSettingsValue>(title, imageSource, themeColor, description);
        StubRenderer.RendererOf(row)!.Set("Keys", keys);
        return row;
    }
    public IAVSettings AVSettingsMultiSelectionValue(string title, string imageSource = "", AVColor? themeColor = null, string description = "") =>
        Settings<IAVSettingsMultiSelectionValue, StubSettingsMultiSelection>(title, imageSource, themeColor, description);
    public IAVSettingsMinMax AVSettingsMinMax(string title, int minValue, int maxValue, int min, int max, int increases = 1, AVColor? themeColor = null, string description = "")
    {
        var row = Settings<IAVSettingsMinMax, StubSettingsMinMax>(title, "", themeColor, description);
        row.MinValue = minValue;
        row.MaxValue = maxValue;
        var renderer = StubRenderer.RendererOf(row)!;
        renderer.Set("Min", min);
        renderer.Set("Max", max);
        renderer.Set("Increases", increases);
        return row;
    }

    public IPanGestureRecognizer PanGestureRecognizer() => Make<IPanGestureRecognizer, StubPanGestureRecognizer>();

    /// <summary>
    /// In this stub the action runs at once on the calling thread and finishes before the call
    /// returns; source is ignored.
    /// </summary>
    public void BeginInvokeOnMainThread(Action action) => action();
    public void BeginInvokeOnMainThread(Action action, AVComponent source) => action();
    public void OpenUri(Uri uri) => OpenedUris.Add(uri);
    /// <summary>
    /// The version is read from the stub's own assembly, cut to two parts, for example 1.2;
    /// CurrentBuild gives its third part.
    /// </summary>
    public string CurrentVersion() => typeof(StubFactory).Assembly.GetName().Version!.ToString(2);
    public string CurrentBuild() => typeof(StubFactory).Assembly.GetName().Version!.Build.ToString();

    public void SetRootPage(IAVContent content)
    {
        RootPage = content;
        (StubRenderer.RendererOf(content) as StubNavigationController)?.ShowTop();
    }

    /// <summary>
    /// A fixed value from the constructor, 1 unless one is given.
    /// </summary>
    public float DensityPixel() => density;

    /// <summary>
    /// Creates the folder under the system temp path on every call; CreateDirectory leaves a folder
    /// that already exists as it is.
    /// </summary>
    public string GetPersonnalPath() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pelbedor")).FullName;

    public IAnalytics Analytics() => Make<IAnalytics>();
    public void ToggleFullScreen() { }
    public void PresentInterstitialAd() { }
    /// <summary>
    /// showAd is ignored; nothing is shown either way.
    /// </summary>
    public void PresentRewardedIntersitialAd(bool showAd) { }
    public Task RequestReviewIfAppropriate(bool testMode) => Task.CompletedTask;

    /// <summary>
    /// An image file on this machine, or null when there is none at that path.
    /// </summary>
    public (Uri Path, bool IsLocalDevice)? GetSkiaImagePath(string imagePath) =>
        File.Exists(imagePath) ? (new Uri(Path.GetFullPath(imagePath)), true) : null;

    public SKBitmap GetSkiaBitmap(Uri imagePath) => SKBitmap.Decode(imagePath.LocalPath);
    public void ClearCache() { }

    /// <summary>
    /// The stand-in store sells nothing: every purchase answers unpaid.
    /// </summary>
    public Task Purchase(string code, Action<bool> onPurchaseCompleted)
    {
        onPurchaseCompleted(false);
        return Task.CompletedTask;
    }

    public Task Restore(bool showAlert = false) => Task.CompletedTask;
    public void CheckIfNewUpdateIsAvailable() { }

    /// <summary>
    /// A component with no stub renderer reports (0, 0).
    /// </summary>
    public (double ViewportX, double ViewportY) GetRelativePosition(AVComponent component) => StubRenderer.RendererOf(component)?.Position ?? (0, 0);

    /// <summary>
    /// The stand-in has no animator of its own, so the library's timer runs the animation.
    /// </summary>
    public bool Animation(IAVComponent sender, Action<double> animation, double start, double end, uint duration = 250, uint refreshRate = 16, Easing? easing = null, Action? onCompletion = null) => false;
}
