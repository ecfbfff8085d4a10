/*
 * Formats the Y scale values as label text, measures each label's rectangle with a Graphics from
 * the window handle, and drops ticks whose labels would crowd. GetYValuePels runs GetAllDataRect,
 * which fills the strings and rectangles and removes irregular end ticks, then CheckVAYShowScale,
 * which picks one step and keeps every step-th label. m_aCoordScalePelsY is shared with the two
 * output lists and is edited so that all three stay index-aligned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


namespace Display
{
    public class CalYValuePels_VA_Common : CalYValuePels_Common
    {
        public override void GetYValuePels()
        {
            Graphics graph;

            // Clearing first means a missing handle or Graphics leaves no labels rather than stale
            // ones.
            m_PelsPosition.m_vecYCoordValue.Clear();
            m_PelsPosition.m_vecYCoordPels.Clear();

            if (m_hWnd == IntPtr.Zero)
                return;
            graph = Graphics.FromHwnd(m_hWnd);
            if (graph == null)
                return;

            GetAllDataRect(graph, ref m_PelsPosition.m_vecYCoordValue, ref m_PelsPosition.m_vecYCoordPels);

            // Must follow GetAllDataRect, since it reads the lists and pixel points as trimmed
            // there.
            CheckVAYShowScale(graph, ref m_PelsPosition.m_vecYCoordValue, ref m_PelsPosition.m_vecYCoordPels);

            graph.Dispose();


        }





        /// <summary>
        /// The last CalScaleValueRect argument is -1 for the first tick, 1 for the last and 0
        /// otherwise.
        /// </summary>
        protected void GetAllDataRect(Graphics graph, ref List<string> vData, ref List<Rectangle> vRect)
        {
            int nCenter;
            string str;
            Rectangle rect;
            int i, j;
            Point ptMax;
            Point ptMin;
            int nMaxHeight;
            List<Point> vDelPoint;
            int nDelete;

            vData.Clear();
            vRect.Clear();

            if (m_PelsPosition.m_aCoordScalePelsY.Count < 2)
            {
                return;
            }

            nCenter = m_PelsPosition.m_aCoordScalePelsY.Count;

            // Two ticks give no spacing to compare, so both are kept.
            if (nCenter == 2)
            {

                for (i = 0; i < nCenter; i += 1)
                {
                    str = m_GetStringValue.GetValue(m_PelsPosition.m_aCoordScaleY[i], m_Condition.m_nDigitsY, 0L);
                    vData.Add(str);
                    CalScaleValueRect(graph, str, m_PelsPosition.m_aCoordScalePelsY[i], 0, out rect);
                    vRect.Add(rect);
                }

                return;
            }

            ptMax = m_PelsPosition.m_aCoordScalePelsY[0];
            ptMin = m_PelsPosition.m_aCoordScalePelsY[nCenter - 1];
            nMaxHeight = int.MaxValue;
            vDelPoint = new List<Point>();

            for (i = 0; i < nCenter; i += 1)
            {
                str = m_GetStringValue.GetValue(m_PelsPosition.m_aCoordScaleY[i], m_Condition.m_nDigitsY, 0L);

                // The first tick is irregular when its step to the second value differs from the
                // next step, e.g. values 0, 3, 8. Its label is not kept, but its bottom becomes
                // the limit that later labels must not pass. Reading i + 2 is in range because
                // this path needs at least three ticks.
                if (i == 0)
                {
                    if (m_PelsPosition.m_aCoordScaleY[i + 2] - m_PelsPosition.m_aCoordScaleY[i + 1] != m_PelsPosition.m_aCoordScaleY[i + 1] - m_PelsPosition.m_aCoordScaleY[i])
                    {
                        CalScaleValueRect(graph, str, m_PelsPosition.m_aCoordScalePelsY[i], -1, out rect);
                        nMaxHeight = rect.Bottom;
                        vDelPoint.Add(ptMax);
                        continue;
                    }
                }

                // The last tick is likewise dropped, unmeasured, when its step differs from the
                // one before it.
                if (i == nCenter - 1)
                {
                    if (m_PelsPosition.m_aCoordScaleY[i - 1] - m_PelsPosition.m_aCoordScaleY[i - 2] != m_PelsPosition.m_aCoordScaleY[i] - m_PelsPosition.m_aCoordScaleY[i - 1])
                    {
                        vDelPoint.Add(ptMin);
                        continue;
                    }
                }

                if (i == 0)
                {
                    j = -1;
                }
                else if (i == nCenter - 1)
                {
                    j = 1;
                }
                else
                {
                    j = 0;
                }

                CalScaleValueRect(graph, str, m_PelsPosition.m_aCoordScalePelsY[i], j, out rect);
                // With a regular first tick the limit stays int.MaxValue and no label is dropped
                // here.
                if (rect.Bottom > nMaxHeight)
                {
                    vDelPoint.Add(m_PelsPosition.m_aCoordScalePelsY[i]);
                    continue;
                }

                vData.Add(str);
                vRect.Add(rect);
            }

            // Removing only after the loop keeps index i matched to m_aCoordScaleY while
            // iterating. Removal is by value, taking out the first equal Point.
            for (nDelete = 0; nDelete < vDelPoint.Count; nDelete += 1)
            {
                m_PelsPosition.m_aCoordScalePelsY.Remove(vDelPoint[nDelete]);
            }
        }

        /// <summary>
        /// Overlap is tested as the later rectangle's Bottom reaching the earlier one's Top.
        /// </summary>
        protected void CheckVAYShowScale(Graphics graph, ref List<string> vecData, ref List<Rectangle> vecRect)
        {
            int i;
            int j;
            int nCenter;
            int nNo;
            int nMax;
            bool bDelete;
            Dictionary<int, string> dicValue;
            Dictionary<int, Point> dicPoint;
            Dictionary<int, Rectangle> dicRect;

            int nMaxDraw;
            int nMinNo;
            List<Rectangle> vecOutRect;

            nCenter = vecRect.Count;
            if (nCenter <= 2)
            {
                return;
            }

            if (vecData.Count != vecRect.Count)
            {
                return;
            }

            // The dictionaries keep every label by original index while vecOutRect is the working
            // copy the three passes shrink.
            dicRect = new Dictionary<int, Rectangle>();
            vecOutRect = new List<Rectangle>();
            dicValue = new Dictionary<int, string>();
            dicPoint = new Dictionary<int, Point>();
            for (i = 0; i < nCenter; i += 1)
            {
                dicRect[i] = vecRect[i];
                vecOutRect.Add(vecRect[i]);
                dicValue[i] = vecData[i];
                dicPoint[i] = m_PelsPosition.m_aCoordScalePelsY[i];
            }

            // While the second label overlaps the first, drop it and grow the step; if labels 1
            // and 2 overlap label 0 but 3 does not, nMax ends at 3.
            nMax = 1;
            bDelete = vecOutRect[1].Bottom >= vecOutRect[0].Top;
            while (bDelete)
            {
                vecOutRect.RemoveAt(1);
                nMax++;
                bDelete = vecOutRect.Count > 2 && vecOutRect[1].Bottom >= vecOutRect[0].Top;
            }

            // Same test from the other end, dropping the next-to-last label while it overlaps the
            // last.
            nCenter = vecOutRect.Count;
            if (nCenter > 2)
            {
                nNo = 1;
                bDelete = vecOutRect[nCenter - 1].Bottom >= vecOutRect[nCenter - 2].Top;
                while (bDelete)
                {
                    vecOutRect.RemoveAt(vecOutRect.Count - 2);
                    nNo++;
                    bDelete = vecOutRect.Count > 2 && vecOutRect[vecOutRect.Count - 1].Bottom >= vecOutRect[vecOutRect.Count - 2].Top;
                }

                nMax = Math.Max(nMax, nNo);

                nCenter = vecOutRect.Count;
                if (nCenter > 2)
                {
                    // Tries steps 1, 2, 3 and so on, restarting with a larger step at the first
                    // overlap between a label and the one a step later.
                    nMaxDraw = 1;
                    bDelete = true;

                    while (bDelete)
                    {
                        bDelete = false;

                        for (j = 0; j < nCenter - 1; j += 1)
                        {
                            if (j % nMaxDraw != 0)
                            {
                                continue;
                            }

                            // Clamping checks the final short gap too; with 5 labels and step 3,
                            // pairs 0–3 and 3–4 are tested.
                            nMinNo = j + nMaxDraw;
                            if (nMinNo > nCenter - 1)
                            {
                                nMinNo = nCenter - 1;
                            }

                            if (vecOutRect[nMinNo].Bottom >= vecOutRect[j].Top)
                            {
                                nMaxDraw++;
                                bDelete = true;
                                break;
                            }
                        }
                    }

                    nMax = Math.Max(nMax, nMaxDraw);
                }
            }

            // Rebuilds from the saved originals, keeping indices 0, nMax, 2*nMax and so on; 7
            // labels with nMax 4 keep only 0 and 4.
            vecRect.Clear();
            vecData.Clear();
            m_PelsPosition.m_aCoordScalePelsY.Clear();

            nCenter = dicRect.Count;
            for (i = 0; i < nCenter; i += 1)
            {
                if (i % nMax != 0)
                {
                    continue;
                }

                vecRect.Add(dicRect[i]);
                vecData.Add(dicValue[i]);
                m_PelsPosition.m_aCoordScalePelsY.Add(dicPoint[i]);
            }
        }

    }
}
