/*
 * Joins the component and sizing contracts into one view renderer interface.
 */
namespace Pelbedor.Components
{
    public interface IAVView : IAVComponent, IAVSizeable
    {
    }
}
