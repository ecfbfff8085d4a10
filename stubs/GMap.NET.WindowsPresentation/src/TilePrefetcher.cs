// Stands in for GMap.NET.WindowsPresentation.TilePrefetcher: the window that caches the tiles of an area at one zoom.
// This stand-in has no tile server, so it counts the tiles of the area and reports their number.
using System;
using System.Windows;
using GMap.NET.MapProviders;

namespace GMap.NET.WindowsPresentation
{
    public class TilePrefetcher : Window
    {
        public bool ShowCompleteMessage { get; set; }

        public void Start(RectLatLng area, int zoom, GMapProvider provider, int sleep)
        {
            Title = provider.Name + " " + zoom;
            int n = 1 << zoom;
            int x1 = TileX(area.Lng, n), x2 = TileX(area.Lng + area.WidthLng, n);
            int y1 = TileY(area.Lat, n), y2 = TileY(area.Lat - area.HeightLat, n);
            int count = (Math.Abs(x2 - x1) + 1) * (Math.Abs(y2 - y1) + 1);
            if (ShowCompleteMessage)
                MessageBox.Show(Owner, count + " tiles", Title);
            Close();
        }

        private static int TileX(double lng, int n)
        {
            return (int)((lng + 180) / 360 * n);
        }

        private static int TileY(double lat, int n)
        {
            double rad = lat * Math.PI / 180;
            return (int)((1 - Math.Log(Math.Tan(rad) + 1 / Math.Cos(rad)) / Math.PI) / 2 * n);
        }
    }
}
