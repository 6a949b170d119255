/*
 * Declares a single-choice settings row over a list of strings, with a selected index and value,
 * secondary text, a warning title and description, item images and tint, and the same three
 * optional async callbacks as the multi-selection row.
 */
namespace Pelbedor.Components
{
    public interface IAVSettingsMultiValue : IAVSettings
    {
        int SelectedIndex { get; set; }
        string SelectedValue { get; }
        string SecondaryDescription { get; set; }
        string WarningTitle { get; set; }
        string WarningDescription { get; set; }
        bool HasItemsImageTint { get; set; }
        Style PresentationStyle { get; set; }
        bool ShowSelectedItem { get; set; }
        Func<Task>? OnClickBefore { get; set; }
        Func<Task>? OnItemSelected { get; set; }
        Func<Task>? OnSelectionPageAppears { get; set; }

        void SetValue(int index, params string[] values);
        void SetImages(params string[] images);
        void Select(int index);

        /// <summary>
        /// Style is nested inside the interface, so callers write IAVSettingsMultiValue.Style;
        /// FullScreen and Notification are the values PresentationStyle can take.
        /// </summary>
        public enum Style
        {
            FullScreen,
            Notification
        }
    }
}
