using Pelbedor.Core;

namespace Pelbedor.Components;

/// <summary>
/// AVButtonGroup.
/// </summary>
/// <seealso cref="AVFrame" />
public class AVButtonGroup : AVFrame
{
	/// <summary>
	/// Holds the buttons in constructor order, so a button's position in this list is the index
	/// that SelectedIndex refers to.
	/// </summary>
	private List<AVButton> Buttons { get; set; }
	
	/// <summary>
	/// Gets or sets the index of the selected.
	/// </summary>
	/// <value>
	/// The index of the selected.
	/// </value>
	public int SelectedIndex
	{
		get => _SelectedIndex;
		set
		{
			_SelectedIndex = value;
			
			// Always true for the default of 0, so any assignment, including -1, updates every
			// button and leaves at most the matching one active.
			if (NumberOfSelections >= 0)
			{
				var count = 0;
				foreach (var button in Buttons)
				{
					button.IsActive = _SelectedIndex == count;
					count++;
				}
			}
		}
	}

	private int _SelectedIndex = -1;
	
	/// <summary>
	/// Gets or sets the number of selections.
	/// </summary>
	/// <value>
	/// The number of selections.
	/// </value>
	public int NumberOfSelections { get; set; } = 0;

	/// <summary>
	/// Initializes a new instance of the <see cref="AVButtonGroup"/> class.
	/// </summary>
	/// <param name="buttons">The buttons.</param>
	public AVButtonGroup(params AVButton[] buttons)
	{
		// Painting the frame background with the border colour lets the 1-unit stack spacing show
		// through as divider lines between buttons.
		Buttons = buttons.ToList();
		
		var stack = new AVHorizontalStack()
		{
			Spacing = 1,
			Distribution = Distribution.Fill
		};

		BorderThickness = 1;
		BorderColor = AVColors.Border(Core.BorderColor.Primary);
		BackgroundColor = AVColors.Border(Core.BorderColor.Primary);
		CornerRadius = 8;

		var count = 0;
		foreach (var button in buttons)
		{
			button.Style = ButtonStyle.Secondary;
			stack.Add(button);
			button.CornerRadius = 0;
			button.BorderThickness = 0;

			// Runs while NumberOfSelections still holds its default of 0, since an initializer
			// cannot set it until the constructor returns.
			if (NumberOfSelections >= 1)
			{
				button.IsActive = count == SelectedIndex;
			}
			
			// Copies the loop counter so each handler keeps its own index instead of sharing the
			// variable.
			var idx = count;
			// Wraps any handler already set on the button; selection is updated before the
			// original handler is awaited.
			Func<Task> clickAction = button.OnButtonClick;
			button.OnButtonClick = async () =>
			{
				if (NumberOfSelections >= 1)
				{
					SelectedIndex = idx;
				}
				
				if (clickAction != null)
				{
					await clickAction();
				}
			};
			
			count++;
		}

		Content = stack;
	}
}
