/*
 * Computes the Y-axis tick labels and the rectangles they occupy on screen. GetYValuePels clears
 * both output lists, then measures with a Graphics taken from the window handle. GetAllDataRect
 * turns the Y scale into label strings and rectangles, and CheckYShowScale runs on those results
 * afterwards. The list fields hold values in parallel: the n-th string belongs to the n-th
 * rectangle.
 */
namespace Display
{
    using System.Collections.Generic;
    using System.Drawing;
    using ObfuscatorRuntime;
    public partial class CalYValuePels_Common : CalYValuePels
    {
        public override void GetYValuePels()
        {
            Graphics graph = default;
            ClearValues(m_PelsPosition.m_vecYCoordValue);
            ClearRects(m_PelsPosition.m_vecYCoordPels);
            // With a zero handle there is nothing to measure against, so both lists stay empty.
            if (!IsSameHandle(m_hWnd, System.IntPtr.Zero))
            {
                graph = Graphics.FromHwnd(m_hWnd);
                if (graph == null)
                {
                    return;
                }
                // GetAllDataRect clears the lists itself and then fills one string and one
                // rectangle per tick.
                GetAllDataRect(graph, ref m_PelsPosition.m_vecYCoordValue, ref m_PelsPosition.m_vecYCoordPels);
                CheckYShowScale(graph, ref m_PelsPosition.m_vecYCoordValue, ref m_PelsPosition.m_vecYCoordPels);
                graph.Dispose();
            }
        }
        protected void GetAllDataRect(Graphics graph, ref List<string> vData, ref List<Rectangle> vRect)
        {
            int nPointCount = default;
            double dbValue = default;
            string strValue = default;
            Rectangle rect = default;
            int i;
            ClearValues(vData);
            ClearRects(vRect);
            // At least two tick positions are needed, one for the minimum label and one for the
            // maximum label.
            if (m_PelsPosition.m_aCoordScalePelsY.Count < 2)
            {
                return;
            }
            nPointCount = GetPointCount(m_PelsPosition.m_aCoordScalePelsY);
            dbValue = m_Scale.m_dbSingleMinY;
            strValue = (string)GetValueText(m_GetStringValue, dbValue, m_Condition.m_nDigitsY, 0L);
            vData.Add(strValue);
            CalScaleValueRect(graph, strValue, m_PelsPosition.m_aCoordScalePelsY[0], -1, out rect);
            vRect.Add(rect);
            // Only interior ticks are handled here. Each indexes m_aCoordScaleY with the same i as
            // the pixel list, so the two lists must be at least equally long.
            for (i = 0; i < nPointCount; i++)
            {
                if (i == 0 || i == nPointCount - 1)
                {
                    continue;
                }
                dbValue = m_PelsPosition.m_aCoordScaleY[i];
                strValue = m_GetStringValue.GetValue(dbValue, m_Condition.m_nDigitsY, 0L);
                vData.Add(strValue);
                CalScaleValueRect(graph, strValue, m_PelsPosition.m_aCoordScalePelsY[i], 0, out rect);
                vRect.Add(rect);
            }
            // The last label uses the scale maximum rather than m_aCoordScaleY, mirroring the
            // minimum label before the loop.
            dbValue = m_Scale.m_dbSingleMaxY;
            strValue = (string)GetValueText(m_GetStringValue, dbValue, m_Condition.m_nDigitsY, 0L);
            vData.Add(strValue);
            CalScaleValueRect(graph, strValue, m_PelsPosition.m_aCoordScalePelsY[nPointCount - 1], 1, out rect);
            vRect.Add(rect);
        }
        /// <summary>
        /// The measured width and height are swapped, giving a vertical label whose right edge sits
        /// at the tick's X. For example, text 40 wide and 12 high at tick (50,200) gives X=38,
        /// width 12 and height 40. Y is then 180 when centred (0), 200 for 1 and 160 for -1.
        /// </summary>
        protected void CalScaleValueRect(Graphics graph, string strData, Point ipPos, int bigorsmall, out Rectangle rect)
        {
            rect = default(Rectangle);
            SizeF sizeF = MeasureText(graph, strData, m_Graph.m_lfCoordY);
            rect.X = (int)(ipPos.X - sizeF.Height);
            rect.Y = (int)(ipPos.Y - sizeF.Width / 2f);
            rect.Height = (int)sizeF.Width;
            rect.Width = (int)sizeF.Height;
            if (bigorsmall == 1)
            {
                rect.Y = ipPos.Y;
            }
            else
            {
                if (bigorsmall == -1)
                {
                    rect.Y = (int)(ipPos.Y - sizeF.Width);
                }
            }
        }
        public CalYValuePels_Common()
        {
            InitializeRuntime();
            InitializeInstance(this);
        }

        /// <summary>
        /// This and the helpers below cast their object arguments to the expected types. Any other
        /// type throws an InvalidCastException.
        /// </summary>
        internal static void ClearValues(object values)
        {
            ((List<string>)values).Clear();
        }

        internal static void ClearRects(object rects)
        {
            ((List<Rectangle>)rects).Clear();
        }

        internal static bool IsSameHandle(System.IntPtr handle, System.IntPtr other)
        {
            return handle == other;
        }

        internal static int GetPointCount(object points)
        {
            return ((List<Point>)points).Count;
        }

        internal static object GetValueText(object getStringValue, double value, int digits, long flag)
        {
            return ((GetStringValue)getStringValue).GetValue(value, digits, flag);
        }

        internal static SizeF MeasureText(object graph, object text, object font)
        {
            return ((Graphics)graph).MeasureString((string)text, (Font)font);
        }

        internal static void InitializeRuntime()
        {
            ModuleRuntime.Start();
        }
    }
}
