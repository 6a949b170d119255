/*
 * Builds a tappable row of bold text followed by a chevron image, centered with 4 units between
 * them. Forwarding properties expose the label's text and color and the arrow's tint.
 */
using Pelbedor.Components;
using Pelbedor.Core;
using Pelbedor.Utils;

namespace Pelbedor.Core;

public class AVArrowLinkLabel : AVTouchView
{
    public string Text
    {
        get => Label.Text;
        set => Label.Text = value;
    }

    public AVColor TextColor
    {
        get => Label.TextColor;
        set => Label.TextColor = value;
    }

    public AVColor ArrowColor
    {
        get => Arrow.TintColor;
        set => Arrow.TintColor = value;
    }

    AVLabel Label { get; set; }
    public AVImage Arrow { get; set; }

    /// <summary>
    /// Keeps the arrow square: setting writes both width and height, while reading returns only the
    /// width.
    /// </summary>
    public int ImageSize
    {
        get => Arrow.WidthRequest;
        set
        {
            Arrow.WidthRequest = value;
            Arrow.HeightRequest = value;
        }
    }


    public AVArrowLinkLabel(string text, TextStyle style = TextStyle.Title4)
    {
        var stack = new AVHorizontalStack { Spacing = 4, Distribution = Distribution.Center };

        Label = new AVLabel(style) { Text = text };

        Label.FontAttributes = FontAttributes.Bold;

        Arrow = new AVImage(16)
        {
            Source = new AVImage.ImageSource(AVIcon.ChevronRight, AVIconSize.Small),
            TintColor = Pelbedor.Instance.Theme.LightTextColor
        };


        // The label is added before the arrow, so the chevron follows the text.
        stack.Add(Label, Arrow);

        SetOpacityEffect();

        Content = stack;
    }
}
