/*
 * Declares a SkiaSharp canvas component with read-only Width and Height beside the requested
 * sizes, optional callbacks for painting, async touch, zoom, pan and hover, and an
 * InvalidateSurface call.
 */
using Pelbedor.Core;
using SkiaSharp;

namespace Pelbedor.Components
{
    public interface ISKCanvasView : IAVComponent, IAVSizeable
    {
        int Height { get; }
        int Width { get; }
        bool InputTransparent { get; set; }

        Action<SKPaintSurfaceEventArgs>? OnPaintSurface { get; set; }
        Func<SKPoint, Task>? OnTouched { get; set; }
        Action<float, float, float>? OnZoom { get; set; }
        Action<float, float>? OnPan { get; set; }
        Action<float, float>? OnHovered { get; set; }

        void InvalidateSurface();
    }
}
