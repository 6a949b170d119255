/*
 * Declares a settings row with an on or off value, read with IsOn and written with SetValue.
 */
namespace Pelbedor.Components
{
    public interface IAVSettingsBoolean:IAVSettings
    {
        bool IsOn();
        void SetValue(bool value);
    }
}
