using System.Reflection;
using Pelbedor.Components;
using Pelbedor.Core;
using Pelbedor.Stubs;
using Pelbedor.Theme;

namespace Pelbedor.Tests;

/// <summary>
/// Starts a fresh library on the stand-in platform, as an app does at launch.
/// </summary>
internal static class TestPlatform
{
    public static StubFactory Start(Idiom idiom = Idiom.Tablet, Platform platform = Platform.Windows, int width = 1024, int height = 768, float density = 1)
    {
        var factory = new StubFactory(density);
        // The fresh library holds its factory before it is seen, so an animation timer left by an
        // earlier test never finds it without one.
        typeof(Pelbedor).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, new Pelbedor { Factory = factory });
        Pelbedor.Instance.Init(new DarkTheme(AVColors.Blue, AVColors.Green), width, height, idiom, factory, platform);
        return factory;
    }

    /// <summary>
    /// Starts the library with a navigation controller showing one page.
    /// </summary>
    public static AVPage StartWithPage(Platform platform = Platform.Windows)
    {
        Start(platform: platform);
        var page = new AVPage();
        Pelbedor.Instance.Navigation = new AVNavigationController(page);
        return page;
    }

    public static TStub Stub<TStub>(object view) where TStub : StubRenderer => StubRenderer.Of<TStub>(view);

    /// <summary>
    /// Every view below this one, depth first: content, header, footer, then children.
    /// </summary>
    public static IEnumerable<object> Descendants(object view)
    {
        var renderer = StubRenderer.RendererOf(view);
        var children = new List<object?>();
        if (renderer is StubFrame frame) children.Add(frame.Content);
        if (renderer is StubPopup popup) children.AddRange([popup.Header, popup.Footer]);
        children.AddRange(renderer?.Childrens ?? []);
        foreach (var child in children.OfType<object>())
        {
            yield return child;
            foreach (var descendant in Descendants(child)) yield return descendant;
        }
    }

    public static T Find<T>(object view) => Descendants(view).OfType<T>().First();
}
