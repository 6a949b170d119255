/*
 * Renderer contract for an animated image with aspect, duration, an animation toggle, clipping,
 * and calls to relayout or reload the images.
 */
using Pelbedor.Core;

namespace Pelbedor.Components;

public interface IAVAnimatedImage : IAVComponent, IAVSizeable
{
    Aspect Aspect { get; set; }
    double Duration { get; set; }
    bool Animate { get; set; }
    bool ClipToBounds { get; set; }
    void InvalidateLayout();
    void RefreshImages();
}
