/*
 * Turns a list of sample indices from m_Information.m_aValleyList into a valley table. Each
 * in-range index becomes a data coordinate, then a screen point through CalXPels and CalYPels,
 * then a padded text row, and GDI+ measures the rows to give the table's pixel size. The Set
 * methods, plus the public m_hWnd and m_GetXStringValue fields, must be filled before
 * CalValleyPels runs. All results go into the shared PelsPosition object. For time signals, X
 * comes from an evenly spaced axis built here instead of from LineCoordData.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Display;


namespace Display
{
    public class CalValleyListPels
    {
        public IntPtr m_hWnd;
        public CalXPels m_CalXPels;
        public CalYPels m_CalYPels;
        public PelsPosition m_PelsPosition;
        public Condition m_Condition;
        public GraphAttribute m_GraphAttri;
        public Information m_Information;
        public LineCoordData m_LineCoordData;
        /// <summary>
        /// Formats X values for the table; no setter assigns it here, so it must be set directly
        /// before CalValleyPels.
        /// </summary>
        public GetStringValue m_GetXStringValue;

        /// <summary>
        /// Set by SetMiddleData; when true, CalValleyPels builds m_XLineCoordData and reads X
        /// through GetXData.
        /// </summary>
        public bool m_IsTimeSignal;
        /// <summary>
        /// One X value per Y sample, rebuilt by CreateTimeSignalXLineCoord on every time-signal
        /// calculation.
        /// </summary>
        public float[] m_XLineCoordData;

        public void SetPelsPosition(PelsPosition PelsPosition)
        {
            m_PelsPosition = PelsPosition;
        }
        public void SetCalXPels(CalXPels CalXPels)
        {
            m_CalXPels = CalXPels;
        }

        public void SetCalYPels(CalYPels CalYPels)
        {
            m_CalYPels = CalYPels;
        }

        public void SetLineCoordData(LineCoordData Data)
        {
            m_LineCoordData = Data;
        }

        public void SetMiddleData(Condition Condition)
        {
            m_Condition = Condition;

            //time signal is yes or no
            m_IsTimeSignal = Condition.m_YSignalType == 1;
        }

        public void SetGraphAttribute(GraphAttribute Graph)
        {
            m_GraphAttri = Graph;
        }

        public void SetInformation(Information Information)
        {
            m_Information = Information;
        }
        //value data
        protected void GetValleyListStringValue(ref List<string> vecValueX, ref List<string> vecValueY)
        {
            // Makes one X and one Y string per stored valley coordinate, so both lists stay
            // index-aligned with m_aValleyCoordValue and with the pixel list.
            List<DbPOS> aCoordValue = m_PelsPosition.m_aValleyCoordValue;
            int nMarkCount = m_PelsPosition.m_aValleyCoordValue.Count;
            string strYDigit = string.Format("{0:d}", m_Condition.m_nDigitsY);
            string strValue;

            strYDigit = "{0:f" + strYDigit + "}";
            string strYSciDigit = "{0:e" + m_Condition.m_nDigitsY + "}";

            vecValueX = new List<string>();
            vecValueY = new List<string>();

            //string
            for (int i = 0; i < nMarkCount; i++)
            {
                strValue = m_GetXStringValue.GetValue(aCoordValue[i].x, m_Condition.m_nDigitsX, 0);
                vecValueX.Add(strValue);

                // Switches to scientific notation when |y| is above 100000 or below 0.00001, which
                // includes y = 0; with m_nDigitsY = 3, 12.5 gives "12.500" but 0 goes through
                // "{0:e3}".
                if (Math.Abs(aCoordValue[i].y) > 100000.0 || Math.Abs(aCoordValue[i].y) < 0.00001)
                {
                    vecValueY.Add(string.Format(strYSciDigit, aCoordValue[i].y));
                }
                else
                {
                    vecValueY.Add(string.Format(strYDigit, aCoordValue[i].y));
                }

            }//end of for i
        }

        protected int GetStringMaxLength(ref List<string> vecValue)
        {
            // Returns 0 for an empty list; the result is the base of the column padding widths in
            // CalValleyPels.
            if (vecValue.Count == 0)
                return 0;
            //temp value
            string strValue = vecValue[0];
            int nMaxLength = strValue.Length;

            foreach (string u in vecValue)
            {
                if (u.Length > nMaxLength)
                    nMaxLength = u.Length;
            }

            return nMaxLength;
        }

        public void CalValleyPels()
        {
            if (m_PelsPosition == null || m_CalXPels == null || m_CalYPels == null)
                return;
            if (m_Information == null)
                return;
            if (m_LineCoordData == null)
                return;

            // Results are reset before the empty-list check, so an empty valley list leaves no
            // rows and a zero size rather than the previous table.
            m_PelsPosition.m_aValleyCoordValue.Clear();
            m_PelsPosition.m_aValleyPelsValue.Clear();
            m_PelsPosition.m_vecValleyValue.Clear();
            m_PelsPosition.m_nValleyWidth = 0;
            m_PelsPosition.m_nValleyHeigth = 0;

            int i, nMarkCount = m_Information.m_aValleyList.Length;

            if (nMarkCount <= 0)
                return;

            //header
            m_PelsPosition.m_aValleyCoordValue = new List<DbPOS>();
            m_PelsPosition.m_aValleyCoordValue.Capacity = nMarkCount;

            long nData = 0;
            int nCount = m_LineCoordData.Length;
            long[] aValleyList = m_Information.m_aValleyList;

            if (m_IsTimeSignal)
                CreateTimeSignalXLineCoord();

            List<DbPOS> vecValleyMarkCoord = m_PelsPosition.m_aValleyCoordValue;
            int nXCount = 0;
            DbPOS aCoordValue = new DbPOS();

            for (i = 0; i < nMarkCount; i++)
            {
                nData = aValleyList[i];

                // Indices outside the Y data are dropped and the kept coordinates are packed
                // together, so nXCount can be smaller than nMarkCount.
                if (nData < 0)
                    continue;

                if (nData >= nCount)
                    continue;

                if (m_IsTimeSignal)
                {
                    aCoordValue.x = GetXData(nData);
                }
                else
                {
                    aCoordValue.x = m_LineCoordData.GetXData(nData);
                }
                aCoordValue.y = m_LineCoordData.m_aYLineCoordData[nData];

                vecValleyMarkCoord.Add(aCoordValue);
                nXCount++;
            }

            m_PelsPosition.m_aValleyPelsValue = new List<Point>();
            m_PelsPosition.m_aValleyPelsValue.Capacity = nXCount;

            List<Point> vecValleyPels = m_PelsPosition.m_aValleyPelsValue;
            Point aPels = Point.Empty;

            // Only the nXCount kept coordinates get screen points, in the same order as the
            // coordinate list.
            for (i = 0; i < nXCount; i++)
            {
                aPels.X = m_CalXPels.GetXAxisScreenPosition(vecValleyMarkCoord[i].x);
                aPels.Y = m_CalYPels.GetYAxisScreenPosition(vecValleyMarkCoord[i].y);
                vecValleyPels.Add(aPels);
            }

            List<string> vecValueX = null;
            List<string> vecValueY = null;

            GetValleyListStringValue(ref vecValueX, ref vecValueY);

            int nMaxLengthX = GetStringMaxLength(ref vecValueX);
            int nMaxLengthY = GetStringMaxLength(ref vecValueY);
            // The X column gets four spaces of slack and Y three; a longest X of "12.34" gives
            // nGapX 9, so a row reads "01   12.34    " followed by Y.
            int nGapX = nMaxLengthX + 4;
            int nGapY = nMaxLengthY + 3;

            string strData = "Valley#X";
            int nHeadIdx;

            // The header pads "Valley#X" with the same width as the X column plus four more
            // spaces, so "Y" sits roughly above the Y values.
            for (nHeadIdx = 0; nHeadIdx < nMaxLengthX + 4; nHeadIdx++)
            {
                strData += " ";
            }

            strData += "    ";	//space
            strData += "Y";		//one unit
            m_PelsPosition.m_vecValleyValue.Add(strData);

            int nGap;

            for (i = 0; i < nXCount; i++)
            {
                // Rows are numbered from 01 by their position among kept indices, not by their
                // place in m_aValleyList.
                strData = string.Format("{0:d2}", i + 1);
                strData += "   ";
                strData += vecValueX[i];

                for (nGap = vecValueX[i].Length; nGap < nGapX; nGap++)
                {
                    strData += " ";
                }

                strData += vecValueY[i];

                for (nGap = vecValueY[i].Length; nGap < nGapY; nGap++)
                {
                    strData += " ";
                }

                m_PelsPosition.m_vecValleyValue.Add(strData);
            }

            // One "No Valley" row per dropped index keeps the row count equal to nMarkCount. These
            // rows are numbered after the valid ones: three indices with one out of range give 01,
            // 02, then "03   No Valley".
            for (i = nXCount; i < nMarkCount; i++)
            {
                strData = string.Format("{0:d2}", i + 1);
                strData += "   ";
                strData += "No Valley";
                m_PelsPosition.m_vecValleyValue.Add(strData);
            }

            Graphics pGraphics = Graphics.FromHwnd(m_hWnd);

            if (pGraphics == null) return;

            int nMarkerNameMaxWidth = 0;
            int nRowHeight = 0;

            // The header is measured with the title font and the other rows with the stat font,
            // because they are presumably drawn with those fonts.
            SizeF aHeadSizeF = pGraphics.MeasureString(m_PelsPosition.m_vecValleyValue[0], m_GraphAttri.m_lfInfoTitle);
            Size aHeadSize = aHeadSizeF.ToSize();
            int nHeadWidth = aHeadSize.Width;
            int nHeadHeight = aHeadSize.Height;

            for (i = 1; i < m_PelsPosition.m_vecValleyValue.Count; i++)
            {
                SizeF aRowSizeF = pGraphics.MeasureString(m_PelsPosition.m_vecValleyValue[i], m_GraphAttri.m_lfStat);
                Size aRowSize = aRowSizeF.ToSize();
                // Only the last measured row height survives the loop, and the table height uses
                // it for every row.
                nRowHeight = aRowSize.Height;

                if (nMarkerNameMaxWidth < aRowSize.Width)
                    nMarkerNameMaxWidth = aRowSize.Width;
            }

            m_PelsPosition.m_nValleyWidth = Math.Max(nMarkerNameMaxWidth, nHeadWidth) + 5;
            // Header height plus rows times the row height: a header of 20 with three rows of 15
            // gives 20 + 15 * 3 = 65. The width is the widest row or header plus 5.
            m_PelsPosition.m_nValleyHeigth = nHeadHeight + nRowHeight * (m_PelsPosition.m_vecValleyValue.Count - 1);

            pGraphics.Dispose();
        }


        private void CreateTimeSignalXLineCoord()
        {
            int i;

            // Sized to the Y data so every valid index from CalValleyPels has an X value.
            m_XLineCoordData = new float[m_LineCoordData.m_aYLineCoordData.Length];

            for (i = 0; i <= m_LineCoordData.m_aYLineCoordData.Length - 1; i++)
            {
                // Each X is m_dbXFirstData + m_dbDelta * i, so a delta of 0.5 and a first value of
                // 10 give 12 at index 4.
                m_XLineCoordData[i] = (float)(m_LineCoordData.m_dbDelta * i + m_LineCoordData.m_dbXFirstData);
            }

        }
        #region GetXData
        public float GetXData(long nIndex)
        {
            // Returns 0 when no axis has been built. A negative index returns the first value, and
            // an index past the end returns 0.
            if (m_XLineCoordData == null || (m_XLineCoordData.Length == 0))
                return 0;

            if (nIndex < 0)
                return m_XLineCoordData[0];
            else
            {
                if (nIndex >= m_XLineCoordData.Length)
                    return 0;

                return m_XLineCoordData[nIndex];
            }
        }
        #endregion
    }//end of class
}
