/*
 * Builds a tappable row of a round image and a text label. SetContact fills both and points tap
 * and long press at the same optional handler, and touch feedback is turned on only when a handler
 * is given.
 */
using Pelbedor;
using Pelbedor.Core;
using Pelbedor.Utils;
using SkiaSharp;

namespace Pelbedor.Components
{
    /// <summary>
    /// 丸いアイコン写真と横に文字を持つライン
    /// 主にメールアドレスとか電話番号をこれに入れる
    /// </summary>
    public class AVContact : AVTouchView
    {
        AVHorizontalStack Stack { get; set; }
        AVRoundImage Image { get; set; }
        AVLabel Label { get; set; }

        public AVContact() : base()
        {
            Stack = new AVHorizontalStack()
            {
                Spacing = 4,
                Distribution = Distribution.Center
            };
            Image = new AVRoundImage(AVRoundImage.PositionStyle.Full, 24);
            Label = new AVLabel(TextStyle.Body);
            Constructor();
        }

        /// <summary>
        /// Runs once from the constructor, after the image, label and stack exist, and makes the
        /// stack the view's content.
        /// </summary>
        void Constructor()
        {
            Image.SetImageTint(AVColors.Transparent);
            Image.SetImageSize(0.9f);
            Stack.Add(Image, Label);
            Content = Stack;
        }

        public void SetContact(string picture, AVColor backgroundColor, string text, Func<Task>? onClick = null)
        {
            Image.SetImage(picture, backgroundColor);
            Label.Text = text;
            // Tap and long press wrap the same handler, and with no handler they complete without
            // doing anything. Each call replaces the handlers from the previous call.
            OnClick = async () =>
            {
                if (onClick is not null) await onClick();
            };
            OnLongClick = async () =>
            {
                if (onClick is not null) await onClick();
            };

            // Without a handler, all touch feedback is turned off; a later call with a handler
            // turns it back on.
            this.HasPressedEffect = onClick is not null;
            this.IsClickEnabled = onClick is not null;
            this.HasHoverEffect = onClick is not null;
            this.IsDisabled = onClick is null;
        }
    }
}
