/*
 * Lists five button styles: three ranked styles and two link variants.
 */
namespace Pelbedor.Core
{
    public enum ButtonStyle
    {
        Primary, 
        Secondary, 
        Tertiary, 
        Link, 
        LinkSecondary
    }
}
