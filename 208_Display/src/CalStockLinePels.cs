/*
 * Turns line coordinates into screen points and compresses them when the visible data count is
 * large. Up to twice the compression length, each sample maps to one point. Beyond that, the data
 * is cut into buckets of ScreenDataCount / 2000 samples. Each bucket emits its lowest and highest
 * Y samples in the order they occur, so spikes stay visible with only two points per bucket.
 */
namespace Display
{
    public class CalStockLinePels : CalStatLinePels
    {
        /// <summary>
        /// Compression starts only when the screen count exceeds twice this value.
        /// </summary>
        private const int MAX_COMPRESS_LENGTH = 2000;

        public override void CalLinePelsData()
        {
            long count = m_LineCoordData.Length;

            long nBeginPos;
            long nEndPos;
            long nBeginPos2;
            long nMaxPos;
            long nMinPos;

            int nSampleCount;
            int i;
            int j;

            Algorithm.DPOS MaxData = new Algorithm.DPOS();
            Algorithm.DPOS MinData = new Algorithm.DPOS();

            long range = m_LineCoordData.m_Position.ScreenDataCount;
            // This is the number of samples per bucket, taken from the screen count and not from
            // the data length. For example, a range of 10000 gives 5.0.
            double fScaleRate = (double)range / MAX_COMPRESS_LENGTH;

            // Empty data yields an empty array, not null.
            if (count == 0)
            {
                m_PelsPosition.m_aLinePelsData = new System.Drawing.Point[0];
                return;
            }

            if (range <= 2 * MAX_COMPRESS_LENGTH)
            {

                m_PelsPosition.m_aLinePelsData = new System.Drawing.Point[count];

                for (j = 0; j < count; j++)
                {
                    m_PelsPosition.m_aLinePelsData[j].X = m_CalXPels.GetXAxisScreenPosition((m_LineCoordData.m_aXLineCoordData[j]));
                    m_PelsPosition.m_aLinePelsData[j].Y = m_CalYPels.GetYAxisScreenPosition((m_LineCoordData.m_aYLineCoordData[j]));
                }
            }
            else
            {

                // With 10000 samples and a rate of 5, this gives 2000 buckets and 4000 points.
                // Short data can round down to 0, so at least one bucket is kept.
                nSampleCount = (int)(count / fScaleRate);
                if (nSampleCount == 0)
                {
                    nSampleCount = 1;
                }

                m_PelsPosition.m_aLinePelsData = new System.Drawing.Point[nSampleCount * 2];
                for (i = 0; i < nSampleCount; i++)
                {

                    // Bucket i covers indexes from i*rate up to (i+1)*rate inclusive, so
                    // neighbouring buckets share a boundary sample. With a rate of 5, bucket 1
                    // covers 5 to 10, and the end is clamped to the last index.
                    nBeginPos = (long)(i * fScaleRate);
                    nEndPos = (long)((i + 1) * fScaleRate);

                    if (nEndPos > count - 1)
                    {
                        nEndPos = count - 1;
                    }

                    // Both extremes start at the bucket's first sample, so a flat bucket emits
                    // that sample twice.
                    MaxData.x = m_LineCoordData.m_aXLineCoordData[nBeginPos];
                    MaxData.y = m_LineCoordData.m_aYLineCoordData[nBeginPos];
                    MinData.x = m_LineCoordData.m_aXLineCoordData[nBeginPos];
                    MinData.y = m_LineCoordData.m_aYLineCoordData[nBeginPos];
                    nMaxPos = nBeginPos;
                    nMinPos = nBeginPos;

                    for (nBeginPos2 = nBeginPos; nBeginPos2 <= nEndPos; nBeginPos2++)
                    {


                        // Strict comparisons keep the earliest index of each extreme when values
                        // tie.
                        if (m_LineCoordData.m_aYLineCoordData[nBeginPos2] > MaxData.y)
                        {
                            MaxData.x = m_LineCoordData.m_aXLineCoordData[nBeginPos2];
                            MaxData.y = m_LineCoordData.m_aYLineCoordData[nBeginPos2];
                            nMaxPos = nBeginPos2;
                        }
                        if (m_LineCoordData.m_aYLineCoordData[nBeginPos2] < MinData.y)
                        {
                            MinData.x = m_LineCoordData.m_aXLineCoordData[nBeginPos2];
                            MinData.y = m_LineCoordData.m_aYLineCoordData[nBeginPos2];
                            nMinPos = nBeginPos2;
                        }
                    }
                    // The extreme that occurs first is written first so the two points keep their
                    // sample order. Equal positions, as in a flat bucket, go to the else branch.
                    if (nMinPos > nMaxPos)
                    {
                        m_PelsPosition.m_aLinePelsData[i * 2].X = m_CalXPels.GetXAxisScreenPosition(MaxData.x);
                        m_PelsPosition.m_aLinePelsData[i * 2].Y = m_CalYPels.GetYAxisScreenPosition(MaxData.y);
                        m_PelsPosition.m_aLinePelsData[i * 2 + 1].X = m_CalXPels.GetXAxisScreenPosition(MinData.x);
                        m_PelsPosition.m_aLinePelsData[i * 2 + 1].Y = m_CalYPels.GetYAxisScreenPosition(MinData.y);
                    }
                    else
                    {
                        m_PelsPosition.m_aLinePelsData[i * 2].X = m_CalXPels.GetXAxisScreenPosition(MinData.x);
                        m_PelsPosition.m_aLinePelsData[i * 2].Y = m_CalYPels.GetYAxisScreenPosition(MinData.y);
                        m_PelsPosition.m_aLinePelsData[i * 2 + 1].X = m_CalXPels.GetXAxisScreenPosition(MaxData.x);
                        m_PelsPosition.m_aLinePelsData[i * 2 + 1].Y = m_CalYPels.GetYAxisScreenPosition(MaxData.y);
                    }
                }
            }
        }





    }

}
