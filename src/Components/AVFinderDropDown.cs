/*
 * Shows a titled box for choosing one ViewModel from a list. Each tap opens a new
 * AVFinderNotification through the navigation service, seeded with ItemsSource and any preset text
 * from SetText. A press in it reports an id, which is matched against PlayerId in the
 * notification's data and stored in SelectedItem. OnItemSelectedAction then runs the callback,
 * updates the label and records the last-touched key. SetSelectedItem follows the same path
 * without opening the selector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Pelbedor.Core;
using Pelbedor.Notifications;
using static Pelbedor.Notifications.AVFinderNotification;
using Pelbedor.Utils;

namespace Pelbedor.Components
{
    public class AVFinderDropDown : AVVerticalStack
    {
        // **************************************
        // Component(s)
        // **************************************
        private AVFinderNotification Selector { get; set; }

        // **************************************
        // Event(s)
        // **************************************
        public Func<ViewModel, Task> OnItemSelected { get; set; }

        // **************************************
        // Variable(s)
        // **************************************
        public ViewModel SelectedItem { get; set; }
        private AVLabel TitleLabel { get; set; }
        private AVLabel ItemLabel { get; set; }
        private AVTouchView TouchView { get; set; }
        private AVFrame Frame { get; set; }
        private AVImage Image { get; set; }
        private bool IsSelectorEnabled { get; set; }

        public string Identifier { get; private set; }
        /// <summary>
        /// Can be set directly, which, unlike SetItemSource, leaves the label text alone. The next
        /// tap reads whatever list is held here.
        /// </summary>
        public List<ViewModel> ItemsSource { get; set; } = new List<ViewModel>();
        /// <summary>
        /// Text placed in the selector each time it opens. It starts empty and changes only through
        /// SetText.
        /// </summary>
        private string PresetText { get; set; } = string.Empty;

        /// <summary>
        /// An empty identifier falls back to the title.
        /// </summary>
        public AVFinderDropDown(string title = "", string identifier = "") : base()
        {
            Identifier = identifier;
            if (Identifier == "") { Identifier = title; }
            TitleLabel = new AVLabel(title, TextStyle.Small) { TextColor = Pelbedor.Instance.Theme.LightTextColor};
            TouchView = new AVTouchView();
            ItemLabel = new AVLabel(TextStyle.Small);
            Frame = new AVFrame()
            {
                CornerRadius = 6,
                BackgroundColor = Pelbedor.Instance.Theme.ChipBackgroundColor,
                Padding = new Thickness(12, 9)
            };
            Image = new AVImage(15)
            {
                Source = new AVImage.ImageSource(AVIcon.ChevronDown, AVIconSize.Small),
                Aspect = Aspect.AspectFit,
                TintColor = Frame.BackgroundColor.GetTextColor()
            };
            Constructor(title);
            IsSelectorEnabled = true;
        }

        public override void Dispose()
        {
            // Returns early when IsDisposable is false. Otherwise it drops the selection callback
            // before base disposal.
            if (!IsDisposable) return;
            OnItemSelected = null;
            base.Dispose();
        }
        /// <summary>
        /// Stacks the title over a touch view holding the frame, whose item label and chevron share
        /// a plain horizontal stack. Appearances use the chip background, with luminosity set to
        /// 0.35 when pressed and 0.30 when hovered.
        /// </summary>
        private void Constructor(string title = "")
        {
            PresetText = "";
            Spacing = 5;
            TitleLabel.Alignment = Alignment.Start;
            if (title == "") TitleLabel.IsVisible = false;
            AVHorizontalStack stack = new AVHorizontalStack();
            stack.Add(ItemLabel);
            stack.Add(Image);
            Frame.Content = stack;

            Add(TitleLabel);
            Add(TouchView);
            TouchView.Content = Frame;

            TouchView.SetAppearance(ControlState.Normal, new Appearance(Frame) { BackgroundColor = Pelbedor.Instance.Theme.ChipBackgroundColor });
            TouchView.SetAppearance(ControlState.Pressed, new Appearance(Frame) { BackgroundColor = Pelbedor.Instance.Theme.ChipBackgroundColor.WithLuminosity(0.35f) });
            TouchView.SetAppearance(ControlState.Hovered, new Appearance(Frame) { BackgroundColor = Pelbedor.Instance.Theme.ChipBackgroundColor.WithLuminosity(0.30f) });

            // The selector is rebuilt on each tap from the current ItemsSource, so list changes
            // show the next time it opens.
            TouchView.OnClick = async () =>
            {
                if (IsSelectorEnabled)
                {
                    Selector = new AVFinderNotification(ItemsSource, "");
                    Selector.SetText(PresetText);
                    Selector.OnPress = (id) =>
                    {
                        // Matches by PlayerId in OriginalDataSource. With no match, SelectedItem
                        // becomes null and the label keeps its old text.
                        SelectedItem = Selector.OriginalDataSource.FirstOrDefault(x => x.PlayerId == id);
                        OnItemSelectedAction();
                    };
                    await Pelbedor.Instance.Navigation.PushNotificationAsync(Selector);
                }
            };
        }
        /// <summary>
        /// Example: title "Team" and item title "Blue" give the key "ddn.Team.Blue". With no item,
        /// only "ddn.Team" is recorded.
        /// </summary>
        private async Task OnItemSelectedAction()
        {
            if (OnItemSelected != null) await OnItemSelected(SelectedItem);

            if (ItemLabel != null && SelectedItem != null)
            {
                ItemLabel.Text = (SelectedItem as ViewModel).Title;
                Pelbedor.Instance.LastTouchedButton = "ddn." + TitleLabel.Text + "." + ItemLabel.Text;
            }
            else
            {
                Pelbedor.Instance.LastTouchedButton = "ddn." + TitleLabel.Text;
            }
        }
        public void SetTitle(string title)
        {
            TitleLabel.Text = title;
            TitleLabel.IsVisible = true;
        }
        /// <summary>
        /// Unlike AVDropDown, this sets TouchView.IsDisabled rather than IsClickEnabled. It also
        /// switches off the selector flag and both effects and drops opacity to 30%, and Enable
        /// reverses each step.
        /// </summary>
        public void Disable()
        {
            TouchView.IsDisabled = true;
            IsSelectorEnabled = false;
            TouchView.HasHoverEffect = false;
            TouchView.HasPressedEffect = false;
            Alpha = 0.3f;

        }
        public void Enable()
        {
            TouchView.IsDisabled = false;
            IsSelectorEnabled = true;
            TouchView.HasHoverEffect = true;
            TouchView.HasPressedEffect = true;
            Alpha = 1f;
        }
        /// <summary>
        /// Runs the full selection path, so OnItemSelected fires even for a choice made in code. A
        /// null item leaves the label unchanged and records the title-only key.
        /// </summary>
        public void SetSelectedItem(ViewModel item)
        {
            SelectedItem = item;
            OnItemSelectedAction();
        }
        /// <summary>
        /// PlayerId is compared as a string, so id 7 matches "7". The search covers ItemsSource,
        /// not the selector's data, and an unknown id changes nothing.
        /// </summary>
        public void SetSelectedItem(int id)
        {
            ViewModel item = ItemsSource.FirstOrDefault(x => x.PlayerId == id.ToString());
            if(item != null)
            {
                SelectedItem = item;
                OnItemSelectedAction();
            }

        }
        /// <summary>
        /// Shows the fixed prompt "Select" but keeps the previous SelectedItem.
        /// </summary>
        public void SetItemSource(List<ViewModel> list)
        {
            ItemsSource = list;
            ItemLabel.Text = "Select";
        }
        public void SetError(bool error)
        {
            TitleLabel.TextColor = error ? Pelbedor.Instance.Theme.ErrorColor : Pelbedor.Instance.Theme.LightTextColor;
        }

        /// <summary>
        /// Takes effect the next time the selector opens, not on one already showing.
        /// </summary>
        public void SetText(string text)
        {
            PresetText = text;
        }
    }
}
