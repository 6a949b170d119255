/*
 * Multi-line text component that holds no state of its own: every property and the EditingChanged
 * event pass straight through to the renderer the factory creates.
 */
using Pelbedor.Core;
using System;

namespace Pelbedor.Components
{
    public class AVEditor : AVComponent, IAVEditor
    {
        IAVEditor Renderer => (IAVEditor)base.Renderer;

        public string Text { get => Renderer.Text; set => Renderer.Text = value; }

        public AVColor TextColor { get => Renderer.TextColor; set => Renderer.TextColor = value; }

        public int FontSize { get => Renderer.FontSize; set => Renderer.FontSize = value; }

        public bool IsDisabled { get => Renderer.IsDisabled; set => Renderer.IsDisabled = value; }

        /// <summary>
        /// Handlers are attached to the renderer itself, so removing one must go through this same
        /// event with the same delegate.
        /// </summary>
        public event EventHandler EditingChanged
        {
            add
            {
                Renderer.EditingChanged += value;
            }

            remove
            {
                Renderer.EditingChanged -= value;
            }
        }

        public AVEditor() : base(Pelbedor.Instance.Factory.AVEditor()) { }
    }
}
