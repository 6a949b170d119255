using Pelbedor.Core;

namespace Pelbedor.Components;
/// <summary>
/// Size chosen when the indicator is created.
/// </summary>
public enum AVActivityIndicatorSize
{
    Normal,
    Large
}

public interface IAVActivityIndicator : IAVComponent
{
    bool IsRunning { get; set; }
    AVColor TintColor { get; set; }
}
