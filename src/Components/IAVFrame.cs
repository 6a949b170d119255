/*
 * Declares a framed container for one AVComponent, with padding, a corner radius and an array of
 * active corners, a border, clipping, scale and rotation, read-only X and Y, and an
 * InvalidateLayout call.
 */
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public interface IAVFrame:IAVComponent,IAVSizeable
    {
        double X { get; }
        double Y { get; }
        double Scale { get; set; }
        double ScaleY { get; set; }
        double ScaleX { get; set; }
        AVComponent Content { get; set; }
        Thickness Padding { get; set; }
        CornerRadius CornerRadius { get; set; }
        Corner[] ActiveCorners { get; set; }
        int BorderThickness { get; set; }
        AVColor BorderColor { get; set; }
        bool IsDisabled { get; set; }
        bool ClipToBounds { get; set; }
        int Rotation { get; set; }
        void InvalidateLayout();
    }
}
