/*
 * Declares a page with a flyout that is also a navigation controller; SetPresented pairs the
 * presented flag with an onCompleted callback.
 */
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public interface IAVFlyoutPage : IAVContent, IAVNavigationController
    {
        public bool IsPresented { get; set; }
        public int FlyoutWidth { get; set; }
        AVPage FlyoutPage { get; }

        void SetPresented(bool isPresenter, Action onCompleted);
    }
}
