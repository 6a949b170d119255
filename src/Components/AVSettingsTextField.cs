using Pelbedor.Core;

namespace Pelbedor.Components;

/// <summary>
/// Settings row holding a text field. Its text, entry and title label belong to the renderer that
/// the platform factory builds from the title and placeholder.
/// </summary>
public class AVSettingsTextField : AVSettingsItem, IAVSettingsEntry
{
    private new IAVSettingsEntry Renderer { get => (IAVSettingsEntry)base.Renderer; }
    public string Text { get => Renderer.Text; set => Renderer.Text = value; }
    /// <summary>
    /// Assigning a new Entry swaps the editing control on the renderer.
    /// </summary>
    public AVEntry Entry { get => Renderer.Entry; set => Renderer.Entry = value; }
    public AVLabel TitleLabel => Renderer.TitleLabel;

    public AVSettingsTextField(string title, string placeholder, string imageSource = "", AVColor? themeColor = null, string description = "") : base(Pelbedor.Instance.Factory.AVSettingsTextField(title, placeholder, imageSource, themeColor, description))
    {
    }

    public void SetValue(string value) => Renderer.SetValue(value);
    /// <summary>
    /// Removal is done by the renderer; TitleLabel still returns whatever label the renderer
    /// exposes.
    /// </summary>
    public void RemoveTitle() => Renderer.RemoveTitle();
}
