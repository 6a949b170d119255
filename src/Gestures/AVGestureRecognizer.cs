/*
 * Wraps a platform gesture renderer behind a common base. The pan subclass gets its renderer from
 * the platform factory and forwards its touch count and update event straight to it.
 */
namespace Pelbedor.Gestures;

public class AVGestureRecognizer
{
    public IGestureRecognizer Renderer { get; set; }

    public AVGestureRecognizer(IGestureRecognizer renderer)
    {
        Renderer = renderer;
    }

    /// <summary>
    /// Casts the renderer directly, so asking for a type it does not implement throws
    /// InvalidCastException.
    /// </summary>
    public NativeType Native<NativeType>() where NativeType : class
    {
        return (NativeType)Renderer;
    }
}

public class AVPanGestureRecognizer : AVGestureRecognizer, IPanGestureRecognizer
{ 
    /// <summary>
    /// Hides the base property with the pan-specific interface, and the getter casts the stored
    /// renderer on every read.
    /// </summary>
    public new IPanGestureRecognizer Renderer
    {
        get
        {
            return (IPanGestureRecognizer)base.Renderer;
        }
        protected set => base.Renderer = value;
    }

    public int TouchPoints
    {
        get => Renderer.TouchPoints;
        set => Renderer.TouchPoints = value;
    }

    /// <summary>
    /// Handlers attach to the renderer's own event, so the renderer raises them directly.
    /// </summary>
    public event EventHandler<PanUpdatedEventArgs> PanUpdated
    {
        add
        {
            Renderer.PanUpdated += value;
        }
        remove
        {
            Renderer.PanUpdated -= value;
        }
    }

    /// <summary>
    /// The renderer comes from the platform factory on Pelbedor.Instance.
    /// </summary>
    public AVPanGestureRecognizer() : base(Pelbedor.Instance.Factory.PanGestureRecognizer())
    {

    }
}

public class PanUpdatedEventArgs
{
    public PanUpdatedEventArgs(GestureStatus type, int gestureId, double totalx, double totaly)
        : this(type, gestureId)
    {
        TotalX = totalx;
        TotalY = totaly;
    }

    /// <summary>
    /// This overload leaves TotalX and TotalY at 0.
    /// </summary>
    public PanUpdatedEventArgs(GestureStatus type, int gestureId)
    {
        StatusType = type;
        GestureId = gestureId;
    }

    public int GestureId { get; }
    public GestureStatus StatusType { get; }
    public double TotalX { get; }
    public double TotalY { get; }
}
