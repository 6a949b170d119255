namespace Pelbedor.Gestures;

/// <summary>
/// A platform gesture recognizer, the renderer of an AVGestureRecognizer.
/// </summary>
public interface IGestureRecognizer
{
}

public interface IPanGestureRecognizer : IGestureRecognizer
{
    int TouchPoints { get; set; }
    event EventHandler<PanUpdatedEventArgs> PanUpdated;
}

/// <summary>
/// Phase of a gesture reported by PanUpdatedEventArgs.
/// </summary>
public enum GestureStatus
{
    Running,
    Completed,
    Canceled
}
