namespace Pelbedor.Core
{
    /// <summary>
    /// Direction in which a stack, list or scroll view lays out its children.
    /// </summary>
    public enum Orientation
    {
        Vertical,
        Horizontal
    }
}
