/*
 * Builds an activity indicator from a renderer the platform factory makes for the chosen size;
 * IsRunning and TintColor are read and written on that renderer.
 */
using Pelbedor.Core;

namespace Pelbedor.Components;
public enum AVActivityIndicatorSize
{
    Normal,
    Large
}

public interface IAVActivityIndicator : IAVComponent
{
    bool IsRunning { get; set; }
    AVColor TintColor { get; set; }
}

public class AVActivityIndicator : AVComponent, IAVActivityIndicator
{
    /// <summary>
    /// Hides the base Renderer with a typed view, and the cast throws if the factory's object does
    /// not implement IAVActivityIndicator.
    /// </summary>
    private new IAVActivityIndicator Renderer => (IAVActivityIndicator)base.Renderer!;

    public bool IsRunning { get => Renderer.IsRunning; set => Renderer.IsRunning = value; }
    public AVColor TintColor { get => Renderer.TintColor; set => Renderer.TintColor = value; }

    public AVActivityIndicator(AVActivityIndicatorSize size) : base(Pelbedor.Instance.Factory.AVActivityIndicator(size)) { }
}
