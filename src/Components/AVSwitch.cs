/*
 * Wraps a switch renderer obtained from the factory and forwards IsToggled, IsDisabled and Toggled
 * straight to it, so the component itself stores no switch state.
 */
using System;

namespace Pelbedor.Components
{
    public class AVSwitch : AVComponent, IAVSwitch
    {
        IAVSwitch Renderer { get { return (IAVSwitch)base.Renderer; } }
        public bool IsToggled { get => ((IAVSwitch)Renderer).IsToggled; set => ((IAVSwitch)Renderer).IsToggled = value; }
        public bool IsDisabled { get => ((IAVSwitch)Renderer).IsDisabled; set => ((IAVSwitch)Renderer).IsDisabled = value; }
        public Action<bool> Toggled { get => ((IAVSwitch)Renderer).Toggled; set => ((IAVSwitch)Renderer).Toggled = value; }

        public AVSwitch() : base(Pelbedor.Instance.Factory.AVSwitch())
        {

        }
    }
}
