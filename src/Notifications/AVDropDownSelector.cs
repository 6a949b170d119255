/*
 * Shows a popup list of text options, built from strings or integers, and reports the tapped row's
 * index. The constructors fill a private list of ViewModel rows, then Constructor binds that list
 * to an AVListView whose Template builds ViewCell rows; each row may carry a right-side cell from
 * a caller factory and is filled through Apply. A tap runs OnClick, which moves SelectedIndex
 * (flipping IsSelected on the old and new rows), dismisses the popup and then calls
 * OnItemSelected. Titles, descriptions and buttons go into the same vertical stack as the list,
 * and Show refreshes the popup and pushes it.
 */
using Pelbedor.Core;
using Pelbedor.Components;

namespace Pelbedor.Notifications;

public class AVDropDownSelector : AVPopup , IAVDropDownSelector
{
    public AVListView ListView { get; set; }

    //int for retro compatibility
    public Func<int , Task>? OnItemSelected { get; set; }

    /// <summary>
    /// Starts at 0, so when the constructors build rows, the row at position 0 is created already
    /// marked as selected.
    /// </summary>
    private int _SelectedIndex;
    public int SelectedIndex
    {
        get => _SelectedIndex;
        // A negative value means no row is selected. Any value of 0 or more must be a valid
        // position in Items, because both the old and the new index are used to index the list.
        set
        {
            // The old value is kept so the reload runs only on a real change. For example, going
            // from 2 to 5 clears row 2, marks row 5 and reloads. Setting 5 again flips the flags
            // but skips the reload.
            var old = _SelectedIndex;
            //deselect old
            if (_SelectedIndex >= 0) { Items[_SelectedIndex].IsSelected = false; };
            _SelectedIndex = value;
            //select new
            if (value >= 0) { Items[value].IsSelected = true; };
            //Reload only if is different and is not Windows
            if (Pelbedor.Instance.Platform == Platform.Windows)
            {
            }
            else if(old != _SelectedIndex)ListView?.ReloadData();
        }
    }



    /// <summary>
    /// Reads the title of the selected row, so it needs SelectedIndex to be a valid position in
    /// Items.
    /// </summary>
    public string SelectedItem => Items[SelectedIndex].Title;
    private List<ViewModel> Items { get; set; }

    private AVVerticalStack Stack { get; set; }
    private AVFrame Frame { get; set; }
    private AVFrame ListViewFrame { get; set; }
    private Func<IAVListViewCell>? RightSide { get; set; }

    //Default view cell
    public AVDropDownSelector(List<string> items, List<string>? images = null, Func<IAVListViewCell>? rigthSideCell = null, List<IAVListViewItem>? rightSideViewModels = null) : this()
    {
        // The factory is stored before the rows are built, and the list Template reads it when
        // cells are created in Constructor.
        RightSide = rigthSideCell;
        // When images or rightSideViewModels are given, they are read at the same position as each
        // item, so they need at least as many entries as items.
        for (int index = items.Count , i = 0; i < index ; i++)
        {
            string? image = null;
            if(images != null)
            {
                image = images[i];
            }
            IAVListViewItem? right = null;
            if(rightSideViewModels != null)
            {
                right = rightSideViewModels[i];
            }
            var vm = new ViewModel(i, image, items[i], right, i == SelectedIndex);

            Items.Add(vm);
        }
        // Runs only after Items is filled, because the list height on Windows and Android is based
        // on Items.Count.
        Constructor();
    }

    public AVDropDownSelector(List<int> items, List<string>? images = null, Func<IAVListViewCell>? rigthSideCell = null, List<IAVListViewItem>? rightSideViewModels = null) : this()
    {
        RightSide = rigthSideCell;
        for (int index = items.Count, i = 0; i < index; i++)
        {
            string? image = null;
            if (images != null)
            {
                image = images[i];
            }
            IAVListViewItem? right = null;
            if (rightSideViewModels != null)
            {
                right = rightSideViewModels[i];
            }
            // The numbers are shown as text. The row Id is still the position in the list, not the
            // number.
            var vm = new ViewModel(i, image, items[i].ToString(), right,i == SelectedIndex);

            Items.Add(vm);
        }
        Constructor();
    }

    //Debouncer
    private AVLockObject Lock = new AVLockObject();
    /// <summary>
    /// The Template reads this each time it creates a cell, so a change made after construction
    /// affects only cells created later.
    /// </summary>
    public bool ShowSelectionHighlight { get; set; } = true;
    private AVDropDownSelector()
    {
        // Runs first through this(), so Items, the stacks and the frames exist before the public
        // constructors add rows.
        Items = new List<ViewModel>();
        Stack = new AVVerticalStack(Distribution.Fill);
        ListView = new AVListView(Orientation.Vertical);
        ListViewFrame = new AVFrame();
        Frame = new AVFrame()
        {
            CornerRadius = 16,
            Padding = 16,
            BackgroundColor = Pelbedor.Instance.Theme.BackgroundSecondary

        };
    }

    //Image Colors
    public void SetImageTint(List<AVColor> colors)
    {
        // Colors are matched to rows by position, so the list must not have more colors than Items
        // has rows. Rows without a color keep a transparent tint.
        for (int index = 0; index <  colors.Count; index++)
        {
            Items[index].ImageTint = colors[index];
        }
        ListView.ReloadData();
    }

    public override void OnAppearing()
    {
        base.OnAppearing();
    }
    //Constructor
    private void Constructor() 
    {
        // Keeps a 16-unit margin on each side, with 600 as the upper limit. A width of 400 gives
        // 368, and a width of 1000 gives 600.
        int width = Math.Min(600, Pelbedor.Instance.Width - 32);
        Frame.WidthRequest = width;
        Content = Frame;
        //Build Stack
        

        ListView.SetSource<ViewModel>(Items);

        ListView.RowHeight = 38;
        // Each created cell sends its presses to OnClick with the row index. The press data is not
        // used.
        ListView.Template = () =>
        {
            return new ViewCell(
                 RightSide,
                 async (index , data) =>
                 {
                     await OnClick(index);

                 }, ShowSelectionHighlight);
        };

        ListViewFrame.Content = ListView;

        Stack.Add(ListViewFrame);

        Frame.Content = Stack;
        if (Pelbedor.Instance.Platform == Platform.Windows || Pelbedor.Instance.Platform == Platform.Android)
        {
            // The list is as tall as its rows, but the height is capped at the screen height minus
            // 192. With 10 rows of 38 on an 800-high screen, this gives min(608, 380) = 380.
            ListViewFrame.HeightRequest = Math.Min(Pelbedor.Instance.Heigth - 64 - 64 - 64, Items.Count * ListView.RowHeight);
        }


        
    }

    public void AddTitle(string title)
    {
        AVLabel label = new AVLabel(TextStyle.Title4)
        {
            Text = title,
            Alignment = Alignment.Start
        };
        // Inserting at position 0 puts the newest label at the top. If AddDescription is called
        // before AddTitle, the title sits above the description.
        Stack.Insert(label, 0);
    }

    public void AddDescription(string description)
    {
        AVLabel label = new AVLabel(TextStyle.Small)
        {
            TextColor = Pelbedor.Instance.Theme.LightTextColor,
            Text = description,
            Alignment = Alignment.Start
        };
        Stack.Insert(label, 0);
    }

    public void AddButton(string text, Func<Task> onClick)
    {
        var button = new AVButton(ButtonStyle.Primary, text);
        button.OnButtonClick = onClick;
        // Added after the list frame, so buttons appear below the rows in the order they are
        // added.
        Stack.Add(button);
    }

    //On Row Clicked
    private async Task OnClick(int index)
    {
        // When Lock.Lock() returns true, the tap is dropped. Otherwise the lock is held until the
        // finally block below.
        if (Lock.Lock()) return;
        try
        {
            // The selection is updated before the popup is dismissed, and the callback runs last
            // with the new index.
            SelectedIndex = index;
            await Dismiss();

            if (OnItemSelected != null) await OnItemSelected(SelectedIndex);
        }
        finally
        {
            // The lock is released once the callback completes or throws.
            Lock.Unlock();
        }
    }

    public void ScrollToIndex(int selectedIndex, RowVisibility visibility, bool animated)
    {
        ListView.ScrollToIndex(selectedIndex, visibility, animated);
    }

    public async Task Show()
    {
        // Refreshes before pushing, so the popup reflects any changes made after construction,
        // such as added titles or buttons.
        Refresh();
        await Pelbedor.Instance.Navigation.PushNotificationAsync(this);
    }



    private class ViewModel : IAVListViewItem 
    {
        public string Id { get; set; }
        public string? Image { get; set; }
        public string Title { get; set; }
        public IAVListViewItem? RightSide { get; set; }
        public bool IsSelected { get; set; }
        public AVColor ImageTint = AVColors.Transparent;
        public ViewModel(int id, string? image, string title, IAVListViewItem? rightSide , bool isSelected)
        {
            // The Id is the row's position as a string, which matches the index used for
            // selection.
            Id = id.ToString();
            Image = image;
            Title = title;
            RightSide = rightSide;
            IsSelected = isSelected;
            
        }
    }


    private class ViewCell : AVVerticalStack, IAVListViewCell
    {
        public AVImage Image { get; set; }
        public AVLabel Title { get; set; }
        public IAVListViewCell? RightSide { get; set; }
        public AVSeparator Separator { get; set; }

        public Func<int , AVListViewPressArgs, Task>? Press { get; set; }

        public Func<int , AVListViewPressArgs, Task>? LongPress { get; set; }

        public Dictionary<States, Appearance> AppearanceForState { get; set; }

        public string Id { get; set; } = string.Empty;


        private bool ShowSelectionHighlight { get; set; }

        public ViewCell(Func<IAVListViewCell>? rightSide ,Func<int , object ,Task> press, bool showSelectionHighlight ) : base(distribution: Distribution.Fill)
        {
            // Uses StatesEqualityComparer so that the lookups by ControlState in Apply find these
            // entries.
            AppearanceForState = new Dictionary<States, Appearance>(new StatesEqualityComparer());
            Spacing = 0;
            if(rightSide != null)
            {
                // Each row gets its own right-side cell from the factory. It is added to the row
                // below only if it is an AVComponent.
                RightSide = rightSide?.Invoke();
            }
            else
            {
                RightSide = null;
            }
            AppearanceForState.Add(ControlState.Normal, new Appearance(this)
            {
                BackgroundColor = Pelbedor.Instance.Theme.BackgroundSecondary 
            });

            AppearanceForState.Add(ControlState.Hovered, new Appearance(this)
            {
                BackgroundColor = Pelbedor.Instance.Theme.BackgroundSecondary.WithLuminosity(0.2f)
            });

            AppearanceForState.Add(ControlState.Pressed, new Appearance(this)
            {
                BackgroundColor = Pelbedor.Instance.Theme.BackgroundSecondary.WithLuminosity(0.25)
            });

            ShowSelectionHighlight = showSelectionHighlight;

            AVHorizontalStack itemStack = new AVHorizontalStack(Distribution.Fill)
            {
                Spacing = 8
            };
            itemStack.Add(Image = new AVImage(16));
            itemStack.Add(Title = new AVLabel(TextStyle.Body));
            // The title takes the width left over between the icon and the right-side cell.
            itemStack.SetFill(Title);

            Separator = new AVSeparator();
            AVFrame frame = new AVFrame();
            frame.Padding = 8;
            Press = press;
           
            
            if (RightSide is AVComponent right && RightSide !=null)
            {
                itemStack.Add(right);
            }

            frame.Content = itemStack;
            Add(frame, Separator);
        }

        //Apply => Set content
        public void Apply(IAVListViewItem viewModel)
        {
            Id = viewModel.Id;
            if (viewModel is ViewModel model)
            {
                // Rows without an image hide the icon, and the Source keeps its previous value.
                Image.IsVisible = model.Image != null;
                if(model.Image != null)
                {
                    Image.Source = model.Image;
                }
                Image.TintColor = model.ImageTint;
                Title.Text = model.Title;
                // Long titles use a smaller font. A 30-character title uses Small, while a
                // 29-character title uses Body.
                if(model.Title.Length >= 30) 
                {
                    Title.Style = TextStyle.Small;
                }
                else
                {
                    Title.Style = TextStyle.Body;
                }
                //Specific behaviour based on list view item type
                if (RightSide != null && model.RightSide != null) 
                {
                    // The right side is filled only when both the cell and the item have one.
                    RightSide.Apply(model.RightSide);
                }

                if (AppearanceForState != null)
                {
                    // The Normal appearance is rebuilt on every Apply, so the background follows
                    // the item's current IsSelected flag. It is applied right away through
                    // BackgroundColor.
                    if (model.IsSelected && ShowSelectionHighlight)
                    {
                        AppearanceForState[ControlState.Normal] = new Appearance(this)
                        {
                         BackgroundColor = Pelbedor.Instance.Theme.DrawerSelectedColor
                        };
                    }
                    else
                    {
                        AppearanceForState[ControlState.Normal] = new Appearance(this)
                        {
                            BackgroundColor = Pelbedor.Instance.Theme.BackgroundSecondary
                        };

                    }
                    this.BackgroundColor = AppearanceForState[ControlState.Normal]?.BackgroundColor ?? AVColors.Transparent;
                }
            }

        }
    }

    //Right Side: View Model
    public class TextRightSideViewModel : IAVListViewItem 
    {
        public string Id { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// The id is stored as text, in the same form used by the row view model.
        /// </summary>
        public TextRightSideViewModel(int id, string text)
        {
            Id = id.ToString();
            Text = text;
        }
    }

    public class TextRightSideViewCell : AVLabel, IAVListViewCell
    {
        public Func<int , AVListViewPressArgs, Task>? Press { get; set; }

        public Func<int , AVListViewPressArgs, Task>? LongPress { get; set; }

        public Dictionary<States, Appearance>? AppearanceForState { get; set; }

        public string Id { get; set; } = string.Empty;

        public TextRightSideViewCell() : base(Core.TextStyle.Small)
        {
            TextColor = Pelbedor.Instance.Theme.LightTextColor;
        }

        /// <summary>
        /// Any model other than TextRightSideViewModel updates only the Id and leaves the text
        /// unchanged.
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
