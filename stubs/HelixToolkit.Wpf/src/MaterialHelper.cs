// Stands in for HelixToolkit.Wpf.MaterialHelper and BrushHelper: materials and brushes from colours.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    public static class MaterialHelper
    {
        public static Material CreateMaterial(Color color)
        {
            return new DiffuseMaterial(new SolidColorBrush(color));
        }
    }

    public static class BrushHelper
    {
        /// <summary>
        /// 颜色等间距排成渐变；horizontal 为 false 时从上到下
        /// </summary>
        public static LinearGradientBrush CreateGradientBrush(IList<Color> colors, bool horizontal)
        {
            LinearGradientBrush brush = new LinearGradientBrush();
            brush.StartPoint = new Point(0, 0);
            brush.EndPoint = horizontal ? new Point(1, 0) : new Point(0, 1);
            for (int i = 0; i < colors.Count; i++)
            {
                brush.GradientStops.Add(new GradientStop(colors[i], colors.Count > 1 ? (double)i / (colors.Count - 1) : 0));
            }
            return brush;
        }
    }
}
