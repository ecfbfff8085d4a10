/*
 * Plots one strain curve per PCB thickness value over the chart's current cut-line range. Pass or
 * fail depends on whether the curve for the largest thickness stays under two limit series. Each
 * thickness item keeps its value and a colour taken from its position, and any change to the list
 * refreshes the control. Painting queries the chart for the x range and for pixel positions, then
 * draws each curve plus an optional 80 percent curve. It also writes a thickness legend in a
 * 100-pixel strip on the right, which the resize handler keeps free.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Display;
using System.Drawing;
using ObdeVio;

namespace CommonReport.Pcb
{
    public class PcbThicknessChart : PcbCommonChart
    {
        /// <summary>
        /// Scale applied to the strain values for the extra curve drawn when
        /// PcbHelper.m_DrawPercentLine is set.
        /// </summary>
        const float LineRate = 0.8f;
        /// <summary>
        /// Width in pixels of the right-hand legend strip; resizing removes it from the chart area,
        /// and the legend text is placed inside it.
        /// </summary>
        const int m_nOffset = 100;
        List<STRAIN_DATA> m_lstItem = new List<STRAIN_DATA>();

        string m_PCBThickness;

        /// <summary>
        /// Starts with one item of value 1.55 and loads the localized legend title.
        /// </summary>
        public PcbThicknessChart()
        {
            float[] data = GetDefaultValue();
            SetData(data);
            m_PCBThickness = MultiLanguage.GetText(20013);
        }

        Color GetColorFromIndex(int nIndex)
        {
            int rgb = Algorithm.SignalAttri.GetDefaultColor(nIndex);
            return Color.FromArgb(rgb);
        }

        float[] GetDefaultValue()
        {
            return new float[]{1.55f};
        }

        public float[] GetData()
        {
            float[] data = new float[m_lstItem.Count];
            for (int i = 0; i < m_lstItem.Count; i++)
            {
                data[i] = m_lstItem[i].m_fltData;
            }
            return data;
        }

        /// <summary>
        /// Rebuilds the list so that colours follow the new positions; lstData must not be null.
        /// </summary>
        public void SetData(float[] lstData)
        {
            m_lstItem.Clear();
            for (int i = 0; i < lstData.Length; i++)
            {
                AddOneData(lstData[i]);
            }
            this.Refresh();
        }
        void AddOneData(float fltvalue)
        {
            STRAIN_DATA data = new STRAIN_DATA();
            data.m_fltData = fltvalue;
            data.m_color = GetColorFromIndex(m_lstItem.Count);
            m_lstItem.Add(data);
        }

        /// <summary>
        /// Shrinking keeps the first nCount items, and growing appends items of value 1 with
        /// colours for their new positions; for example, 3 items resized to 5 gain two items of
        /// value 1.
        /// </summary>
        public void ResizeData(int nCount)
        {
            if (m_lstItem.Count > nCount)
            {
                STRAIN_DATA[] datas = m_lstItem.ToArray();
                m_lstItem.Clear();
                for (int i = 0; i < nCount; i++)
                {
                    m_lstItem.Add(datas[i]);
                }
            }
            else if (m_lstItem.Count < nCount)
            {
                int nNewAddCount = nCount - m_lstItem.Count;
                for (int i = 0; i < nNewAddCount; i++)
                {
                    AddOneData(1f);
                }
            }
            this.Refresh();
        }

        /// <summary>
        /// An index at or past the end is ignored. The item is written back into the list, so the
        /// change takes effect whether STRAIN_DATA is a value type or a reference type.
        /// </summary>
        public void ChangeData(int nIndex, float fltValue)
        {
            if (m_lstItem.Count <= nIndex)
            {
                return;
            }
            STRAIN_DATA item = m_lstItem[nIndex];
            item.m_fltData = fltValue;
            m_lstItem[nIndex] = item;
            this.Refresh();
        }

        /// <summary>
        /// Fails when there is no data or the cut-line query fails. Otherwise it builds the curve
        /// for the largest thickness with m_DataCount points and passes only if GetIsAllBelow holds
        /// for both lstE1Temp and lstE2Temp.
        /// </summary>
        public override string GetPassOrFail()
        {
            if (m_DataCount <= 0)
            {
                return FailString;
            }
            QueryCommand command = new QueryCommand((int)COMMON_DISPLAY_OPERATEID.QUERY_ARABAIA_CUTLINES);

            if (!GetChat().Query(command))
            {
                return FailString;
            }

            double dbMin = (double)command.m_wParam;
            double dbMax = (double)command.m_lParam;

            List<float> datas = m_lstItem.Select<STRAIN_DATA, float>(s => s.m_fltData).ToList<float>();
            // Only the maximum thickness is judged; with items 1.2 and 1.6, only the curve for 1.6
            // is checked.
            float dbpwb = datas.Max();

            float[] x, y;

            GetData(dbMin, dbMax, m_DataCount - 1, dbpwb, out x, out y);

            bool bRet = GetIsAllBelow(lstE1Temp, y);

            if (bRet)
            {
                bRet = GetIsAllBelow(lstE2Temp, y);
            }

            if (!bRet)
            {
                return FailString;
            }

            return PassString;
        }

        /// <summary>
        /// Returns dataCount + 1 points: a fixed first point at x 0.0001, followed by x = min +
        /// step * i. For example, min 1, max 11 and dataCount 5 give step 2 and x values 0.0001, 1,
        /// 3, 5, 7, 9, so max itself is never reached.
        /// </summary>
        void GetData(double dbMin, double dbMax, long dataCount, float dbpwb, out float[] lstXData, out float[] lstYData)
        {
            if (dbMin <= 0.001)
            {
                dbMin = 0.001;
            }
            if (dbMax <= 0.001)
            {
                dbMax = 0.001;
            }
            // After both bounds are raised to at least 0.001, a reversed or equal range becomes
            // min to min + 1; for example, min 5 and max 2 give a range of 5 to 6.
            if (dbMax <= dbMin)
            {
                dbMax = dbMin + 1;
            }
            double step = (dbMax - dbMin) / dataCount;
            lstXData = new float[dataCount + 1];
            lstYData = new float[dataCount + 1];
            double v = 0.0001;
            double value = GetStrainValue(dbpwb, v);
            lstXData[0] = (float)v;
            lstYData[0] = (float)value;
            for (int i = 0; i < dataCount; i++)
            {
                v = step * i + dbMin;
                value = GetStrainValue(dbpwb, v);
                lstXData[i + 1] = (float)v;
                lstYData[i + 1] = (float)value;
            }
        }

        /// <summary>
        /// Builds 1001 data points over the cut-line range and scales their y values by rate. It
        /// then reuses the same command with DRAW_LINE_BY_XYDATA to get pixel points back in
        /// m_wParam. A failed query at either step gives an empty array.
        /// </summary>
        protected Point[] GetStrainLineInfo(float dbpwb, float rate)
        {
            QueryCommand command = new QueryCommand((int)COMMON_DISPLAY_OPERATEID.QUERY_ARABAIA_CUTLINES);

            if (!GetChat().Query(command))
            {
                return new Point[0];
            }

            double dbMin = (double)command.m_wParam;
            double dbMax = (double)command.m_lParam;
            float[] x, y;
            int nLength = 1000;
            GetData(dbMin, dbMax, nLength, dbpwb, out x, out y);
            for (int i = 0; i < y.Length; i++)
            {
                y[i] *= rate;
            }
            command.m_OperateID = (int)COMMON_DISPLAY_OPERATEID.DRAW_LINE_BY_XYDATA;
            command.m_wParam = x;
            command.m_lParam = y;
            if (!GetChat().Query(command))
            {
                return new Point[0];
            }

            Point[] points = (Point[])command.m_wParam;
            return points;
        }

        /// <summary>
        /// Example: thickness 2.35 at x 10 gives sqrt(1) * (1900 - 300 * 1) = 1600; for a fixed
        /// thickness the value falls as x grows.
        /// </summary>
        public static double GetStrainValue(float dbpwb, double dbXValue)
        {
            return Math.Sqrt(2.35 / dbpwb) * (1900 - 300 * Math.Log10(dbXValue));
        }

        protected override void BaseControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            base.CreateBitmap();
            Graphics g = Graphics.FromImage(ControlBitmap);
            g.IntersectClip(e.Graphics.Clip);

            if (m_Chat != null)
            {
                m_Chat.DrawAllLine(g);
            }
            // The legend is drawn only if at least one curve produced pixel points.
            bool bDrawLine = false;
            for (int i = 0; i < m_lstItem.Count; i++)
            {
                float dbPwb = m_lstItem[i].m_fltData;
                Point[] points = GetStrainLineInfo(dbPwb, 1.0f);
                if (points.Length > 0)
                {
                    bDrawLine = true;
                }
                Color lineColor = m_lstItem[i].m_color;
                Pen myPen = new Pen(lineColor, 1.0f);
                // Consecutive points are joined by separate segments, so fewer than two points
                // draws nothing.
                for (int j = 1; j < points.Length; j++)
                {
                    g.DrawLine(myPen, points[j - 1].X, points[j - 1].Y, points[j].X, points[j].Y);
                }

                if (PcbHelper.m_DrawPercentLine)
                {
                    points = GetStrainLineInfo(dbPwb, LineRate);
                    for (int j = 1; j < points.Length; j++)
                    {
                        g.DrawLine(myPen, points[j - 1].X, points[j - 1].Y, points[j].X, points[j].Y);
                    }
                }
                myPen.Dispose();
            }

            if (bDrawLine)
            {
                SolidBrush mySolidBrush;
                if (m_lstItem.Count != 0)
                {
                    mySolidBrush =
                        new SolidBrush(System.Drawing.Color.FromArgb(0, 0, 0));
                    g.DrawString(m_PCBThickness, new Font("微软雅黑", 8),
                mySolidBrush,
                this.ClientRectangle.Width - m_nOffset + 3, 20);
                }
                for (int i = 0; i < m_lstItem.Count; i++)
                {
                    mySolidBrush =
                        new SolidBrush(
                            m_lstItem[i].m_color);
                    // Values are shown with two decimals, for example 1.55 as 1.55mm, stacked 15
                    // pixels apart below the title at y 20.
                    string strValue = string.Format("{0:f}mm", m_lstItem[i].m_fltData);
                    g.DrawString(strValue, new Font("微软雅黑", 8),
                        mySolidBrush,
                        this.ClientRectangle.Width - m_nOffset + 3, 20 + 15 * (i + 1));
                }
            }
            
            g.Dispose();
            base.DrawImage(e.Graphics);
        }

        /// <summary>
        /// The chart is re-initialised to the client area minus the legend strip, and the control
        /// is invalidated when that command returns false.
        /// </summary>
        protected override void BaseControl_Resize(object sender, EventArgs e)
        {
            if (m_Chat != null)
            {
                System.Drawing.Rectangle r = ClientRectangle;
                r.Width -= m_nOffset;
                if (!ViewControl.ExtFun.SendCmd(m_Chat, (int)DisplayOperateId.INITIALIZE_CHAT, r, null))
                {
                    this.Invalidate();
                }
            }
        }

    }
}
