/*
 * Reads one block of Y values and matching associated values, either from the live buffer, when
 * IsReadDataFromBuffer says so, or from the file reader. The buffer path reads one or two extra
 * points and then trims them. A whole-block request returns exactly nCount of each array. A
 * partial request is wrapped into the block, cut at the block edge, and returns nCount Y values
 * with nCount+1 associated values.
 */
using System;

using Algorithm;


namespace Display
{
    public class CalYCoordDataDensity : CalYCoordData
    {
        /// <summary>
        /// 以前的参数类没有把文件和缓冲区统一到一块进行读取数据，这里进行修正。
        /// 这里我们重新整理，只要统一接口，而在实现阶段根据实际的情况进行实现。
        /// </summary>
        public override int GetBlockData(int nBlockIndex, int iStart, int nCount, out float[] aCoordData, out float[] AssociateData1, bool borigin)
        {
            if (m_AxisDataCondition.IsReadDataFromBuffer())
            {
                int nBlockSize = m_AxisDataCondition.GetBufferAnalysisBlockSize();

                //如果需要去第一个数据，那么数据的长度加1
                int ncount1;
                // One extra point is read when the block has more than two spare points past the
                // request, otherwise two: a block of 1024 with nCount 100 reads 101.
                if (nBlockSize > nCount + 2)
                {
                    ncount1 = nCount + 1;
                }
                else
                {
                    ncount1 = nCount + 2;
                }

                float[] aCoordData1 = null;
                float[] AssociateData11 = null;

                // A zero from the buffer read means no data, so both outputs are emptied.
                if (m_AxisDataCondition.GetBlockDataFromBuffer(nBlockIndex, iStart, ncount1, ref aCoordData1, ref AssociateData11) == 0)
                {
                    aCoordData = new float[0];
                    AssociateData1 = new float[0];
                    return 0;
                }

                if (nCount == m_AxisDataCondition.GetBufferAnalysisBlockSize())
                {
                    aCoordData = new float[nCount];
                    AssociateData1 = new float[nCount];

                    Array.Copy(aCoordData1, 0, aCoordData, 0, nCount);
                    Array.Copy(AssociateData11, 0, AssociateData1, 0, nCount);
                    return nCount;
                }

                // iStart wraps into the block: with BlockMaxShowSize 1000, iStart 2300 becomes
                // 300, and nCount 800 is then cut to 700.
                iStart = (int)(iStart % m_Position.BlockMaxShowSize);

                if (iStart + nCount > m_Position.BlockMaxShowSize)
                {
                    //因为跨越了区段，有的数据我们取不到
                    //到边界的个数才是有效点数
                    nCount = (int)(m_Position.BlockMaxShowSize - iStart);
                }

                // The associated array must hold nCount+1 values for the copy below; otherwise
                // both outputs are emptied and 0 is returned.
                if (nCount + 1 > AssociateData11.Length)
                {
                    aCoordData = new float[0];
                    AssociateData1 = new float[0];
                    return 0;
                }

                aCoordData = new float[nCount];
                AssociateData1 = new float[nCount + 1];

                Array.Copy(aCoordData1, 0, aCoordData, 0, nCount);
                Array.Copy(AssociateData11, 0, AssociateData1, 0, nCount + 1);
                return aCoordData.Length;
            }
            else
            {
                aCoordData = null;
                AssociateData1 = null;
                // The file path starts both arrays as null and returns whatever
                // GetBlockDataFromFile fills in.
                return m_AxisDataCondition.GetBlockDataFromFile(nBlockIndex, iStart, nCount, ref aCoordData, ref AssociateData1);
            }
        }
    }
}
