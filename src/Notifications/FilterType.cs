namespace Pelbedor.Notifications
{
    /// <summary>
    /// Control with which a filter section offers its values.
    /// </summary>
    public enum FilterType
    {
        Chip,
        DropDown,
        Text
    }
}
