namespace Pelbedor.Core
{
    /// <summary>
    /// Colour families of AVColors.Utility.
    /// </summary>
    public enum UtilityColor
    {
        Gray,
        Error,
        Warning,
        Success
    }
}
