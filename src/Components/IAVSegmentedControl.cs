/*
 * Declares a segmented control whose titles come from a params list, with a selected index, a
 * selection callback, a small mode and an error flag per index.
 */
namespace Pelbedor.Components
{
    public interface IAVSegmentedControl : IAVComponent
    {
        int SelectedIndex { get; set; }
        Action? OnTabSelected { get; set; }

        void SetTitles(params string[] items);
        void SetSmall();
        void SetError(int index, bool isInError);
    }
}
