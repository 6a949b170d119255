/*
 * Declares a scroll view with a fixed Orientation, one content component, padding, a MaxSize,
 * float ScrollX and ScrollY values, and an integer ScrollTo.
 */
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public interface IAVScrollView : IAVComponent, IAVSizeable
    {
        Orientation Orientation { get; }
        Thickness Padding { get; set; }
        float ScrollX { get; }
        float ScrollY { get; }

        void ScrollTo(int x, int y);
        AVComponent Content { get; set; }
        int MaxSize { get; set; }
        void InvalidateLayout();
    }
}
