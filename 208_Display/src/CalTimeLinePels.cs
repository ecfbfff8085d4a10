/*
 * Converts time-series line data into screen points, either one point per sample or, when the
 * screen holds many samples, as a min/max compression that keeps two points per bucket so peaks
 * stay visible. CalLinePelsData rebuilds the whole point array in m_PelsPosition from
 * m_LineCoordData, with X starting at m_Scale.m_dbSingleMinX and advancing by m_dbDelta per
 * sample. CalSamplePelsData converts a newly arriving block of Y values the same way. When a point
 * array already exists, it prepends that array's last point so the new segment joins the drawn
 * line. Both methods read m_Scale, the coordinate data and the two axis converters, so these must
 * be set first.
 */
namespace Display
{
    using Algorithm;
    using Display;
    using System.Drawing;
    public class CalTimeLinePels : CalLinePels
    {
        #region Member Definition

        /// <summary>
        /// Target bucket count for compression: the bucket width is ScreenDataCount / 2000 samples,
        /// so data as long as ScreenDataCount gives 2000 buckets and 4000 points.
        /// </summary>
        private const int MAX_COMPRESS_LENGTH = 2000;

        /// <summary>
        /// Supplies m_dbSingleMinX, the X value of the first sample in both methods; a null scale
        /// makes CalLinePelsData return without changes.
        /// </summary>
        public Scale m_Scale;

        #endregion

        /// <summary>
        /// 计算线段在屏幕上的坐标点
        /// </summary>
        public override void CalLinePelsData()
        {
            if (m_CalXPels == null || m_CalYPels == null
           || m_PelsPosition == null || m_LineCoordData == null
           || m_Scale == null)
            {
                return;
            }

            // CalReferenceLinePels runs before the empty check, so it is called even when the line
            // data has no samples.
            CalReferenceLinePels();
            long pelsCount = m_LineCoordData.m_Position.ScreenDataCount;

            int length = m_LineCoordData.Length;
            if (length == 0)
            {
                m_PelsPosition.m_aLinePelsData = new Point[0];
                return;
            }

            double dbMinX = m_Scale.m_dbSingleMinX;
            double dbXValue = dbMinX;

            // Up to 4000 screen samples are drawn without compression, one point per sample, with
            // X = minX + index * m_dbDelta.
            if (pelsCount <= 4000)
            {
                m_PelsPosition.m_aLinePelsData = new Point[length];
                for (int index = 0; index < length; ++index)
                {
                    m_PelsPosition.m_aLinePelsData[index].X = m_CalXPels.GetXAxisScreenPosition(dbXValue);
                    m_PelsPosition.m_aLinePelsData[index].Y = m_CalYPels.GetYAxisScreenPosition(m_LineCoordData.m_aYLineCoordData[index]);
                    dbXValue += m_LineCoordData.m_dbDelta;
                }
                return;
            }

            // Bucket width in samples, possibly fractional: pelsCount 8000 gives 4.0, so 1000
            // samples give 250 buckets and 500 points.
            double deltaPosCount = pelsCount / (double)MAX_COMPRESS_LENGTH;

            // 数据量 / deltaPosCount * 2 =  m_aLinePelsData.Length
            int value = (int)(length / deltaPosCount);
            // Data shorter than one bucket still gets one bucket, so the array always holds at
            // least two points.
            if (value == 0) { value = 1; }
            m_PelsPosition.m_aLinePelsData = new Point[value * 2];

            for (int index = 0; index < value; ++index)
            {
                // 提取线段首尾坐标点，在minMax数组中所对应的索引
                long startIndex = (long)(index * deltaPosCount);
                // The end index is inclusive and equals the next bucket's start, so neighbouring
                // buckets share one sample; it is clamped to the last sample.
                long lastUsedIndex = (long)((index + 1) * deltaPosCount);
                if (lastUsedIndex >= length - 1)
                {
                    lastUsedIndex = length - 1;
                }

                DPOS top, bottom;
                // X is recomputed from startIndex, so each bucket's X values line up with the
                // sample indices even when bucket widths are truncated.
                dbXValue = dbMinX + m_LineCoordData.m_dbDelta * startIndex;
                top.x = dbXValue;
                top.y = m_LineCoordData.m_aYLineCoordData[startIndex];
                bottom.x = dbXValue;
                bottom.y = m_LineCoordData.m_aYLineCoordData[startIndex];
                long maxIndex = startIndex;
                long minIndex = startIndex;

                for (long j = startIndex; j <= lastUsedIndex; ++j)
                {
                    if (m_LineCoordData.m_aYLineCoordData[j] > top.y)
                    {
                        top.x = dbXValue;
                        top.y = m_LineCoordData.m_aYLineCoordData[j];
                        maxIndex = j;
                    }

                    if (m_LineCoordData.m_aYLineCoordData[j] < bottom.y)
                    {
                        bottom.x = dbXValue;
                        bottom.y = m_LineCoordData.m_aYLineCoordData[j];
                        minIndex = j;
                    }

                    dbXValue += m_LineCoordData.m_dbDelta;
                }

                // The two extremes are written in the order they occur, so the vertical stroke
                // follows the data; in a flat bucket both indices equal startIndex and the minimum
                // comes first.
                if (minIndex <= maxIndex)
                {
                    m_PelsPosition.m_aLinePelsData[2 * index].X = m_CalXPels.GetXAxisScreenPosition(bottom.x);
                    m_PelsPosition.m_aLinePelsData[2 * index].Y = m_CalYPels.GetYAxisScreenPosition(bottom.y);

                    m_PelsPosition.m_aLinePelsData[2 * index + 1].X = m_CalXPels.GetXAxisScreenPosition(top.x);
                    m_PelsPosition.m_aLinePelsData[2 * index + 1].Y = m_CalYPels.GetYAxisScreenPosition(top.y);
                }
                else
                {
                    m_PelsPosition.m_aLinePelsData[2 * index].X = m_CalXPels.GetXAxisScreenPosition(top.x);
                    m_PelsPosition.m_aLinePelsData[2 * index].Y = m_CalYPels.GetYAxisScreenPosition(top.y);

                    m_PelsPosition.m_aLinePelsData[2 * index + 1].X = m_CalXPels.GetXAxisScreenPosition(bottom.x);
                    m_PelsPosition.m_aLinePelsData[2 * index + 1].Y = m_CalYPels.GetYAxisScreenPosition(bottom.y);
                }
            }
        }

        /// <summary>
        /// 计算线段在屏幕上的坐标点
        /// </summary>
        /// <param name="nStartPos"></param>
        /// <param name="aXData"></param>
        /// <param name="aYData"></param>
        /// <param name="aSamplePelsData"></param>
        /// <returns></returns>
        public override bool CalSamplePelsData(int nStartPos,
            float[] aXData,
            float[] aYData,
            out Point[] aSamplePelsData)
        {
            bool bRet = false;
            long nInputDataCount = aYData.Length;
            Point point = Point.Empty;
            point.X = 0;
            point.Y = 0;
            // Integer division: fewer than 8000 screen samples means no compression, while 12000
            // gives groups of 3 * 2 = 6 samples.
            long nCompressCount = m_LineCoordData.m_Position.ScreenDataCount / 4000;
            if (nCompressCount <= 0)
            {
                nCompressCount = 1;
            }

            double dbStartIndex = m_Scale.m_dbSingleMinX;
            double dbXValue = dbStartIndex;
            int nOffset = 0;

            if (nCompressCount == 1)
            {
                // When a line is already drawn, its last point is put first so the new block
                // connects to it, and true is returned.
                if (m_PelsPosition.m_aLinePelsData != null
                    && m_PelsPosition.m_aLinePelsData.Length != 0)
                {
                    aSamplePelsData = new Point[nInputDataCount + 1];
                    aSamplePelsData[0] = m_PelsPosition.m_aLinePelsData[m_PelsPosition.m_aLinePelsData.Length - 1];
                    nOffset = 1;
                    bRet = true;
                }
                else
                {
                    aSamplePelsData = new Point[nInputDataCount];
                }

                // nStartPos is the block's offset in the whole series, so X continues from where
                // earlier samples ended.
                dbXValue += nStartPos * m_LineCoordData.m_dbDelta;
                for (int nLoopIndex = 0; nLoopIndex < nInputDataCount; ++nLoopIndex)
                {
                    aSamplePelsData[nLoopIndex + nOffset].X = m_CalXPels.GetXAxisScreenPosition(dbXValue);
                    aSamplePelsData[nLoopIndex + nOffset].Y = m_CalYPels.GetYAxisScreenPosition(aYData[nLoopIndex]);
                    dbXValue += m_LineCoordData.m_dbDelta;
                }
                return bRet;
            }

            long nDeltaPosCount = nCompressCount * 2;
            long compressPosCount = nInputDataCount / nDeltaPosCount;

            if (m_PelsPosition.m_aLinePelsData != null
                && m_PelsPosition.m_aLinePelsData.Length != 0)
            {
                nOffset = 1;
                bRet = true;
            }

            // A partial trailing group still gets two points: 20 samples in groups of 6 give 3
            // full groups plus one, i.e. 8 points plus any joining point.
            if (nInputDataCount % nDeltaPosCount != 0)
            {
                aSamplePelsData = new Point[(compressPosCount + 1) * 2 + nOffset];
            }
            else
            {
                aSamplePelsData = new Point[compressPosCount * 2 + nOffset];
            }

            if (nOffset == 1)
            {
                aSamplePelsData[0] = m_PelsPosition.m_aLinePelsData[m_PelsPosition.m_aLinePelsData.Length - 1];
            }

            // 求出所有的压缩点
            long compressNum = 0;
            long index = 0;
            while (index < nInputDataCount)
            {
                // X is recomputed from the absolute sample index at each group start.
                dbXValue = dbStartIndex + (index + nStartPos) * m_LineCoordData.m_dbDelta;

                DPOS maxPos, minPos;
                maxPos.x = dbXValue;
                maxPos.y = aYData[index];
                minPos.x = dbXValue;
                minPos.y = aYData[index];
                // These are positions within the group, both starting at 0 because the first
                // sample seeds both extremes.
                long nMaxIndex = 0;
                long nMinIndex = 0;

                for (long tempnum = 0; tempnum < nDeltaPosCount && index < nInputDataCount; tempnum++, ++index)
                {
                    // Since minPos.y never exceeds maxPos.y, a new maximum cannot also be a new
                    // minimum, so the else-if skips nothing.
                    if (maxPos.y < aYData[index])
                    {
                        maxPos.x = dbXValue;
                        maxPos.y = aYData[index];
                        nMaxIndex = tempnum;
                    }
                    else if (minPos.y > aYData[index])
                    {
                        minPos.x = dbXValue;
                        minPos.y = aYData[index];
                        nMinIndex = tempnum;
                    }

                    dbXValue += m_LineCoordData.m_dbDelta;
                }

                // The earlier extreme is written first, as in CalLinePelsData.
                if (nMinIndex <= nMaxIndex)
                {
                    aSamplePelsData[compressNum * 2 + nOffset].X = m_CalXPels.GetXAxisScreenPosition(minPos.x);
                    aSamplePelsData[compressNum * 2 + nOffset].Y = m_CalYPels.GetYAxisScreenPosition(minPos.y);

                    aSamplePelsData[compressNum * 2 + 1 + nOffset].X = m_CalXPels.GetXAxisScreenPosition(maxPos.x);
                    aSamplePelsData[compressNum * 2 + 1 + nOffset].Y = m_CalYPels.GetYAxisScreenPosition(maxPos.y);
                }
                else
                {
                    aSamplePelsData[compressNum * 2 + nOffset].X = m_CalXPels.GetXAxisScreenPosition(maxPos.x);
                    aSamplePelsData[compressNum * 2 + nOffset].Y = m_CalYPels.GetYAxisScreenPosition(maxPos.y);

                    aSamplePelsData[compressNum * 2 + 1 + nOffset].X = m_CalXPels.GetXAxisScreenPosition(minPos.x);
                    aSamplePelsData[compressNum * 2 + 1 + nOffset].Y = m_CalYPels.GetYAxisScreenPosition(minPos.y);
                }
                ++compressNum;
            }

            // Returns true only when a joining point from the existing line was prepended.
            return bRet;
        }

        public CalTimeLinePels():base()
	    {
        }
    }
}
