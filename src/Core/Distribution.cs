namespace Pelbedor.Core
{
    /// <summary>
    /// How a stack spreads its children along its orientation.
    /// </summary>
    public enum Distribution
    {
        Fill,
        Center,
        Leading,
        Trailing
    }
}
