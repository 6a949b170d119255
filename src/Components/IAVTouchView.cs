/*
 * Declares a touchable frame that tracks a States value, maps each States value to an Appearance,
 * reports changes through a callback taking two States values, and has separate click and
 * right-click flags.
 */
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public interface IAVTouchView:IAVFrame
    {
        States States { get; set; }
        bool IsRightClickEnabled { get; set; }
        bool IsClickEnabled { get; set; }
        bool IsActive { get; set; }
        bool InputTransparent { get; set; }
        string Identifier { get; set; }
        Func<Task>? OnLongClick { get; set; }
        Func<Task>? OnClick { get; set; }
        Action<States, States>? StateChanged { get; set; }
        Dictionary<States, Appearance> AppearanceForState { get; set; }
        void SetOpacityEffect();
    }
}
