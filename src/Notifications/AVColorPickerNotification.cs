/*
 * Shows an AVColorPicker in a popover with a title and a confirm button. The constructor sets up
 * the picker and the callback, picks the layout (centered on Windows, filling elsewhere) and then
 * builds the view tree. Pressing the button passes the picker's current color to OnColorSelected
 * and then pops the notification. Present pushes the popup through the app's navigation.
 */
using System;
using System.Threading.Tasks;
using Pelbedor.Components;
using Pelbedor.Core;

namespace Pelbedor.Notifications
{
    public class AVColorPickerNotification : AVPopup, IAVColorPickerNotification
    {
        public AVColorPicker ColorPicker { get; private set; }
        /// <summary>
        /// Optional; when null, confirming only closes the popup.
        /// </summary>
        public Action<AVColor>? OnColorSelected { get; set; }

        /// <summary>
        /// Forwards to the picker, so ColorPicker must be assigned before this is read or set.
        /// </summary>
        public Boolean IsAlphaEnabled
        {
            get => ColorPicker.IsAlphaEnabled;
            set => ColorPicker.IsAlphaEnabled = value;
        }

        public AVColorPickerNotification(AVColor color, bool isAlphaEnabled, string title = "", Action<AVColor>? onColorSelected = null)
        {
            ColorPicker = new AVColorPicker();
            // Runs after ColorPicker is created on the line above; reversing the two would throw a
            // NullReferenceException.
            IsAlphaEnabled = isAlphaEnabled;
            ColorPicker.SetColor(color);
            OnColorSelected = onColorSelected;
            PresentationMode = PresentationMode.Popover;
            if (Pelbedor.Instance.Platform == Platform.Windows)
            {
                HorizontalAlignment = PopupAlignment.Center;
                VerticalAlignment = PopupAlignment.Center;
            }
            else
            {
                HorizontalAlignment = PopupAlignment.Fill;
                VerticalAlignment = PopupAlignment.Fill;

            }
            Padding = 16;
            Constructor(title);
        }

        public async Task Present()
        {
            await Pelbedor.Instance.Navigation.PushNotificationAsync(this);
        }

        private void Constructor(string title)
        {
            var button = new AVButton(ButtonStyle.Primary, Pelbedor.Instance.DefaultConfirmText, null)
            {
                OnButtonClick = Pelbedor.Instance.Navigation.PopNotificationAsync
            };
            // Replaces the handler set just above: it reads the picker's color at click time,
            // calls the callback, and only then pops the notification.
            button.OnButtonClick = async () =>
            {
                OnColorSelected?.Invoke(ColorPicker.Color);
                await Pelbedor.Instance.Navigation.PopNotificationAsync();
            };
            
            var scrollView = new AVVerticalScrollView();
            var stack = new AVVerticalStack
            {
                Padding = new(16, 16, 16, 0),
            };

            scrollView.Content = stack;
          


            // An empty title falls back to "Color picker".
            var titleLabel = new AVLabel(TextStyle.Title3)
            {
                Text = title == "" ? "Color picker" : title,
            };

            var fill = new AVView();
            var titleStack = new AVHorizontalStack();
            titleStack.Add(titleLabel);
            stack.Add(titleStack);




            stack.Add(ColorPicker);
            stack.Add(fill);
            stack.Add(button);

            // Marks the empty view, placed between the picker and the button, as the stack's fill
            // element.
            stack.SetFill(fill);

            // On Windows the popup is centered and the rounded frame carries the background;
            // elsewhere the popup fills the screen and takes the background itself.
            if (Pelbedor.Instance.Platform == Platform.Windows)
            {
                var windowsFrame = new AVFrame
                {
                    CornerRadius = 16,
                    Padding = new Thickness(0, 0, 0, 16),
                };
                windowsFrame.Content = scrollView;
                windowsFrame.BackgroundColor = Pelbedor.Instance.Theme.BackgroundPrimary;
                Content = windowsFrame;
            }
            else
            {
                Content = scrollView;
                BackgroundColor = Pelbedor.Instance.Theme.BackgroundPrimary;
            }





        }

    }
}
