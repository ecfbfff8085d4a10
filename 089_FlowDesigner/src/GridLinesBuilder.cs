using System.Windows;
using System.Windows.Media;

namespace FlowDesigner
{
    /// <summary>
    /// 画布背景网格线，间距与活动对齐用的10单位网格一致
    /// </summary>
    public static class GridLinesBuilder
    {
        const double Step = 10;

        public static void AddGridLines(DesignerCanvas canvas)
        {
            GeometryGroup lines = new GeometryGroup();
            lines.Children.Add(new LineGeometry(new Point(0, 0), new Point(Step, 0)));
            lines.Children.Add(new LineGeometry(new Point(0, 0), new Point(0, Step)));

            DrawingBrush brush = new DrawingBrush(new GeometryDrawing(null, new Pen(Brushes.LightGray, 0.5), lines));
            brush.TileMode = TileMode.Tile;
            brush.Viewport = new Rect(0, 0, Step, Step);
            brush.ViewportUnits = BrushMappingMode.Absolute;
            brush.Viewbox = new Rect(0, 0, Step, Step);
            brush.ViewboxUnits = BrushMappingMode.Absolute;
            canvas.Background = brush;
        }
    }
}
