/*
 * Finds strict local maxima or minima in a stream of samples that arrives in consecutive blocks,
 * and keeps per-instance state so an extremum on a block boundary is not lost. FindPeak and
 * FindVally each run the shared scanner FindPeak_Vally on one block, which returns its hits after
 * an empty slot 0. The public method either fills that slot with index 0, when the block's first
 * sample is an extremum across the boundary, or rotates it out. Each then saves the block's last
 * two samples and its length for the next call, and the GetBefBlock getters expose the previous
 * block's last index and value. Peak and valley state are separate, so one instance can track both
 * on the same stream.
 */
using System;

#pragma warning disable 1591

namespace Algorithm
{
    /// <summary>
    /// 寻峰谷算法类
    /// </summary>
    public class FindPeakVally
    {
        /// <summary>
        /// 寻找峰值
        /// </summary>
        public const int FIND_PEAK = 0;

        /// <summary>
        /// 寻找谷值
        /// </summary>
        public const int FIND_VALLY = 1;

        /// <summary>
        /// 寻找峰谷值
        /// </summary>
        public const int FIND_PEAKVALLY = 2;

        /// <summary>
        /// 峰谷值寻找的最小变化值
        /// </summary>
        public const double EPS_PEAKVALLY = 1e-16;

        #region 峰谷值
        /// <summary>
        /// The peak fields are read and written only by FindPeak and its getters, and they carry
        /// the tail of the last block into the next call, so blocks must be passed in stream order.
        /// </summary>
        private double m_fbefdataout_peak; //跨分段过渡的点
        private double m_fbefdata_peak;  //过渡点的上一点
        private double m_fbefbefdata_peak; //过渡点的上上点
        /// <summary>
        /// While this flag is true, the next FindPeak skips the boundary tests and clears it.
        /// </summary>
        private bool m_bfirstblock_peak; //是否是第一段风
        private int m_nbefblocklen_peak; //上一分段的长度
        private int m_nnowblocklen_peak; //当前分段的长度
        #endregion

        #region 谷值
        /// <summary>
        /// Valley mirror of the peak fields, updated only by FindVally.
        /// </summary>
        private double m_fbefdataout_vally; //跨分段过渡的点
        private double m_fbefdata_vally;  //过渡点的上一点
        private double m_fbefbefdata_vally; //过渡点的上上点
        private bool m_bfirstblock_vally; //是否是第一段风
        private int m_nbefblocklen_vally; //上一分段的长度
        private int m_nnowblocklen_vally; //当前分段的长度
        #endregion

        /// <summary>
        /// 寻峰值算法过程
        /// </summary>
        /// <param name="data">待分析的数据</param>
        /// <param name="topValue">返回的峰值数据</param>
        /// <param name="topIndex">返回的峰值数据索引</param>
        /// <param name="isFlast">是否是最后一个值</param>
        /// <returns>峰值个数</returns>
        public int FindPeak(double[] data, out double[] topValue, out int[] topIndex, ref bool isFlast)
        {
            int dataCount = data.Length;
            int k = 0, peakCount = 0, saveIndex = 0;
            double saveValue;
            int[] findIndex;
            double[] findValue;
            bool keepFirst = false;

            // Blocks of two or fewer samples have no interior point and return early without
            // touching the carried state, so the next block is still compared with the older tail.
            if (dataCount <= 2)
            {
                topValue = null;
                topIndex = null;
                isFlast = false;
                return 0;
            }

            // The count includes the empty slot 0, so it is at least 1 here.
            peakCount = FindPeak_Vally(data, dataCount, out findIndex, out findValue, FIND_PEAK);

            if (!m_bfirstblock_peak)
            {
                // True when the last sample of the previous block was a peak. For example, a
                // previous tail of 2, 4 and this block starting at 3 gives 4 > 2 and 3 < 4. That
                // sample's index and value are then available from the getters after this call.
                isFlast = m_fbefdata_peak > m_fbefbefdata_peak && data[0] < m_fbefdata_peak;
                //通过突变的点进行寻峰谷特殊处理
                keepFirst = m_fbefdata_peak < data[0] && data[0] > data[1] && peakCount >= 1;
            }

            // data[0] is a peak across the boundary when it rises from the previous tail and then
            // falls to data[1], for example a tail of 4 followed by 6, 5. It then takes the
            // reserved slot 0 with index 0, so the hits stay in ascending index order.
            if (keepFirst)
            {
                findIndex[0] = 0;
                findValue[0] = data[0];
            }
            else
            {
                //将首位保留值移至末尾并去除
                for (k = 0; k < peakCount - 1; k++)
                {
                    saveIndex = findIndex[k];
                    findIndex[k] = findIndex[k + 1];
                    findIndex[k + 1] = saveIndex;

                    saveValue = findValue[k];
                    findValue[k] = findValue[k + 1];
                    findValue[k + 1] = saveValue;
                }

                // After the swaps the unused slot sits at the end, so indices {0,1,3} become
                // {1,3,0}, and dropping it from the count leaves {1,3}.
                if (peakCount != 0)
                    peakCount--;
            }

            //保留上一段的处理值
            if (m_bfirstblock_peak)
            {
                // When the first-block flag is set there is no previous tail to compare with, so
                // isFlast is forced false and only the tail is recorded.
                m_bfirstblock_peak = false;
                isFlast = false;
            }
            else
            {
                // The previous tail is copied out before it is overwritten below; this lets the
                // getters report the same point that isFlast described.
                m_fbefdataout_peak = m_fbefdata_peak;
                m_nbefblocklen_peak = m_nnowblocklen_peak;
            }
            // Keeps the last two samples and the length, so the next block can test both its own
            // first sample and this block's last sample.
            m_fbefbefdata_peak = data[dataCount - 2];
            m_fbefdata_peak = data[dataCount - 1];
            m_nnowblocklen_peak = dataCount;

            if(peakCount <= 0)
                peakCount = 0;

            // Results are copied into arrays of exactly the kept count.
            topValue = new double[peakCount];
            topIndex = new int[peakCount];

            for (k = 0; k < peakCount; k++)
            {
                topValue[k] = findValue[k];
                topIndex[k] = findIndex[k];
            }

            return peakCount;
        }

        /// <summary>
        /// 寻谷值算法过程
        /// </summary>
        /// <param name="temp">带分析的数据</param>
        /// <param name="lowValue">返回的谷值数据</param>
        /// <param name="lowIndex">返回的谷值数据索引</param>
        /// <param name="isFlast">是否是最后一个值</param>
        /// <returns>谷值个数</returns>
        public int FindVally(double[] temp, out double[] lowValue, out int[] lowIndex, ref bool isFlast)
        {
            int dataCount = temp.Length;
            int k = 0, peakCount = 0, saveIndex = 0;
            double saveValue;
            int[] findIndex;
            double[] findValue;
            bool keepFirst = false;

            if (dataCount <= 2)
            {
                lowValue = null;
                lowIndex = null;
                isFlast = false;
                return 0;
            }

            peakCount = FindPeak_Vally(temp, dataCount, out findIndex, out findValue, FIND_VALLY);

            if (!m_bfirstblock_vally)
            {
                // Valley mirror of the boundary test: a previous tail of 5, 2 followed by a block
                // starting at 4 marks the previous last sample as a valley.
                isFlast = m_fbefbefdata_vally > m_fbefdata_vally && m_fbefdata_vally < temp[0];
                //通过突变的点进行寻峰谷特殊处理
                keepFirst = (m_fbefdata_vally > temp[0]) && temp[0] < temp[1] && peakCount >= 1;
            }

            // temp[0] is a valley across the boundary when it drops from the previous tail and
            // then rises to temp[1].
            if (keepFirst)
            {
                findIndex[0] = 0;
                findValue[0] = temp[0];
            }
            else
            {
                //将首位保留值移至末尾并去除
                for (k = 0; k < peakCount - 1; k++)
                {
                    saveIndex = findIndex[k];
                    findIndex[k] = findIndex[k + 1];
                    findIndex[k + 1] = saveIndex;

                    saveValue = findValue[k];
                    findValue[k] = findValue[k + 1];
                    findValue[k + 1] = saveValue;
                }

                if (peakCount != 0)
                    peakCount--;
            }

            //保留上一段的处理值
            if (m_bfirstblock_vally)
            {
                m_bfirstblock_vally = false;
                isFlast = false;
            }
            else
            {
                // Same ordering rule as in FindPeak: the old tail is copied before the new one
                // replaces it.
                m_fbefdataout_vally = m_fbefdata_vally;
                m_nbefblocklen_vally = m_nnowblocklen_vally;
            }
            m_fbefbefdata_vally = temp[dataCount - 2];
            m_fbefdata_vally = temp[dataCount - 1];
            m_nnowblocklen_vally = dataCount;

            if (peakCount <= 0)
                peakCount = 0;

            lowValue = new double[peakCount];
            lowIndex = new int[peakCount];

            for (k = 0; k < peakCount; k++)
            {
                lowValue[k] = findValue[k];
                lowIndex[k] = findIndex[k];
            }

            return peakCount;
        }

        /// <summary>
        /// 寻峰谷范围算法次序
        /// </summary>
        /// <param name="data">待分析的数据</param>
        /// <param name="dataCount">待分析数据的个数</param>
        /// <param name="xData">返回的数据索引</param>
        /// <param name="yData">返回的数据索引对应的取值</param>
        /// <param name="findType">寻找峰谷的类型,寻峰值、谷值、同时寻找</param>
        /// <returns>发现的峰谷值个数加上首位保留位</returns>
        private int FindPeak_Vally(double[] data, int dataCount, out int[] xData, out double[] yData, int findType)
        {
            int peakCount = 0;//fin_peak_count  统计发现的峰值或谷值的个数
            bool bNextVallyGT = false;
            int[] tempXData;
            double[] tempYData;
            int k = 0;
            int h;//类型标记(用于确定是寻峰或谷或峰和谷同时寻找)


            // Returns no arrays for null input or fewer than three points, since only indices 1 to
            // dataCount-2 are scanned.
            if (data == null || dataCount <= 2)
            {
                yData = null;
                xData = null;
                return 0;
            }
            
            peakCount = 0;
            // Initial direction of travel, which the combined mode uses to decide whether the next
            // turn is a peak or a valley.
            bNextVallyGT = data[1] > data[0] + EPS_PEAKVALLY;

            if (findType == FIND_PEAKVALLY)
            {
                // Combined mode can record nearly every interior point when the data zigzags, so
                // it sizes its buffers to dataCount; a single type uses about half that.
                tempXData = new int[dataCount];
                tempYData = new double[dataCount];
            }
            else
            {
                tempXData = new int[dataCount / 2 + 1];
                tempYData = new double[dataCount / 2 + 1];
            }

            //循环开始
            for (k = 1; k < dataCount - 1; k++)
            {
                // Until the first hit, every mode skips steps whose change is below EPS_PEAKVALLY,
                // and the direction is refreshed from the latest real change.
                if (peakCount == 0)
                {
                    if (Math.Abs(data[k] - data[k - 1]) < EPS_PEAKVALLY)
                        continue;
                    bNextVallyGT = data[k] > data[k - 1];
                }

                h = findType;

                switch (h)
                {
                    case FIND_VALLY:
                        // Strict minimum: both neighbours must be higher, so a flat bottom such as
                        // 3, 1, 1, 3 is not reported.
                        if ((data[k - 1] > data[k]) && (data[k] < data[k + 1]))
                        {
                            tempYData[peakCount] = data[k];
                            tempXData[peakCount] = k;
                            peakCount++;
                        }
                        break;
                    case FIND_PEAKVALLY:
                        // Records a point where the direction turns: a valley if the data was
                        // falling and the next step rises, a peak if it was rising and the next
                        // step falls. After the first hit the direction changes only at recorded
                        // points, so flat stretches keep the last trend.
                        if (data[k + 1] > data[k] & !bNextVallyGT)
                        {
                            tempYData[peakCount] = data[k];
                            tempXData[peakCount] = k;
                            peakCount++;
                            bNextVallyGT = data[k + 1] > data[k];
                        }
                        else if (data[k + 1] < data[k] & bNextVallyGT)
                        {
                            tempYData[peakCount] = data[k];
                            tempXData[peakCount] = k;
                            peakCount++;
                            bNextVallyGT = data[k + 1] > data[k];
                        }
                        break;
                    // Peak mode, also taken for any unknown findType, requires a strict maximum
                    // over both neighbours. For example, 1, 3, 2, 5, 4 gives hits at indices 1 and
                    // 3.
                    case FIND_PEAK:
                    default:
                        if ((data[k - 1] < data[k]) && (data[k] > data[k + 1]))
                        {
                            tempYData[peakCount] = data[k];
                            tempXData[peakCount] = k;
                            peakCount++;
                        }
                        break;
                }
                
            }

            // Hits are shifted up by one so that slot 0 stays empty (index 0, value 0) for the
            // caller. The example above returns {0,1,3} and {0,3,5} with a count of 3.
            yData = new double[(peakCount + 1)];
            xData = new int[(peakCount + 1)];

            for (int i = 0; i < peakCount; i++)
            {
                yData[i + 1] = tempYData[i];
                xData[i + 1] = tempXData[i];
            }

            return (peakCount + 1);//! 峰谷的个数返回
        }


        /// <summary>
        /// 获取上一段开始段所有极值的最后一个索引值
        /// </summary>
        /// <returns>最后一个索引值</returns>
        public int GetBefBlockLastIndex_peak()
        {
            // Last index of the block before the most recent FindPeak call, in that block's own
            // numbering. It is -1 until at least two blocks of three or more samples have been
            // passed.
            return m_nbefblocklen_peak - 1;
        }

        /// <summary>
        /// 获取上一段开始段所有极值的最后一个数据值
        /// </summary>
        /// <returns>数据值</returns>
        public double GetBefBlockLastData_peak()
        {
            // Value of that same sample, the one FindPeak tested for isFlast.
            return m_fbefdataout_peak;
        }

        /// <summary>
        /// 获取上一段开始段所有极值的最后一个索引值
        /// </summary>
        /// <returns>最后一个索引值</returns>
        public int GetBefBlockLastIndex_vally()
        {
            // Valley counterpart of GetBefBlockLastIndex_peak, based on FindVally calls.
            return m_nbefblocklen_vally - 1;
        }


        /// <summary>
        /// 获取上一段开始段所有极值的最后一个数据值
        /// </summary>
        /// <returns>数据值</returns>
        public double GetBefBlockLastData_vally()
        {
            // Value of the sample that FindVally last tested for isFlast.
            return m_fbefdataout_vally;
        }
    }
}
