/*
 * Contract that the platform layer implements to create component renderers and to provide app
 * services. Component constructors such as AVActivityIndicator, AVWrapLayout, DataListView and
 * SKCanvasView call the matching method on Pelbedor.Instance.Factory and wrap the object it
 * returns, so each method must return an object implementing the named interface. The remaining
 * members cover main-thread dispatch, URIs, version strings, paths, analytics, ads, store
 * purchases, Skia images, positions and animation.
 */
using Pelbedor.Components;
using Pelbedor.Core;
using Pelbedor.Gestures;
using Pelbedor.Notifications;
using Pelbedor.Utils;
using SkiaSharp;
using System.Diagnostics.CodeAnalysis;
namespace Pelbedor;

public interface IFactory
{
    // COMPONENTS
    IAVActivityIndicator AVActivityIndicator(AVActivityIndicatorSize size);
    IAVEntry AVEntry();
    IAdView AdView();
    IAdView InlineAdView();
    IAVEditor AVEditor();
    IAVSlider AVSlider();
    IAVListView AVListView(Orientation orientation);
    IAVAudioPlayer AVAudioPlayer();
    IAVView AVView();
    IAVImage AVImage();
    /// <summary>
    /// The title defaults to empty and the selection callback to null.
    /// </summary>
    IAVColorPickerNotification AVColorPickerNotification(AVColor color, bool isAlphaEnabled, string title = "", Action<AVColor> onColorSelected = null);
    IAVLabel AVLabel();
    /// <summary>
    /// Distribution defaults to Center and the image position to Leading.
    /// </summary>
    IAVImageLabel AVImageLabel(string text, string image, int size, Distribution distribution = Distribution.Center, ImagePosition position = ImagePosition.Leading);
    IAVSwitch AVSwitch();
    ISKCanvasView SKCanvasView();
    IAVDatePicker AVDatePicker();
    IAVConstraintLayout AVConstraintLayout();
    IAVProgressBar AVProgressBar();
    IAVStack AVStack(Orientation orientation);
    IAVDepthStack AVDepthStack();
    IAVScrollView AVScrollView(Orientation orientation);
    IAVImagePicker AVImagePicker();
    IAVFilePicker AVFilePicker();
    IAVFrame AVFrame();
    IAVMap AVMap(double latitude, double longitude);
    IAVWrapLayout AVWrapLayout();
    IAVResponsiveView AVResponsiveView();
    IAVTouchView AVTouchView();
    IAVPage AVPage();
    IAVFlyoutPage AVFlyoutPage(AVPage page, AVPage flyoutPageProvider);
    IAVNavigationController AVNavigationController(IAVPage rootPage);
    IAVPopup AVPopup();
    /// <summary>
    /// Receives the rows and headers given to the DataListView constructor, and the returned
    /// renderer then gets every forwarded DataListView call.
    /// </summary>
    IDataListView DataListView(List<string[]> list, string[] headerText);
    IAVSegmentedControl AVSegmentedControl(params string[] items);
    /// <summary>
    /// This overload takes an initial selected index and a style as well as the segment titles.
    /// </summary>
    IAVSegmentedControl AVSegmentedControl(int selectedIndex, SegmentedControlStyle style, params string[] segments);
    IAVJersey AVJersey();
    IAVColorPicker AVColorPicker();
    /// <summary>
    /// The height defaults to 62.
    /// </summary>
    IAVImageGenerator AVImageGenerator(string letter, AVColor insideColor, AVColor insideStrokeColor, AVColor outsideStrokeColor, int height = 62);
    /// <summary>
    /// Each settings factory takes a title, with the image source and description defaulting to
    /// empty and the theme colour to null.
    /// </summary>
    IAVSettings AVSettingsNavigator(string title, string imageSource = "", AVColor themeColor = null, string description = "");
    IAVSettings AVSettingsMultiValue(string title, string imageSource = "", AVColor themeColor = null, string description = "");
    IAVSettingsBoolean AVSettingsBoolean(string title, string imageSource = "", AVColor themeColor = null, string description = "");
    IAVSettingsSelect AVSettingsSelect(string title, bool selected, string imageSource = "", AVColor themeColor = null, string description = "");
    IAVSettings AVSettingsButton(string title, string imageSource = "", AVColor themeColor = null, string description = "");
    IAVSettingsText AVSettingsText(string title, string text, string imageSource = "", AVColor themeColor = null, string description = "");
    IAVSettingsEntry AVSettingsTextField(string title, string placeholder, string imageSource = "", AVColor themeColor = null, string description = "");
    IAVSettingsSlider AVSettingsSlider(string title, string min, string max, int steps, string imageSource = "", AVColor themeColor = null, string description = "");
    IAVSettingsKeyboard AVSettingsKeyboard(string title, List<VirtualKey> keys, string imageSource = "", AVColor themeColor = null, string description = "");
    IAVSettings AVSettingsMultiSelectionValue(string title, string imageSource = "", AVColor themeColor = null, string description = "");
    /// <summary>
    /// This settings factory takes no image source, and its increases argument defaults to 1.
    /// </summary>
    IAVSettingsMinMax AVSettingsMinMax(string title, int minValue, int maxValue, int min, int max, int increases = 1, AVColor themeColor = null, string description = "");
    // GESTURE
    [RequiresUnreferencedCode("This API supports the framework for Gestures Implementation and isn't compatible with trimming.")]
    IPanGestureRecognizer PanGestureRecognizer();
    // APP
    void BeginInvokeOnMainThread(Action action);
    /// <summary>
    /// This overload also takes a component along with the action.
    /// </summary>
    void BeginInvokeOnMainThread(Action action, AVComponent source);
    void OpenUri(Uri uri);
    string CurrentVersion();
    string CurrentBuild();
    void SetRootPage(IAVContent content);
    float DensityPixel();
    string GetPersonnalPath();
    IAnalytics Analytics();
    void ToggleFullScreen();
    void PresentInterstitialAd();
    void PresentRewardedIntersitialAd(bool showAd);
    Task RequestReviewIfAppropriate(bool testMode);
    (Uri Path, bool IsLocalDevice)? GetSkiaImagePath(string imagePath);
    /// <summary>
    /// Takes a Uri, the type of the Path element that GetSkiaImagePath returns.
    /// </summary>
    SKBitmap GetSkiaBitmap(Uri imagePath);
    void ClearCache();
    /// <summary>
    /// The completion callback receives a bool.
    /// </summary>
    Task Purchase(string code, Action<bool> onPurchaseCompleted);
    Task Restore(bool showAlert = false);
    void CheckIfNewUpdateIsAvailable();
    /// <summary>
    /// The attribute gives callers of GetRelativePosition a trimming warning; the result is a pair
    /// of viewport coordinates.
    /// </summary>
    [RequiresUnreferencedCode("This API supports the framework for animation and isn't compatible with trimming.")]
    (double ViewportX, double ViewportY) GetRelativePosition(AVComponent component);
    /// <summary>
    /// Defaults are a duration of 250, a refresh rate of 16, no easing and no completion action;
    /// the result is a bool.
    /// </summary>
    bool Animation(IAVComponent sender, Action<double> animation, double start, double end, uint duration = 250, uint refreshRate = 16, Easing easing = null, Action onCompletion = null);
}
