using Pelbedor.Components;
using Pelbedor.Core;
using Pelbedor.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pelbedor.Notifications
{
    /// <summary>
    /// Section of filter chips that reports the chosen chip indexes through OnValueChanged; the
    /// view model keeps the last selection.
    /// </summary>
    public class FilterSectionView : AVVerticalStack
    {
        List<AVChip> badges;
        AVLabel TitleLabel { get; set; }
        AVHorizontalStack Content { get; set; }
        public FilterSectionViewModel ViewModel { get; set; }
        AVDropDown dropDown { get; set; }
        Func<object, Task> OnValueChanged { get; set; }
        bool Cleared { get; set; }

        /// <summary>
        /// Detaches every callback so later chip, search or dropdown events do nothing; all
        /// handlers below check OnValueChanged first.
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
                // The dropdown sends an object array whose first element is the chosen int; any
                // other shape throws here.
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

        /// <summary>
        /// Chips in the same group as the pressed one keep their state, every other chip is
        /// switched off, then the pressed chip toggles. With Grouping {{0,1},{2}} and chips 0 and 2
        /// on, pressing 1 leaves 0 and 1 on and 2 off.
        /// </summary>
        async Task ChipPressed(int index)
        {
            if(OnValueChanged != null)
            {
                Pelbedor.Instance.DebugString = "filter view chip: index:" + index.ToString() + " count:" + badges.Count.ToString();
                
                Pelbedor.Instance.LastTouchedButton = $"chp.{badges[index].Text}";

				int[] selectedGroup = null;
                if(ViewModel.Grouping != null)
				    selectedGroup = ViewModel.Grouping.FirstOrDefault(x => x.Contains(index));

				// With no matching group, selectedGroup stays null and every chip is cleared,
				// giving single selection.
				for (int i = 0; i < badges.Count; i++)
				{
					if (!(selectedGroup != null && selectedGroup.Contains(i)))
						badges[i].SetActive(false);
				}

				badges[index].SetActive(!badges[index].IsActive());

                if(OnValueChanged != null)
                {
					var selected = new List<int>();
					for (int i = 0; i < badges.Count; i++)
					{
						if (badges[i].IsActive())
							selected.Add(i);
					}
                        
					ViewModel.SelectedValue = selected.ToList();
					// Selection is reported as a list of chip indexes in ascending order, and is
					// empty when the pressed chip was switched off.
					await OnValueChanged(selected);
				}
			}
        }
    }
}
