/*
 * Declares an image component with a source, a tint, an aspect mode, a float scale and an integer
 * rotation, and an InvalidateLayout call.
 */
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public interface IAVImage:IAVComponent, IAVSizeable
    {
        AVColor TintColor { get; set; }
        AVImage.ImageSource Source { get; set; }
        Aspect Aspect { get; set; }
        float Scale { get; set; }
        int Rotation { get; set; }

        void InvalidateLayout();
    }
}
