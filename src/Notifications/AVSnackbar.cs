/*
 * Shows a short, non-blocking message at the bottom of the screen with a round status icon beside
 * the text. The style comes from the action type. The width is capped once after the first layout.
 * Each appearance schedules a dismissal two seconds later.
 */
using Pelbedor.Components;
using Pelbedor.Core;
using Pelbedor.Utils;

namespace Pelbedor.Notifications
{
    public class AVSnackbar : AVPopup
    {
        AVRoundImage Image { get; set; }
        AVHorizontalStack Stack {  get; set; }
        AVFrame Frame { get; set; }
        AVFrame LabelFrame { get; set; }

        public AVSnackbar(string text, ActionType type = ActionType.Success)
        {
            IsAutoDismissable = true;
            CloseWhenBackgroundIsClicked = false;
            WidthRequest = -1;
            Padding = new Thickness(8);
            BackgroundColor = AVColors.Transparent;
            IsPassThrough = true;
            VerticalAlignment = PopupAlignment.Trailing;

            Frame = new AVFrame
            {
                BorderThickness = 1,
                CornerRadius = (CornerRadius)12,
                BackgroundColor = AVColors.Background(Core.BackgroundColor.PrimaryAlt),
                BorderColor = AVColors.Border(BorderColor.SecondaryAlt),
                Padding = new Thickness(16, 12)
            };

            Stack = new AVHorizontalStack { Spacing = 8, Distribution = Distribution.Center };

            Image = new AVRoundImage(AVRoundImage.PositionStyle.Center, 24);

            LabelFrame = new AVFrame();

            var label = new AVLabel(TextStyle.Body) { Text = text };

            LabelFrame.Content = label;

            Stack.Add(Image, LabelFrame);
            Frame.Content = Stack;
            Content = Frame;

            Frame.SizeAllocated += OnSizeAllocated;

            SetStyle(type);
        }

        void OnSizeAllocated(object sender, EventArgs e)
        {
            // Caps the width at 600 or the screen width minus 32, whichever is smaller, so a
            // 400-wide screen gives 368.
            var maxValue = Math.Min(600, Pelbedor.Instance.Width - 32);

            var width = Math.Min(maxValue, Convert.ToInt32(Frame.Width));

            // Only a frame that reached the cap gets a fixed width, and the label gets that width
            // minus 58, so 368 leaves 310.
            if (width == maxValue)
            {
                Frame.WidthRequest = width;
                LabelFrame.WidthRequest = width - 20 - 8 - 30;
            }

            // Unsubscribes so later layouts do not apply the cap again.
            Frame.SizeAllocated -= OnSizeAllocated;
        }

        void SetStyle(ActionType type)
        {
            // Success and Warning return early, and every other action type gets the error icon
            // and color.
            if (type == ActionType.Success)
            {
                Image.SetImage(AVIcon.Check.Path(AVIconSize.Regular), AVColors.Foreground(ForegroundColor.SuccessPrimary));
                // The icon tint is the text color chosen for that background.
                Image.SetImageTint(AVColors.Foreground(ForegroundColor.SuccessPrimary).GetTextColor());
                return;
            }

            if (type == ActionType.Warning)
            {
                Image.SetImage("icwarning2x.png", AVColors.Foreground(ForegroundColor.WarningPrimary));
                Image.SetImageTint(AVColors.Foreground(ForegroundColor.WarningPrimary).GetTextColor());
                return;
            }

            Image.SetImage(AVIcon.XMark.Path(AVIconSize.Regular), AVColors.Foreground(ForegroundColor.ErrorPrimary));
            Image.SetImageTint(AVColors.Foreground(ForegroundColor.ErrorPrimary).GetTextColor());
        }

        /// <summary>
        /// Replaces the status icon: the image tint is cleared and the border matches the given
        /// background.
        /// </summary>
        public void SetImage(string source, AVColor background)
        {
            Image.SetImage(source, background);
            Image.SetImageTint(AVColors.Transparent);
            Image.SetBorderColor(background);
        }

        /// <summary>
        /// Declared async void so OnAppearing can start it without waiting; any failure in the
        /// delay or the dismissal is swallowed.
        /// </summary>
        async void HidePopup()
        {
            try
            {
                await Task.Delay(2000);
                await Dismiss();
            }
            catch (Exception) { } 
        }
        public override void OnAppearing()
        {
            base.OnAppearing();
            // Not awaited, so appearing completes at once and the popup closes 2000 ms later.
            HidePopup();
        }
    }
}
