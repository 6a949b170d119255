using System;
using Pelbedor.Core;

namespace Pelbedor.Components
{
    /// <summary>
    /// A component that represents a collection of buttons as a unique component.
    /// </summary>
    public class AVSegmentedControl                : AVComponent, IAVSegmentedControl
    {
        /// <summary>
        /// Both the selection and the callback are stored in the platform renderer.
        /// </summary>
        private IAVSegmentedControl                 Renderer
                                                { get => (IAVSegmentedControl)base.Renderer; }
        public int                              SelectedIndex
                                                { get => Renderer.SelectedIndex; set => Renderer.SelectedIndex = value; }
        public Action                           OnTabSelected
                                                { get => Renderer.OnTabSelected; set => Renderer.OnTabSelected = value; }

        /// <summary>
        /// Constructors
        /// </summary>
        public AVSegmentedControl(params string[] items)
        : base(Pelbedor.Instance.Factory.AVSegmentedControl(items))
        {
        }

        /// <summary>
        /// The selected index and style are handed to the factory when the renderer is created.
        /// </summary>
        public AVSegmentedControl(int selectedIndex, SegmentedControlStyle style, params string[] segments)
        : base(Pelbedor.Instance.Factory.AVSegmentedControl(selectedIndex, style, segments))
        {
        }

        /// <summary>
        /// Sets the titles of the buttons that are part of the component.
        /// </summary>
        public void SetTitles(params string[] items)
        {
            Renderer.SetTitles(items);
        }

        /// <summary>
        /// Sets a button in the specified index with the error state.
        /// </summary>
        public void SetError(int index, bool isInError)
        {
            Renderer.SetError(index, isInError);
        }

        /// <summary>
        /// Sets the buttons scheme to SMALL.
        /// </summary>
        public void SetSmall()
        {
            Renderer.SetSmall();
        }
    }
}
