namespace Pelbedor.Components;

public class AVMap : AVComponent, IAVMap
{
    /// <summary>
    /// Every member forwards to the platform renderer, so this class keeps no map state of its own.
    /// </summary>
    private IAVMap Renderer => (IAVMap)base.Renderer;

    public double Latitude
    {
        get => Renderer.Latitude;
        set => Renderer.Latitude = value;
    }

    public double Longitude
    {
        get => Renderer.Longitude;
        set => Renderer.Longitude = value;
    }

    public EventHandler<MapClickedEventArgs>? MapClicked
    {
        get => Renderer.MapClicked;
        set => Renderer.MapClicked = value;
    }

    /// <summary>
    /// The factory builds the renderer before the base constructor runs, so Renderer is usable from
    /// the first line.
    /// </summary>
    public AVMap(double latitude, double longitude) : base(Pelbedor.Instance.Factory.AVMap(latitude, longitude))
    {
    }

    public void AddPin(Pin pin)
    {
        Renderer.AddPin(pin);
    }

    public void ClearPins()
    {
        Renderer.ClearPins();
    }
}

public class MapClickedEventArgs : EventArgs
{
    public double Latitude { get; set; }

    public double Longitude { get; set; }
}

public class Pin
{
    /// <summary>
    /// A text to identify the pin
    /// </summary>
    public string Label { get; set; }

    /// <summary>
    /// An address for the pin. Can be used to search a Pin
    /// </summary>
    public string Address { get; set; }

    /// <summary>
    /// The latitude of the pin. The value must be between -90 and 90
    /// </summary>
    public double Latitude { get; set; }

    /// <summary>
    /// The longitude of the pin. The value must be between -180 and 180
    /// </summary>
    public double Longitude { get; set; }

    public Pin(string label, string address, double latitude, double longitude)
    {
        Label = label;
        Address = address;
        // Out-of-range values are clamped, not rejected. For example, latitude 95 becomes 90 and
        // longitude -200 becomes -180.
        Latitude = Math.Min(Math.Max(latitude, -90), 90);
        Longitude = Math.Min(Math.Max(longitude, -180), 180);
    }
}
