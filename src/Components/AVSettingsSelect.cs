using Pelbedor.Core;

namespace Pelbedor.Components;

/// <summary>
/// Settings row with a selected state; the state lives on the renderer that the platform factory
/// builds, starting from the selected argument.
/// </summary>
public class AVSettingsSelect : AVSettingsItem, IAVSettingsSelect
{
    private new IAVSettingsSelect Renderer { get => (IAVSettingsSelect)base.Renderer; }

    public bool Selected { get => Renderer.Selected; set => Renderer.Selected = value; }

    public AVSettingsSelect(string title, bool selected, string imageSource = "", AVColor? themeColor = null, string description = "") : 
        base(Pelbedor.Instance.Factory.AVSettingsSelect(title, selected, imageSource, themeColor, description))
    {
        
    }

    /// <summary>
    /// Goes through the renderer's Select method rather than the Selected property.
    /// </summary>
    public void Select(bool select) =>  Renderer.Select(select);
}
