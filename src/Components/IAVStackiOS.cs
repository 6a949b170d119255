/*
 * Declares an iOS and Mac Catalyst stack extension with a write-only StackViewDistribution and
 * hugging and compression resistance priorities set per axis.
 */
using Pelbedor.Core;
using System.Runtime.Versioning;

namespace Pelbedor.Components
{
    [SupportedOSPlatform("iOS")]
    [SupportedOSPlatform("maccatalyst")]
    public interface IAVStackiOS : IPlatformiOS
    {
        UIStackViewDistribution StackViewDistribution { set; }

        void SetContentHuggingPriority(float priority, Orientation orientation);

        void SetContentCompressionResistancePriority(float priority, Orientation orientation);
    }

    /// <summary>
    /// Lists three distribution values named after UIKit UIStackView distributions; Fill is the
    /// zero value.
    /// </summary>
    public enum UIStackViewDistribution
    {
        Fill,
        EqualSpacing,
        FillProportionally
    }
}
