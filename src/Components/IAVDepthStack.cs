/*
 * Renderer contract for a container of children with padding, per-corner radius, border, clipping
 * and a read-only position, plus calls to add, remove, insert and relayout.
 */
using Pelbedor.Core;
namespace Pelbedor.Components;
public interface IAVDepthStack : IAVComponent, IChildreable
{
    Thickness Padding { get; set; }
    int CornerRadius { get; set; }
    Corner[] ActiveCorners { get; set; }
    bool ClipToBounds { get; set; }
    double X { get; }
    double Y { get; }
    int BorderThickness { get; set; }
    AVColor BorderColor { get; set; }
    void Clear();
    void Add(params IAVComponent[] views);
    void Remove(IAVComponent view);
    void RemoveAt(int index);
    void Insert(AVComponent component,int index);
    void InvalidateLayout();
}
