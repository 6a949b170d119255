/*
 * Keeps one page per supplied view stacked in the same space, each inside its own horizontal
 * container embedded over a shared loading indicator, and shows one page at a time. Select fades
 * the chosen container in and the others out, inserts a view into its container only the first
 * time that page is selected, scrolls the enclosing scroll view to the top and then calls
 * OnTabSelected. OnTabRendered fires at most once per page, after its view is first inserted.
 * Connect ties Select to a segmented control or to a bottom navigation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelbedor.Core;
using Pelbedor.Utils;

namespace Pelbedor.Components
{
    public class AVTabContainer : AVConstraintLayout
    {
        /// <summary>
        /// Index shown before the latest Select, used to choose the direction in which pages are
        /// visited.
        /// </summary>
        private int PreviousIndex { get; set; } = 0;
        public int SelectedIndex { get; set; }
        private AVComponent[] Views { get; set; }
        /// <summary>
        /// IsLoaded[i] becomes true once Select schedules the insertion of view i, and
        /// IsRendered[i] once OnTabRendered has run for it. Both lists hold one entry per view.
        /// </summary>
        private List<bool> IsLoaded { get; set; }
        private List<bool> IsRendered { get; set; }
        private AVActivityIndicator Loader { get; set; }
        private List<AVHorizontalStack> ViewContainers { get; set; } = new List<AVHorizontalStack>();

        private System.Action<int> _OnTabRendered { get; set; }
        public Action<int> OnTabRendered
        {
            get { return _OnTabRendered; }
            set
            {
                // Only the first assignment catches up. If the selected page was loaded before any
                // handler existed, the handler is queued on the main thread for that page, so the
                // initial page is not missed. Later assignments just replace the handler.
                if (_OnTabRendered == null)
                {
                    int index = SelectedIndex;
                    if (IsLoaded[index])
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (!IsRendered[index])
                            {
                                value?.Invoke(index);
                                IsRendered[index] = true;
                            }
                        });
                    }
                }
                _OnTabRendered = value;
            }
        }
        public Action<int> OnTabSelected { get; set; }

        /// <summary>
        /// Each view gets a container and two false flags. Select then shows the initial page
        /// without animation, and that call is not awaited.
        /// </summary>
        public AVTabContainer(int index, params AVComponent[] views)
        {
            Views = views;
            IsLoaded = new List<bool>();
            IsRendered = new List<bool>();
            AVVerticalStack LoaderContainer = new AVVerticalStack() { Padding = new Thickness(0, 64) }; // Add Padding so that we start loading in the middle of the screen.
            Loader = new AVActivityIndicator(AVActivityIndicatorSize.Normal) { IsRunning = false, TintColor = Pelbedor.Instance.Theme.LightTextColor };
            AVFrame LoaderHorizontalContainer = new AVFrame() { HeightRequest = 64, WidthRequest = 64, };
            LoaderHorizontalContainer.Content = Loader;
            LoaderContainer.Add(LoaderHorizontalContainer);
            Add(LoaderContainer);
            Constraint(new AVConstraint(LoaderContainer, null, AVConstraints.Embed));
            for (int i = 0; i < Views.Length; i++)
            {
                IsLoaded.Add(false);
                IsRendered.Add(false);
                var container = new AVHorizontalStack() { Distribution = Distribution.Leading };
                ViewContainers.Add(container);
                Add(container);
                Constraint(new AVConstraint(container, null, AVConstraints.Embed));
            }
            Select(index, false);
        }
        public void SetDistribution(params Distribution[] distributions)
        {
            // Entry i applies to container i. An array longer than the number of views runs past
            // the container list and throws.
            for (int i = 0; i < distributions.Length; i++)
            {
                ViewContainers[i].Distribution = distributions[i];
            }
        }
        public void Connect(AVSegmentedControl tabs)
        {
            tabs.OnTabSelected = async () =>
            {
                await this.Select(tabs.SelectedIndex, true);
            };
        }
        public void Connect(IAVBottomNavigation tabs)
        {
            // Re-registers each tab with no action but with highlighting, so a click marks the tab
            // active and then reaches the OnTabSelected handler set below.
            for (int i = 0; i < tabs.Count; i++)
            {
                tabs.SetOnClick(i, null, true);
            }
            tabs.OnTabSelected = async () =>
            {
                await Select(tabs.SelectedTab, true);
                await Task.Delay(100);
            };
        }

        private async Task ScrollToMinimum()
        {
            this.FindParentOfType<IAVScrollView>()?.ScrollTo(0, 0);
        }
        public async Task Select(int index, bool animate = true)
        {

            PreviousIndex = SelectedIndex;
            SelectedIndex = index;
            // Captured before the flag is set further down, so the first selection of a page
            // awaits its fade-in and later selections do not.
            bool isLoaded = IsLoaded[index];
            if (animate)
            {
                // Selecting the page that is already shown never animates.
                animate = PreviousIndex != SelectedIndex;
            }
            // fade out
            bool isRight = SelectedIndex > PreviousIndex;
            // Pages are visited from left to right when moving to a higher index and from right to
            // left otherwise, so moving from 2 to 0 visits 2, 1, 0. Hides are not awaited, so
            // their fades overlap the fade-in.
            for (int count = Views.Length, i = 0; i < count; i++)
            {
                int pageIndex = i;
                if (!isRight)
                {
                    pageIndex = count - 1 - i;
                }
                if (pageIndex == index)
                {
                    if (isLoaded)
                    {
                        Show(pageIndex, animate);
                    }
                    else
                    {
                        await Show(pageIndex, animate);
                    }

                }
                else if (Views[pageIndex].IsVisible)
                { // Hide other views
                    Hide(pageIndex, animate);
                }
            }

            // The flag is set before the queued insertion runs, so a second Select in between does
            // not add the view twice.
            if (!IsLoaded[index])
            {
                IsLoaded[index] = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    ViewContainers[index].Add(this.Views[index]);
                    ViewContainers[index].InvalidateLayout();
                    if (OnTabRendered != null && !IsRendered[index])
                    {
                        OnTabRendered(index);
                        IsRendered[index] = true;
                    }
                });

                ScrollToMinimum();
            }
            else
            {
                await ScrollToMinimum();
            }
            // Without a loader renderer, Select ends here: the loader is not switched off and
            // OnTabSelected is not called.
            if (Loader.Renderer == null)
                return;
            Loader.IsVisible = false;
            Loader.IsRunning = false;
            if (OnTabSelected != null)
                OnTabSelected(index);
            InvalidateScrollViewLayout();
        }
        private void OnSizeAllocated(object sender, EventArgs e)
        {
            var iAVComponent = sender as IAVComponent;
            if (iAVComponent != null)
            {
                if (iAVComponent.Height > 0)
                {
                    iAVComponent.SizeAllocated -= new EventHandler(OnSizeAllocated);
                }
            }
        }
        private void InvalidateScrollViewLayout()
        {
            var scrollView = (this.FindParentOfType<IAVScrollView>() as IAVScrollView);
            if (scrollView != null)
            {
                scrollView.InvalidateLayout();
            }
        }
        /// <summary>
        /// With animation the loader spins, the container starts transparent and its alpha rises
        /// from 0 to 1 over 250. The delay has the same length, so the await ends together with the
        /// fade. Select switches the loader off again afterwards.
        /// </summary>
        public async Task Show(int index, bool animate = true)
        {

            if (animate)
            {
                Loader.IsVisible = true;
                Loader.IsRunning = true;
                ViewContainers[index].IsVisible = true;
                ViewContainers[index].Alpha = 0;
                ViewContainers[index].InvalidateLayout();
                AVAnimation.Animate(this, v => ViewContainers[index].Alpha = (float)v, 0, 1, 250);
                await Task.Delay(250);
            }
            else
            {
                ViewContainers[index].IsVisible = true;
                ViewContainers[index].Alpha = 1;
            }
        }
        /// <summary>
        /// The container stays visible until the 250 fade-out ends. The enclosing scroll view is
        /// then told to lay out again, because the visible content changed.
        /// </summary>
        private async Task Hide(int index, bool animate = true)
        {
            if (animate)
            {
                AVAnimation.Animate(this, v => ViewContainers[index].Alpha = (float)v, 1, 0, 250);
                await Task.Delay(250);
                ViewContainers[index].IsVisible = false;
            }
            else
            {
                ViewContainers[index].Alpha = 0;
                ViewContainers[index].IsVisible = false;
            }
            InvalidateScrollViewLayout();
        }
    }
}
