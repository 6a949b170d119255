/*
 * Playback contract: play a file or stream, stop, or fade out over milliseconds.
 */
namespace Pelbedor.Utils
{
    public interface IAVAudioPlayer
    {
        void Play(string filePath);
        void Play(Stream stream);
        void Stop();
        Task FadeOut(int milliseconds);
    }
}
