/*
 * Settings row with an on/off switch; the renderer comes from the platform factory, and the toggle
 * state is read and set through it.
 */
using Pelbedor.Core;

namespace Pelbedor.Components;

public class AVSettingsBoolean : AVSettingsItem, IAVSettingsBoolean
{
    /// <summary>
    /// Casts the base renderer; this only works if the factory returned an IAVSettingsBoolean.
    /// </summary>
    private new IAVSettingsBoolean Renderer { get => (IAVSettingsBoolean)base.Renderer; }

    public AVSettingsBoolean(string title, string imageSource = "", AVColor? themeColor = null, string description = "") : base(Pelbedor.Instance.Factory.AVSettingsBoolean(title, imageSource, themeColor, description))
    {
        
    }

    public bool IsOn() => Renderer.IsOn();
    public void SetValue(bool value) => Renderer.SetValue(value);

}
