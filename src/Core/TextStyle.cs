namespace Pelbedor.Core
{
    /// <summary>
    /// Typographic style of a label; the renderer maps each to a font and size.
    /// </summary>
    public enum TextStyle
    {
        ExtraSmall,
        Small,
        Body,
        Bold,
        Button,
        Title3,
        Title4
    }
}
