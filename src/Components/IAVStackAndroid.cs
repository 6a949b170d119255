/*
 * Declares an Android-only stack extension with a float WeightSum and a Fill call.
 */
using System.Runtime.Versioning;

namespace Pelbedor.Components
{
    [SupportedOSPlatform("Android")]
    public interface IAVStackAndroid : IPlatformAndroid
    {
        float WeightSum { get; set; }

        void Fill();
    }
}
