/*
 * Declares a stack of child components along a fixed Orientation, with spacing, distribution,
 * padding, border and corner settings, and calls to add, insert, remove and clear children.
 * StackOptions names the sizing modes, and SetFill, SetPercent and SetPixel set the sizing for one
 * component.
 */
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public interface IAVStack : IAVComponent, IChildreable
    {
        Orientation Orientation { get; }
        int Spacing { get; set; }
        Distribution Distribution { get; set; }
        StackOptions StackOptions { get; set; }
        Thickness Padding { get; set; }
        int CornerRadius { get; set; }
        Corner[] ActiveCorners { get; set; }
        bool ClipToBounds { get; set; }
        double X { get; }
        double Y { get; }
        int BorderThickness { get; set; }
        AVColor BorderColor { get; set; }

        void Clear();
        /// <summary>
        /// Add takes params, so several components can be added in one call, while Insert takes a
        /// single AVComponent at an index.
        /// </summary>
        void Add(params IAVComponent[] views);
        void Remove(IAVComponent view);
        void RemoveAt(int index);
        void Insert(AVComponent component, int index);
        void InvalidateLayout();
        void SetFill(AVComponent component);
        /// <summary>
        /// percent is a float and pixel an int, matching the Percent and Pixel members of
        /// StackOptions.
        /// </summary>
        void SetPercent(AVComponent component, float percent);
        void SetPixel(AVComponent component, int pixel);
    }

    public enum StackOptions
    {
        Fill,
        FillEqually,
        EqualSpacing,
        Percent,
        Pixel
    }
}
