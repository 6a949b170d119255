/*
 * Declares input kinds and the renderer contract for a text editor with colour, font size, a
 * disabled state and an editing-changed event.
 */
using Pelbedor.Core;

namespace Pelbedor.Components;

public enum AVInputType
{
    Text,
    Password,
    Numeric,
    SignedNumeric,
    FloatNumeric
}

public interface IAVEditor : IAVComponent
{
    string Text { get; set; }
    AVColor TextColor { get; set; }
    int FontSize { get; set; }
    event EventHandler EditingChanged;
    bool IsDisabled { get; set; }
}
