/*
 * A toggleable chip: a rounded horizontal stack holding a label and, once SetIcon is called, a
 * leading image, inside a touch view whose click flips the active state. Colors come from
 * per-state ChipAppearance objects registered with SetAppearance. Their Apply writes background,
 * text color and image tint onto this chip. The Set* color methods replace entries in that table,
 * and those that call OnStateChanged(null, null) reapply the current state at once. SetColor reads
 * the HasTint flag stored by SetIcon, so the order of those two calls matters.
 */
using Pelbedor.Core;
using SkiaSharp;
using System.Threading.Tasks;

namespace Pelbedor.Components
{
	public class AVChip : AVTouchView
	{
        /// <summary>
        /// Setting Text updates the label and the Identifier, which is "chp." followed by the text;
        /// for example "Music" gives "chp.Music".
        /// </summary>
        public string Text
		{
            get
            {
                return Label.Text;
            }
            set
            {
                SetText(value);
                Identifier = "chp." + value;
            }
        }

        /// <summary>
        /// SetActive checks this flag, so with it false clicks leave the active state unchanged.
        /// </summary>
        public new bool IsActivable { get; set; } = true;

        public AVLabel Label { get; private set; }
        public AVHorizontalStack StackLayout { get; private set; }

        /// <summary>
        /// Setting this paints the stack at once and replaces the Normal appearance with one
        /// holding only the background. Its text color is null, which Apply leaves as is, and its
        /// tint is the Transparent default.
        /// </summary>
        public new AVColor BackgroundColor
        {
            get
            {
                return StackLayout.BackgroundColor;
            }
            set
            {
                StackLayout.BackgroundColor = value;
                SetAppearance(ControlState.Normal, new ChipAppearance { BackgroundColor = value});
            }
		}

        /// <summary>
        /// Null until the first SetIcon call; Apply and SetColor check it before touching the tint.
        /// </summary>
        private AVImage? Image { get; set; } = null;

        /// <summary>
        /// Set by SetIcon and read by SetColor to decide whether the Normal, Hovered and Pressed
        /// appearances also carry an icon tint.
        /// </summary>
        private bool HasTint { get; set; }

        public AVChip(string text = "")
		{
			Label = new AVLabel(TextStyle.Small);
			StackLayout = new AVHorizontalStack()
			{
				Spacing = 6,
				Distribution= Distribution.Center,
			};

			// The BackgroundColor setter registers a Normal appearance here, which the full Normal
			// appearance set below replaces. The label's initial text color is derived from this
			// background.
			BackgroundColor = AVColors.Background(global::Pelbedor.Core.BackgroundColor.Tertiary);

            Label.OniOS(label => { label.SetContentCompressionResistancePriority(999, Orientation.Horizontal); });

            StackLayout.Add(Label);
			Label.Text = text;
			Identifier = "chp." + text;
			Label.MinimumLines = 1;
			Label.TextColor = StackLayout.BackgroundColor.GetTextColor();

			StackLayout.CornerRadius = 12;
			StackLayout.Padding = new Thickness(10, 5, 10, 5);

			SetOpacityEffect();

			// Each click toggles the active state through SetActive, which honours IsActivable.
			OnClick = () => {
                SetActive(!IsActive());
				return Task.CompletedTask;
			};

			// Normal and Active set both background and text color, while Hovered and Pressed only
			// change the tertiary background. The combined Active+Hovered and Active+Pressed
			// states use the primary color at luminosity 0.3 and 0.35, and Disabled only halves
			// the alpha.
			SetAppearance(ControlState.Normal, new ChipAppearance
			{
				BackgroundColor = AVColors.Background(global::Pelbedor.Core.BackgroundColor.Tertiary),
				TintColor = AVColors.Background(global::Pelbedor.Core.BackgroundColor.Tertiary).GetTextColor(),
				TextColor = AVColors.Background(global::Pelbedor.Core.BackgroundColor.Tertiary).GetTextColor(),
			});

			SetAppearance(ControlState.Active, new ChipAppearance
			{
				BackgroundColor = Pelbedor.Instance.Theme.PrimaryColor,
				TextColor = Pelbedor.Instance.Theme.PrimaryColor.GetTextColor(),
			});

			SetAppearance(ControlState.Hovered, new ChipAppearance
			{
				BackgroundColor = AVColors.Background(global::Pelbedor.Core.BackgroundColor.TertiaryHover),
			});

			SetAppearance(ControlState.Pressed, new ChipAppearance
			{
				BackgroundColor = AVColors.Background(global::Pelbedor.Core.BackgroundColor.TertiaryPressed),
			});

			SetAppearance(new States(ControlState.Active, ControlState.Hovered), new ChipAppearance
			{
				BackgroundColor = Pelbedor.Instance.Theme.PrimaryColor.WithLuminosity(0.3f),
            });

			SetAppearance(new States(ControlState.Active, ControlState.Pressed), new ChipAppearance
			{
				BackgroundColor = Pelbedor.Instance.Theme.PrimaryColor.WithLuminosity(0.35f),
            });

			SetAppearance(ControlState.Disabled, new ChipAppearance
			{
				Alpha = 0.5f
			});

			Content = StackLayout;
		}

		/// <summary>
		/// Builds the icon on the first call only. The image is inserted before the label, then the
		/// existing appearances are read and the state table is rebuilt around them. Later calls
		/// only swap the image source, so the table from the first call stays, though HasTint takes
		/// the new value.
		/// </summary>
		public void SetIcon(AVImage.ImageSource icon, bool hasTint)
		{
			HasTint= hasTint;

			if (Image == null)
			{
				Image = new AVImage(15);
				Image.Source = icon;
				StackLayout.Insert(Image, 0);
				StackLayout.InvalidateLayout();

				// These indexers read entries registered by the constructor; the names are kept as
				// they stand, and they hold, in order, the Active, Active+Hovered, Normal and
				// Active+Pressed appearances.
				var normalColor = (ChipAppearance) AppearanceForState[ControlState.Active];
				var normalColorHover = (ChipAppearance) AppearanceForState[new States(ControlState.Active, ControlState.Hovered)];
				var defaultColor = (ChipAppearance) AppearanceForState[ControlState.Normal];
				var defaultColorHover = (ChipAppearance) AppearanceForState[new States(ControlState.Active, ControlState.Pressed)];

				// With tint, each rebuilt state colors the icon with the text color of its
				// background, falling back to the theme text color when that background is null,
				// so icon and text match.
				if (hasTint)
				{
					SetAppearance(ControlState.Active, new ChipAppearance
					{
						BackgroundColor = normalColor.BackgroundColor,
						TextColor = normalColor.BackgroundColor?.GetTextColor(),
						TintColor = normalColor.BackgroundColor?.GetTextColor() ?? Pelbedor.Instance.Theme.TextColor,
					});

					// Hovered and Pressed are replaced only if already registered. The new Hovered
					// takes the Active+Hovered background and the new Pressed the Active+Pressed
					// background.
					if (AppearanceForState.ContainsKey(ControlState.Hovered))
					{
                        SetAppearance(ControlState.Hovered, new ChipAppearance
                        {
                            BackgroundColor = normalColorHover.BackgroundColor,
                            TextColor = defaultColor.BackgroundColor?.GetTextColor(),
                            TintColor = defaultColor.BackgroundColor?.GetTextColor() ?? Pelbedor.Instance.Theme.TextColor,
                        });
                    }

                    if (AppearanceForState.ContainsKey(ControlState.Pressed))
                    {
                        SetAppearance(ControlState.Pressed, new ChipAppearance
                        {
                            BackgroundColor = defaultColorHover.BackgroundColor,
                            TextColor = defaultColor.BackgroundColor?.GetTextColor(),
                            TintColor = defaultColor.BackgroundColor?.GetTextColor() ?? Pelbedor.Instance.Theme.TextColor,
                        });
                    }



                    SetAppearance(ControlState.Normal, new ChipAppearance
					{
						BackgroundColor = defaultColor.BackgroundColor,
						TextColor = defaultColor.BackgroundColor?.GetTextColor(),
						TintColor = defaultColor.BackgroundColor?.GetTextColor() ?? Pelbedor.Instance.Theme.TextColor,
					});

					SetAppearance(ControlState.Disabled, new ChipAppearance
					{
						Alpha = 0.5f,
						TintColor = defaultColor.BackgroundColor?.GetTextColor() ?? Pelbedor.Instance.Theme.TextColor
					});
				}
				else
				{
					// Without tint, the icon's tint is Transparent in each rebuilt state; the
					// Normal one gets it from the ChipAppearance default.
					SetAppearance(ControlState.Active, new ChipAppearance
					{
						BackgroundColor = normalColor.BackgroundColor,
						TextColor = normalColor.BackgroundColor?.GetTextColor(),
						TintColor = AVColors.Transparent,
					});

                    if (AppearanceForState.ContainsKey(ControlState.Hovered))
                    {
                        SetAppearance(ControlState.Hovered, new ChipAppearance
                        {
                            BackgroundColor = normalColorHover.BackgroundColor,
                            TextColor = normalColor.TextColor?.GetTextColor(),
                            TintColor = AVColors.Transparent,
                        });
                    }

                    if (AppearanceForState.ContainsKey(ControlState.Pressed))
                    {
                        SetAppearance(ControlState.Pressed, new ChipAppearance
                        {
                            BackgroundColor = defaultColorHover.BackgroundColor,
                            TextColor = normalColor.TextColor?.GetTextColor(),
                            TintColor = AVColors.Transparent,
                        });
                    }


                    SetAppearance(ControlState.Normal, new ChipAppearance
					{
						BackgroundColor = defaultColor.BackgroundColor,
						TextColor = defaultColor.TextColor,
					});
				}

				// Reapplies the current state so the icon and rebuilt colors show without waiting
				// for an interaction.
				OnStateChanged(null, null);
			}
			else
			{
				Image.Source = icon;
			}
		}

		public bool IsActive()
		{
			return base.IsActive;
		}

		public void SetText(string text)
		{
			Label.Text = text;
			Identifier = "chp." + text;
			StackLayout.InvalidateLayout();
		}

		public void SetActive(bool isActive)
		{
			// Ignored when IsActivable is false.
			if(IsActivable) base.IsActive = isActive;
		}

		/// <summary>
		/// Smaller corner radius and padding than the constructor's 12 and (10, 5, 10, 5);
		/// SetExtraSmall below shrinks both further.
		/// </summary>
		public void SetSmall()
		{
			StackLayout.CornerRadius = 8;
			StackLayout.Padding = new Thickness(6, 3);
		}

        public void SetExtraSmall()
        {
            StackLayout.CornerRadius = 6;
            StackLayout.Padding = new Thickness(4, 2);
        }

        /// <summary>
        /// Replaces only the active family: Active gets the color and its text color, and
        /// Active+Hovered and Active+Pressed get the color at luminosity 0.3 and 0.35. The current
        /// state is then reapplied. The new Active appearance sets no TintColor, so while active an
        /// icon gets the Transparent default.
        /// </summary>
        public void SetActiveColor(AVColor color)
        {
			SetAppearance(ControlState.Active, new ChipAppearance
			{
				BackgroundColor = color,
				TextColor = color.GetTextColor(),
			});

            SetAppearance(new States(ControlState.Active, ControlState.Hovered), new ChipAppearance
            {
                BackgroundColor = color.WithLuminosity(0.3f),
            });

            SetAppearance(new States(ControlState.Active, ControlState.Pressed), new ChipAppearance
            {
                BackgroundColor = color.WithLuminosity(0.35f),
            });

			OnStateChanged(null, null);
        }

		/// <summary>
		/// Replaces Normal, Hovered and Pressed but not the active family, using luminosity 0.3 for
		/// hover and 0.35 for press; tint entries are added only when HasTint is set.
		/// </summary>
		public void SetColor(AVColor c)
		{
			if (HasTint)
			{
				SetAppearance(ControlState.Normal, new ChipAppearance
				{
					BackgroundColor = c,
					TextColor = c.GetTextColor(),
					TintColor = c.GetTextColor(),
				});

				SetAppearance(ControlState.Hovered, new ChipAppearance
				{
                    BackgroundColor = c.WithLuminosity(0.3f),
                    TextColor = c.GetTextColor(),
					TintColor = c.GetTextColor(),
				});

				SetAppearance(ControlState.Pressed, new ChipAppearance
				{
                    BackgroundColor = c.WithLuminosity(0.35f),
                    TextColor = c.GetTextColor(),
					TintColor = c.GetTextColor(),
				});
			}
			else
			{
                SetAppearance(ControlState.Normal, new ChipAppearance
                {
                    BackgroundColor = c,
                    TextColor = c.GetTextColor()
                });

                SetAppearance(ControlState.Hovered, new ChipAppearance
                {
                    BackgroundColor = c.WithLuminosity(0.3f),
                    TextColor = c.GetTextColor()
                });

                SetAppearance(ControlState.Pressed, new ChipAppearance
                {
                    BackgroundColor = c.WithLuminosity(0.35f),
                    TextColor = c.GetTextColor()
                });
            }

            // The new colors are also written straight onto the stack and label, since no state
            // reapply follows. The icon follows the label color only if its current tint is not
            // Transparent.
            StackLayout.BackgroundColor = c;
			Label.TextColor = c.GetTextColor();
			if (Image != null && Image.TintColor != AVColors.Transparent) Image.TintColor = Label.TextColor;
		}

		/// <summary>
		/// Keeps the Normal background and replaces its text color; the new Normal appearance
		/// carries the Transparent tint default.
		/// </summary>
		public void SetTextColor(AVColor c) {
			Label.TextColor = c;
			var appearance = (ChipAppearance) AppearanceForState[ControlState.Normal];
			SetAppearance(ControlState.Normal, new ChipAppearance
			{
				BackgroundColor = appearance.BackgroundColor,
				TextColor = c,
			});
		}

		/// <summary>
		/// Writes the tint directly; the next Apply of any appearance overwrites it with that
		/// appearance's TintColor.
		/// </summary>
		public void SeImageTintColor(AVColor c) { if (Image != null) Image.TintColor = c; }

		/// <summary>
		/// Per-state colors for a chip. A null BackgroundColor or TextColor leaves that value
		/// unchanged, so partial appearances only change what they set.
		/// </summary>
		internal class ChipAppearance : Appearance
		{
			public AVColor? BackgroundColor { get; set; }

			public AVColor? TextColor { get; set; }
			public AVColor? TintColor { get; set; } = AVColors.Transparent;
			public ChipAppearance() { }

			public override void Apply(AVComponent component)
			{
				base.Apply(component);

				var chip = component as AVChip;

				if (chip != null)
				{
					if (BackgroundColor != null)
					{
						chip.StackLayout.BackgroundColor = BackgroundColor;
					}

					if (TextColor != null)
					{
						chip.Label.TextColor = TextColor;
					}

					// Tint is written whenever an image exists, even when the appearance never set
					// one; in that case the Transparent default is used.
					if (chip.Image != null)
					{
						chip.Image.TintColor = TintColor;
					}
				}
			}
		}
	}
}
