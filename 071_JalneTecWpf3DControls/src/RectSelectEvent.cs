/*
 * Tracks a left-drag selection rectangle in screen coordinates and draws it on a Grid. A press
 * records the start point and enters selection mode, moves create or resize a semi-transparent
 * Rectangle and return the normalized selection Rect, and release leaves the mode and removes the
 * Rectangle. Canvas must be set before moves draw or return anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace JalneTec.Wpf3D.Controls
{
    /// <summary>
    /// 矩形选择的相关事件
    /// </summary>
    public class RectSelectEvent
    {
        bool isRectSelectMode = false;

        /// <summary>
        /// 拉框选择的鼠标起点
        /// </summary>
        Point p1;

        Grid canvas;

        Rectangle selectRect;

        public Grid Canvas
        {
            get { return canvas; }
            set { canvas = value; }
        }

        /// <summary>
        /// 启用拉框选择，此时拉框事件可用
        /// </summary>
        public bool IsRectSelectMode
        {
            get { return isRectSelectMode; }
        }

        public void MouseLeftButtonDown(Point location)
        {
            isRectSelectMode = true;
            p1 = location;
        }

        public Rect? MouseMove(Point location)
        {
            if (isRectSelectMode)
            {
                Point p2 = location;
                if (canvas != null)
                {
                    // The first move after a press only creates and adds the Rectangle with no
                    // size, so sizing starts on the next move; a new one is also made if the
                    // Rectangle was removed from the canvas elsewhere.
                    if (selectRect == null || !canvas.Children.Contains(selectRect))
                    {
                        selectRect = new Rectangle();
                        selectRect.HorizontalAlignment = HorizontalAlignment.Left;
                        selectRect.VerticalAlignment = VerticalAlignment.Top;
                        canvas.Children.Add(selectRect);
                    }
                    else
                    {
                        // The top-left corner takes the smaller coordinate on each axis: press
                        // (50,40) and cursor (20,70) give margin (20,40), width 30 and height 30.
                        double p1x = Math.Min(p1.X, p2.X);
                        double p1y = Math.Min(p1.Y, p2.Y);

                        selectRect.Margin = new Thickness(p1x, p1y, 0, 0);
                        selectRect.Fill = new SolidColorBrush(System.Windows.Media.Color.FromArgb(102, 0, 119, 238));
                        selectRect.Width = Math.Abs(p2.X - p1.X);
                        selectRect.Height = Math.Abs(p2.Y - p1.Y);
                    }

                    // Rect built from two points normalizes the same way, so that example yields X
                    // 20, Y 40, width 30, height 30, even on the first move when nothing is drawn
                    // yet.
                    Rect rect = new Rect(p1, p2);
                    
                    return rect;
                }
            }

            // Null means no selection is in progress or no canvas is set; callers skip their
            // select-by-rect step then.
            return null;
        }

        public void MouseLeftButtonUp()
        {
            isRectSelectMode = false;
            if (canvas != null && canvas.Children.Contains(selectRect))
            {
                canvas.Children.Remove(selectRect);
            }

            selectRect = null;
        }
    }
}
