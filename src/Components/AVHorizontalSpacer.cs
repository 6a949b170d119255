/*
 * Empty frame that takes up a fixed width, 4 by default, as spacing.
 */
using Pelbedor.Core;

namespace Pelbedor.Components;

public class AVHorizontalSpacer : AVFrame
{
    public AVHorizontalSpacer(int width = 4) : base()
    {
        WidthRequest = width;
    }
}
