/*
 * Builds a compact popup that shows a running activity indicator, optionally followed by a text
 * label, inside an 8-padded frame on the theme's secondary background. By default a background
 * click does not close it.
 */
using Pelbedor.Components;
using Pelbedor.Core;

namespace Pelbedor.Notifications
{
    public class AVLoader : AVPopup
    {
        public AVLoader(bool dismissable = false)
        {
            // An empty text produces a spinner with no label.
            Constructor("", dismissable);
        }

        public AVLoader(string text, bool dismissable = false)
        {
            Constructor(text, dismissable);
        }

        void Constructor(string text = "", bool dismissable = false)
        {
            CloseWhenBackgroundIsClicked = dismissable;
            WidthRequest = -1;
            var frame = new AVFrame()
            {
                Padding = 8,
                BackgroundColor = Pelbedor.Instance.Theme.BackgroundSecondary
            };

            var HorizontalStack = new AVHorizontalStack()
            {
                Distribution = Distribution.Center,
                Spacing = 4
            };

            var loader = new AVActivityIndicator(AVActivityIndicatorSize.Normal)
            {
                IsRunning = true,
                TintColor = frame.BackgroundColor.GetTextColor()
            };
            var loaderText = new AVLabel(TextStyle.Body)
            {
                Text = text
            };

            HorizontalStack.Add(loader);
            // The label is added only when the text differs from ""; a null text still adds a
            // label.
            if (text != "")
                HorizontalStack.Add(loaderText);

            frame.Content = HorizontalStack;
            this.Content = frame;
            
        }
    }
}
