/*
 * Single-line text input that forwards every property, event and the Focus call to the renderer
 * from the factory. Values such as Text, CursorPosition and SelectionLength are therefore read
 * live from the renderer, and nothing is cached here.
 */
using Pelbedor.Core;
using System;

namespace Pelbedor.Components
{
    public class AVEntry : AVComponent, IAVEntry
    {
        /// <summary>
        /// Casts the base renderer to IAVEntry on each access, so the factory's AVEntry must return
        /// an object that implements it.
        /// </summary>
        IAVEntry Renderer => (IAVEntry)base.Renderer;

        public AVInputType InputType { get => Renderer.InputType; set => Renderer.InputType = value; }

        public string Text { get => Renderer.Text; set => Renderer.Text = value; }

        public string Placeholder { get => Renderer.Placeholder; set => Renderer.Placeholder = value; }

        public AVColor PlaceholderColor { get => Renderer.PlaceholderColor; set => Renderer.PlaceholderColor = value; }

        public AVColor TextColor { get => Renderer.TextColor; set => Renderer.TextColor = value; }
        public int FontSize { get => Renderer.FontSize; set => Renderer.FontSize = value; }

        public int MaxLength { get => Renderer.MaxLength; set => Renderer.MaxLength = value; }

        public bool IsDisabled { get => Renderer.IsDisabled; set => Renderer.IsDisabled = value; }

        public int CursorPosition { get => Renderer.CursorPosition; set => Renderer.CursorPosition = value; }

        public int SelectionLength { get => Renderer.SelectionLength; set => Renderer.SelectionLength = value; }

        /// <summary>
        /// Stored on the renderer as a plain delegate, so assigning replaces any earlier handler
        /// rather than adding to it.
        /// </summary>
        public Action Completed { get => Renderer.Completed; set => Renderer.Completed = value; }

        public bool IsAutoCorrectionEnabled { get => Renderer.IsAutoCorrectionEnabled; set => Renderer.IsAutoCorrectionEnabled = value; }

        public AVEntry() : base(Pelbedor.Instance.Factory.AVEntry()) { }

        /// <summary>
        /// This event and the two focus events register handlers on the renderer. Subscribe and
        /// unsubscribe with the same delegate instance.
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

        public event EventHandler OnFocused
        {
            add
            {
                Renderer.OnFocused += value;
            }

            remove
            {
                Renderer.OnFocused -= value;
            }
        }

        public event EventHandler OnUnfocused
        {
            add
            {
                Renderer.OnUnfocused += value;
            }

            remove
            {
                Renderer.OnUnfocused -= value;
            }
        }

        /// <summary>
        /// Delegates straight to the renderer with no checks of its own.
        /// </summary>
        public void Focus()
        {
            Renderer.Focus();
        }
    }
}
