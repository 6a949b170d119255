/*
 * Declares a list row that receives an item through Apply, carries optional async press and
 * long-press callbacks taking an int and AVListViewPressArgs, and maps each States value to an
 * Appearance.
 */
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public interface IAVListViewCell
    {
        string Id { get; set; }
        Func<int, AVListViewPressArgs, Task>? Press { get; set; }
        Func<int, AVListViewPressArgs, Task>? LongPress { get; set; }
        Dictionary<States, Appearance> AppearanceForState { get; set; }

        void Apply(IAVListViewItem viewModel);
    }
}
