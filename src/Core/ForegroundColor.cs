/*
 * Names sixteen semantic foreground colours: four ranked levels with three Hover variants, then
 * White, two Disabled shades, and a primary and secondary each for error, warning and success.
 */
namespace Pelbedor.Core
{
    /// <summary>
    /// Semantic foreground colours of AVColors.Foreground.
    /// </summary>
    public enum ForegroundColor
    {
        Primary,
        Secondary,
        SecondaryHover,
        Tertiary,
        TertiaryHover,
        Quaternary,
        QuaternaryHover,
        White,
        Disabled,
        DisabledSubtle,
        ErrorPrimary,
        ErrorSecondary,
        WarningPrimary,
        WarningSecondary,
        SuccessPrimary,
        SuccessSecondary
    }
}
