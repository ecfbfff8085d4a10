/*
 * Thins out axis scale labels and tick points so that the text boxes drawn along a chart axis do
 * not overlap. The two CheckShowScale methods take label strings with their bounding rectangles by
 * reference. They keep the first and last label and then pick the smallest stride at which the
 * kept rectangles stop touching; the Y version also keeps the tick points in m_PelsPosition in
 * step. The two virtual methods work on the lists held by m_PelsPosition, first thinning long
 * lists by a stride of count/20 and then restoring the final entry. All of them rewrite the lists
 * in place, so callers see the thinned lists afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace Display
{
    #region Attribute Define...
    /// <summary>
    /// Holds references to the chart's drawing helpers and provides the scale-thinning steps that
    /// run on their data; of these fields, the methods here read and write only m_PelsPosition.
    /// </summary>
    public class CalValuePels
    {
        #region Field...
        /// <summary>
        /// 顯示物件句柄
        /// </summary>
        public IntPtr m_hWnd;
        public SingleLineArea m_LineArea;
        public Scale m_Scale;
        public MiddleData m_MiddleData;
        public GraphAttribute m_Graph;	
        /// <summary>
        /// Owns the label, rectangle and tick lists that CheckYShowScale, CheckXShowScaleValue and
        /// CheckXShowScaleLine edit in place through shared references.
        /// </summary>
        public PelsPosition m_PelsPosition;
        public Condition m_Condition;		
        public LineCoordData m_LineCoordData;
        public GetStringValue m_GetStringValue;	
        #endregion

        #region Function Define...

        #region CheckShowScale...
        /// <summary>
        /// Thins horizontal axis labels: vecData[i] is the text drawn in vecRect[i], and the
        /// overlap tests treat them as ordered left to right. Both lists are replaced by the kept
        /// subset. Two or fewer entries, or lists of different length, are left untouched.
        /// </summary>
        protected void CheckXShowScale(Graphics graph, ref List<string> vecData, ref List<Rectangle> vecRect)
        {
            int i, j, k, l;
            int nCntRect;
            List<Rectangle> m_TempVecRect;
            List<string> m_TempVecData;
            bool bResult;
            Rectangle m_LeftRect, m_RightRect;
            nCntRect = vecRect.Count;
            if (nCntRect <= 2)
            {
                return;
            }
            if (vecData.Count != vecRect.Count)
            {
                return;
            }
            // Works on copies so the ref lists can be cleared and refilled at the end.
            m_TempVecRect = new List<Rectangle>();
            m_TempVecData = new List<string>();
            for (i = 0; i < nCntRect; i++)
            {
                m_TempVecRect.Add(vecRect[i]);
                m_TempVecData.Add(vecData[i]);
            }
            #region 與左相比
            // The first label stays fixed; each neighbour that touches it (Left equal to Right
            // counts as touching) is dropped until a gap appears or only two remain.
            while (m_TempVecRect.Count > 2)//判斷與左邊Rect的矩形重疊的時候，刪除去掉該值
            {
                m_LeftRect = m_TempVecRect[0];
                m_RightRect = m_TempVecRect[1];
                if (m_RightRect.Left <= m_LeftRect.Right)
                {
                    m_TempVecRect.RemoveAt(1);
                    m_TempVecData.RemoveAt(1);
                }
                else
                {
                    break;
                }
            }
            #endregion
            // j is the stride between kept labels; 1 keeps every label.
            j = 1;
            #region 與右相比
            // Mirror of the loop above for the end: the last label stays fixed and the one before
            // it is dropped while the two touch.
            while (m_TempVecRect.Count > 2)//判斷與右邊Rect的矩形重疊的時候，刪除去掉該值
            {
                m_LeftRect = m_TempVecRect[m_TempVecRect.Count - 2];
                m_RightRect = m_TempVecRect[m_TempVecRect.Count - 1];
                if (m_RightRect.Left <= m_LeftRect.Right)
                {
                    m_TempVecRect.RemoveAt(m_TempVecRect.Count - 2);
                    m_TempVecData.RemoveAt(m_TempVecData.Count - 2);
                }
                else
                {
                    break;
                }
            }
            #endregion
            // Searches for the smallest stride j at which each kept label (indexes 0, j, 2j, ...)
            // clears the next kept one; l is clamped, so the final test is against the last label.
            // Example with 6 labels where 2 and 3 touch: j=1 fails at k=2, j becomes 2, and pairs
            // (0,2), (2,4), (4,5) are tested. Each failure restarts the scan from k=0.
            nCntRect = m_TempVecRect.Count;
            if (nCntRect > 2)
            {
                bResult = true;
                while (bResult)
                {
                    bResult = false;
                    for (k = 0; k < nCntRect - 1; k++)
                    {
                        if (0 != k % j)
                        {
                            continue;
                        }
                        l = k + j;
                        if (l > nCntRect - 1)
                        {
                            l = nCntRect - 1;
                        }
                        m_LeftRect = m_TempVecRect[k];
                        m_RightRect = m_TempVecRect[l];
                        if (m_RightRect.Left <= m_LeftRect.Right)
                        {
                            j++;
                            bResult = true;
                            break;
                        }
                    }
                }
            }
            // Rebuilds the caller's lists from the stride and always adds the last label, even
            // when its index is not a multiple of j; with j=2 and 6 labels this keeps indexes 0,
            // 2, 4, 5. If two or fewer labels remain after trimming, j is still 1 and all are
            // kept.
            vecRect.Clear();
            vecData.Clear();
            for (k = 0; k < nCntRect; k++)
            {
                if (0 == k % j || k == nCntRect - 1)
                {
                    vecRect.Add(m_TempVecRect[k]);
                    vecData.Add(m_TempVecData[k]);
                }
            }
        }

        /// <summary>
        /// Vertical counterpart of CheckXShowScale: a later rectangle counts as overlapping an
        /// earlier one when its Bottom reaches the earlier Top. The tick points in
        /// m_PelsPosition.m_aCoordScalePelsY are read by the same index, so that list needs at
        /// least as many entries as vecRect, and it is rewritten to match the kept labels.
        /// </summary>
        protected void CheckYShowScale(Graphics graph, ref List<string> vecData, ref List<Rectangle> vecRect)
        {
            int i, j, k, l;
            int nCntRect;
            List<Rectangle> m_TempVecRect;
            List<string> m_TempVecData;
            List<Point> m_TempVeccoordinates;
            bool bResult;
            Rectangle m_LeftRect, m_RightRect;
            nCntRect = vecRect.Count;
            if (nCntRect <= 2)
            {
                return;
            }
            if (vecData.Count != vecRect.Count)
            {
                return;
            }
            m_TempVecRect = new List<Rectangle>();
            m_TempVecData = new List<string>();
            m_TempVeccoordinates = new List<Point>();
            for (i = 0; i < nCntRect; i++)
            {
                m_TempVecRect.Add(vecRect[i]);
                m_TempVecData.Add(vecData[i]);
                // Index i pairs each label with its tick point; the removals below act on all
                // three lists together so they stay aligned.
                m_TempVeccoordinates.Add(m_PelsPosition.m_aCoordScalePelsY[i]);
            }
            #region 與最左邊的比較
            while (m_TempVecRect.Count > 2)
            {
                m_LeftRect = m_TempVecRect[0];
                m_RightRect = m_TempVecRect[1];
                // Same first-label trim as the X version, using the vertical overlap test.
                if (m_RightRect.Bottom >= m_LeftRect.Top)
                {
                    m_TempVecRect.RemoveAt(1);
                    m_TempVecData.RemoveAt(1);
                    m_TempVeccoordinates.RemoveAt(1);
                }
                else
                {
                    break;
                }
            }
            #endregion
            j = 1;
            #region 與最右邊的比較rect
            while (m_TempVecRect.Count > 2)
            {
                m_LeftRect = m_TempVecRect[m_TempVecRect.Count - 2];
                m_RightRect = m_TempVecRect[m_TempVecRect.Count - 1];
                if (m_RightRect.Bottom >= m_LeftRect.Top)
                {
                    m_TempVecRect.RemoveAt(m_TempVecRect.Count - 2);
                    m_TempVecData.RemoveAt(m_TempVecData.Count - 2);
                    m_TempVeccoordinates.RemoveAt(m_TempVeccoordinates.Count - 2);
                }
                else
                {
                    break;
                }
            }
            #endregion
            nCntRect = m_TempVecRect.Count;
            if (nCntRect > 2)
            {
                bResult = true;
                while (bResult)
                {
                    bResult = false;
                    for (k = 0; k < nCntRect - 1; k++)
                    {
                        if (0 != k % j)
                        {
                            continue;
                        }
                        l = k + j;
                        if (l > nCntRect - 1)
                        {
                            l = nCntRect - 1;
                        }
                        m_LeftRect = m_TempVecRect[k];
                        m_RightRect = m_TempVecRect[l];
                        if (m_RightRect.Bottom >= m_LeftRect.Top)
                        {
                            j++;
                            bResult = true;
                            break;
                        }
                    }
                }
            }
            // Clearing the whole shared tick list also drops any points beyond the original label
            // count.
            vecRect.Clear();
            vecData.Clear();
            m_PelsPosition.m_aCoordScalePelsY.Clear();
            for (k = 0; k < nCntRect; k++)
            {
                if (0 == k % j || k == nCntRect - 1)
                {
                    vecRect.Add(m_TempVecRect[k]);
                    vecData.Add(m_TempVecData[k]);
                    m_PelsPosition.m_aCoordScalePelsY.Add(m_TempVeccoordinates[k]);
                }
            }
        }
        #endregion

        #region CheckPaintYScale...
        /// <summary>
        /// Thins the X axis label text and rectangles held in m_PelsPosition, editing those lists
        /// through the local references. Null or empty lists end it early. Both lists are indexed
        /// by the same positions, so they are expected to be the same length.
        /// </summary>
        protected virtual void CheckXShowScaleValue(Graphics g)
        {
            List<string> vecstr;
            List<Rectangle> vecRect;
            string str;
            Rectangle rect;
            List<string> vecstrTemp;
            List<Rectangle> vecrectTemp;
            int i, j, nStep;
            bool bCheck;
            vecstr = m_PelsPosition.m_vecXCoordValue;
            vecRect = m_PelsPosition.m_vecXCoordPels;
            if (vecstr == null)
            {
                return;
            }
            if (vecstr.Count == 0)
            {
                return;
            }
            if (vecRect == null)
            {
                return;
            }
            if (vecRect.Count == 0)
            {
                return;
            }
            // The final label and its rectangle are saved before thinning so they can be put back
            // at the end.
            str = vecstr[vecstr.Count - 1];
            rect = vecRect[vecRect.Count - 1];
            vecstrTemp = new List<string>();
            vecrectTemp = new List<Rectangle>();
            // Lists of 20 or more are first cut to every nStep-th entry; for 45 labels nStep is 2,
            // and indexes 0, 2, ..., 44 remain (23 labels). Below 20, nStep is 0 and this step is
            // skipped, which also avoids a modulo by zero.
            nStep = vecstr.Count / 20;
            if (nStep > 0)
            {
                vecstrTemp.Clear();
                vecrectTemp.Clear();
                for (i = 0; i < vecstr.Count; i++)
                {
                    if (0 == i % nStep)
                    {
                        vecstrTemp.Add(vecstr[i]);
                        vecrectTemp.Add(vecRect[i]);
                    }
                }
                vecstr.Clear();
                vecRect.Clear();
                for (i = 0; i < vecrectTemp.Count; i++)
                {
                    vecstr.Add(vecstrTemp[i]);
                    vecRect.Add(vecrectTemp[i]);
                }
            }
            //除去矩形與矩形相交的數值
            bCheck = true;
            // While any neighbouring pair overlaps, every odd index is dropped, halving the list:
            // 23 labels become 12, then 6, and so on, until no pair overlaps or one label is left.
            // The test is strict, so touching edges are allowed here, unlike in CheckXShowScale.
            while (bCheck)
            {
                bCheck = false;
                for (i = 0; i < vecRect.Count - 1; i++)
                {
                    if (vecRect[i].Right > vecRect[i + 1].Left)
                    {
                        bCheck = true;
                        break;
                    }
                }
                if (bCheck)
                {
                    vecstrTemp.Clear();
                    vecrectTemp.Clear();
                    for (j = 0; j < vecRect.Count; j++)
                    {
                        if (0 == j % 2)
                        {
                            vecstrTemp.Add(vecstr[j]);
                            vecrectTemp.Add(vecRect[j]);
                        }
                    }
                    vecstr.Clear();
                    vecRect.Clear();
                    for (j = 0; j < vecrectTemp.Count; j++)
                    {
                        vecstr.Add(vecstrTemp[j]);
                        vecRect.Add(vecrectTemp[j]);
                    }
                }
            }
            // If the saved last label text is no longer present, the current last entry is
            // replaced by it, so the axis ends on its final value. The test compares strings, so
            // an equal label elsewhere in the list also counts as present.
            if (!vecstr.Contains(str))
            {
                vecstr.RemoveAt(vecstr.Count - 1);
                vecRect.RemoveAt(vecRect.Count - 1);
                vecstr.Add(str);
                vecRect.Add(rect);
            }
        }
        #endregion

        #region CheckShowScaleLine...
        /// <summary>
        /// Thins the X axis tick points in m_PelsPosition.m_aCoordScalePelsX in place by the same
        /// count/20 stride used for the labels, without any overlap check.
        /// </summary>
        protected virtual void CheckXShowScaleLine(Graphics g)
        {
            List<Point> vecPoint;
            Point pt;
            List<Point> vectPoint;
            int i, nend;
            vecPoint = m_PelsPosition.m_aCoordScalePelsX;
            if (vecPoint == null)
            {
                return;
            }
            if (vecPoint.Count == 0)
            {
                return;
            }
            pt = vecPoint[vecPoint.Count - 1];
            vectPoint = new List<Point>();
            nend = vecPoint.Count / 20;
            if (nend > 0)
            {
                vectPoint.Clear();
                for (i = 0; i < vecPoint.Count; i++)
                {
                    if (0 == i % nend)
                    {
                        vectPoint.Add(vecPoint[i]);
                    }
                }
                vecPoint.Clear();
                for (i = 0; i < vectPoint.Count; i++)
                {
                    vecPoint.Add(vectPoint[i]);
                }
            }
            // Unlike the label method, the last point is appended rather than swapped in. For
            // example, 50 points give a stride of 2 and keep indexes 0 to 48; point 49 is then
            // added, for 26 in total. Point equality compares X and Y, so a duplicate of the last
            // point elsewhere stops the append.
            if (!vecPoint.Contains(pt))
            {
                vecPoint.Add(pt);
            }
        }
        #endregion
        #endregion
    }
    #endregion
}
