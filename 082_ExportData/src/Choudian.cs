/*
 * Reduces a series of points by grouping every m_Count incoming values. For each full group,
 * PickData appends the group's last x and y, and the mean of its y values, to three parallel
 * arrays that grow in steps of 1024. The running sum and group fill level carry over between Deal
 * calls, but each Deal overwrites the output from index zero.
 */
using System;
using System.Runtime.CompilerServices;

namespace ExportData
{
    class Choudian
    {
        protected int m_Count;
        protected bool m_Average;
        public double[] m_XDesData;
        public double[] m_YDesData;
        public double[] m_AverageDesData;
        protected int m_DesBufferSize;
        protected int m_DesCount;
        protected int m_BufferUseSize;
        protected double m_AverageData;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Choudian()
        {
            // Default group size of 1000 until SetChoudianCount changes it.
            m_Count = 1000;
            m_XDesData = new double[1024];
            m_YDesData = new double[1024];
            m_AverageDesData = new double[1024];
            // Capacity of each output array, kept equal to their length when PickData grows them.
            m_DesBufferSize = 1024;
        }
        //设置抽点类型
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetChoudianCount(int count, bool bAverage)
        {
            m_Count = count;
            m_Average = bAverage;
            m_BufferUseSize = 0;
            m_DesCount = 0;
            m_AverageData = 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Deal(int nSourceCount, double[] ySourceData, double[] xSourceData)
        {
            // Only the output count restarts here, so leftover points from the previous batch
            // count toward the first group. With m_Count 3 and y values 1 to 7, groups close at
            // indices 2 and 5 with means 2 and 5, Deal returns 2, and 7 waits for the next call.
            m_DesCount = 0;
            int i = 0;
            while (i < nSourceCount) {
                {
                    m_AverageData += ySourceData[i];
                    m_BufferUseSize++;
                    if (m_BufferUseSize >= m_Count) {
                        PickData(xSourceData[i],
                            ySourceData[i]);
                    }
                    i++;
                }
            }
            return m_DesCount;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void PickData(double xData, double yData)
        {
            // A group closes exactly when m_Count values have been summed, so this turns the sum
            // into the group mean.
            m_AverageData /= m_Count;
            if (m_DesCount + 1 > m_DesBufferSize) {
                double[] pXSourceData = new double[m_DesBufferSize + 1024];
                double[] pYSourceData = new double[m_DesBufferSize + 1024];
                double[] pAverageSourceData = new double[m_DesBufferSize + 1024];
                // BlockCopy counts bytes, hence eight per double.
                System.Buffer.BlockCopy(m_XDesData,
                    0,
                    pXSourceData,
                    0,
                    m_DesBufferSize * 8);
                System.Buffer.BlockCopy(m_YDesData,
                    0,
                    pYSourceData,
                    0,
                    m_DesBufferSize * 8);
                System.Buffer.BlockCopy(m_AverageDesData,
                    0,
                    pAverageSourceData,
                    0,
                    m_DesBufferSize * 8);
                m_DesBufferSize += 1024;
                m_XDesData = pXSourceData;
                m_YDesData = pYSourceData;
                m_AverageDesData = pAverageSourceData;
            }
            m_XDesData[m_DesCount] = xData;
            m_YDesData[m_DesCount] = yData;
            m_AverageDesData[m_DesCount] = m_AverageData;
            m_DesCount++;
            // Clearing the sum and fill level starts the next group.
            m_AverageData = 0;
            m_BufferUseSize = 0;
        }
    }
}
