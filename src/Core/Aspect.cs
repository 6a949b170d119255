/*
 * Lists three image aspect modes, with AspectFit as the zero value and so the default.
 */
namespace Pelbedor.Core
{
    public enum Aspect
    {
        AspectFit, 
        AspectFill, 
        Fill
    }
}
