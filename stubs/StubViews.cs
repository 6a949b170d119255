// Stand-in for the platform renderers: containers, frames, touch views, scroll views, the
// responsive grid and the drawing surface.
using Pelbedor.Components;
using Pelbedor.Core;
using SkiaSharp;

namespace Pelbedor.Stubs;

/// <summary>
/// Stacks and layouts: an ordered list of the children passed in, each with this view as parent.
/// </summary>
public class StubContainer : StubRenderer
{
    public Orientation Orientation { get; set; }

    public void Add(params IAVComponent[] views)
    {
        foreach (var view in views)
        {
            Childrens.Add(view);
            Adopt(view);
        }
    }

    public void Add(params AVComponent[] components) => Add(components.Cast<IAVComponent>().ToArray());

    public void Add(AVComponent component) => Add(new IAVComponent[] { component });

    public void Insert(AVComponent component, int index)
    {
        Childrens.Insert(index, component);
        Adopt(component);
    }

    public void Remove(IAVComponent view)
    {
        if (RendererOf(view) is { } renderer) Release(renderer);
        else Childrens.Remove(view);
    }

    public void Remove(AVComponent component) => Remove((IAVComponent)component);

    public void RemoveAt(int index) => Remove(Childrens[index]);

    public void Clear()
    {
        foreach (var child in Childrens.ToList()) Remove(child);
    }
}

/// <summary>
/// Views that hold one child in Content: frames, touch views, scroll views, pages and popups.
/// </summary>
public class StubFrame : StubRenderer
{
    private AVComponent? content;

    public AVComponent? Content
    {
        get => content;
        set
        {
            if (RendererOf(content) is { } old && old.Parent == this as IAVComponent) old.Parent = null;
            content = value;
            Adopt(value);
        }
    }

    protected override void Release(StubRenderer child)
    {
        if (RendererOf(content) == child) content = null;
        base.Release(child);
    }
}

/// <summary>
/// A pressable frame: it starts Normal with a Normal appearance, and Tap, LongTap and Hover act as
/// the user does.
/// </summary>
public class StubTouchView : StubFrame
{
    public States States { get; set; } = new States(ControlState.Normal);
    public Dictionary<States, Appearance> AppearanceForState { get; set; } = new() { [ControlState.Normal] = new Appearance() };
    public Action<States, States>? StateChanged { get; set; }
    public Func<Task>? OnClick { get; set; }
    public Func<Task>? OnLongClick { get; set; }
    public bool IsClickEnabled { get; set; } = true;

    public bool IsActive
    {
        get => States.Contains(ControlState.Active);
        set => ChangeState(value, ControlState.Active);
    }

    public bool IsDisabled
    {
        get => States.Contains(ControlState.Disabled);
        set => ChangeState(value, ControlState.Disabled);
    }

    public void SetOpacityEffect()
    {
        AppearanceForState[ControlState.Pressed] = new Appearance { Alpha = 0.5f };
        AppearanceForState[ControlState.Hovered] = new Appearance { Alpha = 0.75f };
    }

    /// <summary>
    /// Pressed, then OnClick, then back; nothing while disabled or not clickable.
    /// </summary>
    public async Task Tap()
    {
        if (IsDisabled || !IsClickEnabled) return;
        ChangeState(true, ControlState.Pressed);
        if (OnClick != null) await OnClick();
        ChangeState(false, ControlState.Pressed);
    }

    public async Task LongTap()
    {
        if (IsDisabled || OnLongClick == null) return;
        await OnLongClick();
    }

    public void Hover(bool inside) => ChangeState(inside, ControlState.Hovered);

    private void ChangeState(bool add, ControlState state)
    {
        var previous = States.Copy();
        var current = States.Copy();
        if (add) current.Add(state);
        else current.Remove(state);
        if (current.Count == previous.Count && current.All(previous.Contains)) return;
        States = current;
        StateChanged?.Invoke(previous, current);
    }
}

public class StubScrollView : StubFrame
{
    public Orientation Orientation { get; set; }
    public float ScrollX { get; private set; }
    public float ScrollY { get; private set; }

    public void ScrollTo(int x, int y)
    {
        ScrollX = x;
        ScrollY = y;
    }
}

/// <summary>
/// The responsive grid: one vertical stack per cell, cell (0, 0) from the start.
/// </summary>
public class StubResponsiveView : StubRenderer
{
    private readonly Dictionary<(int, int), IAVStack> cells = [];

    public IAVStack GetStackLayout(int left, int top)
    {
        if (!cells.TryGetValue((left, top), out var stack))
        {
            stack = new AVVerticalStack();
            cells[(left, top)] = stack;
            Childrens.Add(stack);
            Adopt(stack);
        }
        return stack;
    }

    public List<IAVStack> GetStackLayouts()
    {
        GetStackLayout(0, 0);
        return cells.Values.ToList();
    }

    public void Add(IAVComponent view, int x, int y) => GetStackLayout(x, y).Add(view);

    public void Remove(IAVComponent view)
    {
        foreach (var stack in GetStackLayouts()) stack.Remove(view);
    }

    /// <summary>
    /// A cell of -1, -1 clears every cell.
    /// </summary>
    public void Clear(int x, int y)
    {
        foreach (var cell in cells.Where(c => (x == -1 && y == -1) || c.Key == (x, y))) cell.Value.Clear();
    }
}

/// <summary>
/// The drawing surface: InvalidateSurface paints on a raster surface of the view's size times the
/// density and keeps the picture.
/// </summary>
public class StubCanvasView : StubRenderer
{
    public Action<SKPaintSurfaceEventArgs>? OnPaintSurface { get; set; }
    public Func<SKPoint, Task>? OnTouched { get; set; }
    public Action<float, float>? OnHovered { get; set; }
    public SKBitmap? Picture { get; private set; }

    /// <summary>
    /// A new size request is laid out and painted, as on a platform.
    /// </summary>
    public int WidthRequest
    {
        get => Get<int>("WidthRequest");
        set
        {
            Set("WidthRequest", value);
            InvalidateSurface();
        }
    }

    public int HeightRequest
    {
        get => Get<int>("HeightRequest");
        set
        {
            Set("HeightRequest", value);
            InvalidateSurface();
        }
    }

    public void InvalidateSurface()
    {
        var density = Pelbedor.Instance.DensityPixel;
        // RGBA, as on Android: not every platform paints in Skia's native colour type.
        var info = new SKImageInfo((int)Math.Round(Width * density), (int)Math.Round(Height * density), SKColorType.Rgba8888, SKAlphaType.Premul);
        if (info.Width <= 0 || info.Height <= 0 || OnPaintSurface == null) return;
        using var surface = SKSurface.Create(info);
        OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
        using var image = surface.Snapshot();
        Picture = SKBitmap.FromImage(image);
    }

    public override void Resize(double width, double height)
    {
        base.Resize(width, height);
        InvalidateSurface();
    }

    public void SavePng(string path)
    {
        using var data = Picture!.Encode(SKEncodedImageFormat.Png, 100);
        File.WriteAllBytes(path, data.ToArray());
    }

    public Task Touch(float x, float y) => OnTouched?.Invoke(new SKPoint(x, y)) ?? Task.CompletedTask;
}
