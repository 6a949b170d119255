/*
 * Page with a side flyout whose state and navigation stack live in the renderer from the factory.
 * This class forwards each call, adding only null checks on pushes, and Pages and Popups hand back
 * the renderer's own lists.
 */
using Pelbedor.Core;
using Pelbedor.Notifications;
using Pelbedor.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelbedor.Components
{
    public class AVFlyoutPage : AVContent, IAVFlyoutPage
    {
        IAVFlyoutPage Renderer => (IAVFlyoutPage)base.Renderer;
        public bool IsPresented { get => Renderer.IsPresented; set => Renderer.IsPresented = value; }
        public int FlyoutWidth { get => Renderer.FlyoutWidth; set => Renderer.FlyoutWidth = value; }
        public List<AVPage> Pages { get => Renderer.Pages; }
        public List<IAVPopup> Popups { get => Renderer.Popups; }
        public AVPage FlyoutPage { get => Renderer.FlyoutPage; }
        /// <summary>
        /// Both pages are passed straight to the factory.
        /// </summary>
        public AVFlyoutPage(AVPage page, AVPage flyoutPageProvider) : base(Pelbedor.Instance.Factory.AVFlyoutPage(page, flyoutPageProvider))
        {

        }
        public void SetPresented(bool isPresented, Action onCompleted)
        {
            Renderer.SetPresented(isPresented, onCompleted);
        }

        /// <summary>
        /// Awaits the page task first, and a task that yields null ends here without navigating.
        /// </summary>
        public async Task ForcePush(Task<AVPage> page, bool isLoading = true)
        {
            var waitedPage = await page;
            if (waitedPage == null) return;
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
        /// <summary>
        /// Only a null task is filtered here. The task itself goes to the renderer, so unlike
        /// ForcePush its result is not checked at this level.
        /// </summary>
        public async Task PushAsync(Task<AVPage> page, bool isLoading = true)
        {
            if (page == null) return;

            await Renderer.PushAsync(page, isLoading);
        }

        /// <summary>
        /// A null page returns without navigating.
        /// </summary>
        public async Task PushAsync(AVPage page, bool isLoading = true)
        {
            if (page == null) return;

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

        /// <summary>
        /// Popups are pushed and removed as notifications. The parameterless PopNotificationAsync
        /// leaves the choice of which one to remove to the renderer.
        /// </summary>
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
        /// <summary>
        /// Removal by page or by index is left to the renderer.
        /// </summary>
        public void RemovePage(AVPage page)
        {
            Renderer.RemovePage(page);
        }
        public void RemovePage(int index)
        {
            Renderer.RemovePage(index);
        }
    }
}
