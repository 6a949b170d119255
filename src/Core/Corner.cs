namespace Pelbedor.Core
{
    /// <summary>
    /// Corners of a rectangle; Leading and Trailing follow the layout direction.
    /// </summary>
    public enum Corner
    {
        TopLeading,
        TopTrailing,
        BottomLeading,
        BottomTrailing
    }
}
