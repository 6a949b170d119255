using Pelbedor.Core;

namespace Pelbedor.Components
{
    /// <summary>
    /// A component that represents a progressbar.
    /// </summary>
    public class AVProgressBar                      : AVComponent, IAVProgressBar
    {
        /// <summary>
        /// The platform renderer from the factory does all the work; this class only forwards calls
        /// to it.
        /// </summary>
        private IAVProgressBar                      Renderer
                            => (IAVProgressBar)base.Renderer;
        public AVColor      ProgressColor
                            { get => Renderer.ProgressColor; set => Renderer.ProgressColor = value; }

        /// <summary>
        /// Constructor
        /// </summary>
        public AVProgressBar(TextStyle style            = TextStyle.Body)
        : base(Pelbedor.Instance.Factory.AVProgressBar()) 
        {
            // The style parameter is not used; only the progress colour is set here.
            ProgressColor                               = Pelbedor.Instance.Theme.PrimaryColor;
        }

        /// <summary>
        /// Adds a label above the progress bar, under each side of the bar.
        /// </summary>
        public void AddLabels(string startText, string endText)
        {
            Renderer.AddLabels(startText, endText);
        }

        /// <summary>
        /// Updates the label's text above the progress bar.
        /// </summary>
        public void UpdateLabels(string start, string end)
        {
            Renderer.UpdateLabels(start, end);
        }

        /// <summary>
        /// Sets the progress percent.
        /// </summary>
        public void SetPercent(int percent, bool animated   = false)
        {
            Renderer.SetPercent(percent, animated);
        }

        /// <summary>
        /// Sets the progress bar to small.
        /// </summary>
        public void SetSmall()
        {
            Renderer.SetSmall();
        }

        /// <summary>
        /// Sets the labels color of the progress bar.
        /// </summary>
        public void SetLabelsColor(AVColor color)
        {
            Renderer.SetLabelsColor(color);
        }
    }
}
