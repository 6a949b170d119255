/*
 * Names thirteen semantic text colours; status colours have one shade each, and Placeholder has a
 * subtle variant.
 */
namespace Pelbedor.Core
{
    /// <summary>
    /// Semantic text colours of AVColors.Text.
    /// </summary>
    public enum TextColor
    {
        Primary,
        Secondary,
        SecondaryHover,
        Tertiary,
        TertiaryHover,
        Quaternary,
        White,
        Disabled,
        Placeholder,
        PlaceholderSubtle,
        Error,
        Warning,
        Success
    }
}
