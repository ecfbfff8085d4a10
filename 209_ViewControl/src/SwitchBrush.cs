/*
 * Pairs the ellipse and text brushes that WpfSwitch.Init applies together.
 */
using System.Windows.Media;

namespace ViewControl
{
    internal class SwitchBrush
    {
        public Brush EllipseBrush { get; set; }
        public Brush TextBrush { get; set; }
    }
}
