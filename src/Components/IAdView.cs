namespace Pelbedor.Components
{
    /// <summary>
    /// An ad banner view; the platform fills it.
    /// </summary>
    public interface IAdView : IAVComponent
    {
    }
}
