// Stand-in for the platform renderers: pages, popups and the navigation controller that shows
// them.
using Pelbedor.Components;
using Pelbedor.Core;

namespace Pelbedor.Stubs;

/// <summary>
/// A page: Rendering and FirstAppearing on its first show, Appearing on every show, Disappearing
/// when another page covers it.
/// </summary>
public class StubPage : StubFrame
{
    private AVHorizontalStack? rightBarStack, titleStack;
    private AVVerticalScrollView? scrollView;
    private bool rendered;

    public EventHandler? Appearing { get; set; }
    public EventHandler? FirstAppearing { get; set; }
    public EventHandler? Rendering { get; set; }
    public EventHandler? Disappearing { get; set; }
    public Action<IAVPage>? OnPagePushed { get; set; }
    public IAVToolbar? Toolbar { get; set; } = Make<IAVToolbar, StubRenderer>();
    public AVHorizontalStack RightBarStack => rightBarStack ??= new AVHorizontalStack();
    public AVHorizontalStack TitleStack => titleStack ??= new AVHorizontalStack();
    public AVVerticalScrollView ScrollView => scrollView ??= new AVVerticalScrollView();

    public AVIconButton AddToolbarItem(string name, string icon, Func<Task> onClick, string identifier, bool hasTint)
    {
        var button = new AVIconButton { OnClick = onClick, Source = icon };
        RightBarStack.Add(button);
        return button;
    }

    public async Task PushAsync(AVPage page, bool isLoading)
    {
        await Pelbedor.Instance.Navigation.PushAsync(page, isLoading);
        OnPagePushed?.Invoke(page);
    }

    public void Show(object page)
    {
        if (!rendered)
        {
            rendered = true;
            Rendering?.Invoke(page, EventArgs.Empty);
            FirstAppearing?.Invoke(page, EventArgs.Empty);
        }
        Appearing?.Invoke(page, EventArgs.Empty);
    }

    public void Hide(object page) => Disappearing?.Invoke(page, EventArgs.Empty);
}

/// <summary>
/// A popup: OnAppearing raises Appearing; Dismiss takes it off the navigation's popups, raises
/// Disappearing and, unless Undisposable, OnDispose.
/// </summary>
public class StubPopup : StubFrame
{
    public Action? Appearing { get; set; }
    public Action? Disappearing { get; set; }
    public Action? OnDispose { get; set; }
    public bool Undisposable { get; set; }
    public bool CloseWhenBackgroundIsClicked { get; set; }
    public AVComponent? Header { get; private set; }
    public AVComponent? Footer { get; private set; }

    public void AddHeader(AVComponent view)
    {
        Header = view;
        Adopt(view);
    }

    public void AddFooter(AVComponent view)
    {
        Footer = view;
        Adopt(view);
    }

    public void OnAppearing() => Appearing?.Invoke();

    public Task Dismiss()
    {
        Pelbedor.Instance.Navigation?.Popups.RemoveAll(x => RendererOf(x) == this);
        Disappearing?.Invoke();
        if (!Undisposable) OnDispose?.Invoke();
        return Task.CompletedTask;
    }

    public Task TapBackground() => CloseWhenBackgroundIsClicked ? Dismiss() : Task.CompletedTask;
}

/// <summary>
/// The page stack, seeded with the root page, and the popup stack above it.
/// </summary>
public class StubNavigationController : StubRenderer
{
    public List<AVPage> Pages { get; } = [];
    public List<IAVPopup> Popups { get; } = [];

    public Task PushAsync(AVPage page, bool isLoading)
    {
        if (Pages.Count > 0) Hide(Pages[^1]);
        Pages.Add(page);
        Show(page);
        return Task.CompletedTask;
    }

    public async Task PushAsync(Task<AVPage> page, bool isLoading) => await PushAsync(await page, isLoading);

    public Task ForcePush(AVPage page, bool isLoading) => PushAsync(page, isLoading);

    public async Task ForcePush(Task<AVPage> page, bool isLoading) => await PushAsync(await page, isLoading);

    public Task ForcePush(IAVPage page, bool isLoading) => page is AVPage avPage ? PushAsync(avPage, isLoading) : Task.CompletedTask;

    public Task PopAsync()
    {
        if (Pages.Count > 1)
        {
            var top = Pages[^1];
            Pages.RemoveAt(Pages.Count - 1);
            Hide(top);
            Show(Pages[^1]);
        }
        return Task.CompletedTask;
    }

    public async Task PopToRootAsync()
    {
        while (Pages.Count > 1) await PopAsync();
    }

    public void RemovePage(AVPage page) => Pages.Remove(page);

    public void RemovePage(int index) => Pages.RemoveAt(index);

    public Task PushNotificationAsync(IAVPopup popup)
    {
        Popups.Add(popup);
        (RendererOf(popup) as StubPopup)?.OnAppearing();
        return Task.CompletedTask;
    }

    public Task PopNotificationAsync() => Popups.Count > 0 ? PopNotificationAsync(Popups[^1]) : Task.CompletedTask;

    public async Task PopNotificationAsync(IAVPopup popup)
    {
        Popups.Remove(popup);
        if (RendererOf(popup) is StubPopup stub) await stub.Dismiss();
    }

    public async Task PopAllNotificationAsync()
    {
        foreach (var popup in Popups.ToList()) await PopNotificationAsync(popup);
    }

    /// <summary>
    /// Shows the top page, as the platform does when the controller becomes the root.
    /// </summary>
    public void ShowTop()
    {
        if (Pages.Count > 0) Show(Pages[^1]);
    }

    private static void Show(AVPage page) => (RendererOf(page) as StubPage)?.Show(page);

    private static void Hide(AVPage page) => (RendererOf(page) as StubPage)?.Hide(page);
}

public class StubFlyoutPage : StubNavigationController
{
    public AVPage? FlyoutPage { get; set; }
    public bool IsPresented { get; set; }

    public void SetPresented(bool isPresenter, Action onCompleted)
    {
        IsPresented = isPresenter;
        onCompleted?.Invoke();
    }
}
