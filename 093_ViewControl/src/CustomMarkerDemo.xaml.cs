/*
 * A marker visual for a GMap.NET map that fills its icon with the colour passed in and reacts to
 * its own lifecycle and mouse events. On load the icon shrinks to a 3 by 3 dot, and each size
 * change re-centres the marker offset. Hovering raises the marker's Z order and opens a popup, and
 * leaving undoes both. Unloading detaches the shape from the marker and drops the icon and popup
 * references.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Color = System.Windows.Media.Color;
using Size = System.Windows.Size;

namespace ViewControl
{
    /// <summary>
    /// Interaction logic for CustomMarkerDemo.xaml
    /// </summary>
    public partial class CustomMarkerDemo : UserControl
    {
        GMap.NET.WindowsPresentation.GMapMarker Marker;
        System.Windows.Controls.Primitives.Popup Popup;
        /// <summary>
        /// Defaults to red, but the constructor replaces it before it is used.
        /// </summary>
        Color m_Color = (Color)ColorConverter.ConvertFromString(Brushes.Red.ToString());

        public CustomMarkerDemo(GMap.NET.WindowsPresentation.GMapMarker marker, Color _Color)
        {
            InitializeComponent();

            Marker = marker;
            m_Color = _Color;
            icon.Fill = new SolidColorBrush(m_Color);
            Popup = new System.Windows.Controls.Primitives.Popup();


            this.Unloaded += new RoutedEventHandler(CustomMarkerDemo_Unloaded);
            this.Loaded += new RoutedEventHandler(CustomMarkerDemo_Loaded);
            this.SizeChanged += new SizeChangedEventHandler(CustomMarkerDemo_SizeChanged);
            this.MouseEnter += new MouseEventHandler(MarkerControl_MouseEnter);
            this.MouseLeave += new MouseEventHandler(MarkerControl_MouseLeave);
        }

        void CustomMarkerDemo_Loaded(object sender, RoutedEventArgs e)
        {
            icon.Height = 3;
            icon.Width = 3;

        }

        void CustomMarkerDemo_Unloaded(object sender, RoutedEventArgs e)
        {
            this.MouseLeave -= new MouseEventHandler(MarkerControl_MouseLeave);
            this.Marker.Shape = null;
            icon = null;
            Popup = null;
        }

        /// <summary>
        /// Example: a 3 by 3 visual gets the offset (-1.5, -3), which puts its bottom centre on the
        /// marker's map position.
        /// </summary>
        void CustomMarkerDemo_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // update position offset when size changes
            Marker.Offset = new Point(-e.NewSize.Width / 2, -e.NewSize.Height);
        }

        private void MarkerControl_MouseLeave(object sender, MouseEventArgs e)
        {
            // Subtracts exactly what MouseEnter added, so the marker returns to its earlier Z
            // order.
            Marker.ZIndex -= 10000;
            Popup.IsOpen = false;
        }

        private void MarkerControl_MouseEnter(object sender, MouseEventArgs e)
        {
            Marker.ZIndex += 10000;
            Popup.IsOpen = true;
        }
    }
}
