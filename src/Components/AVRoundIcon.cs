/*
 * Shows an icon on a colored rounded background, optionally followed by a bold label in the same
 * row. The image and label take their color from backgroundColor.GetTextColor(), so SetIcon
 * recomputes both when the background changes. With hasTint false, the image tint is set to
 * Transparent instead.
 */
using System.Collections.Generic;
using Pelbedor.Core;

namespace Pelbedor.Components
{
    /// <summary>
    /// A component that shows an image with a background and a default path.
    /// </summary>
    public class AVRoundIcon : AVTouchView
    {
        public string               Identifier { get; set; } = string.Empty;
        public AVImage              Image { get; set; }
        private AVFrame             Frame { get; set; }
        public AVLabel              Label { get; set; }
        private AVHorizontalStack   Stack { get; set; }
        private bool                HasTint { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public AVRoundIcon(string icon, AVColor backgroundColor, int size = 16, bool hasTint = true, string text = "")
        {
            SetAppearance(ControlState.Pressed, null);
            
            HasTint = hasTint;
            BackgroundColor = backgroundColor;
            Stack = new AVHorizontalStack(Distribution.Fill)
            {
                Spacing = 4
            };

            Frame = new AVFrame();

            // Half the icon size, so a 16-unit icon gets radius 8. The radius is set on this view,
            // not on Frame.
            CornerRadius = size / 2;

            Frame.Padding = 0;
            Frame.BackgroundColor = backgroundColor;

            Image = new AVImage(size);

            Image.Source = icon;

            if (HasTint)
                Image.TintColor = backgroundColor.GetTextColor();
            else
                Image.TintColor = AVColors.Transparent;

            Frame.Content = Stack;
            Stack.Add(Image);

            Content = Frame;

            // Only a non-empty text creates a label.
            if (text != "")
                AddLabel(text);
        }

        /// <summary>
        /// Adds a label in the component.
        /// </summary>
        public void AddLabel(string text)
        {
            // Each call creates and appends a new label. Label refers to the last one, and earlier
            // labels stay in the stack.
            Label = new AVLabel(text, TextStyle.ExtraSmall);
            Label.TextColor = BackgroundColor.GetTextColor();

            Label.FontAttributes = FontAttributes.Bold;

            // Adding a label replaces the zero padding with 4 horizontal and 2 vertical.
            Frame.Padding = new Thickness(4, 2);

            Stack.Add(Label);
        }

        /// <summary>
        /// Changes the image.
        /// </summary>
        public void SetIcon(string icon, AVColor backgroundColor)
        {
            // The background is set on both this view and Frame, as in the constructor.
            BackgroundColor = backgroundColor;
            Image.Source = icon;
            Frame.BackgroundColor = backgroundColor;

            if (HasTint)
                Image.TintColor = backgroundColor.GetTextColor();
            else
                Image.TintColor = AVColors.Transparent;

            if(Label != null)
                Label.TextColor = backgroundColor.GetTextColor();
        }

        /// <summary>
        /// Changes the component's text.
        /// </summary>
        public void SetText(string text)
        {
            // Does nothing until a label has been added.
            if(Label != null)
                Label.Text = text;
        }

        /// <summary>
        /// Changes the border rounded corners.
        /// </summary>
        public void SetCornerRadius(int radius)
        {
            CornerRadius = radius;
        }
    }
}
