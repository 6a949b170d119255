/*
 * Shows content as a popup by passing almost every setting on to a platform renderer, which the
 * shared factory creates and hands to the base class. The constructor sets popup defaults through
 * those passing-on setters. It connects the renderer's Appearing and Disappearing slots to the
 * overridable hooks. It also records the popup and its renderer as weak references in the
 * instance's page list. Dismiss unhooks those callbacks before handing control to the renderer.
 */
using Pelbedor.Core;

namespace Pelbedor.Components;

public class AVPopup : AVContent, IAVPopup
{
	/// <summary>
	/// Casts the base renderer to the popup interface. Each property below reads and writes through
	/// it, so the values live on the renderer, not in this object.
	/// </summary>
	new IAVPopup Renderer => (IAVPopup)base.Renderer!;

	public new AVComponent Content
	{
		get => Renderer.Content;
		set => Renderer.Content = value;
	}

	public Action OnDispose
	{
		get => Renderer.OnDispose;
		set => Renderer.OnDispose = value;
	}

	public bool CloseWhenBackgroundIsClicked
	{
		get => Renderer.CloseWhenBackgroundIsClicked;
		set => Renderer.CloseWhenBackgroundIsClicked = value;
	}

	public bool IsPassThrough
	{
		get => Renderer.IsPassThrough;
		set => Renderer.IsPassThrough = value;
	}

	public bool HasSystemPadding
	{
		get => Renderer.HasSystemPadding;
		set => Renderer.HasSystemPadding = value;
	}

	public new AVColor BackgroundColor
	{
		get => Renderer.BackgroundColor;
		set => Renderer.BackgroundColor = value;
	}

	public PopupAlignment HorizontalAlignment
	{
		get => Renderer.HorizontalAlignment;
		set => Renderer.HorizontalAlignment = value;
	}

	public PopupAlignment VerticalAlignment
	{
		get => Renderer.VerticalAlignment;
		set => Renderer.VerticalAlignment = value;
	}

	public new Thickness Padding
	{
		get => Renderer.Padding;
		set => Renderer.Padding = value;
	}

	public PresentationMode PresentationMode
	{
		get => Renderer.PresentationMode;
		set => Renderer.PresentationMode = value;
	}

	public new bool Undisposable
	{
		get => Renderer.Undisposable;
		set => Renderer.Undisposable = value;
	}

	public new int WidthRequest
	{
		get => Renderer.WidthRequest;
		set => Renderer.WidthRequest = value;
	}

	public new int HeightRequest
	{
		get => Renderer.HeightRequest;
		set => Renderer.HeightRequest = value;
	}

	public double TranslationX
	{
		get => Renderer.TranslationX;
		set => Renderer.TranslationX = value;
	}

	public double TranslationY
	{
		get => Renderer.TranslationY;
		set => Renderer.TranslationY = value;
	}

	/// <summary>
	/// Dismiss sets this to null so the renderer stops holding this popup's OnAppearing hook; the
	/// setter writes nothing while there is no renderer.
	/// </summary>
	public Action? Appearing
	{
		get => Renderer.Appearing;
		set
		{
			if (Renderer != null)
			{
				Renderer.Appearing = value;
			}
		}
	}

	public Action? Disappearing
	{
		get => Renderer.Disappearing;
		set
		{
			if (Renderer != null)
			{
				Renderer.Disappearing = value;
			}
		}
	}

	public string Identifier
	{
		get => Renderer.Identifier;
		set => Renderer.Identifier = value;
	}

	public bool IsAutoDismissable
	{
		get => Renderer.IsAutoDismissable;
		set => Renderer.IsAutoDismissable = value;
	}

	public string? ScreenAttributes { get; set; }
	bool Appeared { get; set; }

	public AVPopup() : base(Instance.Factory.AVPopup())
	{
		if (Instance.Platform == Platform.iOS)
			Instance.Log?.Invoke("(Pelbedor): onRendering: " + GetType().Name);

		CloseWhenBackgroundIsClicked = true;
		// The backdrop is black with its alpha scaled by 0.8 under a dark theme and by 0.6
		// otherwise, so the dark theme gets the more opaque scrim.
		if (Instance.Theme.IsDarkTheme)
		{
			BackgroundColor = AVColors.Black.MultiplyAlpha(0.8f);
		}
		else
		{
			BackgroundColor = AVColors.Black.MultiplyAlpha(0.6f);
		}

		HorizontalAlignment = PopupAlignment.Center;
		VerticalAlignment = PopupAlignment.Center;

		// Caps the width at 600 and otherwise leaves 16 units on each side. An instance width of
		// 375 gives min(600, 343) = 343, while 1024 gives 600. The cast truncates the width before
		// 32 is subtracted.
		WidthRequest = Math.Min(600, (int)Instance.Width - 32);

		IsPassThrough = false;
		HasSystemPadding = true;

		Padding = 16;
		PresentationMode = PresentationMode.Default;

		// Sends the renderer's callbacks to the virtual hooks, so subclasses override OnAppearing
		// and OnDisappearing rather than setting these properties.
		Appearing = OnAppearing;
		Disappearing = OnDisappearing;

		// Adds two entries per popup. This object is listed under its full type name, and the
		// renderer under its type name with anything up to the last dot cut off.
		Instance.WeakPages.Add((new WeakReference(this), GetType().ToString()));
		Instance.WeakPages.Add((new WeakReference(Renderer), Renderer.GetType().Name.Split(".").Last()));
	}

	public virtual async Task Dismiss()
	{
		if (Renderer == null)
			return;

		// Clears both callbacks before dismissing, so the renderer no longer holds this popup's
		// hooks during or after the dismissal.
		Appearing = null;
		Disappearing = null;

		await Renderer.Dismiss();
	}

	/// <summary>
	/// Whenever a log callback exists, logs the popup's type name, followed by ScreenAttributes
	/// when they are set.
	/// </summary>
	public virtual void OnAppearing()
	{
		if (Instance.Log != null)
		{
			if (ScreenAttributes != null)
			{
				Instance.Log.Invoke("(Popup): " + GetType().Name + " " + ScreenAttributes);
			}
			else
			{
				Instance.Log.Invoke("(Popup): " + GetType().Name);
			}
		}
	}

	public virtual void OnDisappearing()
	{
	}

	public void Refresh()
	{
		Renderer.Refresh();
	}

	public void AddHeader(AVComponent view)
	{
		Renderer.AddHeader(view);
	}

	public void AddFooter(AVComponent view)
	{
		Renderer.AddFooter(view);
	}
}
