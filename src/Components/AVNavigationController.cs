/*
 * Wraps a platform renderer made by the shared factory, and passes page stack, popup and removal
 * calls on to it. The Task-taking overloads wait for the page first and drop a null result, and
 * PushAsync also ignores a null page. Pages and Popups expose the renderer's own lists.
 */
using System.Linq;
using Pelbedor.Core;

namespace Pelbedor.Components;

public class AVNavigationController : AVContent, IAVNavigationController
{
    private IAVNavigationController Renderer => (IAVNavigationController)base.Renderer;

    public List<AVPage> Pages => Renderer.Pages;

    public List<IAVPopup> Popups => Renderer.Popups;

    public AVNavigationController(IAVPage rootPage) : base(Pelbedor.Instance.Factory.AVNavigationController(rootPage))
    {
    }

    public async Task ForcePush(Task<AVPage> page, bool isLoading = true)
    {
        // The page is built before anything reaches the renderer, so a slow page load delays the
        // push.
        var waitedPage = await page;
        if (waitedPage is null) return;

        await Renderer.ForcePush(waitedPage, isLoading);
    }

    public async Task ForcePush(AVPage page, bool isLoading = true)
    {
        await Renderer.ForcePush(page, isLoading);
    }

    public async Task ForcePush(IAVPage page, bool isLoading = true)
    {
        await Renderer.ForcePush(page, isLoading);
    }

    public async Task PushAsync(Task<AVPage> page, bool isLoading = true)
    {
        var waitedPage = await page;
        if (waitedPage is null) return;

        // Goes through the AVPage overload, so its null check applies as well.
        await PushAsync(waitedPage, isLoading);
    }

    public async Task PushAsync(AVPage page, bool isLoading = true)
    {
        if (page is null) return;
        await Renderer.PushAsync(page, isLoading);
    }

    public async Task PopAsync()
    {
        await Renderer.PopAsync();
    }

    public async Task PopNotificationAsync()
    {
        await Renderer.PopNotificationAsync();
    }

    public async Task PopAllNotificationAsync()
    {
        await Renderer.PopAllNotificationAsync();
    }

    public async Task PushNotificationAsync(IAVPopup popup)
    {
        await Renderer.PushNotificationAsync(popup);
    }

    public async Task PopNotificationAsync(IAVPopup popup)
    {
        await Renderer.PopNotificationAsync(popup);
    }

    public async Task PopToRootAsync()
    {
        await Renderer.PopToRootAsync();
    }

    public void RemovePage(AVPage page)
    {
        Renderer.RemovePage(page);
    }

    public void RemovePage(int index)
    {
        Renderer.RemovePage(index);
    }

    /// <summary>
    /// Colors only the page at the end of Pages; Last() throws InvalidOperationException when the
    /// list is empty.
    /// </summary>
    public void SetToolbarColor(AVColor color)
    {
        Pages.Last().SetThemeColor(color);
    }
}
