/*
 * Holds records of speed, frequency and amplitude and draws each amplitude as a circle on a chart
 * whose layout comes from a WinChartStyle. AddSymbols needs the style's WinRectangle, axis ranges
 * and CycleMultiple to be set already by its layout pass. It turns them into a
 * pixels-per-amplitude scale with TransZData and places each circle with NormalizePoint. Each
 * record holds one speed with matching frequency and amplitude arrays.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CampbellChatControl
{
    /// <summary>
    /// 数据集合
    /// </summary>
    public class DataCollection
    {
        /// <summary>
        /// Backing list for ListOrderData; the setter replaces it outright, so it can be null,
        /// which AddSymbols checks for.
        /// </summary>
        List<CampbellXYZData> dataList;
        public DataCollection()
        {
            dataList = new List<CampbellXYZData>();
        }
        public List<CampbellXYZData> ListOrderData
        {
            get
            {
                return dataList;
            }
            set
            {
                dataList = value;
            }
        }
        /// <summary>
        /// 向图形说明矩形区域内外添加阶次符号(必须要画在椭圆部分的外面)
        /// </summary>
        public void AddSymbols(WinChartStyle cs, Graphics g)
        {
            if (this.ListOrderData != null
              && this.ListOrderData.Count > 0)
            {
                //绘制阶次点
                double value = cs.TransZData(cs.WinRectangle.Height, cs.Ymax, cs.Ymin, cs.CycleMultiple);//数据值域
                foreach (CampbellXYZData d in ListOrderData)
                {
                    // A record with missing arrays is skipped; the remaining records are still
                    // drawn.
                    if (d.ZData == null || d.YData == null)
                    {
                        continue;
                    }
                    // YData is indexed by ZData's index, so YData must be at least as long as
                    // ZData.
                    for (int i = 0; i < d.ZData.Length; i++)
                    {
                        // With a scale of 3.2, an amplitude of 10 gives a 16-pixel diameter, and
                        // the circle is drawn centred on the point with radius 8.
                        float diameter = (float)(d.ZData[i] * value / 2);
                        float radius = 0.5f * diameter;
                        // Records beyond Xmax are not drawn; records below Xmin are not filtered
                        // here.
                        if (d.XData <= cs.Xmax)
                        {
                            PointF pt = cs.NormalizePoint(new PointF(d.XData, d.YData[i]));
                            g.DrawEllipse(cs.OrderLinePen, pt.X - radius, pt.Y - radius, diameter, diameter);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 将数据值域转换为椭圆图形坐标
        /// </summary>
        public PointF EllipseNormalizePoint(PointF pt, WinChartStyle cs)
        {
            // Maps into coordinates relative to the plot rectangle, leaving out its Location
            // offset, unlike WinChartStyle.NormalizePoint.
            PointF ret = new PointF();
            ret.X = cs.WinRectangle.Width * (pt.X - cs.Xmin) / (cs.Xmax - cs.Xmin);
            ret.Y = cs.WinRectangle.Height - cs.WinRectangle.Height *
                (pt.Y - cs.Ymin) / (cs.Ymax - cs.Ymin);
            return ret;
        }
    }
    /// <summary>
    /// 数据结构
    /// </summary>
    public class CampbellXYZData
    {
        /// <summary>
        /// Speed shared by every point in the record.
        /// </summary>
        public float XData;
        public float[] YData;
        public float[] ZData;
        /// <summary>
        /// Not read by the drawing code here.
        /// </summary>
        public int Index;
    }
}
