using Pelbedor.Core;

namespace Pelbedor.Components
{
    /// <summary>
    /// A component that represents a separator line.
    /// </summary>
    public class AVSeparator : AVFrame
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AVSeparator()
        {
            // A one-unit-high frame filled with the theme separator colour draws the line.
            BackgroundColor             = Pelbedor.Instance.Theme.SeparatorColor;
            HeightRequest               = 1;
        }
    }
}
