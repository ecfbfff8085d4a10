/*
 * Turns a line's Y samples into screen pixel points, cutting long data down to a minimum and
 * maximum per bucket so roughly 2000 buckets cover the visible span. CalSamplePelsData converts
 * one incoming chunk starting at a sample index, and joins it to the last point already stored in
 * m_PelsPosition.m_aLinePelsData. CalLinePelsData rebuilds that stored array from the whole of
 * m_LineCoordData. It splits the data at the missing-data runs listed in m_lstNoDataInfo and
 * records where each gap falls in m_PelsPosition.m_lstPelsNoDataPos. Both methods map positions
 * through m_CalXPels and m_CalYPels, so those mappers must be set before either is called.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Algorithm;
using System.Runtime.CompilerServices;

namespace Display
{
    /// <summary>
    /// Variant of the boundary pixel calculator whose decimation keeps two points per bucket, the
    /// minimum and the maximum in the order they occur, so spikes stay visible after down-sampling.
    /// </summary>
    public class CalTimeLinePels_DoubleBoundary : CalTimeLinePels_Boundary
    {
        /// <summary>
        /// Converts aYData, whose first sample sits at index nStartPos of the series, into screen
        /// points in aSamplePelsData; X comes from m_dbXFirstData plus index times m_dbDelta, not
        /// from aXData. Returns true when the output begins with the last previously stored point,
        /// so the caller can draw the new chunk joined to the existing line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool CalSamplePelsData(int nStartPos, float[] aXData, double[] aYData, out Point[] aSamplePelsData)
        {
            int nDataCount = aYData.Length;
            bool bRet = false;
            long lScreenDataCount = m_LineCoordData.m_Position.ScreenDataCount;
            // Integer samples per pixel slot; below 2000 visible samples this is 0 and is raised
            // to 1, which selects the plain per-sample path.
            long lPerPelsData = lScreenDataCount / 2000;
            if (lPerPelsData <= 0)
                lPerPelsData = 1;
            double dStartArgument = m_LineCoordData.m_dbXFirstData;
            double dArgument = dStartArgument;
            int nOffset = 0;

            // At most one sample per slot: every sample becomes its own point and nothing is
            // decimated.
            if (lPerPelsData == 1)
            {
                if (m_PelsPosition.m_aLinePelsData == null || m_PelsPosition.m_aLinePelsData.Length == 0)
                {
                    aSamplePelsData = new Point[nDataCount];
                }
                else
                {
                    //接上一段的最后一个点
                    aSamplePelsData = new Point[nDataCount + 1];
                    // Slot 0 repeats the previous segment's last point, so every new point is
                    // written one index later through nOffset.
                    aSamplePelsData[0] = m_PelsPosition.m_aLinePelsData[m_PelsPosition.m_aLinePelsData.Length - 1];
                    nOffset++;
                    bRet = true;
                }
                // Moves the X argument to the chunk's first sample so its points line up with the
                // whole series.
                dArgument += nStartPos * m_LineCoordData.m_dbDelta;
                for (int i = 0; i < nDataCount; i++)
                {
                    aSamplePelsData[nOffset + i].X = m_CalXPels.GetXAxisScreenPosition(dArgument);
                    aSamplePelsData[nOffset + i].Y = m_CalYPels.GetYAxisScreenPosition(aYData[i]);
                    dArgument += m_LineCoordData.m_dbDelta;
                }
                return bRet;
            }

            // Each group emits two points, so doubling the group size keeps the point count near
            // ScreenDataCount / lPerPelsData; e.g. 10000 visible samples gives 5 per slot, groups
            // of 10, 1000 groups and 2000 points.
            lPerPelsData *= 2;
            // Only complete groups are counted here; a partial tail gets its own pair of slots
            // below.
            long lGroupCount = nDataCount / lPerPelsData;
            if (m_PelsPosition.m_aLinePelsData != null && m_PelsPosition.m_aLinePelsData.Length != 0)
            {
                nOffset = 1;
                bRet = true;
            }
            // Example: 25 samples in groups of 10 gives 2 full groups plus a 5-sample tail, so 6
            // slots, or 7 with the joining point.
            if (nDataCount % lPerPelsData != 0)
            {
                aSamplePelsData = new Point[(lGroupCount + 1) * 2 + nOffset];
            }
            else
            {
                aSamplePelsData = new Point[lGroupCount * 2 + nOffset];
            }
            if (nOffset == 1)
            {
                aSamplePelsData[0] = m_PelsPosition.m_aLinePelsData[m_PelsPosition.m_aLinePelsData.Length - 1];
            }

            int nDataPos = 0;
            DPOS markMaxPos = new DPOS();
            DPOS markMinPos = new DPOS();
            // The <= lets a partial tail group run; when the count divides evenly the extra pass
            // stops at the break because every sample has been used.
            for (int nGroup = 0; nGroup * lPerPelsData <= nDataCount; nGroup++)
            {
                long lMaxPos = 0;
                long lMinPos = 0;
                if (nDataPos >= nDataCount)
                    break;
                // The argument is recomputed from the absolute index at each group start, so
                // rounding from the per-sample increments does not build up across groups.
                dArgument = dStartArgument + (nDataPos + nStartPos) * m_LineCoordData.m_dbDelta;
                markMaxPos.x = dArgument;
                markMaxPos.y = aYData[nDataPos];
                markMinPos.x = dArgument;
                markMinPos.y = aYData[nDataPos];

                // Full group; the first sample is compared against itself, so a flat group keeps
                // both marks at offset 0.
                if ((nGroup + 1) * lPerPelsData <= nDataCount)
                {
                    for (long j = 0; j < lPerPelsData; j++)
                    {
                        // The else-if means one sample can update only one mark, and strict
                        // comparisons keep the first occurrence on ties.
                        if (markMaxPos.y < aYData[nDataPos])
                        {
                            markMaxPos.x = dArgument;
                            markMaxPos.y = aYData[nDataPos];
                            lMaxPos = j;
                        }
                        else if (markMinPos.y > aYData[nDataPos])
                        {
                            markMinPos.x = dArgument;
                            markMinPos.y = aYData[nDataPos];
                            lMinPos = j;
                        }
                        dArgument += m_LineCoordData.m_dbDelta;
                        nDataPos++;
                    }
                }
                else
                {
                    //最后一组数据不足一个间隔
                    for (long j = 0; nDataPos < nDataCount; j++)
                    {
                        if (markMaxPos.y < aYData[nDataPos])
                        {
                            markMaxPos.x = dArgument;
                            markMaxPos.y = aYData[nDataPos];
                            lMaxPos = j;
                        }
                        else if (markMinPos.y > aYData[nDataPos])
                        {
                            markMinPos.x = dArgument;
                            markMinPos.y = aYData[nDataPos];
                            lMinPos = j;
                        }
                        dArgument += m_LineCoordData.m_dbDelta;
                        nDataPos++;
                    }
                }

                //按出现的先后顺序放入最小值和最大值
                if (lMinPos <= lMaxPos)
                {
                    // Min comes first when it occurred no later than the max, and also on a tie
                    // such as a flat group, so the line follows the real order of the data inside
                    // the bucket.
                    aSamplePelsData[nGroup * 2 + nOffset].X = m_CalXPels.GetXAxisScreenPosition(markMinPos.x);
                    aSamplePelsData[nGroup * 2 + nOffset].Y = m_CalYPels.GetYAxisScreenPosition(markMinPos.y);
                    aSamplePelsData[nGroup * 2 + 1 + nOffset].X = m_CalXPels.GetXAxisScreenPosition(markMaxPos.x);
                    aSamplePelsData[nGroup * 2 + 1 + nOffset].Y = m_CalYPels.GetYAxisScreenPosition(markMaxPos.y);
                }
                else
                {
                    aSamplePelsData[nGroup * 2 + nOffset].X = m_CalXPels.GetXAxisScreenPosition(markMaxPos.x);
                    aSamplePelsData[nGroup * 2 + nOffset].Y = m_CalYPels.GetYAxisScreenPosition(markMaxPos.y);
                    aSamplePelsData[nGroup * 2 + 1 + nOffset].X = m_CalXPels.GetXAxisScreenPosition(markMinPos.x);
                    aSamplePelsData[nGroup * 2 + 1 + nOffset].Y = m_CalYPels.GetYAxisScreenPosition(markMinPos.y);
                }
            }
            return bRet;
        }
        /// <summary>
        /// Rebuilds m_PelsPosition.m_aLinePelsData from all data in m_LineCoordData and refills
        /// m_lstPelsNoDataPos with the point indices where missing-data gaps start.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalLinePelsData()
        {
            // Reference-line pixels are computed first, so they are refreshed even when the checks
            // below return early.
            CalReferenceLinePels();
            // The direction mode has its own calculation and skips the rest of this method.
            if (m_PelsPosition.m_bDirection)
            {
                CalLineDirectionPelsData();
                return;
            }
            if (m_CalXPels == null || m_CalYPels == null || m_PelsPosition == null || m_LineCoordData == null)
                return;
            if (m_Scale == null)
                return;
            // Called before m_lstNoDataInfo is read below.
            GetRelativeNoDataInfoForLineDataCopy();

            long lScreenDataCount = m_LineCoordData.m_Position.ScreenDataCount;
            long lDataCount = m_LineCoordData.Length;
            if (lDataCount == 0)
            {
                m_PelsPosition.m_aLinePelsData = new Point[0];
                return;
            }
            // Unlike CalSamplePelsData, the start here includes m_dbDataOffset.
            double dStartArgument = m_LineCoordData.m_dbXFirstData + m_LineCoordData.m_dbDataOffset;
            double dArgument = dStartArgument;
            int nPelsCount = 0;

            // With no more than 2000 visible samples, each sample becomes one point and only the
            // gaps are left out.
            if (lScreenDataCount <= 2000)
            {
                //当前屏幕数据不多，画出所有数据点
                List<Point> ListPoints = new List<Point>();
                if (m_PelsPosition.m_lstPelsNoDataPos != null)
                {
                    m_PelsPosition.m_lstPelsNoDataPos.Clear();
                }
                for (long i = 0; i < lDataCount; i++)
                {
                    // Gap entries are used from the front and removed, so they must be sorted by
                    // ascending nTotalDataPos; a gap is found only when i lands exactly on its
                    // start.
                    if (m_lstNoDataInfo != null && m_lstNoDataInfo.Count > 0 && m_lstNoDataInfo[0].nTotalDataPos == i)
                    {
                        //跳过缺失部分
                        i += m_lstNoDataInfo[0].nPerDataCount;
                        // The -- cancels the loop's ++, so the next pass starts at the first
                        // sample after the gap.
                        i--;
                        // Advances X across the skipped samples so later points keep their place
                        // on the time axis.
                        dArgument += m_LineCoordData.m_dbDelta * m_lstNoDataInfo[0].nPerDataCount;
                        // Stores the index of the next point, which is where the drawn line should
                        // break.
                        m_PelsPosition.m_lstPelsNoDataPos.Add(nPelsCount);
                        m_lstNoDataInfo.RemoveAt(0);
                    }
                    else
                    {
                        // With m_bUseDelta, X is built from start plus delta steps; otherwise it
                        // is read from the per-sample X array.
                        if (m_bUseDelta)
                        {
                            ListPoints.Add(new Point
                            {
                                X = m_CalXPels.GetXAxisScreenPosition(dArgument),
                                Y = m_CalYPels.GetYAxisScreenPosition(m_LineCoordData.m_aValrolorYLineCoordData[i])
                            });
                        }
                        else
                        {
                            ListPoints.Add(new Point
                            {
                                X = m_CalXPels.GetXAxisScreenPosition(m_LineCoordData.m_aXLineCoordData[i]),
                                Y = m_CalYPels.GetYAxisScreenPosition(m_LineCoordData.m_aValrolorYLineCoordData[i])
                            });
                        }
                        dArgument += m_LineCoordData.m_dbDelta;
                        nPelsCount++;
                    }
                }
                m_PelsPosition.m_aLinePelsData = ListPoints.ToArray();
            }
            else
            {
                //数据点降采样，每个间隔取最大值和最小值
                double dPerPelsData = lScreenDataCount / 2000d;
                // Dense case: dPerPelsData may be fractional, e.g. 5000 visible samples gives 2.5
                // samples per slot.
                long lStart = 0;
                long lEnd = 0;
                long lMaxPos = 0;
                long lMinPos = 0;
                long lSegmentStart = 0;
                long lSegmentCount = 0;
                int nPelsSegment = 0;
                List<Point> pelsList = new List<Point>();
                DPOS markMaxPos = new DPOS();
                DPOS markMinPos = new DPOS();
                // In this branch gap entries are only read, not removed, and the data between gaps
                // is reduced one segment at a time.
                if (m_PelsPosition.m_lstPelsNoDataPos != null)
                {
                    m_PelsPosition.m_lstPelsNoDataPos.Clear();
                }

                if (m_lstNoDataInfo != null && m_lstNoDataInfo.Count > 0)
                {
                    for (int nNoDataPos = 0; nNoDataPos < m_lstNoDataInfo.Count; nNoDataPos++)
                    {
                        //得到一个数据段
                        lSegmentCount = m_lstNoDataInfo[nNoDataPos].nTotalDataPos - lSegmentStart;
                        // Bucket count for the segment is rounded down but kept at 1, so a short
                        // segment still draws its min and max.
                        nPelsSegment = (int)(lSegmentCount / dPerPelsData);
                        if (nPelsSegment == 0)
                        {
                            //此段数据不足一个间隔
                            nPelsSegment = 1;
                        }
                        for (int j = 0; j < nPelsSegment; j++)
                        {
                            // Bucket edges come from the fractional step and are inclusive, so
                            // neighbours share their boundary sample; with a step of 2.5 and 12
                            // samples the buckets are 0..2, 2..5, 5..7 and 7..10.
                            lStart = (long)(j * dPerPelsData);
                            lEnd = (long)((j + 1) * dPerPelsData);
                            // Clamping keeps the bucket inside the segment; a segment shorter than
                            // one step becomes a single bucket from 0 to its last sample.
                            if (lEnd >= lSegmentCount - 1)
                                lEnd = lSegmentCount - 1;
                            // lStart and lEnd are relative to the segment, so every array read
                            // adds lSegmentStart.
                            dArgument = m_bUseDelta ? dStartArgument + m_LineCoordData.m_dbDelta * (lSegmentStart + lStart) : m_LineCoordData.m_aXLineCoordData[lSegmentStart + lStart];
                            markMaxPos.x = dArgument;
                            markMaxPos.y = m_LineCoordData.m_aValrolorYLineCoordData[lSegmentStart + lStart];
                            markMinPos.x = dArgument;
                            markMinPos.y = m_LineCoordData.m_aValrolorYLineCoordData[lSegmentStart + lStart];
                            lMaxPos = lStart;
                            lMinPos = lStart;
                            // Unlike CalSamplePelsData, two separate ifs are used here, so one
                            // sample can become both the max and the min.
                            for (long k = lStart; k <= lEnd; k++)
                            {
                                // Without delta mode X is reloaded from the array for each sample,
                                // so the += step at the end of the loop has no effect.
                                if (!m_bUseDelta)
                                    dArgument = m_LineCoordData.m_aXLineCoordData[lSegmentStart + k];
                                if (m_LineCoordData.m_aValrolorYLineCoordData[lSegmentStart + k] > markMaxPos.y)
                                {
                                    markMaxPos.x = dArgument;
                                    markMaxPos.y = m_LineCoordData.m_aValrolorYLineCoordData[lSegmentStart + k];
                                    lMaxPos = k;
                                }
                                if (m_LineCoordData.m_aValrolorYLineCoordData[lSegmentStart + k] < markMinPos.y)
                                {
                                    markMinPos.x = dArgument;
                                    markMinPos.y = m_LineCoordData.m_aValrolorYLineCoordData[lSegmentStart + k];
                                    lMinPos = k;
                                }
                                dArgument += m_LineCoordData.m_dbDelta;
                            }
                            // Same first-occurrence ordering rule as in CalSamplePelsData, with
                            // min first on a tie.
                            if (lMinPos <= lMaxPos)
                            {
                                pelsList.Add(new Point
                                {
                                    X = m_CalXPels.GetXAxisScreenPosition(markMinPos.x),
                                    Y = m_CalYPels.GetYAxisScreenPosition(markMinPos.y)
                                });
                                nPelsCount++;
                                pelsList.Add(new Point
                                {
                                    X = m_CalXPels.GetXAxisScreenPosition(markMaxPos.x),
                                    Y = m_CalYPels.GetYAxisScreenPosition(markMaxPos.y)
                                });
                                nPelsCount++;
                            }
                            else
                            {
                                pelsList.Add(new Point
                                {
                                    X = m_CalXPels.GetXAxisScreenPosition(markMaxPos.x),
                                    Y = m_CalYPels.GetYAxisScreenPosition(markMaxPos.y)
                                });
                                nPelsCount++;
                                pelsList.Add(new Point
                                {
                                    X = m_CalXPels.GetXAxisScreenPosition(markMinPos.x),
                                    Y = m_CalYPels.GetYAxisScreenPosition(markMinPos.y)
                                });
                                nPelsCount++;
                            }
                        }
                        //跳过缺失部分，记录缺失位置
                        lSegmentStart = m_lstNoDataInfo[nNoDataPos].nTotalDataPos + m_lstNoDataInfo[nNoDataPos].nPerDataCount;
                        // nPelsCount now equals the number of points already added, so the stored
                        // value is the index of the first point after the gap.
                        m_PelsPosition.m_lstPelsNoDataPos.Add(nPelsCount);
                    }
                }

                //最后一段数据
                lSegmentCount = lDataCount - lSegmentStart;
                // Covers the data after the last gap, or all the data when there are no gaps; zero
                // means a gap reached the end of the data.
                if (lSegmentCount > 0)
                {
                    // Same bucketing as the segments before gaps, now applied from lSegmentStart
                    // to the end of the data.
                    nPelsSegment = (int)(lSegmentCount / dPerPelsData);
                    if (nPelsSegment == 0)
                    {
                        nPelsSegment = 1;
                    }
                    for (int j = 0; j < nPelsSegment; j++)
                    {
                        // Bucket edges are rounded down from the fractional step just as in the
                        // loop above.
                        lStart = (int)(j * dPerPelsData);
                        lEnd = (int)((j + 1) * dPerPelsData);
                        if (lEnd >= lSegmentCount - 1)
                            lEnd = lSegmentCount - 1;
                        dArgument = m_bUseDelta ? dStartArgument + m_LineCoordData.m_dbDelta * (lSegmentStart + lStart) : m_LineCoordData.m_aXLineCoordData[lSegmentStart + lStart];
                        markMaxPos.x = dArgument;
                        markMaxPos.y = m_LineCoordData.m_aValrolorYLineCoordData[lSegmentStart + lStart];
                        markMinPos.x = dArgument;
                        markMinPos.y = m_LineCoordData.m_aValrolorYLineCoordData[lSegmentStart + lStart];
                        lMaxPos = lStart;
                        lMinPos = lStart;
                        for (long k = lStart; k <= lEnd; k++)
                        {
                            if (!m_bUseDelta)
                                dArgument = m_LineCoordData.m_aXLineCoordData[lSegmentStart + k];
                            if (m_LineCoordData.m_aValrolorYLineCoordData[lSegmentStart + k] > markMaxPos.y)
                            {
                                markMaxPos.x = dArgument;
                                markMaxPos.y = m_LineCoordData.m_aValrolorYLineCoordData[lSegmentStart + k];
                                lMaxPos = k;
                            }
                            if (m_LineCoordData.m_aValrolorYLineCoordData[lSegmentStart + k] < markMinPos.y)
                            {
                                markMinPos.x = dArgument;
                                markMinPos.y = m_LineCoordData.m_aValrolorYLineCoordData[lSegmentStart + k];
                                lMinPos = k;
                            }
                            dArgument += m_LineCoordData.m_dbDelta;
                        }
                        if (lMinPos <= lMaxPos)
                        {
                            pelsList.Add(new Point
                            {
                                X = m_CalXPels.GetXAxisScreenPosition(markMinPos.x),
                                Y = m_CalYPels.GetYAxisScreenPosition(markMinPos.y)
                            });
                            nPelsCount++;
                            pelsList.Add(new Point
                            {
                                X = m_CalXPels.GetXAxisScreenPosition(markMaxPos.x),
                                Y = m_CalYPels.GetYAxisScreenPosition(markMaxPos.y)
                            });
                            nPelsCount++;
                        }
                        else
                        {
                            pelsList.Add(new Point
                            {
                                X = m_CalXPels.GetXAxisScreenPosition(markMaxPos.x),
                                Y = m_CalYPels.GetYAxisScreenPosition(markMaxPos.y)
                            });
                            nPelsCount++;
                            pelsList.Add(new Point
                            {
                                X = m_CalXPels.GetXAxisScreenPosition(markMinPos.x),
                                Y = m_CalYPels.GetYAxisScreenPosition(markMinPos.y)
                            });
                            nPelsCount++;
                        }
                    }
                }
                // The stored array is replaced only after all segments are done, and
                // CalSamplePelsData later reads its last point to join the next chunk.
                m_PelsPosition.m_aLinePelsData = pelsList.ToArray();
            }
        }
    }
}
