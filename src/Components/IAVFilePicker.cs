/*
 * Declares a file picker that reports a picked file as a string and a Stream through OnFilePicked,
 * and saves a byte array from a page with an optional name and extension.
 */
using System.IO;
using System.Threading.Tasks;

namespace Pelbedor.Components
{
    public interface IAVFilePicker
    {
        bool IsFileBeingPicked { get; set; }
        Action<string, Stream> OnFilePicked { get; set; }
        Task SelectFile(AVPage sender);

        Task SaveFile(AVPage sender, byte[] stream, string? name = null, string? extension = null);
    }
}
