/*
 * Declares a switch with a toggled state, a disabled flag and an Action<bool> callback.
 */
namespace Pelbedor.Components
{
    public interface IAVSwitch:IAVComponent
    {
        bool IsToggled { get; set; }
        bool IsDisabled { get; set; }
        
        Action<bool> Toggled { get; set; }
    }
}
