/*
 * Declares a navigation controller that keeps pages and popups in separate lists: pages are
 * pushed, popped, removed or popped to root, and popups are pushed and popped through the
 * notification methods.
 */
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public interface IAVNavigationController : IAVContent
    {
        List<AVPage> Pages { get; }
        List<IAVPopup> Popups { get; }


        /// <summary>
        /// ForcePush and PushAsync also accept a Task&lt;AVPage&gt;, so a caller can pass a page
        /// that is still being built; isLoading defaults to true in every push overload.
        /// </summary>
        Task ForcePush(Task<AVPage> page, bool isLoading = true);
        Task ForcePush(AVPage page, bool isLoading = true);
        Task ForcePush(IAVPage page, bool isLoading = true);
        Task PushAsync(Task<AVPage> page, bool isLoading = true);
        Task PushAsync(AVPage page, bool isLoading = true);
        Task PopAsync();
        Task PopNotificationAsync();
        Task PopNotificationAsync(IAVPopup popup);
        Task PopAllNotificationAsync();
        Task PushNotificationAsync(IAVPopup popup);
        Task PopToRootAsync();
        void RemovePage(AVPage page);
        void RemovePage(int index);
    }
}
