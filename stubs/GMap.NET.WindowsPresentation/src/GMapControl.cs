// Stands in for GMap.NET.WindowsPresentation.GMapControl: shows its Markers at their Web-Mercator pixel
// positions around the centre Position at the current Zoom. No map tiles are drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using GMap.NET.MapProviders;

namespace GMap.NET.WindowsPresentation
{
    public class GMapControl : Canvas
    {
        private PointLatLng position;
        private double zoom;
        private GMapProvider mapProvider;

        public GMapControl()
        {
            ClipToBounds = true;
            MinZoom = 2;
            MaxZoom = 17;
            Markers = new ObservableCollection<GMapMarker>();
            Markers.CollectionChanged += Markers_CollectionChanged;
            SizeChanged += (s, e) => ReloadMap();
        }

        public event MapTypeChanged OnMapTypeChanged;

        public GMaps Manager
        {
            get { return GMaps.Instance; }
        }

        public ObservableCollection<GMapMarker> Markers { get; private set; }
        public int MinZoom { get; set; }
        public int MaxZoom { get; set; }
        public MouseButton DragButton { get; set; }
        public bool ShowCenter { get; set; }
        public RectLatLng SelectedArea { get; set; }

        public GMapProvider MapProvider
        {
            get { return mapProvider; }
            set
            {
                mapProvider = value;
                if (OnMapTypeChanged != null)
                    OnMapTypeChanged(value);
                ReloadMap();
            }
        }

        /// <summary>Kept within MinZoom..MaxZoom.</summary>
        public double Zoom
        {
            get { return zoom; }
            set { zoom = Math.Max(MinZoom, Math.Min(MaxZoom, value)); ReloadMap(); }
        }

        /// <summary>The geographic point shown at the centre of the control.</summary>
        public PointLatLng Position
        {
            get { return position; }
            set { position = value; ReloadMap(); }
        }

        /// <summary>Stops (true) or allows (false) the running GMDB import.</summary>
        public void SetImportCancel(bool cancel)
        {
            Manager.ImportCanceled = cancel;
        }

        /// <summary>Ends the map session: every marker is taken off the control.</summary>
        public void CurrentSessionEnding()
        {
            Markers.Clear();
        }

        public void ReloadMap()
        {
            foreach (GMapMarker marker in Markers)
                UpdateMarker(marker);
        }

        /// <summary>Builds the line of a route from its points in control coordinates.</summary>
        public virtual Path CreateRoutePath(List<Point> localPath)
        {
            PathGeometry geometry = new PathGeometry();
            PathFigure figure = new PathFigure { StartPoint = localPath[0] };
            figure.Segments.Add(new PolyLineSegment(localPath, true));
            geometry.Figures.Add(figure);
            return new Path { Data = geometry, Stroke = Brushes.Navy, StrokeThickness = 5 };
        }

        /// <summary>Web-Mercator pixel position of a point, relative to the control's top-left corner.</summary>
        public Point FromLatLngToLocal(PointLatLng point)
        {
            Point p = ToWorldPixel(point);
            Point c = ToWorldPixel(position);
            return new Point(p.X - c.X + ActualWidth / 2, p.Y - c.Y + ActualHeight / 2);
        }

        private Point ToWorldPixel(PointLatLng point)
        {
            double size = 256 * Math.Pow(2, zoom);
            double sinLat = Math.Sin(point.Lat * Math.PI / 180);
            double x = (point.Lng + 180) / 360;
            double y = 0.5 - Math.Log((1 + sinLat) / (1 - sinLat)) / (4 * Math.PI);
            return new Point(x * size, y * size);
        }

        internal void UpdateMarker(GMapMarker marker)
        {
            GMapRoute route = marker as GMapRoute;
            if (route != null)
            {
                if (marker.Shape != null)
                    Children.Remove(marker.Shape);
                List<Point> local = route.Points.ConvertAll(FromLatLngToLocal);
                // Map is unset while the new line is set, so the Shape setter does not call back here.
                route.Map = null;
                route.Shape = local.Count > 0 ? CreateRoutePath(local) : null;
                route.Map = this;
                if (route.Shape != null)
                {
                    Children.Add(route.Shape);
                    Panel.SetZIndex(route.Shape, route.ZIndex);
                }
                return;
            }
            if (marker.Shape == null)
                return;
            if (!Children.Contains(marker.Shape))
                Children.Add(marker.Shape);
            Point pos = FromLatLngToLocal(marker.Position);
            Canvas.SetLeft(marker.Shape, pos.X + marker.Offset.X);
            Canvas.SetTop(marker.Shape, pos.Y + marker.Offset.Y);
            Panel.SetZIndex(marker.Shape, marker.ZIndex);
        }

        private void Markers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                Children.Clear();
                return;
            }
            if (e.OldItems != null)
            {
                foreach (GMapMarker marker in e.OldItems)
                {
                    if (marker.Shape != null)
                        Children.Remove(marker.Shape);
                    marker.Map = null;
                }
            }
            if (e.NewItems != null)
            {
                foreach (GMapMarker marker in e.NewItems)
                {
                    marker.Map = this;
                    UpdateMarker(marker);
                }
            }
        }
    }
}
