/*
 * Lists two ways to show a potential value, as stars or as text.
 */
namespace Pelbedor.Core
{
    public enum AVPotentialType
    {
        Star,
        Text
    }
}
