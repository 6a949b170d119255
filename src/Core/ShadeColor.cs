namespace Pelbedor.Core
{
    /// <summary>
    /// Shade of a colour family, from the lightest to the darkest.
    /// </summary>
    public enum ShadeColor
    {
        Shade50,
        Shade100,
        Shade200,
        Shade300,
        Shade400,
        Shade500,
        Shade600,
        Shade700,
        Shade800,
        Shade900
    }
}
