/*
 * Lists named background colour roles: primary, secondary, tertiary and quaternary shades, active,
 * disabled and overlay, then error, warning and success variants.
 */
namespace Pelbedor.Core
{
    public enum BackgroundColor
    {
        /// <summary>
        /// Values are implicit, starting at 0 for Primary and rising by one, so inserting a member
        /// shifts the number of every member after it.
        /// </summary>
        Primary,
        PrimaryAlt,
        PrimaryHover,
        PrimaryPressed,
        PrimarySolid,
        Secondary,
        SecondaryHover,
        SecondarySubtle,
        SecondarySolid,
        SecondaryAlt,
        Tertiary,
        TertiaryHover,
        TertiaryPressed,
        Quaternary,
        Active,
        Disabled,
        DisabledSubtle,
        Overlay,
        ErrorPrimary,
        ErrorSecondary,
        ErrorSolid,
        ErrorSolidHover,
        WarningPrimary,
        WarningSecondary,
        WarningSold,
        SuccessPrimary,
        SuccessSecondary,
        SuccessSolid
    }
}
