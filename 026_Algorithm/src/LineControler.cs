/*
 * Draws one WPF polyline of x/y sample pairs on a canvas. SetParam must run first: it builds the
 * polyline in the given colour, hides it and adds it to the canvas. Each later Paint call replaces
 * the line's points under a lock.
 */
using System.Windows.Shapes;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Documents;

namespace Algorithm
{
    class LineControler
    {
        #region 构造函数
        public LineControler()
        {
            m_Polyline = null;

            CoordinateXi = null;

            obj = new object();
        }
        #endregion

        #region 方法
        public void SetParam(Color _Color, Canvas _CoordinateXi, int blockSize)
        {
            CoordinateXi = _CoordinateXi;

            m_Color = _Color;

            m_Polyline = new Polyline();

            m_Polyline.Stroke = new SolidColorBrush(m_Color);

            // 初始化清除
            {
                // The line stays hidden until the first Paint call with valid data.
                m_Polyline.Visibility = Visibility.Collapsed;
            }

            CoordinateXi.Children.Add(m_Polyline);
        }


        /// <summary>
        /// Null, empty or unequal-length arrays return early, leaving the previous line and its
        /// visibility unchanged.
        /// </summary>
        public void Paint(float[] xValues, float[] yValues, int startPos, int endPos)
        {
            // The shared lock object keeps concurrent Paint calls from interleaving.
            lock (obj)
            {           
                #region 数据源
                if (xValues == null)
                    return;
                if (xValues.Length <= 0)
                    return;

                if (yValues == null)
                {
                    return;
                }

                if (yValues.Length <= 0)
                {
                    return;
                }

                if (xValues.Length != yValues.Length)
                {
                    return;
                }
                #endregion

                m_Polyline.Visibility = Visibility.Visible;

                List<Point> listPoint = new List<Point>();

                #region 计算
                {
                    int length = xValues.Length;

                    int i = 0;

                    // Pairs are matched by index, so x {0,1} and y {5,7} give the points (0,5) and
                    // (1,7).
                    for (; i < length; i++)
                    {
                        Point point = new Point();
                        point.X = xValues[i];

                        point.Y = yValues[i];

                        listPoint.Add(point);
                    }
                }

                // A new collection replaces all earlier points rather than appending to them.
                m_Polyline.Points = new PointCollection(listPoint);
                #endregion
            }
        }
        #endregion

        #region 成员
        private Polyline m_Polyline = null;

        private object obj = null;

        private Canvas CoordinateXi = null;

        private Color m_Color;
        #endregion
    }
}
