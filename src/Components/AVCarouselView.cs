using Pelbedor.Core;
using Pelbedor.Utils;

namespace Pelbedor.Components;

/// <summary>
/// AVCarouselView
/// </summary>
/// <seealso cref="AVHorizontalStack" />
public class AVCarouselView : AVHorizontalStack
{
	private double Distance { get; set; }

	private bool IsFirstShow { get; set; }

	private AVDepthStack DepthStack { get; set; }
	
	public int ActivePage { get; private set; }

	/// <summary>
	/// The <see cref="Threshold"/> property.
	/// </summary>
	public int Threshold { get; set; }

	/// <summary>
	/// The <see cref="Time"/> property.
	/// </summary>
	public uint Time { get; set; }
	
	/// <summary>
	/// Gets or sets the views.
	/// </summary>
	/// <value>
	/// The views.
	/// </value>
	private List<AVComponent> Views { get; set; }
	
	private Arrow LeftArrow { get; set; }
	private Arrow RightArrow { get; set; }
	
	/// <summary>
	/// Gets or sets the on percentage changed.
	/// </summary>
	/// <value>
	/// The on percentage changed.
	/// </value>
	public Action<double> OnPercentageChanged { get; set; }
	/// <summary>
	/// Gets or sets the on page changed.
	/// </summary>
	/// <value>
	/// The on page changed.
	/// </value>
	public Action OnPageChanged { get; set; }

	/// <summary>
	/// Gets or sets the pan.
	/// </summary>
	/// <value>
	/// The pan.
	/// </value>
	private Gestures.AVPanGestureRecognizer Pan { get; set; }

	/// <summary>
	/// Gets or sets the on pan detected.
	/// </summary>
	/// <value>
	/// The on pan detected.
	/// </value>
	public Action<Gestures.GestureStatus> OnPanDetected { get; set; }

	/// <summary>
	/// Gets or sets the registed width.
	/// </summary>
	/// <value>
	/// The registed width.
	/// </value>
	private double RegistedWidth { get; set; }

	/// <summary>
	/// Gets a value indicating whether this instance is arrows visible.
	/// </summary>
	/// <value>
	/// <c>true</c> if this instance is arrows visible; otherwise, <c>false</c>.
	/// </value>
	public bool IsArrowsVisible
	{
		get => LeftArrow?.IsVisible ?? false;
		set
		{
			LeftArrow.IsVisible = value;
			RightArrow.IsVisible = value;
		}
	}

	/// <summary>
	/// Gets or sets the indicator.
	/// </summary>
	/// <value>
	/// The indicator.
	/// </value>
	private List<AVIndicator> Indicators { get; set; }
	
	/// <summary>
	/// Initializes a new instance of the <see cref="AVCarouselView"/> class.
	/// </summary>
	/// <param name="views">The views.</param>
	/// <param name="indicators">The indicators.</param>
	public AVCarouselView(List<AVComponent> views,
		List<AVIndicator> indicators = null)
	{
		// Pages are layered in one depth stack and told apart only by TranslationX: the active
		// page sits at 0, the previous one at -Width and the rest at +Width.
		DepthStack = new();
		
		Views = views;
		Indicators = indicators;
		IsFirstShow = true;
		Distribution = Distribution.Center;
		Threshold = 50;
		Time = 250u;

		for (var i = 0; i < views.Count; i++)
		{
			DepthStack.Add(views[i]);
		}

		LeftArrow = new Arrow(true);
		LeftArrow.OnClick = () =>
		{
			var next = Previous(ActivePage);

			// With two pages Previous and Next return -1 at the ends, so the arrow toggles between
			// pages 0 and 1 directly.
			if (Views.Count == 2 && next == -1)
			{
				Show(ActivePage == 0 ? 1 : 0);
			}
			else if(next >= 0)
			{
				Show(next);
			}
			
			return Task.CompletedTask;
		};

		RightArrow = new Arrow(false);
		RightArrow.OnClick = () =>
		{
			var next = Next(ActivePage);

			if (Views.Count == 2 && next == -1)
			{
				Show(ActivePage == 0 ? 1 : 0);
			}
			else if (next >= 0)
			{
				Show(next);
			}
			
			return Task.CompletedTask;
		};

		var arrows = new AVHorizontalStack()
		{
			Distribution = Distribution.Center,
		};
			
		var frame_left = new AVFrame()
		{
			WidthRequest = 24
		};
			
		var stack_left = new AVHorizontalStack()
		{
			Distribution = Distribution.Center,
		};
		
		stack_left.Add(LeftArrow);

		frame_left.Content = stack_left;
		
		var frame_right = new AVFrame()
		{
			WidthRequest = 24
		};
			
		var stack_right = new AVHorizontalStack()
		{
			Distribution = Distribution.Center,
		};
		
		stack_right.Add(RightArrow);

		frame_right.Content = stack_right;

		Add(frame_left);
		Add(DepthStack);
		Add(frame_right);
		
		SetFill(DepthStack);

		IsArrowsVisible = true;

		Pan = new Gestures.AVPanGestureRecognizer();
		Pan.PanUpdated += PanGesture_PanUpdated;
		if (Pan != null)
		{
			AddGestureRecognizer(Pan);
		}

		if (views.Count <= 1)
		{
			IsArrowsVisible = false;
			
			if (Indicators != null)
			{
				foreach (var indicator in Indicators) indicator.IsVisible = false;
			}
		}
	}

	/// <inheritdoc />
	public override void Dispose()
	{
		if (!IsDisposable) return;
		
		OnPanDetected = null;
		OnPercentageChanged = null;
		OnPageChanged = null;
		base.Dispose();
	}

	/// <summary>
	/// Moves the swipe gesture recognizer to the specified view.
	/// </summary>
	public void SetSwipeSurface(AVComponent view)
	{
		if (Pan != null)
		{
			RemoveGestureRecognizer(Pan);

			view.AddGestureRecognizer(Pan);
		}
	}

	void PanGesture_PanUpdated(object? sender, Gestures.PanUpdatedEventArgs e)
	{
		// A single page or none gets no swipe handling and raises no pan callbacks.
		if(Views.Count <= 1) return;
		
		OnPanDetected?.Invoke(e.StatusType);
		
		if (e.StatusType == Gestures.GestureStatus.Running)
		{
			Distance = e.TotalX;
			
			// Drags the neighbours along with the active page; with Width 400 and a drag of -100,
			// the next page sits at 300.
			Views[ActivePage].TranslationX = Distance;

			var previous = Previous(ActivePage);
			
			if (previous >= 0)
				Views[previous].TranslationX = Distance - Width;

			var next = Next(ActivePage);
			
			if (next >= 0)
				Views[next].TranslationX = Distance + Width;
			
			OnPercentageChanged?.Invoke(Distance / Width);
		}
		else if (e.StatusType == Gestures.GestureStatus.Canceled || e.StatusType == Gestures.GestureStatus.Completed)
		{
			// Only a drag longer than Threshold, 50 units by default, changes page; right moves
			// back and left moves forward.
			if (Distance > Threshold)
			{
				Distance = 0;
				
				var previous = Previous(ActivePage);
				if (previous >= 0)
					Show(previous);
			}
			else if (Distance < -Threshold)
			{
				Distance = 0;
				
				var next = Next(ActivePage);
				
				if (next >= 0)
					Show(next);
			}
			else
			{
				// Distance is cleared before the animation starts, so the callback below always
				// takes the else branch.
				Distance = 0;
				
				var initialValue = Views[ActivePage].TranslationX;
				
				AVAnimation.Animate(this,
					v =>
					{
						Views[ActivePage].TranslationX = v;

						if (Distance > 0)
						{
							OnPercentageChanged?.Invoke(-1d * (v / Width));
						}
						else
						{
							OnPercentageChanged?.Invoke(v / Width);
						}
					},
					Views[ActivePage].TranslationX,
					0,
					Time,
					16,
					Easing.CubicInOut);

				var previous = Previous(ActivePage);
				if (previous >= 0)
					AVAnimation.TranslateTo(Views[previous],
						-Width,
						0,
						Time,
						Easing.CubicInOut);

				var next = Next(ActivePage);
				if (next >= 0)
					AVAnimation.TranslateTo(Views[next],
						Width,
						0,
						Time,
						Easing.CubicInOut);
			}
		}
	}

	/// <inheritdoc />
	protected override void OnSizeAllocated(double width, double height)
	{
		base.OnSizeAllocated(width, height);

		// Re-shows the active page on every resize so offsets of plus or minus Width match the new
		// size.
		if (Width >= 0)
		{
			Show(ActivePage);
		}
	}

	/// <summary>
	/// Shows the specified page.
	/// </summary>
	/// <param name="page">The page.</param>
	public void Show(int page)
	{
		var previousPage = ActivePage;
		// Must be read before ActivePage changes, because Next(ActivePage) depends on the old
		// page.
		var isNext = page == Next(ActivePage);

		// A width change counts as a first show, so every page is placed again even when the page
		// itself stays the same.
		IsFirstShow = RegistedWidth != Width ? true : false;
		RegistedWidth = Width;

		if (IsFirstShow)
		{
			InvalidateLayout();
		}

		ActivePage = page;

		var previous = Previous(page);
		var e = Easing.CubicInOut;

		if (previousPage != page || IsFirstShow)
		{
			for (var i = 0; i < Views.Count; i++)
			{
				var index = i;
				if (i == page)
				{
					var initialValue = Views[page].TranslationX;
					
					AVAnimation.Animate(this,
						v =>
						{
							Views[page].TranslationX = v;

							// Skips the reported percentage on the first frame, when the page has
							// not moved yet.
							if (initialValue != v)
							{
								if (isNext && v >= 0)
								{
									// Going forward, a page arriving from Width 400 at 200 reports
									// -0.5; otherwise a page arriving from -400 at -200 reports
									// 0.5.
									OnPercentageChanged?.Invoke(-1d * ((1 - (v / Width))));
								}
								else
								{
									OnPercentageChanged?.Invoke(1 - (-1d * (v / Width)));
								}
							}
						},
						Views[page].TranslationX,
						0,
						Time,
						16,
						e,
						() =>
						{
							var item = Views[page];

							if (item is IAVStack stack)
							{
								Device.BeginInvokeOnMainThread(() =>
								{
									stack.InvalidateLayout();
								});
							}
							
							// Raised only once the animation ends and only if the page really
							// changed.
							if (ActivePage != previousPage)
								OnPageChanged?.Invoke();
						});
					
					// Indicators are indexed like the views, so the list needs at least as many
					// entries as there are views.
					if (Indicators != null)
						Indicators[i].IsActive = true;
				}
				else if (i == previous)
				{
					if (isNext && !IsFirstShow)
					{
						// On Android the previous and other pages are placed directly rather than
						// animated.
						if (Pelbedor.Instance.Platform == Core.Platform.Android)
						{
							Views[index].TranslationX = -Width;
						}
						else
						{
							AVAnimation.TranslateTo(Views[index],
								-Width,
								0,
								Time,
								e);
						}
					}
					else
					{
						Views[index].TranslationX = -Width;
					}

					if (Indicators != null)
						Indicators[index].IsActive = false;
				}
				else
				{
					// Going forward, or on a first show, pages other than the previous one are
					// placed at +Width without animation.
					if (isNext || IsFirstShow)
					{
						Views[index].TranslationX = Width;
					}
					else
					{
						if (Pelbedor.Instance.Platform == Core.Platform.Android)
						{
							Views[index].TranslationX = Width;
						}
						else
						{
							AVAnimation.TranslateTo(Views[index],
								Width,
								0,
								Time,
								e);
						}
					}
					
					if (Indicators != null)
						Indicators[index].IsActive = false;
				}
			}

			IsFirstShow = false;
		}
	}

	/// <summary>
	/// Returns the next index, or -1
	/// </summary>
	/// <returns>The next.</returns>
	/// <param name="index">Index.</param>
	private int Next(int index)
	{
		if(Views.Count <= 1) return -1;
		if(Views.Count == 2 && index == 1) return -1;

		// Wraps around on ActivePage, not on the given index, so calls for any other page depend
		// on the current page.
		if (ActivePage + 1 >= Views.Count)
		{
			return 0;
		}
		else
		{
			return index + 1;
		}
	}

	/// <summary>
	/// Returns the previous index, or -1
	/// </summary>
	/// <returns>The previous.</returns>
	/// <param name="index">Index.</param>
	private int Previous(int index)
	{
		if(Views.Count <= 1) return -1;
		// With exactly two pages there is no wrap-around; each page has only one neighbour.
		if(Views.Count == 2 && index == 0) return -1;
		
		var num = index - 1;
		if (num < 0)
		{
			// For three or more pages, page 0 wraps to the last page.
			return Views.Count - 1;
		}
		else
		{
			return index - 1;
		}
	}

	/// <summary>
	/// Arrow.
	/// </summary>
	/// <seealso cref="AVTouchView" />
	private class Arrow : AVTouchView
	{
		private AVImage Image { get; set; }
		
		public Arrow(bool isLeft)
		{
			Image = new AVImage(16)
			{
				TintColor = Pelbedor.Instance.Theme.TextColor,
				Source = isLeft ? AVIcon.Arrow_Left : AVIcon.Arrow_Right
			};
			
			var stack = new AVVerticalStack()
			{
				Padding = new Thickness(4, 16),
				BackgroundColor = Pelbedor.Instance.Theme.BackgroundSecondary.MultiplyAlpha(0.5f)
			};
			
			stack.Add(Image);

			Content = stack;
		}
	}
}
