using Pelbedor.Core;

namespace Pelbedor.Components;

/// <summary>
/// Settings row with a stepped slider. Steps, labels and position live on the renderer built by the
/// platform factory, and Index reads the current position back from it.
/// </summary>
public class AVSettingsSlider : AVSettingsItem, IAVSettingsSlider
{
    private new IAVSettingsSlider Renderer { get => (IAVSettingsSlider)base.Renderer; }

    public int Index => Renderer.Index;

    public AVSettingsSlider(string title, string min, string max, int steps, string imageSource = "", AVColor? themeColor = null, string description = "") : base(Pelbedor.Instance.Factory.AVSettingsSlider(title, min, max, steps, imageSource, themeColor, description))
    {
    }


    public void SetValue(int value) => Renderer.SetValue(value);
    /// <summary>
    /// Sends one string per step to the renderer.
    /// </summary>
    public void SetValuesForSteps(string[] values) => Renderer.SetValuesForSteps(values);
}
