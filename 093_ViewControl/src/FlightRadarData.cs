/*
 * Plain data holders for map display: a flight record with a map point, an integer bearing and
 * text altitude and speed; a bus or trolleybus kind; and a vehicle record with raw coordinates,
 * line, stop, place, time and an optional bearing.
 */
using GMap.NET;

namespace ViewControl
{
    public struct FlightRadarData
    {
        public string name;
        public PointLatLng point;
        public int bearing;
        public string altitude;
        public string speed;
        public int Id;
    }

    public enum TransportType
    {
        Bus,
        TrolleyBus
    }

    public struct VehicleData
    {
        public int Id;
        public double Lat;
        public double Lng;
        public string Line;
        public string LastStop;
        public string TrackType;
        public string AreaName;
        public string StreetName;
        public string Time;
        public double? Bearing;
    }
}
