/*
 * Builds a rounded banner: an icon and a message label in a horizontal stack, optionally followed
 * by an underlined text link that runs an async callback. Both constructors set the frame's look
 * and create the stack and icon, then hand the content to Configure, which empties the stack and
 * re-adds the pieces. Configure can be called again later to swap the message or the link.
 * Assigning Style recolors the frame, icon, message and any current link label through ApplyStyle;
 * until Style is assigned, the message keeps the label's default text color.
 */
using Pelbedor.Core;
using Pelbedor.Utils;

namespace Pelbedor.Components;

public class AVBanner : AVFrame
{
    AVImage Image { get; set; }
    AVLabel Label { get; set; }
    AVHorizontalStack Stack { get; set; }
    public AVTouchView Button { get; set; }
    public AVLabel ButtonLabel { get; set; }

    public string Text
    {
        get => Label.Text;
        set => Label.Text = value;
    }

    /// <summary>
    /// Backing store for Style; it starts as Normal, the enum's first value, without ApplyStyle
    /// having run.
    /// </summary>
    AVBanner.BannerStyle _Style { get; set; }
    public AVBanner.BannerStyle Style
    {
        get => _Style;
        set
        {
            _Style = value;
            // Colors are applied at the moment Style is assigned; a link built later by Configure
            // takes the message's color.
            ApplyStyle();
        }
    }

    public AVBanner(string message)
    {
        Label = new AVLabel(TextStyle.Small);
        CornerRadius = 12;
        Padding = 8;
        BackgroundColor = Pelbedor.Instance.Theme.BackgroundSecondary;

        // The object initializer runs after the constructor, so Distribution ends up as Center,
        // not Fill.
        Stack = new AVHorizontalStack(Distribution.Fill)
        {
            Spacing = 8,
            Distribution = Distribution.Center,
        };

        Image = new(16)
        {
            Source = new(AVIcon.Info, AVIconSize.Small),
            TintColor = Pelbedor.Instance.Theme.BackgroundSecondary.GetTextColor()
        };

        // The stack must exist before Configure, which clears and fills it, and only then is it
        // set as Content.
        Configure(message);
        Content = Stack;
    }

    /// <summary>
    /// Same setup as the message-only constructor, but Configure also builds the link.
    /// </summary>
    public AVBanner(string message, string buttonText, Func<Task> onButtonClick)
    {
        Label = new AVLabel(TextStyle.Small);
        CornerRadius = 12;
        Padding = 8;
        BackgroundColor = Pelbedor.Instance.Theme.BackgroundSecondary;

        Stack = new AVHorizontalStack(Distribution.Fill)
        {
            Spacing = 8,
            Distribution = Distribution.Center,
        };

        Image = new(16)
        {
            Source = new(AVIcon.Info, AVIconSize.Small),
            TintColor = Pelbedor.Instance.Theme.BackgroundSecondary.GetTextColor()
        };

        Configure(message, buttonText, onButtonClick);
        Content = Stack;
    }

    public void Configure(string message, string? buttonText = null, Func<Task>? onButtonClick = null)
    {
        // Clearing first lets Configure be called repeatedly without duplicating children.
        Stack.Clear();

        if (buttonText == null)
        {
            // Detaching Image and Label from whatever holds them lets them be added to the stack
            // again.
            Image.RemoveFromParent();
            Label.RemoveFromParent();

            Label.Text = message;
            Stack.Add(Image, Label);
            Stack.SetFill(Label);
        }
        else
        {
            Label.Text = message;

            Image.RemoveFromParent();
            Label.RemoveFromParent();
            // Button is null on the first call; any earlier link is detached before a new one
            // replaces it.
            Button?.RemoveFromParent();

            // A fresh touch view and label are built on every call, and the previous ones are not
            // reused.
            Button = new AVTouchView();
            ButtonLabel = new AVLabel(TextStyle.Small);
            ButtonLabel.Text = buttonText;
            ButtonLabel.TextDecorations = TextDecorations.Underline;
            // The link copies the message's current color, so it matches whatever Style was last
            // applied.
            ButtonLabel.TextColor = Label.TextColor;

            Button.Content = ButtonLabel;
            // The callback may be null, since the parameter is optional.
            Button.OnClick = onButtonClick;

            Stack.Add(Image, Label, Button);
            Stack.SetFill(Label);
        }
    }

    /// <summary>
    /// Each branch sets the border, background, label and icon tint, then copies the label color to
    /// the link if one has been built. A value outside the four members changes nothing.
    /// </summary>
    void ApplyStyle()
    {
        if (Style == AVBanner.BannerStyle.Normal)
        {
            BorderThickness = 0;
            BorderColor = AVColors.Transparent;
            BackgroundColor = Pelbedor.Instance.Theme.BackgroundSecondary;
            // The text color is derived after the background is set, so it is picked against
            // BackgroundSecondary.
            Label.TextColor = BackgroundColor.GetTextColor();

            if (ButtonLabel != null)
                ButtonLabel.TextColor = Label.TextColor;

            Image.TintColor = BackgroundColor.GetTextColor();
        }
        else if (Style == AVBanner.BannerStyle.Warning)
        {
            BorderThickness = 4;
            BackgroundColor = Pelbedor.Instance.Theme.WarningColor;
            // The border is the warning color with its alpha multiplied by 0.25, so an alpha of
            // 1.0 becomes 0.25.
            BorderColor = Pelbedor.Instance.Theme.WarningColor.MultiplyAlpha(0.25f);

            Label.TextColor = BackgroundColor.GetTextColor();
            Image.TintColor = BackgroundColor.GetTextColor();

            if (ButtonLabel != null)
                ButtonLabel.TextColor = Label.TextColor;
        }
        else if (Style == AVBanner.BannerStyle.Error)
        {
            BorderThickness = 4;
            BackgroundColor = Pelbedor.Instance.Theme.ErrorColor;
            BorderColor = Pelbedor.Instance.Theme.ErrorColor.MultiplyAlpha(0.25f);

            Label.TextColor = BackgroundColor.GetTextColor();
            Image.TintColor = BackgroundColor.GetTextColor();

            if (ButtonLabel != null)
                ButtonLabel.TextColor = Label.TextColor;
        }
        else if (Style == AVBanner.BannerStyle.Information)
        {
            // Information ends with fixed palette colors, whatever the theme: a Blue950 background
            // with the border, text and icon in Blue400.
            BorderThickness = 2;
            BorderColor = BackgroundColor.MultiplyAlpha(0.25f);
            Label.TextColor = BackgroundColor.GetTextColor();
            Image.TintColor = BackgroundColor.GetTextColor();
            BackgroundColor = AVColors.Blue950;
            BorderColor = AVColors.Blue400;
            Label.TextColor = AVColors.Blue400;
            Image.TintColor = AVColors.Blue400;

            if (ButtonLabel != null)
                ButtonLabel.TextColor = Label.TextColor;
        }
    }

    public enum BannerStyle
    {
        Normal,
        Warning,
        Error,
        Information,
    }
}
