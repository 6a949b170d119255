/*
 * Declares a progress bar with a colour, start and end labels that are added, then updated or
 * recoloured, an integer percent that can be set with or without animation, and a small mode.
 */
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public interface IAVProgressBar : IAVComponent
    {
        AVColor ProgressColor { get; set; }

        void AddLabels(string startText, string endText);
        void UpdateLabels(string start, string end);
        void SetPercent(int percent, bool animated = false);
        void SetSmall();
        void SetLabelsColor(AVColor color);
    }
}
