/*
 * Declares a text label with colour, font attributes, size and family, style, alignment, minimum
 * line count, text decorations, overall and per-axis scale, and a LayoutIfNeeded call.
 */
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public interface IAVLabel : IAVComponent
    {
        AVColor TextColor { get; set; }
        string Text { get; set; }
        FontAttributes FontAttributes { get; set; }
        int FontSize { get; set; }
        TextStyle Style { get; set; }
        Alignment Alignment { get; set; }
        int MinimumLines { get; set; }
        TextDecorations TextDecorations { get; set; }
        string FontFamily { get; set; }
        double Scale { get; set; }
        double ScaleY { get; set; }
        double ScaleX { get; set; }

        void LayoutIfNeeded();
    }
}
