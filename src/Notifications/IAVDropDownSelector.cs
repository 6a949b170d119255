namespace Pelbedor.Notifications
{
    /// <summary>
    /// Marks the popups from which a dropdown picks a row.
    /// </summary>
    public interface IAVDropDownSelector
    {
    }
}
