/*
 * Lists start, center and end positions; Start is the zero value and so the default.
 */
namespace Pelbedor.Core
{
    public enum Alignment
    {
        Start, 
        Center, 
        End
    }
}
