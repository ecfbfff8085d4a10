/*
 * Converts a line's Y samples, spaced evenly along X by a fixed step from a start value, into
 * screen points stored in the pels position's line array. CalLinePelsData first checks that the X
 * and Y pixel calculators, the position, the coordinate data and the scale all exist, then
 * computes the reference lines. When the screen data count is at most 4000, every sample becomes
 * one point. Above that, the samples are grouped into blocks, and each block adds its lowest and
 * highest value as two points, with whichever came first placed first. Both paths use the X and Y
 * calculators to map data values to pixels.
 */
using Algorithm;
using System.Drawing;

namespace Display
{
    /// <summary>
    /// This calculation is for serial block lines: dense data is reduced to the
    /// lowest and highest value of each block.
    /// </summary>
    public class CalTimeSerialBlockLinePels : CalTimeLinePels_Boundary
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CalTimeSerialBlockLinePels()
        {
        }

        /// <summary>
        /// Calculates data of line pels
        /// </summary>
        public override void CalLinePelsData()
        {
            long l_lDataCount = 0;
            int l_nCountOfLine = 0;           //Count of price line.
            double l_dXAxisValue = 0;
            double l_dTimeRatio = 1;
            // If any collaborator is missing, the method returns at once and the previous line
            // array is left unchanged.
            if (m_CalXPels == null || m_CalYPels == null || m_PelsPosition == null || m_LineCoordData == null || m_Scale == null)
            {
                return;
            }

            // This runs before the empty-line exit, so reference lines are computed even when the
            // line has no samples.
            CalReferenceLinePels();

            // ScreenDataCount chooses the path and the block size, while Length bounds the Y
            // samples that are actually read.
            l_lDataCount = m_LineCoordData.m_Position.ScreenDataCount;
            l_nCountOfLine = m_LineCoordData.Length;
            if (l_nCountOfLine == 0)
            {
                // An empty line gets a zero-length array, not null.
                m_PelsPosition.m_aLinePelsData = (new Point[0]);
                return;
            }

            // X values are never read per sample; each one is this start value plus the sample
            // index times m_dbDelta.
            double l_dStartValue = m_LineCoordData.m_aXLineCoordData[0];
            l_dXAxisValue = l_dStartValue;

            if (l_lDataCount <= 4000)
            {
                m_PelsPosition.m_aLinePelsData = new Point[l_nCountOfLine];
                int lineIndex = 0;
                while (lineIndex < l_nCountOfLine)
                {
                    m_PelsPosition.m_aLinePelsData[lineIndex].X = m_CalXPels.GetXAxisScreenPosition(l_dXAxisValue);
                    m_PelsPosition.m_aLinePelsData[lineIndex].Y = m_CalYPels.GetYAxisScreenPosition(m_LineCoordData.m_aYLineCoordData[lineIndex]);
                    l_dXAxisValue += m_LineCoordData.m_dbDelta;
                    lineIndex++;
                }
                return;
            }

            // The ratio is the number of samples per block, sized to give about 2000 blocks. For
            // example, a screen data count of 10000 gives 5.0.
            l_dTimeRatio = l_lDataCount / 2000.0;

            // With 10000 samples and a ratio of 5.0, this gives 2000 blocks and 4000 points. A
            // small line is forced to one block so that at least two points are produced.
            int l_nCountOfBlock = (int)(l_nCountOfLine / l_dTimeRatio);
            if (l_nCountOfBlock == 0)
            {
                l_nCountOfBlock = 1;
            }
            m_PelsPosition.m_aLinePelsData = new Point[l_nCountOfBlock * 2];

            for (int blockIndex = 0; blockIndex < l_nCountOfBlock; blockIndex++)
            {
                // At a ratio of 5.0, block 3 spans indices 15 to 20 inclusive, so its end index is
                // also the next block's start. The end is clamped to the last sample.
                long l_lStartIndex = (long)(blockIndex * l_dTimeRatio);
                long l_lEndIndex = (long)((blockIndex + 1) * l_dTimeRatio);
                if (!(l_lEndIndex < l_nCountOfLine - 1))
                {
                    l_lEndIndex = l_nCountOfLine - 1;
                }

                // X restarts at this block's first sample and then advances with dataIndex, so
                // each extreme gets the X of its own sample.
                l_dXAxisValue = l_dStartValue + m_LineCoordData.m_dbDelta * l_lStartIndex;

                DPOS l_MaxPos = new DPOS();
                DPOS l_MinPos = new DPOS();
                l_MaxPos.x = l_dXAxisValue;
                l_MaxPos.y = m_LineCoordData.m_aYLineCoordData[l_lStartIndex];
                l_MinPos.x = l_dXAxisValue;
                l_MinPos.y = m_LineCoordData.m_aYLineCoordData[l_lStartIndex];
                // The indices decide the output order. Because the comparisons are strict, ties
                // keep the earliest index.
                long l_lMaxIndex = l_lStartIndex;
                long l_lMinIndex = l_lStartIndex;

                for (long dataIndex = l_lStartIndex; dataIndex <= l_lEndIndex; dataIndex++)
                {
                    if (m_LineCoordData.m_aYLineCoordData[dataIndex] > l_MaxPos.y)
                    {
                        l_MaxPos.x = l_dXAxisValue;
                        l_MaxPos.y = m_LineCoordData.m_aYLineCoordData[dataIndex];
                        l_lMaxIndex = dataIndex;
                    }
                    if (m_LineCoordData.m_aYLineCoordData[dataIndex] < l_MinPos.y)
                    {
                        l_MinPos.x = l_dXAxisValue;
                        l_MinPos.y = m_LineCoordData.m_aYLineCoordData[dataIndex];
                        l_lMinIndex = dataIndex;
                    }
                    l_dXAxisValue += m_LineCoordData.m_dbDelta;
                }

                // The earlier extreme is written first so the polyline keeps time order. In a flat
                // block both indices stay at the start, so the two points are identical.
                if (l_lMinIndex <= l_lMaxIndex)
                {
                    m_PelsPosition.m_aLinePelsData[2 * blockIndex].X = m_CalXPels.GetXAxisScreenPosition(l_MinPos.x);
                    m_PelsPosition.m_aLinePelsData[2 * blockIndex].Y = m_CalYPels.GetYAxisScreenPosition(l_MinPos.y);
                    m_PelsPosition.m_aLinePelsData[2 * blockIndex + 1].X = m_CalXPels.GetXAxisScreenPosition(l_MaxPos.x);
                    m_PelsPosition.m_aLinePelsData[2 * blockIndex + 1].Y = m_CalYPels.GetYAxisScreenPosition(l_MaxPos.y);
                }
                else
                {
                    m_PelsPosition.m_aLinePelsData[2 * blockIndex].X = m_CalXPels.GetXAxisScreenPosition(l_MaxPos.x);
                    m_PelsPosition.m_aLinePelsData[2 * blockIndex].Y = m_CalYPels.GetYAxisScreenPosition(l_MaxPos.y);
                    m_PelsPosition.m_aLinePelsData[2 * blockIndex + 1].X = m_CalXPels.GetXAxisScreenPosition(l_MinPos.x);
                    m_PelsPosition.m_aLinePelsData[2 * blockIndex + 1].Y = m_CalYPels.GetYAxisScreenPosition(l_MinPos.y);
                }
            }
        }
    }
}
