/*
 * Places a single-line entry in a rounded frame under a title, with an optional icon to the left
 * of the entry and a password mode. The entry's focus, unfocus and editing events are passed on as
 * OnFocused, OnUnfocused and OnTextChanged. Error display swaps the title text for an error
 * message and later restores it, with OriginalText keeping the original.
 */
using System;
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public class AVTextField : AVVerticalStack
    {
        public Action OnUnfocused { get; set; }
        public Action OnFocused { get; set; }
        string OriginalText { get; set; } = string.Empty;

        public string Text
        {
            get { return Entry.Text; }
            set { Entry.Text = value; }

        }

        AVLabel TitleLabel { get; set; }
        public AVFrame Frame { get; set; }
        public AVEntry Entry { get; set; }
        AVImage ImageView { get; set; } = null;
        AVHorizontalStack Stack { get; set; } = null;
        public Action OnTextChanged { get; set; }

        public AVTextField(string title = "") : base()
        {
            TitleLabel = new AVLabel(title, TextStyle.Small)
            {
                TextColor = Pelbedor.Instance.Theme.LightTextColor
            };
            // Windows gets a thin padding of 2; other platforms get 16 by 13.
            Frame = new AVFrame()
            {
                Padding = Pelbedor.Instance.Platform == Platform.Windows ? new Thickness(2, 2) : new Thickness(16, 13),
                CornerRadius = 8,
                BackgroundColor = Pelbedor.Instance.Theme.ChipBackgroundColor
            };

            Entry = new AVEntry { FontSize = 13 };
            Entry.OnFocused += Entry_OnFocused;
            Entry.OnUnfocused += Entry_OnUnfocused;
            Constructor(title);
        }

        private void Constructor(string title = "")
        {
            Spacing = 5;
            OriginalText = title;
            // The icon starts hidden, and the entry fills the remaining width of the row.
            ImageView = new AVImage(16) { IsVisible = false, TintColor = Pelbedor.Instance.Theme.LightTextColor };
            Stack = new AVHorizontalStack() { Distribution = Distribution.Center, Spacing = 4 };
            Stack.Add(ImageView);
            Stack.Add(Entry);
            Stack.SetFill(Entry);
            Frame.Content = Stack;

            Add(TitleLabel);
            Add(Frame);

            Entry.EditingChanged += Entry_EditingChanged;
            Entry.BackgroundColor = Pelbedor.Instance.Theme.ChipBackgroundColor;
        }

        void Entry_OnFocused(object sender, EventArgs e)
        {
            OnFocused?.Invoke();
        }

        void Entry_OnUnfocused(object sender, EventArgs e)
        {
            OnUnfocused?.Invoke();
        }

        void Entry_EditingChanged(object sender, EventArgs e)
        {
            OnTextChanged?.Invoke();
        }

        /////////////   METHODS    ///////////////////////
        public void SetTitle(string title)
        {
            TitleLabel.Text = title;
            OriginalText = title;
            TitleLabel.IsVisible = true;
        }
        public void SetError(bool error)
        {
            // Without an error the title returns to the theme's light text colour, the same colour
            // it starts with.
            TitleLabel.TextColor = error ? Pelbedor.Instance.Theme.ErrorColor : Pelbedor.Instance.Theme.LightTextColor;
            if (!error && OriginalText != "")
                TitleLabel.Text = OriginalText;
        }
        public void SetErrorText(string text)
        {
            // Only the first error text saves the title. Later ones change only the visible text
            // until SetError(false) restores the saved title.
            if (OriginalText == "")
                OriginalText = TitleLabel.Text;
            TitleLabel.Text = text;
        }
        public bool IsEmpty()
        {
            // True for null, empty or whitespace-only text.
            return string.IsNullOrEmpty(Text) || string.IsNullOrWhiteSpace(Text);
        }
        public AVEntry GetEntry()
        {
            return Entry;
        }
        /// <summary>
        /// Switches the entry's input type; nothing here switches it back.
        /// </summary>
        public void SetPassword()
        {
            Entry.InputType = AVInputType.Password;
        }
        public void Disable()
        {
            Entry.IsDisabled = true;
            Alpha = 0.3f;
        }
        public void Enable()
        {
            Entry.IsDisabled = false;
            Alpha = 1;
        }
        public void HideTitleLabel()
        {
            TitleLabel.IsVisible = false;
        }
        public void SetCornerRadius(int radius)
        {
            Frame.CornerRadius = radius;
        }
        public void SetBackgroundColor(AVColor color)
        {
            Entry.BackgroundColor = color;
            Frame.BackgroundColor = color;
        }
        public bool IsTitleVisible
        {
            get => TitleLabel.IsVisible;
            set => TitleLabel.IsVisible = value;
        }
        public AVImage.ImageSource Image
        {
            // Setting a source shows the icon and adds a left padding of 4 to the row. Setting
            // null hides the icon and removes the padding.
            set
            {
                ImageView.Source = value;
                ImageView.IsVisible = value != null;
                if (value == null)
                {
                    Stack.Padding = 0;
                }
                else
                {
                    Stack.Padding = new Thickness(4, 0, 0, 0);
                }
            }
            get => ImageView.Source;
        }
    }
}
