/*
 * Provides a pill-shaped button with a 16-pixel image and an optional bold label, centered
 * vertically. Its colors come from appearances per control state, which SetColor builds according
 * to the Primary or Secondary style. Tap and long-tap handlers go through a shared lock so that a
 * callback cannot start while another is still running. Disable grays the button out, and Enable
 * rebuilds its colors from the color that was last passed to SetColor.
 */
using System;
using System.Threading.Tasks;
using Pelbedor.Core;
using Pelbedor.Utils;

namespace Pelbedor.Components;

public class AVImageButton : AVTouchView
{
	bool IsRunning = false;
	public Func<Task> OnButtonClick { get; set; } = null;

	public Func<Task> OnButtonLongClick { get; set; } = null;

	ButtonStyle Style { get; set; }
	AVLabel Label { get; set; }

	AVImage Image { get; set; }

	public AVImage.ImageSource Source
	{
		get { return Image.Source; }
		set
		{
			Image.IsVisible = value != null;
			Image.Source = value;
		}
	}

	public AVColor TextColor
	{
		get { return Label.TextColor; }
		set { Label.TextColor = value; }
	}
	public string Text
	{
		get { return Label.Text; }
		set { Label.Text = value; }
	}



	/// <summary>
	/// A null icon becomes an empty image path. Otherwise the icon's default path is used.
	/// </summary>
	public AVImageButton(ButtonStyle style = ButtonStyle.Primary, AVIcon? icon = null, string text = "", AVColor color = null, Func<Task> onClick = null) : this(style, (icon == null) ? "" : icon.Value.Path(), text, color, onClick)
	{

	}

	public AVImageButton(ButtonStyle style = ButtonStyle.Primary, string image = "", string text = "", AVColor color = null, Func<Task> onClick = null) : base()
	{
		Padding = new Thickness(24, 10);
		CornerRadius = 8;
		Image = new AVImage(16);
		Image.Aspect = Aspect.AspectFit;
		Image.Source = image;
		Label = new AVLabel(Core.TextStyle.Bold)
		{
			FontSize = 16,
			Text = text,
			Alignment = Alignment.Center,
		};

		AVHorizontalStack stack = new AVHorizontalStack();
		stack.Spacing = 4;
		stack.Add(Image);
		// The label joins the layout only when the initial text is non-empty. If the button starts
		// empty and Text is set later, the label changes but is not part of the stack.
		if (Label.Text != "")
			stack.Add(Label);

		AVVerticalStack verticalStack = new AVVerticalStack(Distribution.Fill) { Distribution = Distribution.Center };
		verticalStack.Add(stack);
		Content = verticalStack;
		OnButtonClick = onClick;
		Style = style;

		HasPressedEffect = true;

		if (color == null)
		{
			SetColor(Pelbedor.Instance.Theme.PrimaryColor, null);
		}
		else
			SetColor(color, null);


		OnClick += async () =>
			{
				// When Lock.Lock() reports true, the tap is dropped. This return comes before the
				// try block, so Unlock runs only for handlers that actually took the lock.
				if (Lock.Lock())
					return;
				try
				{
					// A disabled button still takes and releases the lock but never calls the
					// callback.
					if (IsDisabled == false)
					{
						if (OnButtonClick != null)
							await OnButtonClick();
						IsRunning = false;
					}
				}
				finally
				{
					Lock.Unlock();
				}

			};

		OnLongClick += async () =>
		{
			if (Lock.Lock())
				return;
			try
			{
				if (IsDisabled == false)
				{
					if (OnButtonLongClick != null)
						await OnButtonLongClick();
					IsRunning = false;
				}
			}
			finally
			{
				Lock.Unlock();
			}

		};
	}



	public override void Dispose()
	{
		if (IsDisposable == false)
			return;
		OnButtonClick = null;
		OnButtonLongClick = null;
		base.Dispose();
	}

	public void SetPadding(Thickness thickness)
	{
		Padding = thickness;

	}

	object _lockObject = new object();

	AVColor ButtonColor { get; set; } = AVColors.Transparent;
	AVLockObject Lock = new AVLockObject();


	public void SetColor(AVColor color, AVColor parentColor = null)
	{

		// A null color falls back to the theme primary color. ButtonColor keeps that choice so
		// Enable can restore it.
		if (color == null)
			color = Pelbedor.Instance.Theme.PrimaryColor;
		ButtonColor = color;
		if (Style == ButtonStyle.Primary)
		{
			SetAppearance(ControlState.Normal, new ButtonAppearance
			{
				BackgroundColor = color,
				TextColor = color.GetTextColor(),

			});


			// The hover and pressed appearances set no TextColor, so ButtonAppearance.Apply leaves
			// the label and icon colors as the Normal state set them.
			SetAppearance(ControlState.Hovered, new ButtonAppearance
			{
				BackgroundColor = color.WithLuminosity(0.35f),

			});



			SetAppearance(ControlState.Pressed, new ButtonAppearance
			{
				BackgroundColor = color.WithLuminosity(0.30f),

			});

		}

		else if (Style == ButtonStyle.Secondary)
		{
			// Secondary text color is derived from the color against the parent background, which
			// defaults to the theme's primary background, using a factor of 2.4.
			if (parentColor == null)
			{
				parentColor = Pelbedor.Instance.Theme.BackgroundPrimary;
			}

			AVColor cColor = color.GetColorFromBackground(parentColor, 2.4f);

			SetAppearance(ControlState.Normal, new ButtonAppearance
			{
				BackgroundColor = AVColors.Transparent,
				TextColor = cColor

			});


			SetAppearance(ControlState.Hovered, new ButtonAppearance
			{
				BackgroundColor = cColor.MultiplyAlpha(0.3f),
			});

			SetAppearance(ControlState.Pressed, new ButtonAppearance
			{
				BackgroundColor = cColor.MultiplyAlpha(0.2f),
			});
		}

		// Runs the state handler directly with null arguments so the new appearances are applied
		// without waiting for a state change. This also happens for styles that match neither
		// branch.
		OnStateChanged(null, null);
	}


	public void SetImageTint(AVColor tint)
	{
		Image.TintColor = tint;
	}


	public void Disable()
	{
		IsDisabled = true;

		if (Style == ButtonStyle.Primary)
		{
			BackgroundColor = Pelbedor.Instance.Theme.GrayShadeOne;
			// TextColor here sets only the label color. The image tint keeps its last color.
			TextColor = Pelbedor.Instance.Theme.GrayShadeTwo;

		}
		else
		{
			TextColor = Pelbedor.Instance.Theme.GrayShadeTwo;
		}
	}

	public void Enable()
	{
		IsDisabled = false;
		// SetColor gets no parent color here, so a Secondary button recomputes its text color
		// against the theme's primary background.
		SetColor(ButtonColor);
	}




	class ButtonAppearance : Appearance
	{
		public AVColor TextColor { get; set; }

		public ButtonAppearance() : base()
		{

		}

		/// <summary>
		/// After the base appearance is applied, a non-null TextColor is copied to both the label
		/// and the image tint, keeping the icon the same color as the text.
		/// </summary>
		public override void Apply(AVComponent component)
		{
			base.Apply(component);
			AVImageButton b = component as AVImageButton;
			if (b != null)
			{
				if (TextColor != null)
				{
					b.Label.TextColor = TextColor;
					b.Image.TintColor = TextColor;
				}
			}
		}
	}
}
