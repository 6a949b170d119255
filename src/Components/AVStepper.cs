/*
 * Shows a titled value picker whose current entry comes from a list of strings. Minus and plus
 * buttons step through the list, and tapping the centre label opens a list selector. Every change
 * made by the buttons or the selector passes through OnItemSelectedAction, which stores the index,
 * refreshes the label, calls OnItemSelected and records a LastTouchedButton string. SetItemSource
 * has to run before the buttons or SelectedItem are used, because SelectedItem indexes ItemsSource
 * directly. Disable and Enable switch the three touch views together and gate the selector through
 * IsSelectorEnabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Pelbedor.Core;
using Pelbedor.Notifications;

namespace Pelbedor.Components
{
    public class AVStepper : AVVerticalStack
    {
        AVLabel TitleLabel { get; set; }
        AVLabel ItemLabel { get; set; }
        AVFrame Frame { get; set; }
        public Func<object, Task> OnItemSelected { get; set; }
        public string SelectedItem
        {
            // Reads ItemsSource at the stored index, so with an empty list this throws instead of
            // returning null.
            get { return ItemsSource[_SelectedIndex]; }
            set { SetSelectedItem(value); }
        }
        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set { SetSelectedIndex(value); }
        }
        /// <summary>
        /// Index into ItemsSource. The buttons write it directly before calling
        /// OnItemSelectedAction, which writes it again through the SelectedIndex setter.
        /// </summary>
        int _SelectedIndex = 0;

        public string Title
        {
            get { return TitleLabel.Text; }
            set { SetTitle(value); }
        }

        /// <summary>
        /// Checked by the centre label's click handler. Disable clears it, so taps no longer open
        /// the selector.
        /// </summary>
        bool IsSelectorEnabled
        {
            get; set;
        }
        public string Identifier { get; private set; }

        AVTouchView RightStepper { get; set; }
        AVTouchView LeftStepper { get; set; }
        AVTouchView LabelTouchView { get; set; }
        public bool IsDescending { get; set; } = false;
        public List<string> ItemsSource { get; private set; } = new List<string>();
        public bool IsCycleEnabled { get; set; } = true;

        /// <summary>
        /// When no identifier is passed, Identifier falls back to the title, so new
        /// AVStepper("Size") has Identifier "Size".
        /// </summary>
        public AVStepper(string title = "", string identifier = "") : base()
        {
            Identifier = identifier;
            if (Identifier == "")
            {
                Identifier = title;
            }
            // The labels, touch views and frame are built here because Constructor arranges them
            // and expects them to exist already.
            TitleLabel = new AVLabel(title, TextStyle.Small)
            {
                TextColor = Pelbedor.Instance.Theme.LightTextColor,
            };
            LabelTouchView = new AVTouchView();
            RightStepper = new AVTouchView();
            LeftStepper = new AVTouchView();
            Frame = new AVFrame()
            {
                Padding = new Thickness(5, 5),
                CornerRadius = 6,
                BackgroundColor = Pelbedor.Instance.Theme.ChipBackgroundColor
            };
            ItemLabel = new AVLabel(TextStyle.Small);
            Constructor(title);
            IsSelectorEnabled = true;
        }

        /// <summary>
        /// Puts the title above a frame that holds minus, item label and plus in one row. The label
        /// fills the space between the two 32-wide buttons. An empty title hides the title label
        /// until SetTitle shows it.
        /// </summary>
        private void Constructor(string title = "")
        {
            Spacing = 5;
            if (title == "")
                TitleLabel.IsVisible = false;

            LabelTouchView.SetOpacityEffect();
            RightStepper.WidthRequest = 32;
            RightStepper.SetOpacityEffect();
            LeftStepper.WidthRequest = 32;
            LeftStepper.SetOpacityEffect();
            AVLabel pos = new AVLabel(TextStyle.Title4)
            {
                Text = "+",
                Alignment = Alignment.Center
            };
            AVLabel neg = new AVLabel(TextStyle.Title4)
            {
                Text = "-",
                Alignment = Alignment.Center
            };
            RightStepper.Content = pos;
            LeftStepper.Content = neg;

            AVHorizontalStack frameStack = new AVHorizontalStack();

            ItemLabel.Alignment = Alignment.Center;
            LabelTouchView.Content = ItemLabel;
            AVHorizontalStack labelStack = new AVHorizontalStack();
            labelStack.Spacing = 8;
            labelStack.Distribution = Distribution.Center;
            labelStack.Add(LeftStepper);
            labelStack.Add(LabelTouchView);
            labelStack.Add(RightStepper);
            labelStack.SetFill(LabelTouchView);
            frameStack.Add(labelStack);
            Frame.Content = frameStack;

            Add(TitleLabel);
            Add(Frame);

            LabelTouchView.OnClick = async () =>
            {
                if (IsSelectorEnabled)
                {
                    await ShowSelector();
                }
            };
            // The minus button moves backward through the list, or forward when IsDescending is
            // set. With cycling off it stops at the end it moves towards.
            LeftStepper.OnClick = async () =>
            {
                if (!IsCycleEnabled && SelectedItem == (IsDescending ? ItemsSource.Last() : ItemsSource.First()))
                    return;

                if (IsDescending)
                {
                    var newItem = ItemsSource.Next(SelectedItem);
                    // A null neighbour leaves the index, the label and the callback untouched.
                    if (newItem == null)
                        return;

                    // IndexOf returns the first match, so if ItemsSource holds duplicate strings
                    // the index lands on the first copy.
                    _SelectedIndex = ItemsSource.IndexOf(newItem);
                    await OnItemSelectedAction(_SelectedIndex);
                }
                else
                {
                    var newItem = ItemsSource.Previous(SelectedItem);
                    if (newItem == null)
                        return;

                    _SelectedIndex = ItemsSource.IndexOf(newItem);
                    await OnItemSelectedAction(_SelectedIndex);
                }
            };
            // The plus button mirrors the minus button. With cycling off it stops at the last item,
            // or at the first when IsDescending is set.
            RightStepper.OnClick = async () =>
            {
                if (!IsCycleEnabled && SelectedItem == (IsDescending ? ItemsSource.First() : ItemsSource.Last()))
                    return;

                if (IsDescending)
                {
                    var newItem = ItemsSource.Previous(SelectedItem);
                    if (newItem == null)
                        return;

                    _SelectedIndex = ItemsSource.IndexOf(newItem);
                    await OnItemSelectedAction(_SelectedIndex);
                }
                else
                {
                    var newItem = ItemsSource.Next(SelectedItem);
                    if (newItem == null)
                        return;

                    _SelectedIndex = ItemsSource.IndexOf(newItem);
                    await OnItemSelectedAction(_SelectedIndex);
                }
            };
        }

        /// <summary>
        /// Runs for both the stepper buttons and the selector. The SelectedIndex setter rewrites
        /// the label before the callback runs. The callback receives an object array holding the
        /// index and the item, not the item alone. Afterwards LastTouchedButton gets "ddn." plus
        /// the title and the item, so title "Size" with item "Large" gives "ddn.Size.Large".
        /// </summary>
        public async Task OnItemSelectedAction(int selectedIndex)
        {
            SelectedIndex = selectedIndex;
            if (OnItemSelected != null)
                await OnItemSelected.Invoke(new object[] { SelectedIndex, SelectedItem });

            if (ItemLabel != null && (SelectedItem != null))
            {
                ItemLabel.Text = SelectedItem.ToString();
                Pelbedor.Instance.LastTouchedButton = "ddn." + TitleLabel.Text + "." + ItemLabel.Text;
            }
            else
            {
                // Reached only when ItemLabel or SelectedItem is null; then only the title is
                // recorded.
                Pelbedor.Instance.LastTouchedButton = "ddn." + TitleLabel.Text;
            }
        }

        /////////////   METHODS    ///////////////////////
        public void SetTitle(string title)
        {
            TitleLabel.Text = title;
            TitleLabel.IsVisible = true;
        }
        /// <summary>
        /// Dims the whole control to 30% opacity, turns off hover and pressed effects on all three
        /// touch views, and blocks the selector. Enable reverses each of these steps.
        /// </summary>
        public void Disable()
        {
            LabelTouchView.IsDisabled = true;
            LabelTouchView.HasHoverEffect = false;
            LabelTouchView.HasPressedEffect = false;

            RightStepper.IsDisabled = true;
            RightStepper.HasHoverEffect = false;
            RightStepper.HasPressedEffect = false;

            LeftStepper.IsDisabled = true;
            LeftStepper.HasHoverEffect = false;
            LeftStepper.HasPressedEffect = false;

            IsSelectorEnabled = false;
            Alpha = 0.3f;
        }
        public void Enable()
        {
            LabelTouchView.IsDisabled = false;
            LabelTouchView.HasHoverEffect = true;
            LabelTouchView.HasPressedEffect = true;

            RightStepper.IsDisabled = false;
            RightStepper.HasHoverEffect = true;
            RightStepper.HasPressedEffect = true;

            LeftStepper.IsDisabled = false;
            LeftStepper.HasHoverEffect = true;
            LeftStepper.HasPressedEffect = true;

            Alpha = 1;
            IsSelectorEnabled = true;
        }
        /// <summary>
        /// An item that is not in ItemsSource makes IndexOf return -1, and SetSelectedIndex then
        /// throws ArgumentOutOfRangeException from the list indexer.
        /// </summary>
        public void SetSelectedItem(string item)
        {
            SetSelectedIndex(ItemsSource.IndexOf(item));
        }
        /// <summary>
        /// Updates the index and the label only. Unlike OnItemSelectedAction it neither calls
        /// OnItemSelected nor sets LastTouchedButton, so changes made from code stay silent.
        /// </summary>
        public void SetSelectedIndex(int index)
        {
            _SelectedIndex = index;
            ItemLabel.Text = ItemsSource[index];
        }
        /// <summary>
        /// Copies the list into an array and from there into a new list, so later changes to the
        /// caller's list do not reach the stepper.
        /// </summary>
        public void SetItemSource(List<string> list)
        {
            SetItemSource(list.ToArray());
        }
        /// <summary>
        /// The label shows the first item, and _SelectedIndex goes back to it. An empty array
        /// throws here.
        /// </summary>
        public void SetItemSource(params string[] list)
        {
            ItemsSource = list.ToList();
            _SelectedIndex = 0;
            ItemLabel.Text = list[0];
        }
        /// <summary>
        /// On every platform except Windows a standalone drop-down selector is shown; on Windows a
        /// tip-style selector is anchored to the centre label. Both open scrolled so the current
        /// index sits in the middle row, and both send a pick to OnItemSelectedAction.
        /// </summary>
        async Task ShowSelector()
        {

            if (Pelbedor.Instance.Platform != Platform.Windows)
            {
                AVDropDownSelector selector = new AVDropDownSelector(ItemsSource);
                selector.OnItemSelected = OnItemSelectedAction;
                selector.SelectedIndex = SelectedIndex;
                selector.ScrollToIndex(SelectedIndex, RowVisibility.Middle, false);
                await selector.Show();
            }
            else
            {
                AVDropDownTipSelector selector = new AVDropDownTipSelector(ItemsSource);
                selector.Attach(LabelTouchView);
                selector.OnItemSelected = OnItemSelectedAction;
                selector.SelectedIndex = SelectedIndex;
                selector.ScrollToIndex(SelectedIndex, RowVisibility.Middle, false);
                await selector.Show();
            }
        }
        /// <summary>
        /// Colours only the title label; the frame and the item label keep their colours.
        /// </summary>
        public void SetError(bool error)
        {
            TitleLabel.TextColor = error ? Pelbedor.Instance.Theme.ErrorColor : Pelbedor.Instance.Theme.LightTextColor;
        }
    }
}
