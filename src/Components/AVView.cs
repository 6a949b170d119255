/*
 * Thin component that forwards its width and height requests to a renderer from the factory and
 * exposes an Android-specific configuration hook.
 */
using Pelbedor.Core;

namespace Pelbedor.Components;

public class AVView : AVComponent, IAVView
{
    private IAVView Renderer => (IAVView)base.Renderer;
    public int WidthRequest { get => Renderer.WidthRequest; set => Renderer.WidthRequest = value; }
    public int HeightRequest { get => Renderer.HeightRequest; set => Renderer.HeightRequest = value; }

    public AVView() : base(Pelbedor.Instance.Factory.AVView()) { }

    public void OnAndroid(Action<IAVViewAndroid> action)
    {
        OnAndroid<IAVViewAndroid>(action);
    }
}
