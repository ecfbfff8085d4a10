/*
 * A GMap.NET map control that draws routes in a chosen colour. SetLineColor stores a brush that
 * each later CreateRoutePath call uses, and paths built earlier keep the brush they were given.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using Color = System.Windows.Media.Color;
using Size = System.Windows.Size;
using Point = System.Windows.Point;
namespace ViewControl
{
    public class MapControl : GMap.NET.WindowsPresentation.GMapControl
    {
        /// <summary>
        /// Red until SetLineColor is called.
        /// </summary>
        private Brush m_ColorBrush = Brushes.Red;

        /// <summary>
        /// 设置轨迹颜色
        /// </summary>
        /// <param name="color"></param>
        public void SetLineColor(Color color)
        {
            m_ColorBrush = new SolidColorBrush(color);
        }

        /// <summary>
        /// 设置轨迹样式
        /// </summary>
        /// <param name="localPath"></param>
        /// <returns></returns>
        public override Path CreateRoutePath(List<Point> localPath)
        {
            StreamGeometry streamGeometry = new StreamGeometry();
            using (StreamGeometryContext streamGeometryContext = streamGeometry.Open())
            {
                // Starts an open, unfilled figure at the first point, so localPath must contain at
                // least one point.
                streamGeometryContext.BeginFigure(localPath[0], false, false);
                streamGeometryContext.PolyLineTo(localPath, true, true);
            }
            // Freezing makes the geometry read-only, which lets WPF share it and skip change
            // tracking.
            streamGeometry.Freeze();

            Path p = new Path();
            p.Data = streamGeometry;

            BlurEffect _BlurEffect = new BlurEffect();
            _BlurEffect.KernelType = KernelType.Gaussian;
            _BlurEffect.Radius = 2D;
            _BlurEffect.RenderingBias = RenderingBias.Performance;
            p.Effect = _BlurEffect;

            p.Stroke = m_ColorBrush;
            p.StrokeThickness = 3;
            p.StrokeLineJoin = PenLineJoin.Round;
            p.StrokeStartLineCap = PenLineCap.Triangle;
            p.StrokeEndLineCap = PenLineCap.Square;
            p.Opacity = 1;
            // The route ignores mouse hits, so clicks pass through to the map and its markers.
            p.IsHitTestVisible = false;
            return p;
        }
    }
}
