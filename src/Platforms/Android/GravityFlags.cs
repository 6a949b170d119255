namespace Pelbedor.Platforms.Android
{
    /// <summary>
    /// Android layout gravity flags, taken by IAVImageAndroid.WithGravity. The values are the
    /// Android platform's own.
    /// </summary>
    public enum GravityFlags
    {
    }
}
