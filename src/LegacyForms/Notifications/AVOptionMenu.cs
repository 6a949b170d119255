/*
 * Builds a bottom sheet of tappable rows, one per view model, each showing a 20-size icon tinted
 * with the theme text colour beside bold text. The constructor hands the title to the base sheet,
 * then nests image and label in a horizontal stack, inside a rounded themed frame, inside a touch
 * view added to the sheet's content. Tapping a row closes the current notification, then runs that
 * row's action.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelbedor;
using Pelbedor.Components;
using Pelbedor.Core;
using Pelbedor.Notifications;

namespace LegacyForms.Notifications
{
    public class AVOptionMenu : AVBottomSheet
    {
        public class ViewModel 
        {
            public string Image { get; set; }
            public string Text  { get; set; }
            public Func<Task> Action { get; set; }

            public ViewModel(string image, string text, Func<Task> action)
            {
                Image = image;
                Text = text;
                Action = action;
            }
        }
        

        public AVOptionMenu(string title, List<ViewModel> viewModels) : base(title)
        {
            foreach (ViewModel option in viewModels)
            {
                AVTouchView touch = new AVTouchView();

                AVFrame frame = new AVFrame {
                    CornerRadius = 8,
                    Padding = 8,
                    BackgroundColor = Pelbedor.Pelbedor.Instance.Theme.BackgroundPrimary
                };
                AVHorizontalStack stack = new AVHorizontalStack(Distribution.Fill);
                AVImage image = new AVImage(20)
                {
                    Source = option.Image,
                    TintColor = Pelbedor.Pelbedor.Instance.Theme.TextColor
                };
                AVLabel text = new AVLabel(TextStyle.Bold)
                {
                    Text = option.Text
                };
                stack.Add(image, text);
                frame.Content = stack;
                touch.Content = frame;
                // If ContentView is null, the row is still built and wired but never shown.
                ContentView?.Add(touch);

                touch.OnClick = async () =>
                {
                    // A null Action makes the tap do nothing and leaves the sheet open; each
                    // handler sees its own iteration's option, since foreach gives every pass a
                    // fresh variable.
                    if (option.Action is not null)
                    {
                        // The pop is awaited before the action starts, so the action runs only
                        // once the menu has been dismissed.
                        await Pelbedor.Pelbedor.Instance.Navigation.PopNotificationAsync();
                        await option.Action();
                    }
                };
            }
        }
    }
}
