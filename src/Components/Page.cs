/*
 * Builds a screen on top of a platform page renderer that the shared factory supplies; most
 * properties and layout calls pass straight through to that renderer. The constructor makes a
 * responsive grid view the page content, so Add, Remove, Clear, Spacing and SetGrid act on that
 * grid. The renderer's Appearing, Disappearing and Rendering events are routed to overridable
 * hooks. Appearing reapplies the theme colours and then chooses between first appearance and
 * reappearance using the renderer's Appeared flag. Rendering failures are wrapped with the page's
 * class name and reported through the instance's error callback. Navigation calls go to the
 * instance's navigation service.
 */
using System.Diagnostics;
using Pelbedor.Core;
using Pelbedor.Theme;
using Pelbedor.Utils;

namespace Pelbedor.Components;

public class AVPage : AVContent, IAVPage
{
	private new IAVPage? Renderer => (IAVPage?)base.Renderer;

	public PelbedorTheme Theme => Pelbedor.Instance.Theme;

	public ContentSize ContentSize { get; set; }

	public new EventHandler Appearing
	{
		get => Renderer.Appearing;
		set => Renderer.Appearing = value;
	}

	public new EventHandler Rendering
	{
		get => Renderer.Rendering;
		set => Renderer.Rendering = value;
	}

	public new EventHandler Disappearing
	{
		get => Renderer.Disappearing;
		set => Renderer.Disappearing = value;
	}

	/// <summary>
	/// The renderer's own FirstAppearing slot, kept apart from Appearing.
	/// </summary>
	public EventHandler FirstAppearing
	{
		get => Renderer.FirstAppearing;
		set => Renderer.FirstAppearing = value;
	}

	public new AVComponent Content
	{
		get => Renderer.Content;
		set => Renderer.Content = value;
	}

	public new Thickness Padding
	{
		get => Renderer.Padding;
		set => Renderer.Padding = value;
	}

	public AVColor ThemeColor
	{
		get => Renderer.ThemeColor;
		set => Renderer.ThemeColor = value;
	}

	public AVHorizontalStack RightBarStack => Renderer.RightBarStack;

	public AVHorizontalStack TitleStack => Renderer.TitleStack;

	public AVColor StaticViewBackgroundColor
	{
		get => Renderer.StaticViewBackgroundColor;
		set => Renderer.StaticViewBackgroundColor = value;
	}

	public new AVColor BackgroundColor
	{
		get => Renderer.BackgroundColor;
		set => Renderer.BackgroundColor = value;
	}

	public Func<Task>? ExitAction
	{
		get => Renderer?.ExitAction;
		set
		{
			if (Renderer != null)
				Renderer.ExitAction = value;
		}
	}

	public Action<IAVPage>? OnPagePushed
	{
		get => Renderer.OnPagePushed;
		set => Renderer.OnPagePushed = value;
	}

	public bool PropagatePagePushedAction
	{
		get => Renderer.PropagatePagePushedAction;
		set => Renderer.PropagatePagePushedAction = value;
	}

	public IAVToolbar Toolbar
	{
		get => Renderer.Toolbar;
		set
		{
			if (Renderer != null)
				Renderer.Toolbar = value;
		}
	}

	public bool IsDisabled
	{
		get => Renderer.IsDisabled;
		set => Renderer.IsDisabled = value;
	}

	public AVVerticalScrollView ScrollView => Renderer.ScrollView;

	public bool IsBackable
	{
		get => Renderer.IsBackable;
		set
		{
			if (Renderer != null)
				Renderer.IsBackable = value;
		}
	}

	protected bool IsRunning;
	protected AVResponsiveView ResponsiveView { get; set; }
	/// <summary>
	/// The grid cell at column 0, row 0 of the responsive view.
	/// </summary>
	protected IAVStack MainStackLayout => ResponsiveView.GetStackLayout(0, 0);
	/// <summary>
	/// Kept on the renderer rather than in this object; OnAppearing flips it to true on the first
	/// appearance.
	/// </summary>
	public bool Appeared { get => Renderer.Appeared; set => Renderer.Appeared = value; }
	protected IAVBottomNavigation? Tabs { get; set; }

	public int Spacing
	{
		get => ResponsiveView.Spacing;
		set => ResponsiveView.Spacing = value;
	}
	protected bool HasToolBar { get; set; }
	/// <summary>
	/// Runs from construction until the first appearance, when OnAppearing stops it.
	/// </summary>
	private Stopwatch Stopwatch { get; set; }
	protected bool IsRendered { get; set; }
	protected object _lockObject = new ();

	/// <summary>
	/// Null until SetThemeColor(AVColor) stores the theme's secondary colour; once set, later
	/// appearances reuse it.
	/// </summary>
	AVColor? SecondaryColor { get; set; }

	public AVPage() : base(Instance.Factory.AVPage())
	{
		ContentSize = Instance.ContentSize;

		// Started here so the elapsed time covers construction through the first appearance.
		Stopwatch = new Stopwatch();
		Stopwatch.Start();

		Padding = 16;

		// Each += reads the renderer's current delegate, combines the handler with it and writes
		// the result back through the setter.
		Appearing += OnAppearing;
		Disappearing += OnDisappearing;
		Rendering += OnRendering;

		ResponsiveView = new AVResponsiveView();
		// This must come before any Add call, because Add, Remove, Clear and Spacing all go
		// through ResponsiveView.
		Content = ResponsiveView;

		Instance.WeakPages.Add((new WeakReference(this), GetType().ToString()));
		// Registers the page under its full type name and the renderer under its type name with
		// anything up to the last dot cut off.
		Instance.WeakPages.Add((new WeakReference(Renderer!), Renderer!.GetType().Name.Split(".").Last()));
	}

	public override void Dispose()
	{
		// Content reads through the renderer, so the page's content is disposed only while a
		// renderer is present; base disposal follows in every case.
		if (Renderer != null)
		{
			Content?.Dispose();
		}

		base.Dispose();
	}

	public void Add(AVComponent view, int x = 0, int y = 0)
	{
		ResponsiveView.Add(view, x, y);
	}

	public void Add(IAVComponent view, int x = 0, int y = 0)
	{
		ResponsiveView.Add(view, x, y);
	}

	public void Remove(AVComponent view) => ResponsiveView.Remove(view);

	public void Clear()
	{
		ResponsiveView.Clear();
	}

	/// <summary>
	/// Runs the overridable OnRendering. IsRendered is set to true only when that call does not
	/// throw. An exception is caught, wrapped with this page's class name and passed to
	/// Instance.OnError instead of being rethrown.
	/// </summary>
	private void OnRendering(object sender, EventArgs e)
	{
		try
		{
			OnRendering();
			IsRendered = true;
		}
		catch (Exception ex)
		{
			if (Instance.Platform == Platform.iOS)
				Instance.Log?.Invoke("(Pelbedor): onRenderingError");

			var className = GetType().Name;
			var exception = new RenderingException(className, ex);
			Instance.OnError?.Invoke(exception);
		}
	}
	protected virtual void OnRendering()
	{
	}

	protected void AddTabs(params (string title, AVIcon icon)[] pages)
	{
		// Converts each icon to its path string and uses the string overload.
		AddTabs(pages.Select(x => (x.title, x.icon.Path())).ToArray());
	}

	protected void AddTabs(params (string title, string icon)[] pages)
	{
		// Wider layouts put the tabs into the toolbar. ExtraSmall and smaller layouts use a bottom
		// navigation bar added as a static view with margin 0, with the static area painted in the
		// theme's secondary background. In both branches, any previous tabs are removed from their
		// parent first, so calling this twice does not stack two tab bars.
		if (Instance.ContentSize > ContentSize.ExtraSmall)
		{
			if (Tabs != null)
			{
				Tabs.RemoveFromParent();
			}

			Tabs = new AVTabs(pages);
			Toolbar.SetTabs(Tabs);
		}
		else
		{
			if (Tabs != null)
			{
				Tabs.RemoveFromParent();
			}

			Tabs = new AVBottomNavigation(pages);
			AddStaticView((AVBottomNavigation)Tabs, 0);
			StaticViewBackgroundColor = Instance.Theme.BackgroundSecondary;
		}
	}

	private void OnAppearing(object sender, EventArgs e)
	{
		OnAppearing();

		// The first appearance normally takes the single-colour branch, which stores the theme's
		// secondary colour. Later appearances then pass that stored colour explicitly, so it is
		// not read again from the theme.
		if (SecondaryColor is { } colors) SetThemeColor(ThemeColor, colors);
		else SetThemeColor(ThemeColor);

		// The first call sets Appeared, stops the stopwatch and runs OnFirstAppearing; every later
		// call runs OnReappearing instead.
		if (!Appeared)
		{
			Appeared = true;
			Stopwatch.Stop();
			OnFirstAppearing();
		}
		else
		{
			OnReappearing();
		}
	}

	protected virtual void OnFirstAppearing()
	{
	}

	protected virtual void OnReappearing()
	{
	}

	protected virtual void OnAppearing()
	{
		if (Instance.Platform == Platform.iOS)
			Instance.Log?.Invoke("(Pelbedor): onAppearing: " + GetType().Name);
	}

	private void OnDisappearing(object sender, EventArgs e)
	{
		OnDisappearing();
	}

	protected virtual void OnDisappearing()
	{
	}

	public void SetTitle(string title)
	{
		Renderer?.SetTitle(title);
	}

	public void SetDescription(string description)
	{
		Renderer?.SetDescription(description);
	}

	public void ShowSearchBar()
	{
	}

	/// <summary>
	/// Besides applying the primary colour, stores the theme's current secondary colour in
	/// SecondaryColor and hands both colours to any tabs.
	/// </summary>
	public void SetThemeColor(AVColor color)
	{
		Renderer?.SetThemeColor(color);

		SecondaryColor = Instance.Theme.SecondaryColor;

		if (Tabs != null)
		{
			Tabs.SetThemeColor(color, SecondaryColor);
		}
	}

	/// <summary>
	/// Unlike the single-colour overload, this leaves SecondaryColor unchanged.
	/// </summary>
	public void SetThemeColor(AVColor primary, AVColor secondary)
	{
		Renderer.SetThemeColor(primary);

		if (Tabs != null)
		{
			Tabs.SetThemeColor(primary, secondary);
		}
	}

	public void SetContentWidth(int width = 0)
	{
		Renderer.SetContentWidth(width);
	}

	public void AddStaticView(AVComponent view, int margin = 16, bool ignoreSafeArea = false)
	{
		Renderer.AddStaticView(view, margin, ignoreSafeArea);
	}

	public void AddStaticViewTop(AVComponent view)
	{
		Renderer.AddStaticViewTop(view);
	}

	public void SetListMode()
	{
		Renderer.SetListMode();
	}

	public void SetFullScreen()
	{
		Renderer.SetFullScreen();
	}

	public AVIconButton AddToolbarItem(string name, string icon, Func<Task> onClick, string identifier = "", bool hasTint = true)
	{
		return Renderer.AddToolbarItem(name, icon, onClick, identifier, hasTint);
	}

	public void SetGrid(ContentSize minimumContentSize, params int[] configuration)
	{
		ResponsiveView.SetGrid(minimumContentSize, configuration);
	}

	/// <summary>
	/// Awaits the page factory task and pushes the result; a null page means nothing is pushed.
	/// </summary>
	public async Task PushAsync(Task<AVPage?> page, bool isLoading = true)
	{
		var waitedPage = await page;
		if (waitedPage == null)
			return;

		await PushAsync(waitedPage, isLoading);
	}

	/// <summary>
	/// The navigation task is not awaited, so this returns before the push completes, and a failure
	/// in the push is not seen here.
	/// </summary>
	public void Push(AVPage page, bool isLoading = true)
	{
		Instance.Navigation.PushAsync(page, isLoading);
	}

	public async Task PushAsync(AVPage? page, bool isLoading = true)
	{
		if (page == null)
			return;

		await Instance.Navigation.PushAsync(page, isLoading);
	}

	public async Task PopAsync()
	{
		await Instance.Navigation.PopAsync();
	}

	public async Task PopNotificationAsync()
	{
		await Instance.Navigation.PopNotificationAsync();
	}

	/// <summary>
	/// A null popup is ignored rather than passed to navigation.
	/// </summary>
	public async Task PushNotificationAsync(IAVPopup? popup)
	{
		if (popup == null)
			return;

		await Instance.Navigation.PushNotificationAsync(popup);
	}

	/// <summary>
	/// Like Push, this starts the notification push without awaiting it.
	/// </summary>
	public void PushNotification(IAVPopup popup)
	{
		Instance.Navigation.PushNotificationAsync(popup);
	}

	public async Task PopAllNotificationAsync()
	{
		await Instance.Navigation.PopAllNotificationAsync();
	}

	public virtual IAVStack? GetPopupContent()
	{
		return null;
	}

	public void InvalidateLayout()
	{
		Renderer.InvalidateLayout();
	}

	public virtual void OnArrowUp()
	{
	}

	public virtual void OnArrowDown()
	{
	}

	public virtual void OnArrowLeft()
	{
	}

	public virtual void OnArrowRight()
	{
	}
}

/// <summary>
/// The inner exception's message and stack trace are copied in, but the inner exception is not
/// passed to the base constructor, so InnerException stays unset.
/// </summary>
public class RenderingException(string pageName, Exception exception) : Exception
{
	string RenderingStackTrace { get; set; } = exception.StackTrace!;

	/// <summary>
	/// Prefixes the page name: a page named SettingsPage whose exception message is "x failed"
	/// reports "SettingsPage: x failed".
	/// </summary>
	string _Message { get; set; } = pageName + ": " + exception.Message;
	public override string StackTrace => RenderingStackTrace;
	public override string Message => _Message;
}
