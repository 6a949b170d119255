namespace Pelbedor.Core
{
    /// <summary>
    /// Kind of device the app runs on.
    /// </summary>
    public enum Idiom
    {
        Phone,
        Tablet
    }
}
