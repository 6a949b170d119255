/*
 * Builds a bottom tab bar: a horizontal strip of tabs, each an icon above a label, inside a
 * vertical stack. Tabs are created from (text, icon) pairs and kept in a list whose indexes are
 * the page numbers the other methods take. SetOnClick attaches each tab's behavior. Highlighting
 * goes through SetActive, which marks one tab and clears the rest. Colors passed to SetThemeColor
 * are stored per tab and reapplied at once.
 */
using Pelbedor.Core;
using Pelbedor.Utils;

namespace Pelbedor.Components;

public class AVBottomNavigation : AVVerticalStack, IAVBottomNavigation
{
    /// <summary>
    /// Mirrors Tabs.Count; AddPages overwrites it after every batch.
    /// </summary>
    public int Count { get; set; } = 0;
    List<Tab> Tabs { get; set; }
    /// <summary>
    /// Index of the last chosen tab; only the methods here update it, and the tabs do not.
    /// </summary>
    public int SelectedTab { get; set; } = 0;
    public Func<Task>? OnTabSelected { get; set; }
    AVHorizontalStack Stack { get; set; }

    public AVBottomNavigation(params (string text, string icon)[] pages)
        : base(Distribution.Fill)
    {
        Stack = new AVHorizontalStack(Distribution.Fill)
        {
            StackOptions = StackOptions.FillEqually,
            BackgroundColor = Pelbedor.Instance.Theme.BackgroundSecondary,
            Padding = new Thickness(0, 4, 0, 0)
        };

        // No outer padding or spacing, so the strip sits flush inside the vertical stack.
        Padding = new Thickness(0, 0, 0, 0);
        Spacing = 0;
        Stack.Spacing = 0;

        Tabs = new List<Tab>();
        Count = pages.Length;
        AddPages(pages);
        Add(Stack);
    }

    public override void Dispose()
    {
        // When IsDisposable is false, nothing is cleared and base.Dispose is not called.
        if (!IsDisposable) return;

        // Drops the selection callback so this control no longer holds it.
        OnTabSelected = null;
        base.Dispose();
    }

    public void SetThemeColor(AVColor primary, AVColor secondary)
    {
        foreach (var tab in Tabs)
            tab.SetThemeColor(primary, secondary);
    }

    public void Rename(params string[] newTitles)
    {
        // Titles map to tabs by position. Passing more titles than tabs throws
        // ArgumentOutOfRangeException, and passing fewer leaves the remaining tabs unchanged.
        for (var i = 0; i < newTitles.Length; i++)
            Tabs[i].Text = newTitles[i];
    }

    public void AddPages(params (string, string)[] pages)
    {
        foreach (var page in pages)
        {
            var tab = new Tab(page.Item1, page.Item2);
            Tabs.Add(tab);
            Stack.Add(tab);
        }
        Count = Tabs.Count;

        // Needs at least one tab in total, otherwise indexing Tabs[0] throws. The first tab is
        // highlighted after each call.
        Tabs[0].SetActive(true);
    }

    public void SetSelectedTab(int page)
    {
        SelectedTab = page;
        // Runs the handler wired by SetOnClick; if none is set, only SelectedTab changes. The
        // returned Task is not awaited here.
        if (Tabs[page] != null)
            Tabs[page].OnClick?.Invoke();
    }

    public void SetAllInactive()
    {
        foreach (var tab in Tabs)
            tab.SetActive(false);
    }

    public void SetActive(int page)
    {
        SelectedTab = page;
        // Comparing each tab by reference with Tabs[page] activates that one tab and clears the
        // others; for example, page 2 of 4 leaves tabs 0, 1 and 3 inactive.
        foreach (var tab in Tabs)
            tab.SetActive(Tabs[page] == tab);
    }

    public void SetOnClick(int page, Func<Task> action, bool highlight = true)
    {
        // Replaces any earlier handler. The action is awaited first, then the tab is highlighted
        // if asked, the touch is recorded, and OnTabSelected runs last.
        Tabs[page].OnClick = async () =>
        {
            if (action != null)
                await action();

            if (highlight)
            {
                SelectedTab = page;
                SetActive(page);
            }

            // Recorded as "tabs." plus the tab's current title, for example "tabs.Home", so a
            // Rename changes later values.
            Pelbedor.Instance.LastTouchedButton = $"tabs.{Tabs[page].Text}";

            if (OnTabSelected != null)
                await OnTabSelected();
        };
    }

    /// <summary>
    /// A tappable icon-and-label cell that remembers whether it is active and which colors to use
    /// when it is.
    /// </summary>
    class Tab : AVTouchView
    {
        public string Text
        {
            get => Label.Text;
            set => Label.Text = value;
        }

        public AVImage.ImageSource Icon
        {
            get => Image.Source;
            set => Image.Source = value;
        }

        AVImage Image { get; set; }
        AVLabel Label { get; set; }
        AVColor Primary { get; set; } = Pelbedor.Instance.Theme.PrimaryColor;
        AVColor Secondary { get; set; } = Pelbedor.Instance.Theme.SecondaryColor;
        bool Active { get; set; }

        public Tab(string text, string icon)
        {
            var stack = new AVVerticalStack(Distribution.Fill)
            {
                Spacing = 4,
                Padding = 4
            };

            Image = new AVImage(20);
            Label = new AVLabel(TextStyle.ExtraSmall);
            Label.Alignment = Alignment.Center;

            Label.Text = text;
            // Assigning the string relies on a conversion from string to ImageSource.
            Image.Source = icon;

            stack.Add(Image, Label);

            Content = stack;

            // Tabs start inactive, and AddPages activates the first one.
            SetActive(false);
        }

        public void SetActive(bool isActive)
        {
            Active = isActive;
            if (isActive)
            {
                // The active color is picked against BackgroundSecondary from the primary and
                // secondary colors (the theme's until SetThemeColor), using 2 as the factor.
                var color = Primary.GetColorFromBackground(
                    Secondary,
                    Pelbedor.Instance.Theme.BackgroundSecondary,
                    2f
                );

                Image.TintColor = color;
                Label.TextColor = color;
            }
            else
            {
                // Inactive tabs always use the theme's light text color, unaffected by
                // SetThemeColor.
                Image.TintColor = Pelbedor.Instance.Theme.LightTextColor;
                Label.TextColor = Pelbedor.Instance.Theme.LightTextColor;
            }
        }

        public void SetThemeColor(AVColor primary, AVColor secondary)
        {
            Primary = primary;
            Secondary = secondary;
            // Reapplies the current state, so an active tab repaints with the new colors at once.
            SetActive(Active);
        }
    }
}
