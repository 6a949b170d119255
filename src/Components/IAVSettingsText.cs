/*
 * Declares a settings row that adds a settable Text string to the base row.
 */
namespace Pelbedor.Components
{
    public interface IAVSettingsText:IAVSettings
    {
        string Text { get; set; }
    }
}
