/*
 * Draws a horizontally scrollable row of tabs, each a touch view with an optional icon and a
 * label, and tracks which tab is highlighted. SetOnClick gives a tab its click handler, which can
 * highlight the tab, run a per-tab action and then call OnTabSelected, the hook that
 * AVTabContainer.Connect uses. SetSelectedTab runs that same handler as if the tab had been
 * tapped.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public class AVTabs : AVVerticalStack, IAVBottomNavigation
    {
        /// <summary>
        /// Set from the constructor's page array; AddPages does not change it.
        /// </summary>
        public int Count{ get; set; }
        class Tab : AVTouchView
        {
            public string Text
            {
                get { return Label.Text; }
                set { Label.Text = value; }
            }
            public AVImage.ImageSource Icon
            {
                get { return Image.Source; }
                set { Image.Source = value; }
            }
            AVImage Image { get; set; }
            AVLabel Label { get; set; }

            AVColor Primary { get; set; }
            AVColor Secondary { get; set; }
            bool Active { get; set; }
            /// <summary>
            /// Starts inactive. An icon that is null or empty is hidden, so the label stands alone.
            /// </summary>
            public Tab(string text, string icon)
            {
                Primary = Pelbedor.Instance.Theme.PrimaryColor;
                Secondary = Pelbedor.Instance.Theme.SecondaryColor;
                CornerRadius = 8;
                AVHorizontalStack contentStack = new AVHorizontalStack() { Spacing = 4, Padding = 8, Distribution = Distribution.Center };
                Image = new AVImage(16);
                Label = new AVLabel(TextStyle.ExtraSmall);
                Label.Alignment = Alignment.Center;
                Label.Text = text;
                Image.Source = icon;
                Image.IsVisible = icon != null && icon != "";
                contentStack.Add(Image);
                contentStack.Add(Label);

                Content = contentStack;
                SetActive(false);
            }
            /// <summary>
            /// The active background is derived from the theme's primary colour using the stored
            /// secondary and primary colours, and the icon and text take the text colour computed
            /// for that background. An inactive tab is transparent, with icon and text coloured
            /// from Primary.
            /// </summary>
            public void SetActive(bool isActive)
            {
                Active = isActive;
                if (isActive)
                {
                    BackgroundColor = Pelbedor.Instance.Theme.PrimaryColor.GetColorFromBackground(Secondary, Primary, 2);
                    Image.TintColor = BackgroundColor.GetTextColor();
                    Label.TextColor = BackgroundColor.GetTextColor();
                }
                else
                {
                    BackgroundColor = AVColors.Transparent;
                    Image.TintColor = Primary.GetTextColor();
                    Label.TextColor = Primary.GetTextColor();
                }
            }
            /// <summary>
            /// Reapplies the current active state so the new colours show at once.
            /// </summary>
            public void SetThemeColor(AVColor primary, AVColor secondary)
            {
                this.Primary = primary;
                this.Secondary = secondary;
                SetActive(Active);
            }
        }
        List<Tab> Tabs { get; set; }
        private AVHorizontalStack Stack { get; set; }
        private AVHorizontalScrollView ScrollView { get; set; }

        public AVTabs(params (string text, string icon)[] pages) : base()
        {
            Stack = new AVHorizontalStack();
            Padding = new Thickness(0, 0, 0, 4);
            Spacing = 8;
            Stack.Spacing = 0;
            Tabs = new List<Tab>();
            this.Count = pages.Length;
            AddPages(pages);
            ScrollView = new AVHorizontalScrollView(); // Makes them scrollable incase there are too many tabs        
            ScrollView.Content = Stack;
            Add(ScrollView);
        }
        public void SetThemeColor(AVColor primary, AVColor secondary)
        {
            foreach (Tab tab in Tabs)
            {
                tab.SetThemeColor(primary, secondary);
            }
        }
        public void Rename(params string[] newTitles)
        {
            for (int i = 0; i < newTitles.Length; i++)
            {
                Tabs[i].Text = newTitles[i];
            }
        }
        /// <summary>
        /// Marks the first tab active after adding, even when tabs already existed. An empty array
        /// with no earlier tabs makes Tabs[0] throw.
        /// </summary>
        public void AddPages(params (string text, string icon)[] pages)
        {
            foreach ((string text, string icon) page in pages)
            {
                Tab tab = new Tab(page.text, page.icon);
                Tabs.Add(tab);
                Stack.Add(tab);
            }
            Tabs[0].SetActive(true);
        }
        public int SelectedTab { get; set; }
        public Func<Task> OnTabSelected { get; set; }
        public void SetSelectedTab(int page)
        {
            SelectedTab = page;
            // A page outside the list throws from the indexer. A tab with no click handler changes
            // only SelectedTab.
            if (Tabs[page] != null)
                Tabs[page].OnClick?.Invoke();
        }

        public void SetAllInactive()
        {
            foreach (Tab tab in Tabs)
            {
                tab.SetActive(false);
            }
        }
        public void SetActive(int page)
        {
            SelectedTab = page;
            foreach (Tab tab in Tabs)
            {
                // Compares by reference, so only the tab at page ends up active.
                tab.SetActive(Tabs[page] == tab);
            }
        }
        public void SetOnClick(int page, Func<Task> action, bool highlight = true)
        {
            // Runs in order: highlight, then the tab's own action, then OnTabSelected, each
            // awaited in turn. With highlight false, the tab's look and SelectedTab stay
            // unchanged.
            Tabs[page].OnClick = async () =>
            {
                if (highlight)
                {
                    this.SelectedTab = page;
                    SetActive(page);
                }
                if (action != null)
                    await action();
                if (OnTabSelected != null)
                    await OnTabSelected();
            };
        }
    }
}
