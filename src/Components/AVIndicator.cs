using Pelbedor.Core;

namespace Pelbedor.Components;

/// <summary>
/// Shows an 8-pixel dot in the theme text color that is fully opaque when active and at half
/// opacity otherwise. Only the change from active to inactive is animated.
/// </summary>
public class AVIndicator : AVFrame
{

	/// <summary>
	/// Holds the backing value, and SetOpacity reads it through IsActive.
	/// </summary>
	bool _IsActive { get; set; }
	public bool IsActive
	{
		get
		{
			return _IsActive;
		}
		set
		{
			// The previous value is kept so that SetOpacity can tell whether the dot is being
			// switched off.
			var old = _IsActive;

			_IsActive = value;
			SetOpacity(old);
		}
	}


	public AVIndicator()
	{
		Padding = 0;
		HeightRequest = 8;
		WidthRequest = 8;
		// A corner radius of 4 on an 8 by 8 frame makes the dot a circle.
		CornerRadius = 4;
		BackgroundColor = Pelbedor.Instance.Theme.TextColor;

		// The constructor starts the dot inactive at 0.5 alpha without animating.
		SetOpacity(false, false);
	}



	void SetOpacity(bool wasActive, bool animated = true)
	{
		if (IsActive)
		{
			Alpha = 1;
		}
		else
		{
			if (animated && wasActive)
			{
				// Animates alpha from 1 down to 0.5, passing 250 and 16 to AVAnimation.
				AVAnimation.Animate(this, v => Alpha = (float)v, 1, 0.5, 250, 16);
			}
			else
			{
				Alpha = 0.5f;
			}
		}

	}
}
