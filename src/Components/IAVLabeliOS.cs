/*
 * Declares an iOS and Mac Catalyst label extension that sets content hugging and compression
 * resistance priorities as floats along one Orientation, following UIKit's per-axis Auto Layout
 * priorities.
 */
using Pelbedor.Core;
using System.Runtime.Versioning;

namespace Pelbedor.Components
{
    [SupportedOSPlatform("iOS")]
    [SupportedOSPlatform("maccatalyst")]
    public interface IAVLabeliOS : IPlatformiOS
    {
        void SetContentHuggingPriority(float priority, Orientation orientation);

        void SetContentCompressionResistancePriority(float priority, Orientation orientation);
    }
}
