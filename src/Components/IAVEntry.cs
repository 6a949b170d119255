/*
 * Declares a text entry with an input type, text and placeholder, colours, font size and maximum
 * length, editing-changed and focus events, cursor and selection state, a Completed callback and a
 * Focus call.
 */
namespace Pelbedor.Components
{
    public interface IAVEntry : IAVComponent
    {
        AVInputType InputType { get; set; }
        string Text { get; set; }
        string Placeholder { get; set; }
        Core.AVColor PlaceholderColor { get; set; }
        Core.AVColor TextColor { get; set; }
        int FontSize { get; set; }
        int MaxLength { get; set; }

        event EventHandler EditingChanged;

        event EventHandler OnFocused;
        event EventHandler OnUnfocused;
        bool IsDisabled { get; set; }
        int CursorPosition { get; set; }
        int SelectionLength { get; set; }
        bool IsAutoCorrectionEnabled { get; set; }
        Action Completed { get; set; }

        void Focus();
    }
}
