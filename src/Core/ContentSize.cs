namespace Pelbedor.Core
{
    /// <summary>
    /// Size class of the content area, ordered from the smallest to the largest.
    /// </summary>
    public enum ContentSize
    {
        ExtraSmall,
        Small,
        Medium,
        Large
    }
}
