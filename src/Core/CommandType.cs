namespace Pelbedor.Core
{
    /// <summary>
    /// Kind of an AVCommand, written by GetLoadString. The library names no kind: an app casts
    /// its own numbers.
    /// </summary>
    public enum CommandType
    {
    }
}
