/*
 * Renderer contract for a bottom tab bar: tab count, the selected tab, click actions per tab with
 * optional highlighting, theme colours, activation, and renaming of tab titles.
 */
using Pelbedor.Core;

namespace Pelbedor.Components;

public interface IAVBottomNavigation : IAVComponent 
{
    int Count { get; set;  }
    Func<Task> OnTabSelected { get; set; }
    int SelectedTab { get; set; }

    void SetOnClick(int page, Func<Task> action, bool highlight = true);
    void SetSelectedTab(int page);
    void SetThemeColor(AVColor primary, AVColor secondary);
    void SetActive(int page);
    void Rename(params string[] newTitles);
}
