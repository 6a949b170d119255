/*
 * Renderer contract for a colour picker whose Color is read-only and is changed through SetColor.
 */
using Pelbedor.Core;

namespace Pelbedor.Components;

public interface IAVColorPicker : IAVComponent
{
    AVColor Color { get; }
    bool IsAlphaEnabled { get; set; }
    void SetColor(AVColor color);
}
