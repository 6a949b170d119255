/*
 * Settings row that offers several values, any number of which can be selected at once. Values,
 * images, selected indexes and the async hooks all live on the renderer that the platform factory
 * builds. This class only forwards to it and sets two display defaults when constructed.
 */
using Pelbedor.Core;

namespace Pelbedor.Components;

public class AVSettingsMultiSelectionValue : AVSettingsItem, IAVSettingsMultiSelectionValue
{
    private new IAVSettingsMultiSelectionValue Renderer { get => (IAVSettingsMultiSelectionValue)base.Renderer; }
    
    public string SecondaryDescription { get => Renderer.SecondaryDescription; set => Renderer.SecondaryDescription = value; }
    
    public bool HasItemsImageTint { get => Renderer.HasItemsImageTint; set => Renderer.HasItemsImageTint = value; }
    public bool ShowSelectedItem { get => Renderer.ShowSelectedItem; set => Renderer.ShowSelectedItem = value; }
    
    public Func<Task> OnClickBefore { get => Renderer.OnClickBefore; set => Renderer.OnClickBefore = value; }
    public Func<Task>? OnItemSelected { get => Renderer.OnItemSelected; set => Renderer.OnItemSelected = value; }
    public Func<Task>? OnSelectionPageAppears { get => Renderer.OnSelectionPageAppears; set => Renderer.OnSelectionPageAppears = value; }
    
    /// <summary>
    /// The getter and setter pass the list object through as-is, so what the renderer does with it
    /// decides what the caller sees after a change.
    /// </summary>
    public List<int> SelectedIndexes { get => Renderer.SelectedIndexes; set => Renderer.SelectedIndexes = value; }
    /// <summary>
    /// Read-only; the renderer builds this text from the current selection.
    /// </summary>
    public string FormattedSelectedValue => Renderer.FormattedSelectedValue;

    public AVSettingsMultiSelectionValue(string title, string imageSource = "", AVColor? themeColor = null, string description = "") : 
        base(Pelbedor.Instance.Factory.AVSettingsMultiSelectionValue(title, imageSource, themeColor, description))
    {
        // These defaults can only be set after the base constructor has stored the renderer, since
        // each setter writes through Renderer.
        HasItemsImageTint = true;
        ShowSelectedItem = true;
    }
    
    /// <summary>
    /// The index array and the value strings are passed to the renderer together, in a single call.
    /// </summary>
    public void SetValues(int[] index, params string[] values) => Renderer.SetValues(index, values);
    public void SetImages(params string[] images) => Renderer.SetImages(images);
    
    public void Select(int index) => Renderer.Select(index);
    public void UnSelect(int index) => Renderer.UnSelect(index);
}
