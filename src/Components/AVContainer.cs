/*
 * Wraps the given views in a vertical stack with 16 padding, a 16 corner radius, a 1-unit border
 * in the secondary border color and the PrimaryAlt background.
 */
using Pelbedor;
using Pelbedor.Core;

namespace Pelbedor.Components
{
    /// <summary>
    /// 囲われたコンテナ
    /// </summary>
    public class AVContainer : AVVerticalStack
    {
        public AVContainer(params AVComponent[] view) : base()
        {
            Padding = 16;
            CornerRadius = 16;
            BorderThickness = 1;
            BorderColor = AVColors.Border(Core.BorderColor.Secondary);
            BackgroundColor = AVColors.Background(Core.BackgroundColor.PrimaryAlt);

            Add(view);
        }

        /// <summary>
        /// This also removes the border; the corner radius and background stay.
        /// </summary>
        public void RemovePadding()
        {
            Padding = 0;
            BorderThickness = 0;
        }

        public void RemoveSpacing()
        {
            Spacing = 0;
        }

        public void SetSpacing(int spacing)
        {
            Spacing = spacing;
        }
    }
}
