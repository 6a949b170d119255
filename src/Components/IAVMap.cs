/*
 * Declares a map with settable latitude and longitude, a MapClicked handler property, and calls to
 * add a pin or clear the pins.
 */
namespace Pelbedor.Components
{
    public interface IAVMap : IAVComponent
    {
        double Latitude { get; set; }
        double Longitude { get; set; }

        EventHandler<MapClickedEventArgs> MapClicked { get; set; }


        void AddPin(Pin pin);
        void ClearPins();
    }
}
