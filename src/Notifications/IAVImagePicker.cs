using Pelbedor.Components;

namespace Pelbedor.Notifications
{
    /// <summary>
    /// Platform image picker; the chosen path arrives through OnImagePicked.
    /// </summary>
    public interface IAVImagePicker
    {
        bool IsImageBeingPicked { get; set; }
        Action<string> OnImagePicked { get; set; }
        Task SelectImage(AVPage sender, string directory, string file);
    }
}
