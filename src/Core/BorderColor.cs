/*
 * Lists named border colour roles, including disabled and error variants.
 */
namespace Pelbedor.Core
{
    public enum BorderColor
    {
        Primary,
        Secondary,
        SecondaryAlt,
        Tertiary,
        Disabled,
        DisabledSubtle,
        Error,
        ErrorSubtle
    }
}
