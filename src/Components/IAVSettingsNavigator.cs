/*
 * Declares a settings row that can be selected or unselected and carries an image, a right image
 * with an optional tint, a description or a custom view.
 */
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public interface IAVSettingsNavigator : IAVSettings
    {
        void Select();
        void Unselect();
        /// <summary>
        /// tintColor defaults to null, so SetRightImage can be called with only a path.
        /// </summary>
        void SetRightImage(string path, AVColor tintColor = null);
        void SetCustomView(AVComponent view);
        void SetImage(string source);

        void SetDescription(string description);
    }
}
