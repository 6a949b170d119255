/*
 * Declares a settings row with text input that exposes its AVEntry and title label, sets the text
 * through SetValue and can remove the title.
 */
namespace Pelbedor.Components
{
    public interface IAVSettingsEntry : IAVSettings
    {
        string Text { get; set; }
        AVEntry Entry { get; set; }
        AVLabel TitleLabel { get; }
        void SetValue(string value);
        void RemoveTitle();
    }
}
