/*
 * Wraps a multi-line editor in a rounded, chip-coloured frame under a title label, and passes the
 * editor's EditingChanged on as OnTextChanged. The title doubles as the error message:
 * SetErrorText replaces it while OriginalText keeps the original, and SetError(false) puts the
 * original back.
 */
using System;
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public class AVTextBox : AVVerticalStack
    {
        string OriginalText { get; set; } = string.Empty;
        public Action OnUnfocused { get; set; }
        public Action OnFocused { get; set; }
        public string Text
        {
            get { return Entry.Text; }
            set { Entry.Text = value; }

        }
        AVLabel TitleLabel { get; set; }
        AVFrame Frame { get; set; }
        public AVEditor Entry { get; set; }
        public Action OnTextChanged { get; set; }

        public AVTextBox(string title = "") : base()
        {

            TitleLabel = new AVLabel(title, TextStyle.Small);

            Frame = new AVFrame()
            {
                Padding = new Thickness(10, 10),
                CornerRadius = 15,
                BackgroundColor = Pelbedor.Instance.Theme.ChipBackgroundColor
            };

            Entry = new AVEditor { FontSize = 13 };
            Constructor(title);
        }

        private void Constructor(string title = "")
        {
            Spacing = 5;
            OriginalText = title;
            AVHorizontalStack vertStack = new AVHorizontalStack();

            vertStack.Add(Entry);
            Frame.Content = vertStack;

            Add(TitleLabel);
            Add(Frame);

            Entry.EditingChanged += Entry_EditingChanged;
            Entry.BackgroundColor = Pelbedor.Instance.Theme.ChipBackgroundColor;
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
        /// <summary>
        /// Clearing an error uses the theme's normal text colour. With title "Name",
        /// SetErrorText("Required") and SetError(true) show "Required" in the error colour, and
        /// SetError(false) shows "Name" again.
        /// </summary>
        public void SetError(bool error)
        {
            TitleLabel.TextColor = error ? Pelbedor.Instance.Theme.ErrorColor : Pelbedor.Instance.Theme.TextColor;
            if (!error && OriginalText != "")
                TitleLabel.Text = OriginalText;
        }
        public void SetErrorText(string text)
        {
            // Saves the current title only when none is stored, so repeated error texts never
            // overwrite the original.
            if (OriginalText == "")
                OriginalText = TitleLabel.Text;
            TitleLabel.Text = text;
        }
        public bool IsEmpty()
        {
            // True for null, empty or whitespace-only text.
            return string.IsNullOrEmpty(Text) || string.IsNullOrWhiteSpace(Text);
        }
        public AVEditor GetEntry()
        {
            return Entry;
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
        /// <summary>
        /// Applies the colour to both the editor and the frame, so the box shows a single colour.
        /// </summary>
        public void SetBackgroundColor(AVColor color)
        {
            Entry.BackgroundColor = color;
            Frame.BackgroundColor = color;
        }
    }
}
