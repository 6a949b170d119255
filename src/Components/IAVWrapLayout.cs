/*
 * Declares a wrapping layout with a spacing that takes several components in one call and can be
 * cleared.
 */
namespace Pelbedor.Components
{
    public interface IAVWrapLayout : IAVComponent
    {
        int Spacing { get; set; }
        void Add(params AVComponent[] component);
        void Clear();
    }
}
