// Stands in for GMap.NET.WindowsPresentation.GMapMarker and GMapRoute: a shape placed at a position
// (a route: a line through its points) on a GMapControl.
using System.Collections.Generic;
using System.Windows;

namespace GMap.NET.WindowsPresentation
{
    public class GMapMarker
    {
        private PointLatLng position;
        private UIElement shape;
        private Point offset;
        private int zIndex;

        public GMapMarker(PointLatLng pos)
        {
            position = pos;
        }

        /// <summary>The control that shows this marker, set when it is added to its Markers.</summary>
        public GMapControl Map { get; internal set; }

        public PointLatLng Position
        {
            get { return position; }
            set { position = value; Update(); }
        }

        public UIElement Shape
        {
            get { return shape; }
            set
            {
                if (Map != null && shape != null)
                    Map.Children.Remove(shape);
                shape = value;
                Update();
            }
        }

        /// <summary>Pixel offset of the shape's top-left corner from the position.</summary>
        public Point Offset
        {
            get { return offset; }
            set { offset = value; Update(); }
        }

        public int ZIndex
        {
            get { return zIndex; }
            set { zIndex = value; Update(); }
        }

        private void Update()
        {
            if (Map != null)
                Map.UpdateMarker(this);
        }
    }

    public class GMapRoute : GMapMarker
    {
        public readonly List<PointLatLng> Points = new List<PointLatLng>();

        public GMapRoute(IEnumerable<PointLatLng> points)
            : base(new PointLatLng())
        {
            Points.AddRange(points);
            if (Points.Count > 0)
                Position = Points[0];
        }
    }
}
