/*
 * Declares an Android-only frame extension with a single Fill call; the SupportedOSPlatform
 * attribute makes the platform analyzer warn when it is called from other platforms.
 */
using System.Runtime.Versioning;

namespace Pelbedor.Components
{
    [SupportedOSPlatform("Android")]
    public interface IAVFrameAndroid : IPlatformAndroid
    {
        void Fill();
    }
}
