/*
 * Size and visual style choices for badges.
 */
namespace Pelbedor.Components;

public enum BadgeSize
{
    Small,
    Medium,
    Large
}

public enum BadgeStyle
{
    Pill,
    Badge,
    BadgeSecondary
}
