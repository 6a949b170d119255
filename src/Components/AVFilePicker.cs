/*
 * Wraps a file picker renderer from the factory. IsFileBeingPicked and the OnFilePicked callback,
 * which takes a name string and a Stream, live on the renderer, and both file operations forward
 * to it with the calling page.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace Pelbedor.Components
{
    public class AVFilePicker
    {
        private IAVFilePicker Renderer { get; set; }

        public bool IsFileBeingPicked { get => Renderer.IsFileBeingPicked; set => Renderer.IsFileBeingPicked = value; }

        public Action<string, Stream> OnFilePicked { get => Renderer.OnFilePicked; set => Renderer.OnFilePicked = value; }

        public AVFilePicker()
        {
            Renderer = Pelbedor.Instance.Factory.AVFilePicker();
        }

        public async Task SelectFile(AVPage sender)
        {
            await Renderer.SelectFile(sender);
        }

        public async Task SaveFile(AVPage sender, byte[] stream, string name = null, string extension = null)
        {
            await Renderer.SaveFile(sender, stream, name, extension);
        }
    }
}
