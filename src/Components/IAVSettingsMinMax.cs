/*
 * Declares a settings row with integer minimum and maximum values, each with its own optional
 * async callback that receives an int.
 */
namespace Pelbedor.Components
{
    public interface IAVSettingsMinMax:IAVSettings
    {
        int MinValue { get; set; }
        int MaxValue { get; set; }
        Func<int, Task>? OnMinValueChanged { get; set; }
        Func<int, Task>? OnMaxValueChanged { get; set; }

    }
}
