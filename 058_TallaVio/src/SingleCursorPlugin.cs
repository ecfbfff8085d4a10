/*
 * Shows a single cursor as a thin box spanning the chart's Y and Z extent at one X data value,
 * moved one unit per Left or Right key press. When a different chart is attached, Update places
 * the box and subscribes to that chart's PreviewKeyDown. The key handler and UpdatePlugin share
 * xPosition and the surface box.
 */
using System;
using DHModeling.Toolkit;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Input;

namespace TallaVio
{
    public class SingleCursorPlugin : D3Plugin
    {
        private D3Chart currentChart;
        private BoxVisual3D surface;
        /// <summary>
        /// Cursor position in data units, not scene units; it starts at 20.
        /// </summary>
        private double xPosition = 20;
        private Color color = Colors.Green;

        public override void Update()
        {
            TraceLog.Trace("正在加载SingleCursor插件......");
            base.Update();
            if (Chart != null && currentChart != Chart)
            {
                UpdatePlugin();
                currentChart = Chart;
                // Removing the handler before adding it keeps a single subscription on this chart.
                Chart.PreviewKeyDown -= new KeyEventHandler(Chart_PreviewKeyDown);
                Chart.PreviewKeyDown += new KeyEventHandler(Chart_PreviewKeyDown);
            }
            TraceLog.Trace("加载SingleCursor插件成功。");
        }

        void Chart_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Left)
            {
                TraceLog.Trace("正在处理向左移动单光标......");
                // The cursor steps left only while xPosition is above XMin; the Right branch does
                // the same against XMax.
                if (xPosition > Range.XMin)
                {
                    xPosition--;
                    UpdatePlugin();
                }
                TraceLog.Trace("处理向左移动单光标成功。");
            }
            else if (e.Key == Key.Right)
            {
                TraceLog.Trace("正在处理向右移动单光标......");
                if (xPosition < Range.XMax)
                {
                    xPosition++;
                    UpdatePlugin();
                }
                TraceLog.Trace("处理向右移动单光标成功。");
            }
        }

        private void UpdatePlugin()
        {
            // The box is built once, one unit long in X; later calls only move it.
            if (surface == null)
            {
                surface = new BoxVisual3D();
                surface.Width = Size.Width;
                surface.Height = Size.Height;
                surface.Length = 1;
                Material material = MaterialHelper.CreateMaterial(color, 0.5);
                surface.Material = material;
                surface.BackMaterial = material;
                this.Children.Add(surface);
            }
            // TransformToPoint3D maps the data X into scene space. Origin is then added, and the
            // box is centred at half Width and half Height.
            Point3D point = this.TransformToPoint3D(new D3DataPoint(xPosition, 0, 0));
            surface.Center = new Point3D(point.X + Origin.X, Size.Width / 2 + Origin.Y, Size.Height / 2 + Origin.Z);
        }

        /// <summary>
        /// Does the same as Update, so nothing changes unless a different chart is attached.
        /// </summary>
        public override void ForceUpdate()
        {
            Update();
        }
    }
}
