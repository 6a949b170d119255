/*
 * Settings row that picks one value from a list. Selection, secondary text, warning text, image
 * tinting and the async hooks all live on the renderer that the platform factory builds. The
 * constructor fixes the defaults: full-screen presentation, tinted item images and the selected
 * item shown on the row.
 */
using Pelbedor.Core;

namespace Pelbedor.Components;


public class AVSettingsMultiValue : AVSettingsItem, IAVSettingsMultiValue
{
    /// <summary>
    /// Evaluated on each access, so it always casts the current base renderer.
    /// </summary>
    private new IAVSettingsMultiValue Renderer => (IAVSettingsMultiValue)base.Renderer;

    public int SelectedIndex { get => Renderer.SelectedIndex; set => Renderer.SelectedIndex = value; }
    /// <summary>
    /// Read-only; the renderer decides which string matches SelectedIndex.
    /// </summary>
    public string SelectedValue => Renderer.SelectedValue;
    
    public string SecondaryDescription { get => Renderer.SecondaryDescription; set => Renderer.SecondaryDescription = value; }
    
    public string WarningTitle { get => Renderer.WarningTitle; set => Renderer.WarningTitle = value; }
    public string WarningDescription { get => Renderer.WarningDescription; set => Renderer.WarningDescription = value; }
    
    public bool HasItemsImageTint { get => Renderer.HasItemsImageTint; set => Renderer.HasItemsImageTint = value; }
    public bool ShowSelectedItem { get => Renderer.ShowSelectedItem; set => Renderer.ShowSelectedItem = value; }
    
    /// <summary>
    /// OnClickBefore is non-nullable, unlike the other two hooks, so the renderer is expected to
    /// hold a value for it.
    /// </summary>
    public Func<Task> OnClickBefore { get => Renderer.OnClickBefore; set => Renderer.OnClickBefore = value; }
    public Func<Task>? OnItemSelected { get => Renderer.OnItemSelected; set => Renderer.OnItemSelected = value; }
    public Func<Task>? OnSelectionPageAppears { get => Renderer.OnSelectionPageAppears; set => Renderer.OnSelectionPageAppears = value; }
    
    public IAVSettingsMultiValue.Style PresentationStyle { get => Renderer.PresentationStyle; set => Renderer.PresentationStyle = value; }

    public AVSettingsMultiValue(string title, string imageSource = "", AVColor? themeColor = null, string description = "") : 
        base(Pelbedor.Instance.Factory.AVSettingsMultiValue(title, imageSource, themeColor, description))
    {
        // Assigned after the base constructor, because each setter writes through Renderer. A
        // caller can change any of them afterwards.
        PresentationStyle = IAVSettingsMultiValue.Style.FullScreen;
        HasItemsImageTint = true;
        ShowSelectedItem = true;
    }
    
    /// <summary>
    /// An index plus the full list of value strings go to the renderer in a single call.
    /// </summary>
    public void SetValue(int index, params string[] values) => Renderer.SetValue(index, values);
    public void SetImages(params string[] images) => Renderer.SetImages(images);
    
    public void Select(int index) => Renderer.Select(index);
}
