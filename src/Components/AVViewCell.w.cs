/*
 * Turns any component into a list cell: Apply takes the item's Id and runs the supplied binding
 * action against the wrapped component.
 */
using System.Threading.Tasks;
using Pelbedor.Components;
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public class AVViewCell : AVFrame, IAVListViewCell
    {
        public string Id { get; set; } = string.Empty;
        public Func<int, AVListViewPressArgs, Task>? Press { get; set; }
        public Func<int, AVListViewPressArgs, Task>? LongPress { get; set; }

        private Action<IAVListViewItem, AVComponent> ApplyAction { get; set; }

        public Dictionary<States, Appearance>? AppearanceForState { get; set; }

        public AVViewCell(AVComponent component, Action<IAVListViewItem, AVComponent> action)
        {
            Content = component;
            ApplyAction = action;
        }

        public void Apply(IAVListViewItem viewModel)
        {
            Id = viewModel.Id;
            // The action is skipped when Content is null or no action was given, but Id is still
            // updated.
            if (Content != null)
                ApplyAction?.Invoke(viewModel, Content);
        }
    }
}
