/*
 * Declares an integer requested width and height, which many components here take on through
 * inheritance.
 */
namespace Pelbedor.Components
{
    public interface IAVSizeable
    {
        int WidthRequest { get; set; }
        int HeightRequest { get; set; }
    }
}
