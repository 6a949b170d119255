/*
 * Declares a touchable jersey frame with a name, a number and an integer model, optional press and
 * long-press callbacks, and a Build call that sets all of these together.
 */
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public interface IAVJersey : IAVTouchView, IAVFrame, IAVComponent, IAVSizeable
    {
        string Name { get; set; }
        string Number { get; set; }
        int Model { get; set; }
        Action? OnPress { get; set; }
        Action? OnLongPress { get; set; }

        void Update(string number);
        /// <summary>
        /// Colours arrive as int arrays rather than AVColor, and each hasStroke flag comes just
        /// before the stroke colour it goes with.
        /// </summary>
        void Build(int model, int[] colorOne, int[] colorTwo, int[] colorThree, int[] nameColor,
            bool hasNameStroke, int[] nameStrokeColor, int[] numberColor, bool hasNumberStroke, int[] numberStrokeColor,
            string name, string number);
    }
}
