namespace Pelbedor.Core
{
    /// <summary>
    /// Line drawn with a text.
    /// </summary>
    public enum TextDecorations
    {
        None,
        Underline
    }
}
