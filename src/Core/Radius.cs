namespace Pelbedor.Core
{
    /// <summary>
    /// Corner radius tokens; CornerRadius converts each to its size.
    /// </summary>
    public enum Radius
    {
        None,
        DoubleExtraSmall,
        ExtraSmall,
        Small,
        Medium,
        Large,
        ExtraLarge,
        DoubleExtraLarge,
        TriplExtraLarge,
        QuadrupuleExtraLarge
    }
}
