/*
 * Declares a settings row that switches into edit mode, takes a list of VirtualKey values, and
 * carries an error flag with its text.
 */
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public interface IAVSettingsKeyboard:IAVSettings
    {
        bool IsEditMode();
        void SetError(bool error, string text);
        void SetEditMode(bool editMode);
        void SetKeys(List<VirtualKey> keys);
    }
}
