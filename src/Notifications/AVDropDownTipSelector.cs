/*
 * Shows a popover list of text items, each with an optional image and right-side cell, and reports
 * the index the user picks. The public constructors fill Items through the private constructor,
 * then Constructor() builds the list view, the search bar and the stack. When there are more than
 * ten items, a search bar filters the list view's source while Items keeps the full list. A tapped
 * row or the search bar's Enter key calls OnClick, which sets SelectedIndex, dismisses the popover
 * and then invokes OnItemSelected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Pelbedor;
using Pelbedor.Components;
using Pelbedor.Core;

namespace Pelbedor.Notifications
{
    public class AVDropDownTipSelector : AVPopover, IAVDropDownSelector
    {
        /// <summary>
        /// Set in OnClick so that a second click is ignored until the first has finished its
        /// dismiss and callback.
        /// </summary>
        AVLockObject Lock = new AVLockObject();
        public AVListView ListView { get; set; }
        AVFrame SearchBarFrame { get; set; }
        AVTextField SearchBar { get; set; }
        private int _SelectedIndex;
        #nullable enable
        /// <summary>
        /// Receives the index in the full Items list, not in the filtered list, and is awaited only
        /// after the popover has been dismissed.
        /// </summary>
        public Func<int, Task>? OnItemSelected { get; set; }
        public int SelectedIndex
        {
            get => _SelectedIndex;
            // The value must be a valid index into Items. The old item's flag is cleared before
            // the new one is set, so only one item is marked selected, and the list is reloaded
            // only when the index actually changes.
            set
            {
                var oldValue = _SelectedIndex;
                Items![_SelectedIndex!].IsSelected = false;
                _SelectedIndex = value;
                Items[value].IsSelected = true;
                if (Instance.Platform != default(Platform) && oldValue != _SelectedIndex)
                {
                    ListView?.ReloadData();
                }
            }
        }
        /// <summary>
        /// Reads from Items, so it still returns the right title while a search filter is active.
        /// </summary>
        public string SelectedItem => Items![SelectedIndex].Title;
        
        /// <summary>
        /// Holds the full, unfiltered list; each model's Id is its position here.
        /// </summary>
        List<ViewModel> Items { get; set; }
        AVVerticalStack Stack { get; set; }
        AVFrame ListViewFrame { get; set; }
        /// <summary>
        /// A factory called once per cell, so each row gets its own right-side instance.
        /// </summary>
        private Func<IAVListViewCell>? RightSide { get; set; }

        class ViewModel : IAVListViewItem
        {
            public string Id { get; set; }
            public string? Image { get; set; }
            public string Title { get; set; }
            public IAVListViewItem? RightSide { get; set; }
            public bool IsSelected { get; set; }
            /// <summary>
            /// Starts transparent until SetImageTint assigns a colour, so images show without a
            /// tint.
            /// </summary>
            public AVColor ImageTint = AVColors.Transparent;
            public ViewModel(int id, string? image, string title, IAVListViewItem? rightSide, bool isSelected)
            {
                Id = id.ToString();
                Image = image;
                Title = title;
                RightSide = rightSide;
                IsSelected = isSelected;
            }


        }
        /// <summary>
        /// When images or rightSideViewModels are given, they are read by the same index as items,
        /// so each must be at least items.Count long.
        /// </summary>
        public AVDropDownTipSelector(List<string> items, List<string>? images = null, Func<IAVListViewCell>? rigthSideCell = null, List<IAVListViewItem>? rightSideViewModels = null)
            : this()
        {
            RightSide = rigthSideCell;
            for (int i = 0, count = items.Count; i < count; i++)
            {
                string? image = null;
                if (images != null)
                {
                    image = images[i];
                }
                IAVListViewItem? item = null;
                if (rightSideViewModels != null)
                {
                    item = rightSideViewModels[i];
                }
                // SelectedIndex is still zero here, so the first item starts out selected.
                var model = new ViewModel(i, image, items[i], item, i == SelectedIndex);
                Items.Add(model);
            }
            // Runs after the loop so that the list source and the search-bar visibility see the
            // full item count.
            Constructor();
        }
        public AVDropDownTipSelector(List<int> items, List<string>? images = null, Func<IAVListViewCell>? rigthSideCell = null, List<IAVListViewItem>? rightSideViewModels = null)
            : this()
        {
            RightSide = rigthSideCell;
            for (int i = 0, count = items.Count; i < count; i++)
            {
                string? image = null;
                if (images != null)
                {
                    image = images[i];
                }
                IAVListViewItem? item = null;
                if (rightSideViewModels != null)
                {
                    item = rightSideViewModels[i];
                }
                // Same as the string overload, except that each number is shown through ToString.
                var model = new ViewModel(i, image, items[i].ToString(), item, i == SelectedIndex);
                Items.Add(model);
            }
            Constructor();
        }
        /// <summary>
        /// Runs first in both public constructors, so Items, Stack and ListView exist before the
        /// items are added.
        /// </summary>
        AVDropDownTipSelector()
        {
            IsPassThrough = false;
            Items = new List<ViewModel>();
            Stack = new AVVerticalStack();
            ListView = new AVListView(Orientation.Vertical);
            ListViewFrame = new AVFrame();
            Frame.Padding = new Thickness(8, 16); 
            Frame.CornerRadius = 8;
            Frame.BorderThickness = 2;
            Frame.BorderColor = Instance.Theme.BackgroundPrimary;
            Frame.BackgroundColor = Instance.Theme.BackgroundElevatedPrimary;
            PreferredXPosition = Position.Center;
            PreferredYPosition = Position.Trailing;
        }
        /// <summary>
        /// Height is the search bar's height plus spacing when it is visible, plus 38 per row for
        /// at most ten rows, plus 32. For example, 4 items without a search bar give 4*38+32 = 184,
        /// and 25 items are capped at 10*38 plus the other terms.
        /// </summary>
        public override void OnSizeAllocated(object sender, EventArgs args)
        {
            int searchBarHeight = 0;
            if (SearchBarFrame != null && SearchBarFrame.IsVisible)
            {
                searchBarHeight = Convert.ToInt32(SearchBarFrame.Height) + Stack.Spacing;
            }
            if (Items.Count > 10)
            {
                Frame.HeightRequest = searchBarHeight + 10 * 38 + 32;
            }
            else
            {
                Frame.HeightRequest = searchBarHeight + Items.Count * 38 + 32;
            }
            base.OnSizeAllocated(sender, args);
        }
        /// <summary>
        /// colors are matched to Items by position, so the list must not be longer than Items. A
        /// shorter list leaves the remaining tints unchanged.
        /// </summary>
        public void SetImageTint(List<AVColor> colors)
        {
            for (int i = 0; i < colors.Count; i++)
            {
                Items[i].ImageTint = colors[i];
            }
            ListView.ReloadData();
        }
        /// <summary>
        /// Repositions on appearing only once a size is known; before that there is nothing to
        /// place.
        /// </summary>
        public override void OnAppearing()
        {
            base.OnAppearing();
            if (SizeWasAllocated)
            {
                SetPosition();
            }
        }
        void Constructor()
        {
            // Width is capped at 450: a screen width of 1000 with a ratio of 0.3 gives 300, while
            // one of 2000 gives 450.
            int popoverWidth = Math.Min(450, Convert.ToInt32(Instance.Width * Instance.NotificationRatio));
            Frame.WidthRequest = popoverWidth;
            ListView.SetSource(Items);
            ListView.RowHeight = 38;
            ListView.Template = () =>
            {
                ViewCell? cell = null;
                // The row index counts in the filtered source; the cell's Id is the item's index
                // in the full list, which OnClick expects.
                return cell = new ViewCell(RightSide, async (index, data) =>
                {
                    await OnClick(int.Parse(cell!.Id));
                });
            };
            ListViewFrame.Content = ListView;
            SearchBarFrame = new AVFrame { HeightRequest = 48 };
            SearchBar = new AVTextField("");
            SearchBar.Entry.Placeholder = Instance.DefaultSearchText;
            SearchBar.OnTextChanged = new Action(() =>
            {
                // Matches case-insensitively on any substring of the title. Only the list view's
                // source changes, so Items and the cell Ids stay tied to full-list indices.
                var newItems = Items.Where(x => x.Title.ToLower().Contains(SearchBar.Text.ToLower())).ToList();
                ListView.SetSource(newItems);
            });
            // Pressing Enter in the search field picks the first match.
            SearchBar.GetEntry().Completed = new Action(SearchNotification_Completed);
            SearchBarFrame.Content = SearchBar;
            SetSearchBarVisibility();
            Stack.Add(SearchBarFrame);
            Stack.Add(ListViewFrame);
            Stack.SetFill(ListViewFrame);
            Frame.Content = Stack;
        }
        async void SearchNotification_Completed()
        {
            if (SearchBar == null) return;
            // Filters the same way as OnTextChanged.
            var items = Items.Where(x => x.Title.ToLower().Contains(SearchBar.Text.ToLower())).ToList();
            if (items.Count > 0)
            {
                // The match is mapped back to its position in the full Items list, because OnClick
                // expects that index. Nothing happens when no title matches.
                await OnClick(Items.IndexOf(items[0]));
            }
        }
        /// <summary>
        /// Above ten items, the search bar is shown and the frame's top padding is dropped;
        /// otherwise the bar is hidden and the padding is 8 by 16.
        /// </summary>
        void SetSearchBarVisibility()
        {
            if (SearchBarFrame == null) return;
            if (Items.Count > 10)
            {
                SearchBarFrame.IsVisible = true;
                Frame.Padding = new Thickness(8, 0, 8, 16);
            }
            else
            {
                SearchBarFrame.IsVisible = false;
                Frame.Padding = new Thickness(8, 16);
            }
        }
        /// <summary>
        /// Inserted at position 0, so the label added last ends up on top. To show a title above a
        /// description, call AddDescription first and AddTitle second.
        /// </summary>
        public void AddTitle(string title)
        {
            var label = new AVLabel(TextStyle.Bold) { Text = title, Alignment = Alignment.Center };
            Stack.Insert(label, 0);
        }
        public void AddDescription(string description)
        {
            var label = new AVLabel(TextStyle.Small)
            {
                TextColor = Instance.Theme.LightTextColor,
                Text = description,
                Alignment = Alignment.Start
            };
            Stack.Insert(label, 0);
        }
        /// <summary>
        /// Appended after the list, so buttons appear below the rows in the order they are added.
        /// </summary>
        public void AddButton(string text, Func<Task> onClick)
        {
            var button = new AVButton(ButtonStyle.Primary, text, null, null) { OnButtonClick = onClick };
            Stack.Add(button);
        }
        async Task OnClick(int index)
        {
            // A true result means a click is already being handled, so this one returns without
            // changing anything.
            if (Lock.Lock()) return;
            // Set before dismissing, so the callback and SelectedItem see the new choice.
            SelectedIndex = index;
            await Dismiss();
            if (OnItemSelected != null) await OnItemSelected.Invoke(SelectedIndex);
            Lock.Unlock();
        }
        /// <summary>
        /// Forwards the index unchanged to the list view, which counts rows in its current source.
        /// </summary>
        public void ScrollToIndex(int selectedIndex, RowVisibility visibility, bool animated)
        {
            ListView.ScrollToIndex(selectedIndex, visibility, animated);
        }
        /// <summary>
        /// Refresh runs before the popover is pushed, and the search field is focused only after
        /// the push completes, and only when the bar is visible.
        /// </summary>
        public async Task Show()
        {
            Refresh();
            await Instance.Navigation.PushNotificationAsync(this);
            if (SearchBarFrame != null && SearchBarFrame.IsVisible)
            {
                SearchBar.Entry.Focus();
            }
        }

        /// <summary>
        /// One row of the list: a frame holding a 16-size image, a title that fills the remaining
        /// width and an optional right-side cell, with a separator below.
        /// </summary>
        class ViewCell : AVVerticalStack, IAVListViewCell
        {
            public AVImage? Image { get; set; } = null;
            public AVLabel Title { get; set; } = null!;
            public IAVListViewCell? RightSide { get; set; }
            public AVSeparator Separator { get; set; } = null!;
            public string Id { get; set; } = String.Empty;
            public Func<int, AVListViewPressArgs, Task>? Press { get; set; }
            public Func<int, AVListViewPressArgs, Task>? LongPress { get; set; }
            public Dictionary<States, Appearance>? AppearanceForState { get; set; } = null;
            /// <summary>
            /// press is stored as Press. The template's handler ignores the row index it receives
            /// and uses the cell's Id instead.
            /// </summary>
            public ViewCell(Func<IAVListViewCell>? rightSide, Func<int, object?, Task> press)
            {
                AppearanceForState = new Dictionary<States, Appearance>(new StatesEqualityComparer());
                Spacing = 0;
                if (rightSide != null)
                {
                    // Each cell calls the factory, so right-side views are not shared between
                    // rows.
                    RightSide = rightSide();
                }
                else
                {
                    RightSide = null;
                }
                // Hovered and Pressed use the secondary background at luminosity 0.20 and 0.25.
                // Normal is replaced on each Apply according to the selection.
                AppearanceForState.Add(ControlState.Normal, new Appearance(this)
                {
                    BackgroundColor = Instance.Theme.BackgroundSecondary

                });
                AppearanceForState.Add(ControlState.Hovered, new Appearance(this)
                {
                    BackgroundColor = Instance.Theme.BackgroundSecondary.WithLuminosity(0.20f)

                });
                AppearanceForState.Add(ControlState.Pressed, new Appearance(this)
                {
                    BackgroundColor = Instance.Theme.BackgroundSecondary.WithLuminosity(0.25f)

                });
                var hStack = new AVHorizontalStack()
                {
                    Spacing = 8
                };
                Image = new AVImage(16);
                hStack.Add(Image);
                Title = new AVLabel(TextStyle.Body);
                hStack.Add(Title);
                hStack.SetFill(Title);
                Separator = new AVSeparator();
                var frame = new AVFrame()
                {
                    Padding = 8
                };             
                Press = press;
              
                // A right-side cell that is not an AVComponent is still stored and receives Apply,
                // but it is not added to the row.
                if (RightSide is AVComponent component)
                {
                    hStack.Add(component);
                }
                frame.Content = hStack;

                Add(frame);
                Add(Separator);
            }
            /// <summary>
            /// Overwrites every visible field from the model, so a cell applied to a different item
            /// keeps none of its earlier content.
            /// </summary>
            public void Apply(IAVListViewItem viewModel)
            {
                Id = viewModel.Id;
                if (viewModel is ViewModel model)
                {
                    // A row with no image hides the image view instead of keeping an old source.
                    Image.IsVisible = model.Image != null;
                    if (model.Image != null)
                    {
                        Image.Source = model.Image;
                    }
                    Image.TintColor = model.ImageTint;
                    Title.Text = model.Title;
                    if (RightSide != null && model.RightSide != null)
                    {
                        RightSide.Apply(model.RightSide);
                    }
                    if (AppearanceForState != null)
                    {
                        // Both branches write the Normal appearance, so a row that was selected
                        // loses its highlight once its item is no longer selected.
                        if (model.IsSelected)
                        {
                            AppearanceForState[ControlState.Normal] = new Appearance(this)
                            {
                                BackgroundColor = Instance.Theme.DrawerSelectedColor
                            };
                        }
                        else
                        {
                            AppearanceForState[ControlState.Normal] = new Appearance(this)
                            {
                                BackgroundColor = Instance.Theme.BackgroundSecondary
                            };
                        }
                        // The background is set directly as well, so the new Normal colour shows
                        // without waiting for a state change.
                        BackgroundColor = AppearanceForState[ControlState.Normal]?.BackgroundColor ?? AVColors.Transparent;
                    }
                }
            }
        }

        /// <summary>
        /// A right-side model that carries a single text; its Id is the given number as a string.
        /// </summary>
        public class TextRightSideViewModel : IAVListViewItem
        {
            public string Id { get; set; }
            public string Text { get; set; }

            public TextRightSideViewModel(int id, string text)
            {
                Id = id.ToString();
                Text = text;
            }
        }
        /// <summary>
        /// A right-side cell that shows a model's text as a small label in the light text colour.
        /// </summary>
        public class TextRightSideViewCell : AVLabel, IAVListViewCell
        {
            public Func<int, AVListViewPressArgs, Task>? Press { get; set; }
            public Func<int, AVListViewPressArgs, Task>? LongPress { get; set; }
            public Dictionary<States, Appearance>? AppearanceForState { get; set; }

            public string Id { get; set; } = string.Empty;
            public TextRightSideViewCell() : base(TextStyle.Small)
            {
                TextColor = Instance.Theme.LightTextColor;
            }

            /// <summary>
            /// Only the Id is taken from other model types; the text changes only for a
            /// TextRightSideViewModel.
            /// </summary>
            public void Apply(IAVListViewItem viewModel)
            {
                Id = viewModel.Id;
                if (viewModel is TextRightSideViewModel model)
                {
                    Text = model.Text;
                }
            }
        }
    }
}
