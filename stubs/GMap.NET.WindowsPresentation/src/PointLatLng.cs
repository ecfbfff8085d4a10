// Stands in for GMap.NET.PointLatLng and GMap.NET.RectLatLng (GMap.NET.Core): a geographic point and area in degrees.
namespace GMap.NET
{
    public struct PointLatLng
    {
        public PointLatLng(double lat, double lng) : this()
        {
            Lat = lat;
            Lng = lng;
        }

        public double Lat { get; set; }
        public double Lng { get; set; }
    }

    public struct RectLatLng
    {
        public static readonly RectLatLng Empty = new RectLatLng();

        public RectLatLng(double lat, double lng, double widthLng, double heightLat) : this()
        {
            Lat = lat;
            Lng = lng;
            WidthLng = widthLng;
            HeightLat = heightLat;
        }

        /// <summary>Top-left corner and size in degrees.</summary>
        public double Lat { get; set; }
        public double Lng { get; set; }
        public double WidthLng { get; set; }
        public double HeightLat { get; set; }

        public bool IsEmpty
        {
            get { return WidthLng == 0 && HeightLat == 0; }
        }
    }
}
