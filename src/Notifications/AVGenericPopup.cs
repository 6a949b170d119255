/*
 * Wraps any component as the whole content of a popup; by default, clicking the background closes
 * it.
 */
using Pelbedor.Core;
using Pelbedor.Components;

namespace Pelbedor.Notifications
{
    public class AVGenericPopup : AVPopup
    {
        public AVGenericPopup(AVComponent view, bool isDismissable = true)
        {
            this.CloseWhenBackgroundIsClicked = isDismissable;
            Constructor(view);
        }

        void Constructor(AVComponent view)
        {
            this.Content = view; 
        }
    }
}
