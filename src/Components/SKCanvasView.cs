/*
 * Wraps a platform Skia canvas renderer. Size requests and the paint, touch, zoom, pan and hover
 * callbacks are all stored on the renderer, and InvalidateSurface forwards to it.
 * SKPaintSurfaceEventArgs carries the surface and image info handed to OnPaintSurface.
 */
using SkiaSharp;

namespace Pelbedor.Components;

public class SKPaintSurfaceEventArgs : EventArgs
{
    public SKSurface Surface { get; }
    public SKImageInfo Info { get; }
    public SKImageInfo RawInfo { get; }

    /// <summary>
    /// When only one info is given, RawInfo is the same as Info.
    /// </summary>
    public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info) : this(surface, info, info) { }

    public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info, SKImageInfo rawInfo)
    {
        Surface = surface;
        Info = info;
        RawInfo = rawInfo;
    }
}

public class SKCanvasView : AVComponent, ISKCanvasView
{
    private ISKCanvasView Renderer => (ISKCanvasView)base.Renderer;

    public int WidthRequest { get => Renderer.WidthRequest; set => Renderer.WidthRequest = value; }
    public int HeightRequest { get => Renderer.HeightRequest; set => Renderer.HeightRequest = value; }

    /// <summary>
    /// Read-only int sizes from the renderer, separate from WidthRequest and HeightRequest.
    /// </summary>
    public int Height => Renderer.Height;

    public int Width => Renderer.Width;

    public bool InputTransparent { get => Renderer.InputTransparent; set => Renderer.InputTransparent = value; }
    public Action<SKPaintSurfaceEventArgs> OnPaintSurface { get => Renderer.OnPaintSurface; set => Renderer.OnPaintSurface = value; }
    public Func<SKPoint,Task> OnTouched { get => Renderer.OnTouched; set => Renderer.OnTouched = value; }
    public Action<float,float,float> OnZoom { get => Renderer.OnZoom; set => Renderer.OnZoom = value; }
    public Action<float,float> OnPan { get => Renderer.OnPan; set => Renderer.OnPan = value; }

    public Action<float, float> OnHovered { get => Renderer.OnHovered; set => Renderer.OnHovered = value; }

    public SKCanvasView() : base(Pelbedor.Instance.Factory.SKCanvasView())
    {
    }
    public void InvalidateSurface()
    {
        // Uses the null-conditional operator, so the call does nothing when there is no renderer.
        Renderer?.InvalidateSurface();
    }
}
