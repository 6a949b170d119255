/*
 * Holds a corner radius size as an integer, which callers can give directly as an int or as a
 * Radius value through implicit conversions.
 */
using Pelbedor.Core;

namespace Pelbedor.Core;

public class CornerRadius
{
    public int Size { get; set; }

    public CornerRadius(int size)
    {
        Size = size;
    }

    public static implicit operator CornerRadius(int size)
    {
        return new CornerRadius(size);
    }

    public static implicit operator CornerRadius(Radius size)
    {
        // Each listed Radius member maps to a fixed size, so Radius.Medium gives 8; any unlisted
        // value falls back to 0, like Radius.None.
        return size switch
        {
            Radius.None => new(0),
            Radius.DoubleExtraSmall => new(2),
            Radius.ExtraSmall => new(4),
            Radius.Small => new(6),
            Radius.Medium => new(8),
            Radius.Large => new(10),
            Radius.ExtraLarge => new(12),
            Radius.DoubleExtraLarge => new(16),
            Radius.TriplExtraLarge => new(20),
            Radius.QuadrupuleExtraLarge => new(24),
            _ => new(0),
        };
    }
}
