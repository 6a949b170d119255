/*
 * Declares a settings row that selects several options from a list of strings, holding the
 * selected indexes and a formatted text of the selection, with optional async callbacks before a
 * click, on item selection and when the selection page appears.
 */
namespace Pelbedor.Components
{
    public interface IAVSettingsMultiSelectionValue : IAVSettings
    {
        List<int> SelectedIndexes { get; set; }
        string FormattedSelectedValue { get; }
        string SecondaryDescription { get; set; }
        bool HasItemsImageTint { get; set; }
        bool ShowSelectedItem { get; set; }
        Func<Task>? OnClickBefore { get; set; }
        Func<Task>? OnItemSelected { get; set; }
        Func<Task>? OnSelectionPageAppears { get; set; }
        /// <summary>
        /// SetValues takes an index array ahead of the params option strings, so the strings come
        /// last in the call.
        /// </summary>
        void SetValues(int[] index, params string[] values);
        void SetImages(params string[] images);
        void Select(int index);
        void UnSelect(int index);
    }
}
