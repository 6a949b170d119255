namespace Pelbedor.Core
{
    /// <summary>
    /// Platform the library runs on, handed in through Init.
    /// </summary>
    public enum Platform
    {
        Windows,
        Android,
        iOS
    }
}
