/*
 * Provides a square, image-only button with rounded corners and a tinted background for the hover
 * and pressed states. It can also show a tooltip built from its description text.
 */
using Pelbedor.Core;
using Pelbedor.Notifications;
using SkiaSharp;

namespace Pelbedor.Components;

public class AVIconButton : AVTouchView
{
	AVImage Image { get; set; }

	public AVColor TintColor
	{
		get => Image.TintColor;
		set => Image.TintColor = value;
	}

	public AVImage.ImageSource Source
	{
		get => Image.Source;
		set => Image.Source = value;
	}



	string _Description;
	public string Description
	{
		get => _Description;
		// Any existing tooltip is detached before it is replaced. A null value leaves the button
		// without a tooltip, and any other value creates and attaches a new one.
		set
		{
			_Description = value;
			Tooltip?.Deattach();
			if (value == null)
			{
				Tooltip = null;
			}
			else
			{
				Tooltip = new AVToolTip(value);
				Tooltip.Attach(this);
			}
		}
	}

	AVToolTip Tooltip { get; set; }

	/// <summary>
	/// With the default size of 20, the button requests 36 by 36 and the image inside it 20 by 20.
	/// </summary>
	public AVIconButton(int size = 20) : this(size, size, 16) { }
	public AVIconButton(int width, int heigth, int padding = 16)
	{
		CornerRadius = 8;
		Padding = 8;
		HeightRequest = heigth + padding;
		WidthRequest = width + padding;
		Image = new AVImage();
		Image.HeightRequest = heigth;
		Image.WidthRequest = width;


		Content = Image;

		SetAppearance(ControlState.Normal, new Appearance
		{
			BackgroundColor = AVColors.Transparent,
		});

		// The hover and pressed backgrounds are the theme text color at 0.2 and 0.4 of its alpha.
		SetAppearance(ControlState.Hovered, new Appearance
		{
			BackgroundColor = Pelbedor.Instance.Theme.TextColor.MultiplyAlpha(0.2f),
		});


		SetAppearance(ControlState.Pressed, new Appearance
		{
			BackgroundColor = Pelbedor.Instance.Theme.TextColor.MultiplyAlpha(0.4f),
		});
	}

	public override void Dispose()
	{
		base.Dispose();
		Tooltip?.Deattach();
		Tooltip?.Dispose();
		Tooltip = null;
	}
}
