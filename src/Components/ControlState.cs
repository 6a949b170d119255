/*
 * Interaction states a control can be in, such as pressed or disabled.
 */
namespace Pelbedor.Components;

public enum ControlState
{
    Normal,
    Hovered,
    Pressed,
    Disabled,
    Active
}
