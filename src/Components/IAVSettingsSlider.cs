/*
 * Declares a settings slider with a read-only Index, a SetValue call and one string per step.
 */
namespace Pelbedor.Components
{
    public interface IAVSettingsSlider:IAVSettings
    {
        int Index { get; }
        void SetValue(int value);
        void SetValuesForSteps(string[] values);


    }
}
