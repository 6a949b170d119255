/*
 * Shows a small help control: a 15-pixel help icon followed by an optional small label, both in
 * the theme's light text color. Tapping it builds an AVBottomSheet and pushes it through the app's
 * navigation. The three constructors build the same icon-and-label row and differ only in how the
 * sheet is filled: a title with a content factory, the label text reused as the title, or a title
 * with a plain description.
 */
using System;
using Pelbedor.Core;
using Pelbedor.Notifications;

namespace Pelbedor.Components;

public class AVHelpLabel : AVTouchView
{

	/// <summary>
	/// The getter reads only the label color, while the setter keeps the icon tint and the label
	/// color in step.
	/// </summary>
	public AVColor TintColor
	{
		get
		{
			return Title.TextColor;
		}
		set
		{
			infoImage.TintColor = value;
			Title.TextColor = value;
		}
	}


	AVImage infoImage { get; set; }
	public AVLabel Title { get; set; }

	AVHorizontalStack Stack { get; set; }

	AVBottomSheet BottomSheet { get; set; }


	public AVHelpLabel(string text, string title, Func<AVVerticalStack> content)
	{
		Stack = new AVHorizontalStack(Distribution.Fill);


		Stack.Spacing = 4;


		infoImage = new AVImage
		{
			HeightRequest = 15,
			WidthRequest = 15,
			TintColor = Pelbedor.Instance.Theme.LightTextColor,
			Source = "ichelp.png",
			Aspect = Aspect.AspectFit
		};


		// Only this constructor underlines the label text.
		Title = new AVLabel(TextStyle.Small)
		{
			TextColor = Pelbedor.Instance.Theme.LightTextColor,
			Text = text,
			TextDecorations = TextDecorations.Underline,
		};

		// An empty text hides only the label, leaving the icon alone as the tap target.
		if (text == "")
			Title.IsVisible = false;


		// Each tap disposes the previous sheet and calls the content factory again, so every
		// opening gets a newly built stack instead of reusing one that was already attached to a
		// disposed sheet.
		OnClick = async () =>
		{
			if (BottomSheet != null)
			{
				BottomSheet?.Dispose();
			}
			BottomSheet = new AVBottomSheet(title, content());
			await Pelbedor.Instance.Navigation.PushNotificationAsync(BottomSheet);
		};

		SetOpacityEffect();



		Stack.Add(infoImage, Title);
		Content = Stack;
	}



	public AVHelpLabel(string text, Func<AVVerticalStack> content)
	{
		Stack = new AVHorizontalStack(Distribution.Fill);


		Stack.Spacing = 4;


		infoImage = new AVImage
		{
			HeightRequest = 15,
			WidthRequest = 15,
			TintColor = Pelbedor.Instance.Theme.LightTextColor,
			Source = "ichelp.png",
			Aspect = Aspect.AspectFit
		};


		Title = new AVLabel(TextStyle.Small)
		{
			TextColor = Pelbedor.Instance.Theme.LightTextColor,
			Text = text
		};

		if (text == "")
			Title.IsVisible = false;


		OnClick = async () =>
		{
			if (BottomSheet != null)
			{
				BottomSheet?.Dispose();
			}
			// The label text doubles as the sheet title here.
			BottomSheet = new AVBottomSheet(text, content());
			await Pelbedor.Instance.Navigation.PushNotificationAsync(BottomSheet);
		};

		SetOpacityEffect();



		Stack.Add(infoImage, Title);
		Content = Stack;
	}



	public AVHelpLabel(string text, string title, string description)
	{
		Stack = new AVHorizontalStack(Distribution.Fill);


		Stack.Spacing = 4;


		infoImage = new AVImage
		{
			HeightRequest = 15,
			WidthRequest = 15,
			TintColor = Pelbedor.Instance.Theme.LightTextColor,
			Source = "ichelp.png",
			Aspect = Aspect.AspectFit
		};


		Title = new AVLabel(TextStyle.Small)
		{
			TextColor = Pelbedor.Instance.Theme.LightTextColor,
			Text = text
		};

		if (text == "")
			Title.IsVisible = false;


		OnClick = async () =>
		{
			if (BottomSheet != null)
			{
				BottomSheet?.Dispose();
			}
			// The sheet is built from the stored title and description strings rather than from a
			// content factory.
			BottomSheet = new AVBottomSheet(title, description);
			await Pelbedor.Instance.Navigation.PushNotificationAsync(BottomSheet);
		};

		SetOpacityEffect();



		Stack.Add(infoImage, Title);
		Content = Stack;
	}

	public override void Dispose()
	{
		// When IsDisposable is false, nothing is released and the current sheet reference is kept.
		if (IsDisposable == false)
			return;
		BottomSheet = null;
		base.Dispose();
	}


}
