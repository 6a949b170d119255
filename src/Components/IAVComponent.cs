/*
 * Base contract for component renderers: visibility, colour, alpha, translation, read-only size
 * and parent, a size-allocated callback, gesture management, detaching and disposal.
 */
using Pelbedor.Core;
using Pelbedor.Gestures;

namespace Pelbedor.Components;

public interface IAVComponent
{
    bool IsVisible { get; set; }
    AVColor BackgroundColor { get; set; }
    float Alpha { get; set; }
    IAVComponent Parent { get; }
    double TranslationX { get; set; }
    double TranslationY { get; set; }
    double Width { get; }
    double Height { get; }
    EventHandler SizeAllocated { get; set; }
    void AddGestureRecognizer(AVGestureRecognizer gesture);
    void RemoveGestureRecognizer(AVGestureRecognizer gesture);
    void RemoveFromParent();
    void Dispose();
}
