/*
 * Declares an integer slider with a maximum, a track colour, a disabled flag and a ValueChanged
 * event.
 */
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public interface IAVSlider:IAVComponent
    {
        event EventHandler ValueChanged;
        bool IsDisabled { get; set; }
        int Value { get; set; }
        int Maximum { get; set; }
        AVColor TrackColor { get; set; }
    }
}
