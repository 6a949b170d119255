/*
 * Wraps a wrap-layout renderer made by the factory and forwards spacing, clearing and adding to
 * it; a new layout starts with Spacing set to 8.
 */
namespace Pelbedor.Components;
public class AVWrapLayout : AVComponent, IAVWrapLayout
{
    private IAVWrapLayout Renderer => (IAVWrapLayout)base.Renderer;
    public int Spacing
    {
        get => Renderer.Spacing;
        set => Renderer.Spacing = value;
    }
    public AVWrapLayout() : base(Pelbedor.Instance.Factory.AVWrapLayout())
    {
        Spacing = 8;
    }
    public void Clear() => Renderer.Clear();
    /// <summary>
    /// All the given components go to the renderer in one call.
    /// </summary>
    public void Add(params AVComponent[] components) => Renderer.Add(components);
}
