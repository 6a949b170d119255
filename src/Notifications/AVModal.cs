using Pelbedor.Components;
using Pelbedor.Core;

namespace Pelbedor.Notifications
{
    /// <summary>
    /// This component inherits from AVPopup and will show an image, the title and the description.
    /// It offers the "default" option when there are no custom buttons.
    /// </summary>
    public class AVModal : AVPopup
    {
        /// <summary>
        /// Holds any custom buttons in the order given; the constructor always appends the default
        /// button last.
        /// </summary>
        public List<AVButton> Buttons { get; private set; }

        /// <summary>
        /// The async method will be executed when the user dismisses the modal.
        /// It will execute before the dismiss and can be overriten in the initalizer.
        /// </summary>
        public Func<Task>? OnDismiss { get; set; }

        public AVRoundImage Image { get; set; }

        /// <summary>
        /// When true, the default button only runs OnDismiss and leaves the modal open.
        /// </summary>
        public bool OverrideDefaultDismissBehavior { get; set; }

        /// <summary>
        /// This modal initalizer offers a default behavior (dismissable and an "Ok" button as well as a description label and image).
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="description">The description.</param>
        /// <param name="buttons">Add a list of buttons if you want to override the default button.</param>
        /// <param name="defaultButtonText">Customize the default button text.</param>
        /// <param name="themeColor">The Palette color, you can choose from our enum.</param>
        /// <param name="isDismissable">If the user can dismiss it by clicking in the buttons or tapping on the background view.</param>
        public AVModal(string title, string description, List<AVButton>? buttons = null, string defaultButtonText = "", AVColor? themeColor = null, string imageSource = "", bool isDismissable = true) : this()
        {
            // Descriptions longer than 50 characters are cut to 50 plus "...", so a 60-character
            // text becomes 53 characters. Empty or whitespace-only text leaves ScreenAttributes
            // unchanged.
            if (!string.IsNullOrEmpty(description) && !string.IsNullOrWhiteSpace(description))
                ScreenAttributes = description.Length <= 50 ? description : description[0..50] + "...";

            // Tapping the background closes the modal only when isDismissable is true.
            CloseWhenBackgroundIsClicked = isDismissable;
            this.Constructor(title, description, themeColor, imageSource, buttons, defaultButtonText);
        }

        /// <summary>
        /// Creates a custom modal just passing a component and the padding
        /// </summary>
        /// <param name="contentView">The component that will appear inside the modal.</param>
        /// <param name="backgroundColor">The background color of the modal.</param>
        /// <param name="maxHeight">The most the content may grow before it scrolls; three quarters of the screen height when null.</param>
        /// <param name="padding">The padding around the content.</param>
        public AVModal(AVComponent contentView, AVColor? backgroundColor = null, double? maxHeight = null, int padding = 16) : this()
        {
            var frame = new AVFrame
            {
                CornerRadius = 16,
                BackgroundColor = AVColors.Background(Core.BackgroundColor.Primary),
                WidthRequest = WidthRequest,
                Padding = padding
            };

            if (backgroundColor != null) frame.BackgroundColor = backgroundColor;

            var stack = new AVVerticalStack();
            var scroll = new AVVerticalScrollView();
    
            frame.Content = scroll;
            scroll.Content = stack;

            stack.Add(contentView);

            this.Content = frame;

            this.VerticalAlignment = PopupAlignment.Center;
            // Caps the scroll height at maxHeight, or else at three quarters of the screen height,
            // for example 800 becomes 600, so tall content scrolls.
            scroll.MaxSize = Convert.ToInt32(maxHeight ?? Pelbedor.Instance.Heigth * 0.75f);
        }

        /// <summary>
        /// Every public constructor chains here first, so Image and Buttons exist before their
        /// bodies use them.
        /// </summary>
        private AVModal()
        {
            Image = new AVRoundImage(AVRoundImage.PositionStyle.Center, 80);

            Buttons = new List<AVButton>();
        }

        void Constructor(string title, string description, AVColor? themeColor, string imageSource, List<AVButton>? buttons = null, string defaultButtonText = "")
        {
            // Custom buttons get this fallback colour. The default button below receives
            // themeColor as passed, which may be null.
            var newThemeColor = themeColor ?? Pelbedor.Instance.Theme.PrimaryColor;

            if (buttons != null)
                foreach (var customButton in buttons)
                {
                    customButton.SetColor(newThemeColor);
                    Buttons.Add(customButton);
                }

            // An empty source falls back to the app's default image.
            if (imageSource == "") imageSource = Pelbedor.Instance.DefaultImage;

            // The default button is added even when custom buttons are given. It awaits OnDismiss
            // before dismissing.
            var button = new AVButton(ButtonStyle.Tertiary, defaultButtonText == "" ? Pelbedor.Instance.DefaultAlertText : defaultButtonText, themeColor, async () =>
            {
                if (OnDismiss != null)
                {
                    await OnDismiss.Invoke();
                }
                if(!OverrideDefaultDismissBehavior) await Dismiss();
            });

            Buttons.Add(button);

            var frame = new AVFrame
            {
                CornerRadius = 30,
                BackgroundColor = AVColors.Background(Core.BackgroundColor.Primary),
                WidthRequest = WidthRequest,
                Padding = 16
            };

            var stack = new AVVerticalStack();

            stack.Distribution = Distribution.Fill;

            Image.SetImage(imageSource, newThemeColor);
            Image.SetBorderColor(newThemeColor);

            var _title = new AVLabel(TextStyle.Title4)
            {
                Text = title,
                Alignment = Alignment.Center
            };

            var scroll = new AVVerticalScrollView();

            scroll.MaxSize = Convert.ToInt32(Pelbedor.Instance.Heigth * 0.75f);

            var _description = new AVLabel(TextStyle.Small)
            {
                Text = description,
                Alignment = Alignment.Center
            };

            var spacer = new AVVerticalSpacer(4);

            var buttonsStack = new AVVerticalStack(Distribution.Fill, 0) { Spacing = 8 };


            frame.Content = scroll;
            scroll.Content = stack;
            stack.Add(Image);
            stack.Add(_title, _description);
            stack.Add(spacer);
            stack.Add(buttonsStack);

            // With no description, both the description label and the spacer are hidden.
            if (description == "")
            {
                _description.IsVisible = false;
                spacer.IsVisible = false;
            }

            spacer.IsVisible = false;

            foreach (var button1 in Buttons)
            {
                buttonsStack.Add(button1);
            }

            Content = frame;
        }

        /// <summary>
        /// Recolours every button and the image border, and clears the image tint to transparent.
        /// </summary>
        public void UpdateColors(AVColor color)
        {
            foreach(var button in Buttons)
            {
                button.SetColor(color);
            }

            Image.SetImageTint(AVColors.Transparent);
            Image.SetBorderColor(color);
            Image.SetColor(color);
        }

        public void UpdateImage(string source)
        {
            // Keeps the image's current colour when only the source changes.
            Image.SetImage(source, Image.GetColor());
        }

            
    }
}
