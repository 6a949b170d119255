/*
 * Plays audio by passing every call to a platform player that the constructor asks the shared
 * factory for once, so playing by path or stream, stopping and fading out all act on that same
 * renderer.
 */
using System;
using System.Threading.Tasks;

namespace Pelbedor.Utils
{
    public class AVAudioPlayer : IAVAudioPlayer
    {
        private IAVAudioPlayer Renderer { get; set; }
        public AVAudioPlayer()
        {
            Renderer = Pelbedor.Instance.Factory.AVAudioPlayer();
        }
        public void Play(string filePath)
        {
            Renderer.Play(filePath);
        }
        public void Play(System.IO.Stream stream)
        {
            Renderer.Play(stream);
        }

        public void Stop()
        {
            Renderer.Stop();
        }
        public async Task FadeOut(int milliseconds)
        {
            await Renderer.FadeOut(milliseconds);
        }
    }
}
