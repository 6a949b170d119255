/*
 * Shows a titled, tappable box with the current choice from a list of strings, with an optional
 * icon for each item, and opens a picker when tapped. A tap goes through ShowSelector. On Windows
 * it attaches a tip selector to the box, and on other platforms it shows a full selector. Either
 * picker reports back through OnItemSelectedAction. Every selection path ends in the shared
 * _SelectedIndex, and the label text, item icon and dimming are then redrawn from it.
 * SetItemSource must run with a non-empty list before any selection, and Images, when set, must
 * line up index for index with ItemsSource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Pelbedor.Core;
using static Pelbedor.Notifications.AVDropDownSelector;
using Pelbedor.Notifications;
using Pelbedor.Utils;

namespace Pelbedor.Components
{
    public class AVDropDown : AVVerticalStack
    {
        // **************************************
        // Component(s)
        // **************************************
        private AVLabel TitleLabel { get; set; }       
        /// <summary>
        /// Reads and writes the title label's colour directly. SetError also overwrites this
        /// colour, so a custom value is replaced once an error is set or cleared.
        /// </summary>
        public AVColor TitleColor { get { return TitleLabel.TextColor; } set { TitleLabel.TextColor = value; } }

        /// <summary>
        /// Small icon to the left of the item text, hidden until Images supplies a non-empty entry
        /// for the selected index.
        /// </summary>
        private AVImage ItemImage { get; set; }
        private AVLabel ItemLabel { get; set; }
        private AVTouchView TouchView { get; set; }
        private AVFrame Frame { get; set; }
        /// <summary>
        /// Chevron at the right, tinted with the colour GetTextColor derives from the frame's
        /// background.
        /// </summary>
        private AVImage Image { get; set; }
        /// <summary>
        /// Icon sources aligned by index with ItemsSource. An empty string hides the icon for that
        /// item, and while the list is null every image update is skipped and ItemImage keeps its
        /// last state.
        /// </summary>
        public List<string> Images { get; set; }

        /// <summary>
        /// Built by SetItemSource only when rightSide is given. Both this list and the cell factory
        /// are handed unchanged to whichever selector ShowSelector opens.
        /// </summary>
        private List<IAVListViewItem> RightSideViewModel { get; set; }
        private Func<IAVListViewCell> RightSideCell { get; set; }

        // **************************************
        // Event(s)
        // **************************************
        public Func<object, Task> OnItemSelected { get; set; }

        // **************************************
        // Variable(s)
        // **************************************
        private int _SelectedIndex;
        /// <summary>
        /// Indexes ItemsSource with the stored index, so it throws while the list is empty. Setting
        /// it looks the string up by value through SetSelectedItem.
        /// </summary>
        public string SelectedItem { get { return ItemsSource[_SelectedIndex]; } set { SetSelectedItem(value); } }
        
        public int SelectedIndex { get { return _SelectedIndex; } set { SetSelectedIndex(value); } }
        
        /// <summary>
        /// Index of a placeholder entry. It is used in place of 0 when a lookup fails, and its
        /// label is shown at half opacity while it is selected.
        /// </summary>
        public int? _EmptyIndex = null;
        /// <summary>
        /// Setting it re-applies the dimming at once, so it can be set before or after the list.
        /// </summary>
        public int? EmptyIndex { get { return _EmptyIndex; } set { _EmptyIndex = value; UpdateEmptyIndexVisibility(); } }

        /// <summary>
        /// Checked at tap time, separately from TouchView.IsClickEnabled. Disable and Enable switch
        /// both.
        /// </summary>
        private bool IsSelectorEnabled { get; set; }

        public string Identifier { get; private set; }
        public List<string> ItemsSource { get; private set; } = new List<string>();
        public string Description { get; set; }
        /// <summary>
        /// An empty identifier falls back to the title. All parts are created here before
        /// Constructor runs, because Constructor reads Frame, the labels and the images.
        /// </summary>
        public AVDropDown(string title = "", string identifier = "") : base()
        {
            Identifier = identifier;
            if(Identifier == "") { Identifier = title; }
            TitleLabel = new AVLabel(title, TextStyle.Small) { TextColor = Pelbedor.Instance.Theme.LightTextColor };
            TouchView = new AVTouchView();
            Frame = new AVFrame()
            {
                BackgroundColor = Pelbedor.Instance.Theme.BackgroundTertiary,
                CornerRadius = 6,
                Padding = new Thickness(12, 9)
            };
            ItemImage = new AVImage(16) { IsVisible = false };
            ItemLabel = new AVLabel(TextStyle.Small);
            Image = new AVImage(15)
            {
                Source = new AVImage.ImageSource(AVIcon.ChevronDown, AVIconSize.Small),
                Aspect = Aspect.AspectFit,
                TintColor = Frame.BackgroundColor.GetTextColor()
            };
            Constructor(title);
            IsSelectorEnabled = true;
        }
        /// <summary>
        /// Returns early when IsDisposable is false. Otherwise it drops the cell factory and the
        /// selection callback before base disposal.
        /// </summary>
        public override void Dispose()
        {
            if (!IsDisposable) return;
            RightSideCell = null;
            OnItemSelected = null;
            base.Dispose();
        }
        /// <summary>
        /// Stacks the title over the touch view that wraps the frame. Inside the frame, icon, label
        /// and chevron sit in one row, with the label passed to SetFill. An empty title hides the
        /// title label until SetTitle is called.
        /// </summary>
        private void Constructor(string title = "")
        {
            Spacing = 5;
            TitleLabel.Alignment = Alignment.Start;
            if (title == "") TitleLabel.IsVisible = false;

            
            AVHorizontalStack stack = new AVHorizontalStack() { Distribution = Distribution.Center, Spacing = 8 };
            stack.Add(ItemImage);
            stack.Add(ItemLabel);
            stack.Add(Image);
            stack.SetFill(ItemLabel);


            Frame.Content = stack;
            
            Add(TitleLabel);
            Add(TouchView);
            TouchView.Content = Frame;

            // The three appearances switch the frame background by control state: tertiary when
            // normal, plus pressed and hover variants.
            TouchView.SetAppearance(ControlState.Normal, new Appearance(Frame) { BackgroundColor = AVColors.Background(Core.BackgroundColor.Tertiary) });
            TouchView.SetAppearance(ControlState.Pressed, new Appearance(Frame) { BackgroundColor = AVColors.Background(Core.BackgroundColor.TertiaryPressed) });
            TouchView.SetAppearance(ControlState.Hovered, new Appearance(Frame) { BackgroundColor = AVColors.Background(Core.BackgroundColor.TertiaryHover) });

            // The enabled flag is read on each tap, so Disable stops the selector even if the
            // touch view still raises the click.
            TouchView.OnClick = async () =>
            {
                if (IsSelectorEnabled)
                {
                    await ShowSelector();                    
                }
            };
        }
        /// <summary>
        /// Both branches build a fresh selector on each tap from the current items, images and
        /// right-side data. Each preselects the current index, scrolls to it in the middle row and
        /// awaits Show. The Windows branch differs only in attaching the selector to TouchView
        /// first.
        /// </summary>
        private async Task ShowSelector()
        {
            if (Pelbedor.Instance.Platform != Platform.Windows)
            {
                var selector = new AVDropDownSelector(ItemsSource, Images, RightSideCell, RightSideViewModel);
                selector.OnItemSelected = OnItemSelectedAction;
                selector.SelectedIndex = SelectedIndex;
                if (Description != null) {
                    selector.AddDescription(Description);
                }                
                selector.ScrollToIndex(SelectedIndex, RowVisibility.Middle, false);
                await selector.Show();
            }
            else
            {
                var selector = new AVDropDownTipSelector(ItemsSource, Images, RightSideCell, RightSideViewModel);
                selector.Attach(TouchView);    
                selector.OnItemSelected = OnItemSelectedAction;
                selector.SelectedIndex = SelectedIndex;
                if (Description != null)
                {
                    selector.AddDescription(Description);
                }
                selector.ScrollToIndex(SelectedIndex, RowVisibility.Middle, false);
                await selector.Show();
            }
        }
        /// <summary>
        /// Storing through the SelectedIndex setter runs SetSelectedIndex, so the label, icon and
        /// dimming are updated before the callback runs. Afterwards the label and icon are set
        /// again and the last-touched key is recorded, e.g. title "Size" and item "Large" give
        /// "ddn.Size.Large".
        /// </summary>
        public async Task OnItemSelectedAction(int selectedIndex)
        {
            SelectedIndex = selectedIndex;
            if (OnItemSelected != null) await OnItemSelected(new object[] { SelectedIndex, SelectedItem });

            // SelectedItem is null here only when ItemsSource holds a null string. In that case
            // only the title goes into the key.
            if (ItemLabel != null && SelectedItem != null)
            {
                ItemLabel.Text = SelectedItem.ToString();
                if(Images != null)
                {
                    ItemImage.Source = Images[SelectedIndex];
                    ItemImage.IsVisible = Images[SelectedIndex] != "";
                }
                Pelbedor.Instance.LastTouchedButton = "ddn." + TitleLabel.Text + "." + ItemLabel.Text;
            }
            else
            {
                Pelbedor.Instance.LastTouchedButton = "ddn." + TitleLabel.Text;
            }
        }
        /// <summary>
        /// Also makes the label visible, undoing the hiding applied to an empty title at
        /// construction.
        /// </summary>
        public void SetTitle(string title)
        {
            TitleLabel.Text = title;
            TitleLabel.IsVisible = true;
        }
        /// <summary>
        /// Turns off clicks, the selector flag and both touch effects, and fades the whole control
        /// to 30% opacity. Enable reverses each step.
        /// </summary>
        public void Disable()
        {
            TouchView.IsClickEnabled = false;
            IsSelectorEnabled = false;
            TouchView.HasHoverEffect = false;
            TouchView.HasPressedEffect = false;
            Alpha = 0.3f;
        }
        public void Enable()
        {
            TouchView.IsClickEnabled = true;
            IsSelectorEnabled = true;
            TouchView.HasHoverEffect = true;
            TouchView.HasPressedEffect = true;
            Alpha = 1f;
        }
        /// <summary>
        /// A string that is not in ItemsSource gives IndexOf -1, which SetSelectedIndex maps to
        /// EmptyIndex or 0.
        /// </summary>
        public void SetSelectedItem(string item)
        {
            SetSelectedIndex(ItemsSource.IndexOf(item));
        }
        /// <summary>
        /// Writes the index and its label text straight to the fields without raising
        /// OnItemSelected. Index -1 means no match: with EmptyIndex 3 the placeholder at 3 is
        /// shown, and with no EmptyIndex item 0 is shown. Any other index must lie within
        /// ItemsSource.
        /// </summary>
        public void SetSelectedIndex(int index)
        {
            // Any exception while building the debug text is swallowed, so the selection below
            // still runs.
            try
            {
                Pelbedor.Instance.DebugString = TitleLabel.Text + " - SelectedIndex: " + index.ToString() + " - Source:" + ItemsSource.Count.ToString();
            }
            catch (Exception)
            {
            }

            if (index == -1)
            {
                if (EmptyIndex != null)
                {
                    _SelectedIndex = (int)EmptyIndex;
                    ItemLabel.Text = ItemsSource[(int)EmptyIndex];
                }
                else
                {
                    _SelectedIndex = 0;
                    ItemLabel.Text = ItemsSource[0];
                }
            }
            else
            {
                _SelectedIndex = index;
                ItemLabel.Text = ItemsSource[index];
            }
            
            if (Images != null)
            {
                ItemImage.Source = Images[_SelectedIndex];
                ItemImage.IsVisible = Images[_SelectedIndex] != "";
            }
            
            UpdateEmptyIndexVisibility();
        }
        /// <summary>
        /// A null EmptyIndex never equals an int, so without a placeholder the label always stays
        /// at full opacity.
        /// </summary>
        private void UpdateEmptyIndexVisibility()
        {
            if (_SelectedIndex == EmptyIndex)
            {
                ItemLabel.Alpha = 0.5f;
            }
            else
            {
                ItemLabel.Alpha = 1f;
            }
        }
        /// <summary>
        /// Called with only a list, this overload is chosen over the one with optional parameters.
        /// It forwards to the params overload, which leaves Images and the right-side data as they
        /// were.
        /// </summary>
        public void SetItemSource(List<string> list)
        {
            SetItemSource(list.ToArray());
        }
        /// <summary>
        /// Replaces Images on every call, so passing null clears them. Right-side data is replaced
        /// only when rightSide is given. Each right-side model carries its item index, e.g.
        /// ["A","B"] gives models (0,"A") and (1,"B"). Selection resets to item 0 without firing
        /// OnItemSelected, and the list must not be empty.
        /// </summary>
        public void SetItemSource(List<string> list, List<string> rightSide = null, List<string> images = null)
        {
            Images = images;

            if(rightSide != null)
            {
                //specific cases
                RightSideViewModel = rightSide.Select((x, i) => new TextRightSideViewModel(i, x)).ToList().ConvertAll(x => (IAVListViewItem)x);
                RightSideCell = () => { return new TextRightSideViewCell(); };
            }

            ItemsSource = list.ToList();
            ItemLabel.Text = (list[0] as string);
            _SelectedIndex = 0;
            if (Images != null)
            {
                ItemImage.Source = Images[_SelectedIndex];
                ItemImage.IsVisible = Images[_SelectedIndex] != "";
            }
            // Same dimming rule as UpdateEmptyIndexVisibility, written inline.
            if (_SelectedIndex == EmptyIndex)
            {
                ItemLabel.Alpha = 0.5f;
            }
            else
            {
                ItemLabel.Alpha = 1f;
            }
        }
        /// <summary>
        /// Resets the selection to item 0 like the other overload but keeps Images and the
        /// right-side data. list[0] throws on an empty array.
        /// </summary>
        public void SetItemSource(params string[] list)
        {
            ItemsSource = list.ToList();
            ItemLabel.Text = (list[0] as string);
            _SelectedIndex = 0;
            if (Images != null)
            {
                ItemImage.Source = Images[_SelectedIndex];
                ItemImage.IsVisible = Images[_SelectedIndex] != "";
            }
            if (_SelectedIndex == EmptyIndex)
            {
                ItemLabel.Alpha = 0.5f;
            }
            else
            {
                ItemLabel.Alpha = 1f;
            }
        }
        public void SetError(bool error)
        {
            // Clearing the error gives back the LightTextColor used at construction.
            TitleLabel.TextColor = error ? Pelbedor.Instance.Theme.ErrorColor : Pelbedor.Instance.Theme.LightTextColor;
        }
    }
}
