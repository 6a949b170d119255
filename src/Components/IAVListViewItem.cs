/*
 * Declares the single member a list item needs, a string Id, which list rows also expose.
 */
namespace Pelbedor.Components
{
    public interface IAVListViewItem
    {
        string Id { get; set; }
    }
}
