// Stand-in for the platform renderers (the iOS, Android and Windows views are the host and are
// not rebuilt here): the base of every in-memory renderer.
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Pelbedor.Components;
using Pelbedor.Core;
using Pelbedor.Gestures;

namespace Pelbedor.Stubs;

/// <summary>
/// An in-memory renderer. A proxy implements the renderer interface the factory is asked for; a
/// call goes to the public member of the same name and parameters on the stand-in class when it
/// has one. Otherwise properties and events are kept in memory, and other methods are recorded in
/// Calls and do nothing.
/// </summary>
public class StubRenderer : DispatchProxy
{
    private static readonly ConcurrentDictionary<(Type, MethodInfo), MethodInfo?> Targets = new();
    private readonly Dictionary<string, object?> values = new();
    private double? width, height;

    /// <summary>
    /// Methods without a stand-in behaviour, with their arguments, in call order.
    /// </summary>
    public List<(string Name, object?[] Args)> Calls { get; } = [];
    public bool IsVisible { get; set; } = true;
    public float Alpha { get; set; } = 1;
    public IAVComponent? Parent { get; set; }
    public List<IAVComponent> Childrens { get; } = [];
    public List<AVGestureRecognizer> GestureRecognizers { get; } = [];
    public bool IsDisposed { get; private set; }

    /// <summary>
    /// The laid-out size once Resize has run, else the requested size.
    /// </summary>
    public double Width => width ?? Math.Max(0, Get<int>("WidthRequest"));
    public double Height => height ?? Math.Max(0, Get<int>("HeightRequest"));

    /// <summary>
    /// Where the view lies in the window, as GetRelativePosition reports it.
    /// </summary>
    public (double X, double Y) Position { get; set; }

    public static TInterface Make<TInterface, TStub>(Action<TStub>? init = null) where TInterface : class where TStub : StubRenderer
    {
        var renderer = Create<TInterface, TStub>();
        init?.Invoke((TStub)(object)renderer);
        return renderer;
    }

    /// <summary>
    /// The stand-in behind a wrapper (or behind a wrapper of a wrapper), or null.
    /// </summary>
    public static StubRenderer? RendererOf(object? view) => view switch
    {
        StubRenderer renderer => renderer,
        AVComponent component => RendererOf(component.Renderer),
        AVContent content => RendererOf(content.Renderer),
        AVGestureRecognizer gesture => RendererOf(gesture.Renderer),
        _ => null
    };

    public static TStub Of<TStub>(object view) where TStub : StubRenderer => (TStub)RendererOf(view)!;

    public T Get<T>(string name) => (T)Get(name, typeof(T))!;

    public void Set(string name, object? value) => values[name] = value;

    /// <summary>
    /// Lays the view out at this size and raises SizeAllocated, as a platform does.
    /// </summary>
    public virtual void Resize(double width, double height)
    {
        this.width = width;
        this.height = height;
        Get<EventHandler?>("SizeAllocated")?.Invoke(this, new SizeAllocatedEventsArgs((int)width, (int)height));
    }

    public void AddGestureRecognizer(AVGestureRecognizer gesture) => GestureRecognizers.Add(gesture);

    public void RemoveGestureRecognizer(AVGestureRecognizer gesture) => GestureRecognizers.Remove(gesture);

    public void RemoveFromParent() => RendererOf(Parent)?.Release(this);

    public void Dispose() => IsDisposed = true;

    /// <summary>
    /// Makes this view the parent of a child that was added to it.
    /// </summary>
    protected void Adopt(object? child)
    {
        if (RendererOf(child) is { } renderer) renderer.Parent = this as IAVComponent;
    }

    /// <summary>
    /// Takes a child out of this view; RemoveFromParent calls it.
    /// </summary>
    protected virtual void Release(StubRenderer child)
    {
        Childrens.RemoveAll(x => RendererOf(x) == child);
        child.Parent = null;
    }

    protected override object? Invoke(MethodInfo? method, object?[]? args)
    {
        args ??= [];
        var target = Targets.GetOrAdd((GetType(), method!), key => FindTarget(key.Item1.BaseType!, key.Item2));
        if (target != null)
        {
            try
            {
                return Convert(target.Invoke(this, args), method!.ReturnType);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException!).Throw();
            }
        }
        var name = method!.Name;
        if (method.IsSpecialName && name.StartsWith("get_") && args.Length == 0) return Get(name[4..], method.ReturnType);
        if (method.IsSpecialName && name.StartsWith("set_") && args.Length == 1) { values[name[4..]] = args[0]; return null; }
        if (method.IsSpecialName && name.StartsWith("add_"))
        {
            values[name[4..]] = Delegate.Combine(values.GetValueOrDefault(name[4..]) as Delegate, args[0] as Delegate);
            return null;
        }
        if (method.IsSpecialName && name.StartsWith("remove_"))
        {
            values[name[7..]] = Delegate.Remove(values.GetValueOrDefault(name[7..]) as Delegate, args[0] as Delegate);
            return null;
        }
        Calls.Add((name, args));
        if (method.ReturnType == typeof(Task)) return Task.CompletedTask;
        return Convert(null, method.ReturnType);
    }

    private object? Get(string name, Type type)
    {
        if (!values.TryGetValue(name, out var value))
        {
            value = name is "WidthRequest" or "HeightRequest" ? -1 : Initial(type);
            values[name] = value;
        }
        return Convert(value, type);
    }

    private static MethodInfo? FindTarget(Type stub, MethodInfo method)
    {
        var parameters = method.GetParameters().Select(x => x.ParameterType).ToArray();
        foreach (var candidate in stub.GetMethods(BindingFlags.Public | BindingFlags.Instance))
        {
            if (candidate.Name != method.Name || candidate.DeclaringType == typeof(object)) continue;
            if (method.IsGenericMethod)
            {
                if (candidate.IsGenericMethodDefinition && candidate.GetGenericArguments().Length == method.GetGenericArguments().Length
                    && candidate.GetParameters().Length == parameters.Length)
                    return candidate.MakeGenericMethod(method.GetGenericArguments());
            }
            else if (!candidate.IsGenericMethodDefinition && candidate.GetParameters().Select(x => x.ParameterType).SequenceEqual(parameters))
            {
                return candidate;
            }
        }
        return null;
    }

    /// <summary>
    /// What a property holds before anything sets it: an empty text, a transparent colour, no
    /// padding, an empty list, the Normal state; a size request of -1 follows the layout.
    /// </summary>
    private static object? Initial(Type type)
    {
        if (type == typeof(string)) return "";
        if (type == typeof(AVColor)) return AVColors.Transparent;
        if (type == typeof(Thickness)) return new Thickness(0);
        if (type == typeof(CornerRadius)) return new CornerRadius(0);
        if (type == typeof(States)) return new States(ControlState.Normal);
        if (type.IsArray) return Array.CreateInstance(type.GetElementType()!, 0);
        if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(List<>) || type.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
            return Activator.CreateInstance(type);
        return Convert(null, type);
    }

    private static object? Convert(object? value, Type type)
    {
        if (type == typeof(void)) return value;
        if (value == null) return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
        if (type.IsInstanceOfType(value)) return value;
        if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) return System.Convert.ChangeType(value, type);
        return value;
    }
}
