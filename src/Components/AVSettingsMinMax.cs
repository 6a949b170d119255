/*
 * Settings row holding two integer values, each with its own async change callback; the values and
 * callbacks are stored on the renderer that the platform factory builds.
 */
using Pelbedor.Core;

namespace Pelbedor.Components;



public class AVSettingsMinMax : AVSettingsItem, IAVSettingsMinMax
{
    private new IAVSettingsMinMax Renderer { get => (IAVSettingsMinMax)base.Renderer; }

    public int MinValue { get => Renderer.MinValue; set => Renderer.MinValue = value; }
    public int MaxValue { get => Renderer.MaxValue; set => Renderer.MaxValue = value; }
    
    /// <summary>
    /// Both callbacks are optional and are kept on the renderer, so assigning one replaces the
    /// previous handler rather than adding another.
    /// </summary>
    public Func<int, Task>? OnMinValueChanged { get => Renderer.OnMinValueChanged; set => Renderer.OnMinValueChanged = value; }
    public Func<int, Task>? OnMaxValueChanged { get => Renderer.OnMaxValueChanged; set => Renderer.OnMaxValueChanged = value; }

    /// <summary>
    /// All six numbers, including the increases step (1 unless given), go unchanged to the factory,
    /// which sets up the row.
    /// </summary>
    public AVSettingsMinMax(string title, int minValue, int maxValue, int min, int max, int increases = 1, AVColor? themeColor = null, string description = "") : 
        base(Pelbedor.Instance.Factory.AVSettingsMinMax(title, minValue, maxValue, min, max, increases, themeColor, description))
    {
        
    }
}
