/*
 * Lists three button sizes from Large down to Small; Large is the zero value.
 */
namespace Pelbedor.Core
{
    public enum ButtonSize
    {
        Large, 
        Medium, 
        Small
    }
}
