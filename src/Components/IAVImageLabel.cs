/*
 * Declares a component that pairs an image with text, with separate text and tint colours, a text
 * style and font attributes, image width and height, a spacing and a Distribution value.
 */
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public interface IAVImageLabel : IAVView, IAVComponent, IAVSizeable
    {
        AVColor TextColor { get; set; }
        AVColor TintColor { get; set; }
        TextStyle Style { get; set; }
        FontAttributes FontAttributes { get; set; }
        string Text { get; set; }
        AVImage.ImageSource Source { get; set; }
        int ImageHeight { get; set; }
        int ImageWidth { get; set; }
        int Spacing { get; set; }
        Distribution Distribution { get; set; }
    }
}
