namespace Pelbedor.Components
{
    /// <summary>
    /// Marks a renderer interface that only the Android platform implements.
    /// </summary>
    public interface IPlatformAndroid
    {
    }
}
