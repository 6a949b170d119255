/*
 * Declares an Android-only label extension with a single Fill call.
 */
using System.Runtime.Versioning;

namespace Pelbedor.Components
{
    [SupportedOSPlatform("Android")]
    public interface IAVLabelAndroid : IPlatformAndroid
    {
        void Fill();
    }
}
