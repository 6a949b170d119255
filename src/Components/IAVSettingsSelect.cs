/*
 * Declares a settings row with a selected flag that is set through the property or through Select.
 */
namespace Pelbedor.Components
{
    public interface IAVSettingsSelect : IAVSettings
    {
        bool Selected { get; set; }
        void Select(bool select);
    }
}
