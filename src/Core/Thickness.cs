/*
 * Holds four side insets that can each be set alone; the constructors fill them from one value, a
 * horizontal and vertical pair, or four separate values.
 */
namespace Pelbedor.Core
{
    /// <summary>
    /// Space around the four sides of a view, in layout units.
    /// </summary>
    public class Thickness
    {
        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }

        public Thickness(float uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize) { }

        /// <summary>
        /// Horizontal goes to Left and Right, vertical to Top and Bottom, so new Thickness(8, 4)
        /// gives 8, 4, 8, 4.
        /// </summary>
        public Thickness(float horizontalSize, float verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }

        public Thickness(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>
        /// Lets a bare float stand where a Thickness is expected, so assigning 12 gives 12 on every
        /// side.
        /// </summary>
        public static implicit operator Thickness(float uniformSize)
        {
            return new Thickness(uniformSize);
        }
    }
}
