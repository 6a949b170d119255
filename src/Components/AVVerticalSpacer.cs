/*
 * Empty frame that takes up a fixed height, 4 by default, as spacing.
 */
using Pelbedor.Core;

namespace Pelbedor.Components;

public class AVVerticalSpacer : AVFrame
{
    public AVVerticalSpacer(int height = 4) : base()
    {
        HeightRequest = height;
    }
}
