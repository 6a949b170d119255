/*
 * A full-screen popup lists view models under a search bar and filters them, case-insensitively,
 * by each item's search tokens, with a close button in the footer. The constructor only builds the
 * layout and gives the list an empty source. OnAppearing loads the full list and sets
 * IsInitialised, and until then every text change is ignored. Filtering builds a new list from
 * OriginalDataSource and renumbers the Id of each match in the shared view model objects. Tapping
 * a cell passes the item's PlayerId to Press, which calls the popup's OnPress if set, otherwise
 * the item's own OnPress, and then closes the popup.
 */
using Pelbedor.Components;
using Pelbedor.Core;
using Pelbedor.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pelbedor.Notifications
{
    public partial class AVFinderNotification : AVPopup
    {
        AVTextField SearchBar { get; set; }
        AVListView CollectionView { get; set; }

        /// <summary>
        /// The unfiltered items; filtering never removes from this list, but it does overwrite the
        /// Id of the items that match.
        /// </summary>
        public List<ViewModel> OriginalDataSource { get; set; }

        /// <summary>
        /// When set, this replaces each item's own OnPress; it receives the tapped item's PlayerId.
        /// </summary>
        public Action<string> OnPress { get; set; }
        AVLabel DescriptionLabel { get; set; }
        /// <summary>
        /// Stays false until OnAppearing has given the list its full source; OnTextChanged returns
        /// early while it is false.
        /// </summary>
        bool IsInitialised { get; set; } = false;

        public AVFinderNotification(List<ViewModel> viewModels, string description = "")
        {
            OriginalDataSource = viewModels;
            HorizontalAlignment = PopupAlignment.Fill;
            VerticalAlignment = PopupAlignment.Fill;
            SearchBar = new AVTextField();
            CollectionView = new AVListView(Orientation.Vertical);
            DescriptionLabel = new AVLabel(TextStyle.Small);

            // Android gets a top padding of 64 instead of 16; the other sides are 16 on every
            // platform.
            if (Pelbedor.Instance.Platform == Platform.Android)
                Padding = new Thickness(16, 64, 16, 16);
            else
                Padding = new Thickness(16, 16, 16, 16);
            Constructor();

            // Constructor hides the description label, so the description is applied after it; run
            // before Constructor, the label would be hidden again.
            if(description != "")
            {
                DescriptionLabel.IsVisible = true;
                DescriptionLabel.Text = description;
            }

        }
        void Constructor()
        {

            this.WidthRequest = -1;

            SearchBar.SetCornerRadius(8);
            SearchBar.HideTitleLabel();
            SearchBar.GetEntry().Placeholder = "Search";
            // The placeholder colour is the text colour for the entry's background at 75% alpha.
            SearchBar.GetEntry().PlaceholderColor = SearchBar.GetEntry().BackgroundColor.GetTextColor().MultiplyAlpha(0.75f);
            SearchBar.OnTextChanged = OnTextChanged;

            DescriptionLabel.TextColor = Pelbedor.Instance.Theme.LightTextColor;
            DescriptionLabel.IsVisible = false;

            // The list starts empty; OnAppearing supplies OriginalDataSource.
            CollectionView.SetSource(new List<ViewModel>());
            // The list calls this factory for each cell, and every cell routes taps back into
            // Press.
            CollectionView.Template = GetTemplate;
            CollectionView.BackgroundColor = AVColors.Transparent;
            
            var frame = new AVFrame()
            {
                Content = CollectionView
            };
            
            var doneButton = new AVButton(ButtonStyle.Primary, Pelbedor.Instance.DefaultCloseText);
            // The close button only pops the notification and calls no OnPress handler.
            doneButton.OnButtonClick = Pelbedor.Instance.Navigation.PopNotificationAsync;
            
            // Only the list frame goes in the content stack; the search header and the close
            // button go through the popup's AddHeader and AddFooter.
            var contentStack = new AVVerticalStack(Distribution.Fill);
            contentStack.Padding = new Thickness(0, 16, 0, 0);
            BackgroundColor = Pelbedor.Instance.Theme.BackgroundPrimary;

            var headerStack = new AVVerticalStack(Distribution.Fill);
            headerStack.Add(SearchBar);
            headerStack.Add(DescriptionLabel);

			AddHeader(headerStack);
            AddFooter(doneButton);
            contentStack.Add(frame);
            this.Content = contentStack;
        }
        /// <summary>
        /// Rebuilds the shown list from the full source on each call, so narrowing and widening the
        /// search both work from all items.
        /// </summary>
        void OnTextChanged()
        {
            if (IsInitialised == false)
                return;

            var text = SearchBar.Text;
            var dataSoruce = new List<ViewModel>();
            int count = 0;
            foreach (ViewModel item in OriginalDataSource)
            {
                // A null text keeps every item. Otherwise the match is a lower-cased substring
                // test on each token, so "ab" matches the token "Cabin". Empty text matches any
                // item with at least one token.
                if (text == null || item.SearchTokens.Any(x => x.ToLower().Contains(text.ToLower())))
                {
                    // Matches are renumbered 0, 1, 2… in their order in the source, so an Id
                    // reflects the item's position in the latest filtered list, not its original
                    // index.
                    item.Id = count.ToString();
                    count++;

                    dataSoruce.Add(item);
                }
            }
            CollectionView.SetSource(dataSoruce);
        }


        void AVFinderNotification_Completed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Both branches load the full list, set IsInitialised and then call OnTextChanged, which
        /// reapplies any text already in the search bar, such as text from SetText.
        /// </summary>
        public override void OnAppearing()
        {
            base.OnAppearing();

            if (Pelbedor.Instance.Platform == Platform.iOS)
            {
                // On iOS this runs after a 150 ms delay on the main thread and is not awaited, so
                // the search bar is focused before the list is filled.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Task.Delay(150);
                    CollectionView.SetSource(OriginalDataSource);
                    IsInitialised = true;
                    OnTextChanged();
                });
            }
            else
            {
                IsInitialised = true;
                CollectionView.SetSource(OriginalDataSource);
                OnTextChanged();
            }

            if (SearchBar.IsVisible)
            {
                SearchBar.Entry.Focus();
            }
        }

        /// <summary>
        /// Receives the cell's Id, which Apply sets to the item's PlayerId.
        /// </summary>
        async Task Press(string o)
        {
            if (OnPress == null)
			{
				// Finds the first item with this PlayerId. If none is found, or it has no OnPress,
				// nothing is called, but the popup still closes.
				var item = OriginalDataSource.FirstOrDefault(x => x.PlayerId == o);
				if (item != null)
				{
					if (item.OnPress != null)
						item.OnPress(o);
				}
			}
            else
                OnPress(o);
            // The popup closes after every tap, whichever handler ran.
            await Pelbedor.Instance.Navigation.PopNotificationAsync();
        }

        /// <summary>
        /// The filter is applied through a direct call; before the popup appears that call returns
        /// early, and OnAppearing applies the text later.
        /// </summary>
        public void SetText(string text)
        {
            SearchBar.Text = text;
            OnTextChanged();
        }

        public IAVListViewCell GetTemplate()
        {
            return new Cell(Press);
        }

        public partial class Cell : AVVerticalStack, IAVListViewCell
        {
            public string Id { get; set; }
            public AVVerticalStack Content { get; set; }
            public AVImage Image { get; set; }
            public AVLabel Title { get; set; }
            public AVLabel Description { get; set; }
            public Func<int, AVListViewPressArgs, Task> Press { get; set; }
            public Func<int, AVListViewPressArgs, Task> LongPress { get; set; }
            public Dictionary<States, Appearance> AppearanceForState { get; set; }

            /// <summary>
            /// A tap passes the cell's Id, the item's PlayerId once applied, to press.
            /// </summary>
            public Cell(Func<string, Task> press)
            {
                // Each row shows a 32-size image beside a title stacked over a smaller
                // description, in an 8-padded container.
                Image = new AVImage(32);
                Title = new AVLabel(TextStyle.Bold);
                Description = new AVLabel(TextStyle.Small) { TextColor = Pelbedor.Instance.Theme.LightTextColor };
                var texts = new AVVerticalStack(Distribution.Center, 0);
                texts.Add(Title, Description);
                var row = new AVHorizontalStack(Distribution.Fill, 8);
                row.Add(Image, texts);
                Content = new AVVerticalStack(Distribution.Fill, 0) { Padding = 8 };
                Content.Add(row);
                Add(Content);
                // The list's index and arguments are ignored; Id is read at tap time, so the value
                // set by the latest Apply is used.
                Press = (index, args) => press(Id);
            }

            /// <summary>
            /// Id is first set to the item's Id, then replaced by PlayerId for a ViewModel. Other
            /// item types keep their Id and leave the visuals unchanged.
            /// </summary>
            public void Apply(IAVListViewItem viewModel)
            {
                Id = viewModel.Id;
                if (viewModel is ViewModel)
                {
                    var viewmodelCell = (ViewModel)viewModel;
                    Id = viewmodelCell.PlayerId;
                    Content.BackgroundColor = viewmodelCell.BackgroundColor;
                    Title.Text = viewmodelCell.Title;
                    Description.Text = viewmodelCell.Description;
                    Image.Source = viewmodelCell.Image;
                }
            }
        }

        /// <summary>
        /// The index passed to the constructor becomes the initial Id, but filtering overwrites it.
        /// PlayerId is the key that taps and lookups use.
        /// </summary>
        public class ViewModel : IAVListViewItem
        {
            public string Id { get; set; }
            public string PlayerId { get; set; }

            public string Title { get; set; }
            public string Description { get; set; }
            public string Image { get; set; }
            public List<string> SearchTokens { get; set; }
            public AVColor BackgroundColor { get; set; }
            public Action<string> OnPress { get; set; }
            
            public ViewModel(string title, string description, string image, string id, int index, List<string> searchTokens = null,  Action<string> onPress = null)
            {
                Id = index.ToString();
                OnPress = onPress;
                PlayerId = id;
                Title = title;
                Description = description;
                Image = image;
                BackgroundColor = Pelbedor.Instance.Theme.BackgroundPrimary;
                // With no tokens given, only the title is searched. Given tokens are copied, so
                // later changes to the caller's list have no effect here.
                if (searchTokens == null)
                    SearchTokens = new List<string>() { title };
                else
                    SearchTokens = searchTokens.ToList();
            }
        }
    }
}
