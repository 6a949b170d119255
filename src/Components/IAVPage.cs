/*
 * Declares a themed page with content, padding and colours, a title, description and toolbar
 * items, static views, lifecycle callbacks such as Appearing and FirstAppearing, and grid, list
 * and full-screen modes. A page pushes further pages itself and can report pushes through
 * OnPagePushed, with PropagatePagePushedAction as a separate flag.
 */
using Pelbedor.Core;
using Pelbedor.Theme;

namespace Pelbedor.Components
{
    public interface IAVPage : IAVContent
    {
        public PelbedorTheme Theme { get; }
        /// <summary>
        /// The lifecycle hooks are EventHandler properties rather than events, so code outside the
        /// page can read, replace or clear them.
        /// </summary>
        EventHandler? Appearing { get; set; }
        EventHandler? Rendering { get; set; }
        EventHandler? Disappearing { get; set; }
        EventHandler? FirstAppearing { get; set; }
        AVComponent Content { get; set; }
        Thickness Padding { get; set; }
        AVColor ThemeColor { get; set; }
        AVHorizontalStack RightBarStack { get; }
        AVHorizontalStack TitleStack { get; }
        AVColor StaticViewBackgroundColor { get; set; }
        AVColor BackgroundColor { get; set; }
        bool Appeared { get; set; }
        Action<IAVPage>? OnPagePushed { get; set; }
        bool PropagatePagePushedAction { get; set; }
        Func<Task>? ExitAction { get; set; }
        IAVToolbar? Toolbar { get; set; }
        bool IsDisabled { get; set; }
        AVVerticalScrollView ScrollView { get; }
        bool IsBackable { get; set; }


        void SetTitle(string title);
        void SetDescription(string description);
        void SetThemeColor(AVColor color);
        void SetContentWidth(int width = 0);
        Task PushAsync(AVPage page, bool isLoading = true);
        void AddStaticView(AVComponent view, int margin = 20, bool ignoreSafeArea = false);
        void AddStaticViewTop(AVComponent view);
        void SetListMode();
        void SetFullScreen();

        /// <summary>
        /// AddToolbarItem returns an AVIconButton that the caller can keep; identifier defaults to
        /// an empty string and hasTint to true.
        /// </summary>
        AVIconButton AddToolbarItem(string name, string icon, Func<Task> onClick, string identifier = "",
            bool hasTint = true);

        /// <summary>
        /// configuration is a params int array, so the grid layout is written as integers following
        /// the minimum content size.
        /// </summary>
        void SetGrid(ContentSize minimumContentSize, params int[] configuration);
        void InvalidateLayout();
    }
}
