namespace Pelbedor.Components
{
    /// <summary>
    /// Side of the text on which an image label puts its image.
    /// </summary>
    public enum ImagePosition
    {
        Leading
    }
}
