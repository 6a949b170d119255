/*
 * Builds a bottom-sheet popup: a rounded container pinned to the bottom of the screen, with a
 * small notch bar on top and an optional title and scrolling body below it. Every public
 * constructor chains to the parameterless one first, which creates ContentStack and Container and
 * then calls Constructor to set the popup flags and assemble the view tree. The other constructors
 * then append a title label and/or a scroll view capped at 400 to ContentStack, so their items
 * always appear below the notch row. Width is limited to the smaller of 600 and the app width.
 */
using Pelbedor.Components;
using Pelbedor.Core;
using System;

namespace Pelbedor.Notifications
{
    public class AVBottomSheet: AVPopup
    {
        /// <summary>
        /// Vertical stack inside Container, with spacing 8; the notch row is always its first child
        /// and constructor content follows it.
        /// </summary>
        protected AVVerticalStack ContentStack { get; set; }
        /// <summary>
        /// Stays null unless the title-only constructor runs; that constructor nests this empty
        /// stack inside the scroll view so content can be added to it after construction.
        /// </summary>
        protected AVVerticalStack ContentView { get; set; }
        /// <summary>
        /// Rounded background surface that wraps ContentStack and becomes the frame's content.
        /// </summary>
        protected AVContainer Container { get; set; }

        //Present a message
        public AVBottomSheet(string title, string message)
            : this()
        {
            var titleLabel = new AVLabel(TextStyle.Bold)
            {
                Text = title
            };
            var messageLabel = new AVLabel(TextStyle.Body)
            {
                Text = message,
                TextColor = Pelbedor.Instance.Theme.LightTextColor,
            };

            // MaxSize 400 limits how tall the message area gets, so a long message scrolls inside
            // the sheet.
            var scrollView = new AVVerticalScrollView
            {
                MaxSize = 400
            };

            var contentStack = new AVVerticalStack
            {
                Distribution = Distribution.Fill
            };
            scrollView.Content = contentStack;
            contentStack.Add(messageLabel);

            // Appended after the notch row that Constructor already added, giving the order notch,
            // title, scrolling message.
            ContentStack.Add(titleLabel);
            ContentStack.Add(scrollView);
        }

        //Present custom content with a title
        public AVBottomSheet(string title, AVVerticalStack content)
            : this()
        {
            var titleLabel = new AVLabel(TextStyle.Bold)
            {
                Text = title
            };

            var scrollView = new AVVerticalScrollView
            {
                MaxSize = 400
            };

            var contentStack = new AVVerticalStack
            {
                Distribution = Distribution.Fill
            };
            scrollView.Content = contentStack;
            // The caller's stack is nested in a Fill stack inside the scroll view rather than set
            // as the scroll content directly.
            contentStack.Add(content);

            ContentStack.Add(titleLabel);
            ContentStack.Add(scrollView);
        }

        public AVBottomSheet(string title)
            : this()
        {
            // Created before the scroll view and reachable through the protected property.
            ContentView = new AVVerticalStack
            {
                Distribution = Distribution.Fill,
            };

            var titleLabel = new AVLabel(TextStyle.Bold)
            {
                Text = title
            };

            var scrollView = new AVVerticalScrollView
            {
                MaxSize = 400
            };

            var contentStack = new AVVerticalStack
            {
                Distribution = Distribution.Fill
            };
            scrollView.Content = contentStack;
            contentStack.Add(ContentView);

            ContentStack.Add(titleLabel);
            ContentStack.Add(scrollView);

        }

        //Present custom content without a title
        public AVBottomSheet(AVVerticalStack content)
            : this()
        {
            var scrollView = new AVVerticalScrollView
            {
                MaxSize = 400
            };

            var contentStack = new AVVerticalStack
            {
                Distribution = Distribution.Fill
            };
            scrollView.Content = contentStack;
            contentStack.Add(content);

            // With no title, the scroll view sits directly under the notch row.
            ContentStack.Add(scrollView);
        }

        //Create without content
        public AVBottomSheet()
        {
            // ContentStack and Container must exist before Constructor runs, because it adds to
            // both; moving the call above these lines would throw a NullReferenceException.
            ContentStack = new AVVerticalStack
            {
                Spacing = 8
            };
            Container = new AVContainer
            {
                BackgroundColor = Pelbedor.Instance.Theme.BackgroundPrimary,
                CornerRadius = 16,
                BorderThickness = 0,
            };
            Constructor();
        }

        private void Constructor()
        {
            CloseWhenBackgroundIsClicked = true;
            HorizontalAlignment = PopupAlignment.Fill;
            VerticalAlignment = PopupAlignment.Trailing;
            PresentationMode = PresentationMode.BottomSheet;
            HasSystemPadding = false;
            // The popup itself has no padding; Container pads 16 on every side plus the bottom
            // safe-area inset, so an inset of 34 gives a bottom padding of 50, and a null inset
            // counts as 0.
            Padding = 0;

            //Container
            Container.Padding = new Thickness(16, 16, 16, 16 + (Pelbedor.Instance.SafeAreaInsets?.Bottom ?? 0));
            // Only the top two corners are rounded, since the sheet's bottom edge meets the screen
            // edge.
            Container.ActiveCorners = [Corner.TopLeading, Corner.TopTrailing];


            // Width is min(600, app width): a 390-wide screen gives 390, a 1024-wide one gives
            // 600.
            var bottomSheetContainer = new AVFrame
            {
                WidthRequest = Math.Min(600, Pelbedor.Instance.Width)
            };

            var innerContainer = new AVVerticalStack
            {
                Distribution = Distribution.Center
            };

            // A 64 by 8 bar with corner radius 4, drawn as a pill in the theme's drawer-selected
            // color.
            var notch = new AVFrame
            {
                Padding = 0,
                BackgroundColor = Pelbedor.Instance.Theme.DrawerSelectedColor,
                CornerRadius = 4,
                WidthRequest = 64,
                HeightRequest = 8,
            };


            // The notch row goes in before any constructor content, which keeps it at the top of
            // the sheet.
            ContentStack.Add(innerContainer);
            innerContainer.Add(notch);
            Container.Add(ContentStack);
            bottomSheetContainer.Content = Container;
            Content = bottomSheetContainer;

            // The popup and the frame both get the same capped width.
            WidthRequest = Math.Min(600, Pelbedor.Instance.Width);
            bottomSheetContainer.WidthRequest = Math.Min(600, Pelbedor.Instance.Width);
        }
    }
}
