namespace Pelbedor.Core
{
    /// <summary>
    /// Font weight of a text.
    /// </summary>
    public enum FontAttributes
    {
        None,
        Bold
    }
}
