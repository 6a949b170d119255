namespace Pelbedor.Utils
{
    /// <summary>
    /// The platform's analytics service, handed out by IFactory.Analytics.
    /// </summary>
    public interface IAnalytics
    {
    }
}
