using Pelbedor.Core;

namespace Pelbedor.Components;

/// <summary>
/// Slider whose value, maximum, disabled state and track colour are forwarded to the renderer that
/// the platform factory builds; its track starts in the theme's primary colour.
/// </summary>
public class AVSlider : AVComponent, IAVSlider
{
    private new IAVSlider Renderer { get => (IAVSlider)base.Renderer; }
    
    public bool IsDisabled { get => Renderer.IsDisabled; set => Renderer.IsDisabled = value; }
    public int Value { get => Renderer.Value; set => Renderer.Value = value; }
    public int Maximum { get => Renderer.Maximum; set => Renderer.Maximum = value; }
    public AVColor TrackColor { get => Renderer.TrackColor; set => Renderer.TrackColor = value; }

    /// <summary>
    /// The add and remove accessors attach handlers straight to the renderer's event, so the sender
    /// of each call is whatever the renderer passes.
    /// </summary>
    public event EventHandler ValueChanged
    {
        add => Renderer.ValueChanged += value;
        remove => Renderer.ValueChanged -= value;
    }
    
    public AVSlider() : base(Pelbedor.Instance.Factory.AVSlider())
    {
        // Set after the base constructor has stored the renderer, because the setter writes
        // through it.
        TrackColor = Pelbedor.Instance.Theme.PrimaryColor;
    }

}
