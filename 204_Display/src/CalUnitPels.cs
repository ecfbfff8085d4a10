/*
 * GetUnit is an empty overridable hook holding unit-related inputs. CalUnitPels.CalPels computes
 * the X unit label and then calls the Y step, which does nothing here. The X step builds the label
 * text, measures it with the X coordinate font, and stores the text and its bounding rectangle in
 * m_PelsPosition for later drawing.
 */
using System;
using System.Drawing;
using DisplayCommon;
namespace Display
{
    public class GetUnit
    {
        public Information m_Information;
        public Condition m_Condition;
        public OriginDataCondition m_OriDataCondition;
        public virtual void GetUnitData()
        {
        }
    }
    public class CalUnitPels
    {
        public Condition m_Condition;
        public Information m_Information;
        public SingleLineArea m_LineArea;
        public GraphAttribute m_Graph;
        public MiddleData m_MiddleData;
        public PelsPosition m_PelsPosition;
        public OriginDataCondition m_OriginData;
        public virtual void CalPels()
        {
            CalXUnitPels();
            CalYUnitPels();
        }
        protected virtual void CalXUnitPels()
        {
            // A null or empty unit becomes "". A trimmed "Hz" becomes "f  [Hz]", and "s" or "ms"
            // in any case becomes "t  [ms]"-style. Any other unit is kept as given.
            string strData = m_Information.m_strXUnit;

            if (string.IsNullOrEmpty(strData))
            {
                strData = "";
            }
            else if (strData.Trim() == "Hz")
            {
                strData = "f  [" + strData + "]";
            }
            else if (strData.Trim().ToLower() == "s" || strData.Trim().ToLower() == "ms")
            {
                strData = "t  [" + strData + "]";
            }

            m_PelsPosition.m_strXInfo = strData;

            int nDepartHz = 0;
            if (m_PelsPosition.m_vecXCoordPels.Count != 0)
            {
                nDepartHz = m_PelsPosition.m_vecXCoordPels[0].Height;
            }
            Point pt = Point.Empty;
            pt.X = m_LineArea.m_SingleRect.Left + m_LineArea.m_SingleRect.Width * 7 / 10;
            pt.Y = m_LineArea.GetFGraphBottom() + 4 + nDepartHz;

            // MeasureString only needs a Graphics, so a small scratch bitmap supplies one without
            // touching the screen.
            Bitmap tempBitmap = new Bitmap(30, 40);
            Graphics graphSouce = Graphics.FromImage(tempBitmap);
            SizeF size = graphSouce.MeasureString(strData, m_Graph.m_lfCoordX);
            int nXWidth = (int)size.Width;
            // The rectangle is reset first so that an empty label leaves a zero-size m_rtXUnit.
            m_PelsPosition.m_rtXUnit = new Rectangle(0, 0, 0, 0);

            if (strData != string.Empty)
            {
                int nXOffset, nXRight, nYRectTop, nYRectBottom;
                // Underside layout right-aligns horizontal text at m_FrbPoint: a 40x12 label with
                // m_FrbPoint at (500,300) gives the rectangle (460,300,40,12).
                if (true == m_MiddleData.m_bXUnitUnderside)
                {
                    nXRight = m_LineArea.m_FrbPoint.X;
                    nYRectTop = m_LineArea.m_FrbPoint.Y;
                    nXOffset = nXRight - (int)size.Width;
                    nYRectBottom = nYRectTop + (int)size.Height;
                }
                else
                {
                    // Otherwise the label stands vertically beside m_FrbPoint, with its width and
                    // height swapped: 40x12 text at (500,300) gives (500,260,12,40), and another
                    // 45 pixels higher when the X zoom control is shown.
                    nXOffset = m_LineArea.m_FrbPoint.X;
                    if (true == m_PelsPosition.m_bShowZoomX)
                        nYRectTop = m_LineArea.m_FrbPoint.Y - 45 - nXWidth;
                    else
                        nYRectTop = m_LineArea.m_FrbPoint.Y - nXWidth;
                    nXRight = nXOffset + (int)size.Height;
                    nYRectBottom = nYRectTop + nXWidth;
                }

                m_PelsPosition.m_rtXUnit = new Rectangle(nXOffset, nYRectTop, nXRight - nXOffset, nYRectBottom - nYRectTop);
            }

            graphSouce.Dispose();
        }
        protected virtual void CalYUnitPels()
        {

        }
        /// <summary>
        /// Pulls Left and Top up to at least the area's left and top, and forces the sizes into the
        /// range 1 to the area's width and height. It returns false only when a size had to be
        /// shrunk to fit.
        /// </summary>
        protected bool CheckYValid(ref int Left, ref int Top, ref int nYWidth, ref int nYHeight)
        {
            bool Result = true;
            if (Left < m_LineArea.m_SingleRect.Left)
            {
                Left = m_LineArea.m_SingleRect.Left;
            }
            if (Top < m_LineArea.m_SingleRect.Top)
            {
                Top = m_LineArea.m_SingleRect.Top;
            }
            if (nYWidth <= 0)
            {
                nYWidth = 1;
            }
            if (nYWidth > m_LineArea.m_SingleRect.Width)
            {
                nYWidth = m_LineArea.m_SingleRect.Width;
                Result = false;
            }
            if (nYHeight <= 0)
            {
                nYHeight = 1;
            }
            if (nYHeight > m_LineArea.m_SingleRect.Height)
            {
                nYHeight = m_LineArea.m_SingleRect.Height;
                Result = false;
            }
            return Result;
        }
    }
}
