/*
 * Contract for a colour picker popup, shown by awaiting Present.
 */
namespace Pelbedor.Notifications
{
    public interface IAVColorPickerNotification
    {
        Task Present();
    }
}
