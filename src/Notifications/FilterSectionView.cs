/*
 * A vertical filter section holds a small title and a row with one control, chosen by the view
 * model's Type: chips, a dropdown or a text field. Each control reports through the OnValueChanged
 * copied from the view model at construction. Chip and dropdown changes also write
 * ViewModel.SelectedValue first. Clear detaches the callbacks here and on the view model, and then
 * every handler returns early.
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
    public class FilterSectionView : AVVerticalStack
    {
        /// <summary>
        /// Chips in the same order as viewModel.Values, so a chip's list index is its value index.
        /// </summary>
        List<AVChip> badges;
        AVLabel TitleLabel { get; set; }
        AVHorizontalStack Content { get; set; }
        public FilterSectionViewModel ViewModel { get; set; }
        AVDropDown dropDown { get; set; }
        /// <summary>
        /// Null after Clear; every handler checks it before doing anything.
        /// </summary>
        Func<object, Task> OnValueChanged { get; set; }
        bool Cleared { get; set; }

        /// <summary>
        /// Builds the title, then the chips, dropdown or search bar of the view model's type, each
        /// reporting through the view model's OnValueChanged.
        /// </summary>
        public FilterSectionView(FilterSectionViewModel viewModel) : base(Distribution.Fill, 8)
        {
            ViewModel = viewModel;
            OnValueChanged = viewModel.OnValueChanged;
            badges = new List<AVChip>();
            TitleLabel = new AVLabel(TextStyle.Small) { Text = viewModel.Title, TextColor = Pelbedor.Instance.Theme.LightTextColor };
            Content = new AVHorizontalStack { Spacing = 8 };
            Add(TitleLabel, Content);

            if (viewModel.Type == FilterType.Chip)
            {
                for (int i = 0; i < viewModel.Values.Count; i++)
                {
                    // Copied per iteration so that each chip's closure captures its own index.
                    int index = i;
                    var chip = new AVChip(viewModel.Values[i]);
                    chip.OnClick = () => ChipPressed(index);
                    badges.Add(chip);
                    Content.Add(chip);
                }
                // Negative indices are skipped, as in AVFilter.
                foreach (int selected in viewModel.SelectedValue)
                {
                    if (selected >= 0) badges[selected].SetActive(true);
                }
            }
            else if (viewModel.Type == FilterType.DropDown)
            {
                dropDown = new AVDropDown();
                dropDown.SetItemSource(viewModel.Values, null, viewModel.Images);
                // An empty selection makes FirstOrDefault return 0, which selects the first item.
                dropDown.SetSelectedIndex(viewModel.SelectedValue.FirstOrDefault());
                dropDown.OnItemSelected = DropDownValueChanged;
                Content.Add(dropDown);
                Content.SetFill(dropDown);
            }
            else if (viewModel.Type == FilterType.Text)
            {
                // The field starts empty rather than showing any stored value, and each change
                // reports the whole text as a string.
                var searchBar = new AVTextField("");
                searchBar.HideTitleLabel();
                searchBar.OnTextChanged = () => SearchTextChanged(searchBar);
                Content.Add(searchBar);
                Content.SetFill(searchBar);
            }
        }

        /// <summary>
        /// Nulling the view model's callbacks also affects anything else that holds the same view
        /// model. The chips stay on screen, but pressing them does nothing afterwards.
        /// </summary>
        public void Clear()
        {
            Cleared = true;
            OnValueChanged = null;
            ViewModel.OnValueChanged = null;
            ViewModel.OnClear = null;

			badges.Clear();
			dropDown = null;
        }

        Task DropDownValueChanged(object o)
        {
            if(OnValueChanged != null)
            {
                // The argument is taken as an object array whose first element is the chosen
                // index, and it is stored as a single selection.
                var c = (int)((object[])o)[0];
                ViewModel.SelectedValue = new List<int>() { c };

                OnValueChanged?.Invoke(c);
            }
            return Task.CompletedTask;
        }

        void SearchTextChanged(AVTextField searchBar)
        {
            if (OnValueChanged != null)
                OnValueChanged(searchBar.Text);
        }

        async Task ChipPressed(int index)
        {
            if(OnValueChanged != null)
            {
                Pelbedor.Instance.DebugString = "filter view chip: index:" + index.ToString() + " count:" + badges.Count.ToString();
                
                Pelbedor.Instance.LastTouchedButton = $"chp.{badges[index].Text}";

				// Grouping lists sets of chip indices that may stay active together; the first
				// group containing the pressed index is used.
				int[] selectedGroup = null;
                if(ViewModel.Grouping != null)
				    selectedGroup = ViewModel.Grouping.FirstOrDefault(x => x.Contains(index));

				// With no matching group, selectedGroup stays null and every other chip is cleared,
				// giving single selection.
				for (int i = 0; i < badges.Count; i++)
				{
					// Only chips outside the pressed chip's group are cleared. With groups [0,1]
					// and [2], pressing 1 leaves chip 0 as it was and clears chip 2.
					if (i != index && !(selectedGroup != null && selectedGroup.Contains(i)))
						badges[i].SetActive(false);
				}

				// Toggling means a press on an active chip turns it off, which can leave no chip
				// selected.
				badges[index].SetActive(!badges[index].IsActive());

                if(OnValueChanged != null)
                {
					// Active indices are collected in ascending order, so chips 0 and 1 both being
					// active gives [0, 1], which is both stored and passed on.
					var selected = new List<int>();
					for (int i = 0; i < badges.Count; i++)
					{
						if (badges[i].IsActive())
							selected.Add(i);
					}
                        
					ViewModel.SelectedValue = selected.ToList();
					await OnValueChanged(selected);
				}
			}
        }
    }
}
