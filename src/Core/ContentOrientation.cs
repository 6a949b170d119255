namespace Pelbedor.Core
{
    /// <summary>
    /// Orientation of the app's content area: Horizontal when it is wider than it is high.
    /// </summary>
    public enum ContentOrientation
    {
        Vertical,
        Horizontal
    }
}
