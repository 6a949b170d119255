using Pelbedor.Core;

namespace Pelbedor.Components;

/// <summary>
/// Settings row showing a title next to a text value; Text reads and writes that value on the
/// renderer that the platform factory builds.
/// </summary>
public class AVSettingsText : AVSettingsItem
{
    private new IAVSettingsText Renderer { get => (IAVSettingsText)base.Renderer; }
    public string Text { get => Renderer.Text; set => Renderer.Text = value; }

    public AVSettingsText(string title, string text, string imageSource = "", AVColor? themeColor = null, string description = "") : base(Pelbedor.Instance.Factory.AVSettingsText(title, text, imageSource, themeColor, description))
    {
    }
}
