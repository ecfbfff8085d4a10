/*
 * Small 5 by 5 thumb carrying a center point and an index; its static constructor makes WPF look
 * up a default style keyed by its own type, and ResizeMiddlepoint subclasses it unchanged.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;

namespace FlowDesigner
{
    public class ResizePoint:Thumb
    {
        public Point Center { get; set; }
        public int Index { get; set; }
        public ResizePoint()
        {
            this.Width = 5;
            this.Height = 5;
        }
        static ResizePoint() {
            Type type = typeof(ResizePoint);
            DefaultStyleKeyProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(type));
        }
    }

    public class ResizeMiddlepoint : ResizePoint
    {
        public ResizeMiddlepoint()
        {
        }
    }
}
