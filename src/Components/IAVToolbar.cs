/*
 * Declares a page toolbar with a title and description, a main image and a league image that each
 * have async press and long-press handlers, an information press, search bar and options
 * visibility, a colour, tabs and Dispose.
 */
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public interface IAVToolbar
    {
        string Title { get; set; }
        string Description { get; set; }
        AVImage.ImageSource MainImageSource { get; set; }
        Func<Task>? MainPress { get; set; }
        Func<Task>? MainLongPress { get; set; }
        bool IsSearchBarVisible { get; set; }
        bool IsOptionsVisible { get; set; }
        AVImage.ImageSource LeagueImageSource { get; set; }
        Func<Task>? LeaguePress { get; set; }
        Func<Task>? LeagueLongPress { get; set; }
        Func<Task>? InformationPress { get; set; }
        /// <summary>
        /// SearchBarPress has only a getter, so it cannot be assigned through this interface.
        /// </summary>
        Func<Task>? SearchBarPress { get; }

        void SetColor(AVColor color);
        void SetTabs(IAVBottomNavigation tabs);
        void Dispose();
    }
}
