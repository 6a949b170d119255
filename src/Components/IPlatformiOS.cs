namespace Pelbedor.Components
{
    /// <summary>
    /// Marks a renderer interface that only the iOS platform implements.
    /// </summary>
    public interface IPlatformiOS
    {
    }
}
