/*
 * Reads a signal's values and their X positions through one of three readers, chosen by the kind
 * of signal: block, time or stat. The caller first calls SetSignal and sets the public fields
 * m_InstanceIndex, m_StartPos, m_Datacount and m_BlockPos, and the parameterless Pick reads with
 * those. The four-argument Pick then thins the result by keeping one point per group or averaging
 * each group, and moves the caller's position forward by the whole groups that were used.
 */
using System;
using System.Linq;

using Algorithm;
using ObdeVio;
using ExportDatas.Source.ReadData;
namespace ExportDatas.Source.PickData
{
    /// <summary>
    /// 采数据
    /// </summary>
    public class PickData
    {
        protected Signal m_Signal;
        protected int m_PickCount = 1000;

        protected bool m_Average;
        protected int m_DesCount;
        protected int m_DesBufferSize = 1024;

        public double[] m_XDesData = new double[1024];
        public double[] m_YDesData = new double[1024];
        public double[] m_AverageDesData = new double[1024];
        protected int m_BufferUseSize;
        protected double m_AverageData;

        protected TimeReadData m_TimeReadData;
        protected BlockReadData m_BlockReadData;
        protected StatReadData m_StatReadData;

        public int m_InstanceIndex;
        public long m_StartPos;
        public long m_Datacount;
        public double m_BlockPos;
        /// <summary>
        /// All three readers are built from the same export parameters, whatever kind of signal is
        /// later set.
        /// </summary>
        public PickData(ExportParam exportParam)
        {
            m_TimeReadData = new TimeReadData(exportParam);
            m_BlockReadData = new BlockReadData(exportParam);
            m_StatReadData = new StatReadData(exportParam);
        }

        public void SetSignal(Signal signal)
        {
            m_Signal = signal;
        }

        /// <summary>
        /// The read itself uses the fields, not dataPos, so m_StartPos has to be set for the wanted
        /// range. pickCount must be positive, because zero throws on the integer division.
        /// </summary>
        public long Pick(int pickCount,
            bool bAverage,
            ref long dataPos,
            out double[] pYData,
            out double[] pXData
            )
        {
            m_PickCount = pickCount;
            m_Average = bAverage;
            m_BufferUseSize = 0;
            m_DesCount = 0;

            long nGetData = Pick(out pYData, out pXData);
            // Integer division drops a partial group, for example 1005 values with pickCount 10
            // give 100 points and the last 5 are ignored. When the signal is none of the three
            // kinds, the read returns 0 and this gives empty arrays.
            int realPickCount = (int)nGetData / pickCount;

            if (bAverage)
            {
                double[] yAverage = new double[realPickCount];
                double[] xAverage = new double[realPickCount];
                for (int i = 0; i < realPickCount; i++)
                {
                    // Averaging takes the mean of each group and the X of its last member, so
                    // group 0 of size 10 uses index 9.
                    xAverage[i] = pXData[(i + 1) * pickCount - 1];
                    double[] temp = new double[pickCount];
                    Array.Copy(pYData, i * pickCount, temp, 0, pickCount);
                    yAverage[i] = temp.Average();
                }
                pYData = yAverage;
                pXData = xAverage;
            }
            else
            {
                //实际拾取数据
                double[] yReal = new double[realPickCount];
                double[] xReal = new double[realPickCount];
                //拾取数据
                for (int i = 0; i < realPickCount; i++)
                {
                    // Without averaging, the first member of each group is kept, at indices 0, 10,
                    // 20 and so on.
                    xReal[i] = pXData[i * pickCount];
                    yReal[i] = pYData[i * pickCount];
                }

                pYData = yReal;
                pXData = xReal;
            }

            // Only whole groups are counted, so 1005 values read with pickCount 10 move dataPos
            // forward by 1000.
            dataPos = ((nGetData / pickCount) * pickCount) + dataPos;
            return realPickCount;
        }

        public long Pick(out double[] pYData, out double[] pXData)
        {
            // The block check runs first, then time, then stat, so a signal that reports more than
            // one kind takes the first match.
            if (m_Signal.IsBlcokSerial())
            {
                // The block reader uses m_BlockPos instead of a start and a count.
                return PickBlcok(m_Signal, m_InstanceIndex, m_BlockPos, out pYData, out pXData);
            }
            if (m_Signal.IsTimeSerial())
            {
                return PickTime(m_Signal, m_InstanceIndex, m_StartPos, m_Datacount, out pYData, out pXData);
            }
            if (m_Signal.IsStatSerial())
            {
                return PickStat(m_Signal, m_InstanceIndex, m_StartPos, m_Datacount, out pYData, out pXData);
            }

            // When no kind matches, both arrays are null and 0 is returned.
            pYData = null;
            pXData = null;
            return 0;
        }

        protected long PickTime(
            Signal signal,
            int nInstanceIndex,
            long nStartPos,
            long datacount,
            out double[] pYData,
            out double[] pXData
            )
        {
            return m_TimeReadData.ReadData(signal, nInstanceIndex, nStartPos, datacount, out pYData, out pXData);
        }

        protected long PickBlcok(
            Signal signal,
            int nInstanceIndex,
            double nBlockPos,
            out double[] pYData,
            out double[] pXData
            )
        {
            return m_BlockReadData.ReadData(signal, nInstanceIndex, nBlockPos, out pYData, out pXData);
        }

        protected long PickStat(
            Signal signal,
            int nInstanceIndex,
            long nStartPos,
            long datacount,
            out double[] pYData,
            out double[] pXData
            )
        {
            return m_StatReadData.ReadData(signal, nInstanceIndex, nStartPos, datacount, out pYData, out pXData);
        }
    }
}
