/*
 * Builds a bottom-sheet filter popup in which sections (chip rows, dropdowns, segmented controls
 * and search bars) are stacked under a title, above a Clear and an Apply button.
 * FilterSectionViewModel describes one section: its Add methods set the control type, the values,
 * the selected indices and a change callback. AVFilter.AddItem, or the overloads that take a view
 * model, then turn it into labelled controls inside ContentStack. Each created control is stored
 * in a list keyed by its title, so callers can fetch or update it later by that name. View models
 * passed in are tracked so Clear can run each one's OnClear after the filter's own, and both
 * buttons dismiss the popup once their callbacks finish.
 */
using Pelbedor.Components;
using Pelbedor.Core;

namespace Pelbedor.Notifications
{
    /// <summary>
    /// Describes a single filter section, not a list of them. Each Add method overwrites Type,
    /// Values, SelectedValue and OnValueChanged. Fields a later call does not touch (Images,
    /// Grouping) keep their earlier values, so calling AddDropDown with images and then AddChipRow
    /// leaves the images in place on a chip section.
    /// </summary>
    public class FilterSectionViewModel
    {
        public FilterType Type { get; set; }
        public string Title { get; set; }
        public ContentSize MinimumContentSize { get; set; }
        /// <summary>
        /// Null until an Add method fills it; AVFilter returns without building a chip row or
        /// view-model dropdown when it is null.
        /// </summary>
        public List<string> Values { get; set; } = null;
        public List<string> Images { get; set; } = null;
        /// <summary>
        /// Indices into Values, not the strings themselves. Chip rows may hold several indices;
        /// dropdowns and single-choice rows use only the first.
        /// </summary>
        public List<int> SelectedValue { get; set; }
        /// <summary>
        /// Each array lists chip indices that may stay active together; see the click handler in
        /// AVFilter.AddChipRow for how groups are applied.
        /// </summary>
        public List<int[]> Grouping { get; set; }
        public Func<object, Task> OnValueChanged { get; set; }
        /// <summary>
        /// Not set by any method here; AVFilter's Clear button awaits it for every tracked section.
        /// </summary>
        public Func<Task> OnClear { get; set; }

        public FilterSectionViewModel(string title, ContentSize minimumContentSize)
        {
            MinimumContentSize = minimumContentSize;
            Title = title;
        }

        /// <summary>
        /// Wraps the single index in a one-element list, so the default 0 pre-selects the first
        /// chip.
        /// </summary>
        public void AddChipRow(List<string> text, int selected = 0, List<int[]> grouping = null, Func<object, Task> onValueChanged = null)
        {
            Type = FilterType.Chip;
            Values = text;
            SelectedValue = [selected];
            Grouping = grouping;
            OnValueChanged = onValueChanged;
        }
        public void AddChipRow(List<string> text, List<int> selected, List<int[]> grouping = null, Func<object, Task> onValueChanged = null)
        {
            Type = FilterType.Chip;
            Values = text;
            SelectedValue = selected;
            Grouping = grouping;
            OnValueChanged = onValueChanged;
        }
        public void AddDropDown(List<string> values, string selectedValue, Func<object, Task> onValueChanged = null)
        {
            Type = FilterType.DropDown;
            Values = values;
            // IndexOf gives -1 when selectedValue is not in the list. A chip row skips -1, and the
            // dropdown then shows its first entry.
            SelectedValue = [values.IndexOf(selectedValue)];
            OnValueChanged = onValueChanged;
        }
        public void AddDropDown(List<string> values, List<string> images, string selectedValue, Func<object, Task> onValueChanged = null)
        {
            Type = FilterType.DropDown;
            Values = values;
            Images = images;
            SelectedValue = [values.IndexOf(selectedValue)];
            OnValueChanged = onValueChanged;
        }
        public void AddDropDown(List<string> values, List<string> images, int selected, Func<object, Task> onValueChanged = null)
        {
            Type = FilterType.DropDown;
            Values = values;
            Images = images;
            SelectedValue = [selected];
            OnValueChanged = onValueChanged;
        }
        /// <summary>
        /// Sets only Type and the callback. AddItem passes the typed text to OnValueChanged as an
        /// object.
        /// </summary>
        public void AddSearchBar(Func<object, Task> onValueChanged = null)
        {
            Type = FilterType.Text;
            OnValueChanged = onValueChanged;
        }

        /// <summary>
        /// Takes the index directly, so no IndexOf lookup happens and the caller must supply a
        /// valid position.
        /// </summary>
        public void AddDropDown(List<string> values, int selectedValue, Func<object, Task> onValueChanged = null)
        {
            Type = FilterType.DropDown;
            Values = values;
            SelectedValue = [selectedValue];
            OnValueChanged = onValueChanged;
        }
    }

    /// <summary>
    /// Name-keyed lookups (GetDropDown, GetChips, GetSegmentedControl) return the first entry with
    /// a matching name, so a second control added under the same title cannot be reached through
    /// them.
    /// </summary>
    public class AVFilter : AVPopup
    {
        public Func<Task> OnClear { get; set; }
        public Func<Task> OnApply { get; set; }
        private List<(string, AVDropDown)> DropDowns { get; set; }
        private List<(string, AVSegmentedControl)> SegmentedControls { get; set; }
        List<(string, List<AVChip>)> Chips { get; set; }
        AVTextField SearchBar { get; set; }
        public AVVerticalStack ContentStack { get; set; }
        AVHorizontalStack ButtonStack { get; set; }
        AVButton DimissButton { get; set; }
        AVButton ClearButton { get; set; }
        List<FilterSectionViewModel> ViewModels { get; set; } = [];
        AVLabel Title { get; set; }

        /// <summary>
        /// The buttons and ContentStack must exist before Constructor runs, because Constructor
        /// adds them to the layout; calling it earlier would add null children.
        /// </summary>
        public AVFilter()
        {
            Title = new AVLabel(TextStyle.Title3) { Text = Pelbedor.Instance.DefaultFilters, Alignment = Alignment.Center };
            Padding = 0;

            // Caps the popup at 600 units, or the screen width when that is narrower; the frame in
            // Constructor uses the same cap.
            WidthRequest = Math.Min(600, Pelbedor.Instance.Width);
            DropDowns = [];
            Chips = [];
            SegmentedControls = [];
            ButtonStack = new AVHorizontalStack();
            DimissButton = new AVButton(ButtonStyle.Primary, Pelbedor.Instance.DefaultApplyText, null, async () =>
            {
                if (OnApply != null) await OnApply();
                await Dismiss();
            });
            // Clear runs OnClear, then each section view model's OnClear in the order added, and
            // dismisses, as Apply does.
            ClearButton = new AVButton(ButtonStyle.Secondary, Pelbedor.Instance.DefaultClearText, null, async () =>
            {
                if (OnClear != null) await OnClear();
                // ToList copies the list first, so a handler that tracks another view model while
                // it runs does not change the list being enumerated, which would make foreach
                // throw.
                foreach (var viewModel in ViewModels.ToList())
                {
                    if (viewModel.OnClear != null) await viewModel.OnClear();
                }
                await Dismiss();
            });
            ContentStack = new AVVerticalStack();

            Constructor();
        }

        /// <summary>
        /// Layout nests as frame → container → stack holding Title, ContentStack and ButtonStack,
        /// in that order. Sections added later all go into ContentStack, so they sit between the
        /// title and the buttons.
        /// </summary>
        void Constructor()
        {
            CloseWhenBackgroundIsClicked = true;
            AVFrame frame = new AVFrame { WidthRequest = Math.Min(600, Pelbedor.Instance.Width) };

            AVContainer container = new AVContainer([])
            {
                BackgroundColor = Pelbedor.Instance.Theme.BackgroundElevatedPrimary,
                Padding = new Thickness(16, 16, 16, Pelbedor.Instance.SafeAreaInsets?.Bottom ?? 16),
                BorderThickness = 0
            };
            // Off Android the bottom padding follows the safe-area inset, falling back to 16 when
            // no insets are known; Android always uses 16.
            if (Pelbedor.Instance.Platform != Platform.Android)
            {
                container.Padding = new Thickness(16, 16, 16, Pelbedor.Instance.SafeAreaInsets?.Bottom ?? 16);
            }
            else
            {
                container.Padding = new Thickness(16, 16, 16, 16);
            }

            AVVerticalStack stack = new AVVerticalStack();

            container.Add(stack);

            stack.Add(Title);

            stack.Add(ContentStack);

            stack.Add(ButtonStack);

            ButtonStack.Add(ClearButton);
            ButtonStack.Add(DimissButton);

            frame.Content = container;
            Content = frame;
            PresentationMode = PresentationMode.BottomSheet;
            VerticalAlignment = PopupAlignment.Trailing;
        }

        /// <summary>
        /// Keeps each section view model once, for Clear.
        /// </summary>
        void Track(FilterSectionViewModel viewModel)
        {
            // FilterSectionViewModel shows no Equals override, so Contains compares references:
            // passing the same instance twice registers it once, while two equal-looking instances
            // are both kept.
            if (!ViewModels.Contains(viewModel)) ViewModels.Add(viewModel);
        }

        /// <summary>
        /// Hides both Clear and Apply, so neither OnClear nor OnApply can be started from this
        /// popup's own buttons afterwards.
        /// </summary>
        public void RemoveButtonBar()
        {
            ButtonStack.IsVisible = false;
        }

        /// <summary>
        /// Dispatches on Type to the matching builder and tracks the view model either way. An
        /// unknown Type adds nothing.
        /// </summary>
        public void AddItem(FilterSectionViewModel viewModel)
        {
            Track(viewModel);
            if (viewModel.Type == FilterType.Chip)
            {
                AddChipRow(viewModel);
            }
            else if (viewModel.Type == FilterType.DropDown)
            {
                // FirstOrDefault on an empty list gives 0, so an empty SelectedValue selects the
                // first value here. This path goes through the string overload, which does not
                // pass Images and does not write selections back to the view model.
                if (viewModel.Values is not null && viewModel.SelectedValue?.FirstOrDefault() is int firstIndex)
                {
                    AddDropDown(viewModel.Title, viewModel.Values, viewModel.Values[firstIndex], viewModel.OnValueChanged);
                }
            }
            else if (viewModel.Type == FilterType.Text)
            {
                // Wraps the object-typed callback so the search bar's string text reaches
                // OnValueChanged; a null callback makes typing do nothing.
                AddSearchBar(viewModel.Title, (text) => viewModel.OnValueChanged?.Invoke(text));
            }
        }
        /// <summary>
        /// Not tracked in any view model. The callback gets SelectedIndex read at the time of each
        /// tab selection, and its returned task is not awaited.
        /// </summary>
        public void AddSegmentedControl(string name, List<string> values, int selectedIndex, Func<int, Task> onValueChanged = null)
        {
            AVLabel nameLabel = GenerateFilterLabel(name);
            AVSegmentedControl segmentedControl = new AVSegmentedControl(selectedIndex, SegmentedControlStyle.Small, [.. values]);
            segmentedControl.OnTabSelected = () => { onValueChanged?.Invoke(segmentedControl.SelectedIndex); };
            AVVerticalStack stack = new AVVerticalStack() { Spacing = 8 };
            stack.Add(nameLabel, segmentedControl);
            ContentStack.Add(stack);
            SegmentedControls.Add((name, segmentedControl));
        }

        /// <summary>
        /// Unlike the string overloads, this one adds the label and dropdown straight into
        /// ContentStack without an inner stack of spacing 8, and it passes Images to the item
        /// source.
        /// </summary>
        public void AddDropDown(FilterSectionViewModel viewModel)
        {
            Track(viewModel);
            string name = viewModel.Title;
            List<string> values = viewModel.Values;
            Func<object, Task> onValueChanged = viewModel.OnValueChanged;

            int selectedValueItem;
            string selectedValue;
            AVLabel nameLabel;

            if (viewModel.Values != null && viewModel.SelectedValue?.FirstOrDefault() is int firstIndex)
            {
                selectedValueItem = firstIndex;
            }
            else
            {
                return;
            }

            // An index of -1, from IndexOf missing the value, becomes a null selection instead of
            // an index lookup.
            selectedValue = selectedValueItem >= 0 ? viewModel.Values[selectedValueItem] : null;

            if (values == null)
                return;

            nameLabel = GenerateFilterLabel(name);
            AVDropDown dropDown = new AVDropDown("", "");
            // The handler reads the chosen index from element 0 of the object array the dropdown
            // passes in. It then stores the dropdown's SelectedIndex back into the view model, so
            // SelectedValue follows the user's choice.
            dropDown.OnItemSelected = (object o) =>
            {
                if (onValueChanged != null)
                {
                    onValueChanged?.Invoke((int)((object[])o)[0]);
                }
                viewModel.SelectedValue = new List<int>() { dropDown.SelectedIndex };
                return Task.CompletedTask;
            };
            dropDown.SetItemSource(values, null, viewModel.Images);
            dropDown.SetSelectedItem(selectedValue);

            ContentStack.Add(nameLabel);
            ContentStack.Add(dropDown);

            DropDowns.Add((name, dropDown));
        }

        /// <summary>
        /// Returns before building anything when either values or the selected string is null, so
        /// no label or dropdown appears for that section.
        /// </summary>
        public void AddDropDown(string name, List<string> values, List<string> images, string selectedValue, Func<object, Task> onValueChanged = null)
        {
            if (values == null || selectedValue == null)
                return;

            AVLabel nameLabel = GenerateFilterLabel(name);
            AVDropDown dropDown = new AVDropDown("", "");
            dropDown.OnItemSelected = (object o) =>
            {
                if (onValueChanged != null)
                {
                    onValueChanged?.Invoke((int)((object[])o)[0]);
                }
                return Task.CompletedTask;
            };
            dropDown.SetItemSource(values, null, images);
            dropDown.SetSelectedItem(selectedValue);

            AVVerticalStack stack = new AVVerticalStack() { Spacing = 8 };

            stack.Add(nameLabel, dropDown);
            ContentStack.Add(stack);

            DropDowns.Add((name, dropDown));
        }

        /// <summary>
        /// Same as the overload above but without images; the item source gets only the value
        /// strings.
        /// </summary>
        public void AddDropDown(string name, List<string> values, string selectedValue, Func<object, Task> onValueChanged = null)
        {
            if (values == null || selectedValue == null)
                return;

            AVLabel nameLabel = GenerateFilterLabel(name);
            AVDropDown dropDown = new AVDropDown("", "");
            dropDown.OnItemSelected = (object o) =>
            {
                if (onValueChanged != null)
                {
                    onValueChanged?.Invoke((int)((object[])o)[0]);
                }
                return Task.CompletedTask;
            };
            dropDown.SetItemSource(values);
            dropDown.SetSelectedItem(selectedValue);

            AVVerticalStack stack = new AVVerticalStack() { Spacing = 8 };

            stack.Add(nameLabel, dropDown);
            ContentStack.Add(stack);

            DropDowns.Add((name, dropDown));
        }

        /// <summary>
        /// Finds the dropdown by name and swaps its items and selection in place. The change
        /// callback set when it was added stays attached. An unknown name does nothing.
        /// </summary>
        public void ReplaceDropDown(string name, List<string> values, string selectedValue)
        {
            AVDropDown dropDown = GetDropDown(name);
            if (dropDown != null)
            {
                dropDown.SetItemSource(values);
                dropDown.SetSelectedItem(selectedValue);

                DropDowns[DropDowns.IndexOf(DropDowns.First(x => x.Item1 == name))] = (name, dropDown);
            }
        }

        /// <summary>
        /// On no match FirstOrDefault yields a default tuple, so this returns null rather than
        /// throwing.
        /// </summary>
        public AVDropDown GetDropDown(string id)
        {
            return DropDowns.FirstOrDefault(x => x.Item1 == id).Item2;
        }

        public AVSegmentedControl GetSegmentedControl(string id)
        {
            return SegmentedControls.FirstOrDefault(x => x.Item1 == id).Item2;
        }

        /// <summary>
        /// Silently skips unknown ids.
        /// </summary>
        public void SetDropDownIndex(string id, int index)
        {
            AVDropDown dropDown = GetDropDown(id);
            if (dropDown != null)
                dropDown.SetSelectedIndex(index);
        }

        /// <summary>
        /// Produces the small, start-aligned caption in the theme's light text colour that heads
        /// each section.
        /// </summary>
        private AVLabel GenerateFilterLabel(string text)
        {
            AVLabel label = new AVLabel(TextStyle.Small);
            label.TextColor = Pelbedor.Instance.Theme.LightTextColor;
            label.Alignment = Alignment.Start;
            label.Text = text;
            return label;
        }
        /// <summary>
        /// SearchBar keeps only the most recently added text field. The callback receives the
        /// field's full current text on every change.
        /// </summary>
        public void AddSearchBar(string title, Action<string> onTextChanged)
        {
            AVLabel nameLabel = GenerateFilterLabel(title);
            AVTextField searchBar = new AVTextField("");
            SearchBar = searchBar;
            searchBar.HideTitleLabel();
            searchBar.OnTextChanged = () =>
            {
                onTextChanged(searchBar.Text);
            };

            AVVerticalStack stack = new AVVerticalStack() { Spacing = 8 };

            stack.Add(nameLabel, searchBar);
            ContentStack.Add(stack);
        }

        /// <summary>
        /// Adds the button as a plain ContentStack child, with no label or inner stack.
        /// </summary>
        public void AddButton(AVButton button)
        {
            ContentStack.Add(button);
        }

        /// <summary>
        /// Recolours Apply and every chip row. Active chips go through SetActive(true) once more
        /// after SetActiveColor.
        /// </summary>
        public void SetColor(AVColor color)
        {
            DimissButton.SetColor(color, null);
            foreach ((string, List<AVChip>) row in Chips)
            {
                foreach (AVChip chip in row.Item2)
                {
                    chip.SetActiveColor(color);
                    if (chip.IsActive()) chip.SetActive(true);
                }
            }
        }
        /// <summary>
        /// Forwards the single index as a one-element list to the list overload, which builds the
        /// row.
        /// </summary>
        public void AddChipRow(string title, List<string> text, int selected = 0, List<int[]> grouping = null, Func<object, Task> onValueChanged = null)
        {
            AddChipRow(title, text, [selected], grouping, onValueChanged);
        }
        /// <summary>
        /// For example, with grouping [[0,1],[2,3]] and five chips, clicking chip 1 switches off
        /// chips 2, 3 and 4 and toggles chip 1, leaving chip 0 as it was. Chip 4 belongs to no
        /// group, so clicking it switches off every other chip. After each click the active indices
        /// are written to the view model and passed to onValueChanged.
        /// </summary>
        public void AddChipRow(FilterSectionViewModel viewModel)
        {
            Track(viewModel);
            var title = viewModel.Title;
            var text = viewModel.Values;
            var selected = viewModel.SelectedValue;
            var grouping = viewModel.Grouping;
            var onValueChanged = viewModel.OnValueChanged;

            if (text == null || selected == null)
                return;

            AVWrapLayout wrapLayout = new AVWrapLayout();

            List<AVChip> badges = new List<AVChip>();

            foreach (string value in text)
            {
                AVChip badge = new AVChip(value);
                badges.Add(badge);
                wrapLayout.Add(badge);
            }

            for (int i = 0; i < badges.Count; i++)
            {
                int index = i;
                badges[index].OnClick = async () =>
                {
                    // Records the last touched control as "chp." followed by the chip's text.
                    Pelbedor.Instance.LastTouchedButton = "chp." + badges[index].Text;

                    int[] group = null;
                    if (grouping != null)
                    {
                        group = grouping.FirstOrDefault(x => x.Contains(index));
                    }

                    // Every other chip outside the clicked chip's group is switched off first, so
                    // chips in different groups never stay active together. With no grouping each
                    // row is single-choice: clicking a chip clears all the others.
                    for (int i = 0; i < badges.Count; i++)
                    {
                        // If not in the same group
                        if (i != index && (group == null || !group.Contains(i)))
                            badges[i].SetActive(false);
                    }

                    // The clearing loop leaves the clicked chip as it was, so clicking an active
                    // chip turns it off and can leave the row with nothing selected.
                    badges[index].SetActive(!badges[index].IsActive());

                    if (onValueChanged != null)
                    {
                        List<int> selected = [];
                        for (int i = 0; i < badges.Count; i++)
                        {
                            if (badges[i].IsActive())
                                selected.Add(i);
                        }
                        viewModel.SelectedValue = selected;
                        await onValueChanged(selected);
                    }
                };
            }

            // Sets the initial state without running onValueChanged; negative indices such as -1
            // from IndexOf are skipped.
            foreach (int choise in selected)
            {
                if (choise < 0)
                    continue;

                badges[choise].SetActive(true);
            }

            AVLabel nameLabel = GenerateFilterLabel(title);
            AVVerticalStack chipsStack = new AVVerticalStack() { Spacing = 8 };
            chipsStack.Add(nameLabel, wrapLayout);

            ContentStack.Add(chipsStack);

            // Stored under the title so GetChips, ClearBadge and SetColor can reach the row's
            // chips later.
            Chips.Add((title, badges));
        }

        /// <summary>
        /// Same click rules as the view-model overload, but the active indices go only to
        /// onValueChanged and nothing is written back, and no view model is tracked for Clear.
        /// </summary>
        public void AddChipRow(string title, List<string> text, List<int> selected, List<int[]> grouping = null, Func<object, Task> onValueChanged = null)
        {
            if (text == null || selected == null)
                return;

            AVWrapLayout wrapLayout = new AVWrapLayout();

            List<AVChip> badges = new List<AVChip>();

            foreach (string value in text)
            {
                AVChip badge = new AVChip(value);
                badges.Add(badge);
                wrapLayout.Add(badge);
            }

            for (int i = 0; i < badges.Count; i++)
            {
                int index = i;
                badges[index].OnClick = async () =>
                {
                    Pelbedor.Instance.LastTouchedButton = "chp." + badges[index].Text;

                    int[] group = null;
                    if (grouping != null)
                    {
                        group = grouping.FirstOrDefault(x => x.Contains(index));
                    }

                    for (int i = 0; i < badges.Count; i++)
                    {
                        // If not in the same group
                        if (i != index && (group == null || !group.Contains(i)))
                            badges[i].SetActive(false);
                    }

                    badges[index].SetActive(!badges[index].IsActive());

                    if (onValueChanged != null)
                    {
                        List<int> selected = [];
                        for (int i = 0; i < badges.Count; i++)
                        {
                            if (badges[i].IsActive())
                                selected.Add(i);
                        }
                        await onValueChanged(selected);
                    }
                };
            }

            foreach (int choise in selected)
            {
                if (choise < 0)
                    continue;

                badges[choise].SetActive(true);
            }

            AVLabel nameLabel = GenerateFilterLabel(title);
            AVVerticalStack chipsStack = new AVVerticalStack() { Spacing = 8 };
            chipsStack.Add(nameLabel, wrapLayout);

            ContentStack.Add(chipsStack);

            Chips.Add((title, badges));
        }


        /// <summary>
        /// Returns null when no row has this title, since the default tuple's list is null.
        /// </summary>
        public List<AVChip> GetChips(string id)
        {
            return Chips.FirstOrDefault(x => x.Item1 == id).Item2;
        }

        /// <summary>
        /// Turns every chip in the row off, then turns on keepActive unless it is negative, so -1
        /// leaves the row empty. Neither step runs the row's onValueChanged or updates any view
        /// model.
        /// </summary>
        public void ClearBadge(string id, int keepActive)
        {
            var badges = GetChips(id);
            foreach (var badge in badges) badge.SetActive(false);

            if (keepActive >= 0) badges[keepActive].SetActive(true);
        }
    }
}
