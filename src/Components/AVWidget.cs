/*
 * Gives composed views a theme, a content size, a lock object and awaitable navigation calls.
 * Refresh, Dispose and OnRendering are empty hooks that a subclass may override.
 */
using Pelbedor.Core;
using Pelbedor.Theme;

namespace Pelbedor.Components;
/// <summary>
/// Base for composed views. Subclasses supply View; navigation helpers forward to the shared
/// Pelbedor instance's navigation.
/// </summary>
public abstract class AVWidget
{
    public abstract AVComponent View { get; }
    /// <summary>
    /// Read from the shared instance on every access, unlike ContentSize.
    /// </summary>
    public PelbedorTheme Theme => Pelbedor.Instance.Theme;
    public virtual void Refresh(object widgetModel = null) { }
    public virtual void Dispose() { }
    public virtual void OnRendering() { }

    public async Task PopAsync()
    {
        await Pelbedor.Instance.Navigation.PopAsync();
    }

    public async Task PushAsync(AVPage page, bool isLoading = true)
    {
        await Pelbedor.Instance.Navigation.PushAsync(page, isLoading);
    }

    public async Task PushAsync(Task<AVPage> page, bool isLoading = true)
    {
        await Pelbedor.Instance.Navigation.PushAsync(page, isLoading);
    }

    public async Task PopNotificationAsync()
    {
        await Pelbedor.Instance.Navigation.PopNotificationAsync();
    }

    public async Task PushNotificationAsync(IAVPopup popup)
    {
        // A null popup returns a completed task without reaching navigation.
        if (popup == null) return;
        await Pelbedor.Instance.Navigation.PushNotificationAsync(popup);
    }
    protected AVLockObject Lock { get; set; } = new AVLockObject();
    /// <summary>
    /// Read from the shared instance once, when the widget is constructed, and this class never
    /// reads it again, so the property keeps that value until it is set.
    /// </summary>
    public ContentSize ContentSize { get; set; } = Pelbedor.Instance.ContentSize;
    protected AVWidget()
    {
    }
}
