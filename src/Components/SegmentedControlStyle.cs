namespace Pelbedor.Components
{
    /// <summary>
    /// Look of a segmented control, chosen when it is created.
    /// </summary>
    public enum SegmentedControlStyle
    {
        Small
    }
}
