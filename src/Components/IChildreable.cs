/*
 * Declares a get-only list of child components; callers cannot replace the list but can still
 * change its contents.
 */
namespace Pelbedor.Components
{
    public interface IChildreable
    {
        List<IAVComponent> Childrens { get; }
    }
}
