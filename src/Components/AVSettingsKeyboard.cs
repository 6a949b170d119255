/*
 * Settings row for a key combination. The key list, edit mode and error message are passed
 * straight to the renderer that the platform factory builds.
 */
using Pelbedor.Core;

namespace Pelbedor.Components;

public class AVSettingsKeyboard : AVSettingsItem, IAVSettingsKeyboard
{
    private new IAVSettingsKeyboard Renderer { get => (IAVSettingsKeyboard)base.Renderer; }
    
    public AVSettingsKeyboard(string title, List<VirtualKey> keys, string imageSource = "", AVColor? themeColor = null, string description = "") : 
        base(Pelbedor.Instance.Factory.AVSettingsKeyboard(title, keys, imageSource, themeColor, description))
    {
    }

    public bool IsEditMode() => Renderer.IsEditMode();
    /// <summary>
    /// The error flag and its message text are sent together in a single call to the renderer.
    /// </summary>
    public void SetError(bool error, string text) => Renderer.SetError(error, text);
    public void SetEditMode(bool editMode) => Renderer.SetEditMode(editMode);
    
    public void SetKeys(List<VirtualKey> keys) => Renderer.SetKeys(keys);
}
