namespace Pelbedor.Components
{
    /// <summary>
    /// How a data table column is sorted. The kinds are the table renderer's own.
    /// </summary>
    public enum Order
    {
    }
}
