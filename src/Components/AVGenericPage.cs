/*
 * Page that shows one component, either added at once or built by a provider on first render, and
 * runs optional callbacks when it appears or disappears.
 */
using Pelbedor.Core;
using Pelbedor.Notifications;
using Pelbedor.Utils;
using System;
using System.Threading.Tasks;

namespace Pelbedor.Components
{
    public class AVGenericPage : AVPage
    {
        public Action OnAppearingAction { get; set; }
        public Action OnDisapearingAction { get; set; }
        /// <summary>
        /// Called on the first OnRendering only, then cleared so later renders add nothing.
        /// </summary>
        private Func<AVComponent> ViewProvider {  get; set; }   

        /// <summary>
        /// The view, if any, is added at (0, 0) straight away. Null leaves the page empty.
        /// </summary>
        public AVGenericPage(string title, AVComponent view = null)
        {
            SetTitle(title);
            if(view != null) Add(view, 0, 0);
        }
        public AVGenericPage(string title, Func<AVComponent> viewProvider)
        {
            SetTitle(title);
            ViewProvider = viewProvider;
        }

        /// <summary>
        /// Base rendering runs before the provided view is added.
        /// </summary>
        protected override void OnRendering()
        {
            base.OnRendering();
            if (ViewProvider != null)
            {
                Add(ViewProvider(), 0, 0);
                ViewProvider = null;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The optional callback runs after the base handler.
            if (OnAppearingAction != null)
            {
                OnAppearingAction();
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if(OnDisapearingAction != null)
            {
                OnDisapearingAction();
            }
        }
        /// <summary>
        /// Converts the icon to its small-size path and reuses the string overload's arguments.
        /// </summary>
        public AVIconButton AddToolbarItem(string name, AVIcon icon, Func<Task> onClick)
        {
            return AddToolbarItem(name, icon.Path(AVIconSize.Small), onClick,"", true);
        }
        public AVIconButton AddToolbarItem(string name, string icon, Func<Task> onClick)
        {
            return AddToolbarItem(name, icon, onClick, "", true);
        }
        /// <summary>
        /// Removes padding before switching on list mode.
        /// </summary>
        public void SetFullListMode()
        {
            Padding = 0;
            base.SetListMode();
        }
    }
}
