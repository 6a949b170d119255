/*
 * Declares an Android-only view extension with a single Fill call.
 */
using System.Runtime.Versioning;

namespace Pelbedor.Components
{
    [SupportedOSPlatform("Android")]
    public interface IAVViewAndroid : IPlatformAndroid
    {
        void Fill();
    }
}
