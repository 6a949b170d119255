/*
 * Declares an Android-only image extension whose WithGravity takes any number of GravityFlags
 * values through params, including none.
 */
using Pelbedor.Core;
using Pelbedor.Platforms.Android;
using System.Runtime.Versioning;

namespace Pelbedor.Components
{
    [SupportedOSPlatform("Android")]
    public interface IAVImageAndroid:IPlatformAndroid
    {
        void WithGravity(params GravityFlags[] gravity); 
    }
}
