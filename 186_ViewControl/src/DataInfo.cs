/*
 * Holds level statistics for one signal over a selected time range. Samples are read from the
 * signal's file between m_Start and m_End, both scaled by the sample frequency, at m_InstantIndex.
 * CalMingYi splits the span from the minimum to the maximum sample into m_Rank equal bands and
 * stores each band's upper bound, rounded to three decimals. CalPinCi counts the samples that fall
 * in each band. SetRank and SetPos rebuild the bounds and clear the counts, so CalPinCi has to run
 * again after either one. Each calculation reads the samples again.
 */
using Algorithm;

using System.Linq;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// 数据信息
    /// </summary>
    internal class DataInfo
    {
        /// <summary>
        /// 信号计算
        /// </summary>
        public Signal m_Signal;
        /// <summary>
        /// 明义数据
        /// </summary>
        public float[] m_MingYiValue;
        /// <summary>
        /// 频次
        /// </summary>
        public float[] m_PinCiValue;
        /// <summary>
        /// 分级情况
        /// </summary>
        public int m_Rank;
        //YellowLine
        public double m_YellowLinePos;
        /// <summary>
        /// 瞬时数据索引
        /// </summary>
        public int m_InstantIndex;
        /// <summary>
        /// 起始位置
        /// </summary>
        public double m_Start;
        /// <summary>
        /// 结束位置
        /// </summary>
        public double m_End;

        public DataInfo()
        {
            // Both arrays start empty, so an object that has not been configured exposes no null
            // arrays.
            m_MingYiValue = new float[0];
            m_PinCiValue = new float[0];
        }

        /// <summary>
        /// 创建信号数据
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="rank"></param>
        /// <returns></returns>
        public static DataInfo CreateDataInfo(Signal signal, int rank, double yellowLinePos, int instantIndex, double start, double end)
        {
            // Sets every field and then computes the bounds, but the counts stay zero until
            // CalPinCi runs. A rank of 0 gives empty arrays, and a negative rank throws when the
            // arrays are allocated.
            DataInfo dataInfo = new DataInfo();
            dataInfo.m_Signal = signal;
            dataInfo.m_Rank = rank;
            dataInfo.m_MingYiValue = new float[rank];
            dataInfo.m_PinCiValue = new float[rank];
            dataInfo.m_YellowLinePos = yellowLinePos;
            dataInfo.m_InstantIndex = instantIndex;
            dataInfo.m_Start = start;
            dataInfo.m_End = end;
            dataInfo.CalMingYi();
            return dataInfo;
        }
        /// <summary>
        /// 设置分级情况
        /// </summary>
        /// <param name="rank"></param>
        public void SetRank(int rank)
        {
            m_Rank = rank;
            // Both arrays are replaced at the new size. Old counts are lost, and the bounds stay
            // zero if the data read in CalMingYi fails.
            m_MingYiValue = new float[rank];
            m_PinCiValue = new float[rank];
            CalMingYi();
        }
        /// <summary>
        /// 设置选定区
        /// </summary>
        /// <param name="yellowLinePos"></param>
        /// <param name="instantIndex"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public void SetPos(double yellowLinePos, int instantIndex, double start, double end)
        {
            m_YellowLinePos = yellowLinePos;
            m_InstantIndex = instantIndex;
            m_Start = start;
            m_End = end;
            // Only the counts are reset here. The bounds array is kept, so if CalMingYi returns
            // early, the bounds from the previous range remain.
            m_PinCiValue = new float[m_Rank];
            CalMingYi();
        }
        /// <summary>
        /// 计算明义（四舍五入，小数点后三位）
        /// </summary>
        private void CalMingYi()
        {
            float[] lstYData = null;
            float[] lstXData = null;
            long lDataCount = GetSourceData(ref lstYData, ref lstXData);
            if (lDataCount <= 0)
            {
                return;
            }

            // With fewer than two samples the method returns early and leaves the bounds as they
            // were.
            if (lstYData == null || lstYData.Length < 2)
            {
                return;
            }
            float fMax = lstYData.Max();
            float fMin = lstYData.Min();

            // Example: with min 0, max 10 and rank 4, fDet is 2.5, so the bounds are 2.5, 5, 7.5
            // and 10, and the last bound lands on the maximum.
            float fDet = (fMax - fMin) / m_Rank;
            for (int i = 0; i < m_Rank; i++)
            {
                m_MingYiValue[i] = ObdeVio.ExtFun.Round(fMin + (i + 1) * fDet, 3);
            }

        }
        /// <summary>
        /// 计算频次
        /// </summary>
        public void CalPinCi()
        {
            float[] lstYData = null;
            float[] lstXData = null;
            long lDataCount = GetSourceData(ref lstYData, ref lstXData);
            if (lDataCount <= 0)
            {
                return;
            }

            if (lstYData == null || lstYData.Length < 2)
            {
                return;
            }

            float minValue = lstYData.Min();
            // Sized from m_PinCiValue, which is allocated to m_Rank just like m_MingYiValue, so
            // both arrays have the same length.
            float[] pinci = new float[m_PinCiValue.Length];
            for (int i = 0; i < m_MingYiValue.Length; i++)
            {
                float mmin;
                if (i == 0)
                {
                    // The first band starts at the raw minimum instead of a rounded bound.
                    mmin = minValue;
                }
                else
                {
                    // Example: with bounds 2.5, 5, 7.5 and 10, the second band is (2.5, 5], so a
                    // sample of exactly 5.0 is counted there and not in the third band.
                    mmin = m_MingYiValue[i - 1];
                }
                float mmax = m_MingYiValue[i];
                int pincivalue = 0;
                for (int j = 0; j < lstYData.Length; j++)
                {
                    float value = lstYData[j];
                    // A sample is counted when it is above the previous bound and at or below this
                    // one, so a sample equal to a bound goes to the lower level; the first level
                    // also takes the minimum itself.
                    if ((value > mmin || (i == 0 && value == mmin)) && value <= mmax)
                    {
                        pincivalue++;
                    }
                }
                pinci[i] = pincivalue;
            }
            // The array is swapped in only after all bands are counted. An early return keeps the
            // previous counts.
            m_PinCiValue = pinci;
        }
        /// <summary>
        /// 获取源信号数据
        /// </summary>
        /// <param name="lstYData"></param>
        /// <param name="lstXData"></param>
        /// <returns></returns>
        private long GetSourceData(ref float[] lstYData, ref float[] lstXData)
        {
            lstYData = null;
            lstXData = null;

            long lDataCount = 0;
            // m_Signal must be set before this runs, because it is dereferenced without a check.
            float fFreq = m_Signal.GetSampleFreq();
            long lDataPos = (long)(m_Start * fFreq);
            // Example: start 1.5 s, end 2.0 s and 100 Hz give position 150 and count (200 - 150) +
            // 1 = 51, so both ends are included. The casts truncate fractional positions.
            long lCount = (long)(m_End * fFreq - lDataPos) + 1;
            // A negative start, or an end before the start, skips the read and returns 0, which
            // the callers treat as no data.
            if (lDataPos >= 0 && lCount > 0)
            {
                lDataCount = m_Signal.ReadSerialDataFromFile(m_InstantIndex, lDataPos, lCount,
                                                               ref lstYData, ref lstXData, false);
            }
            return lDataCount;
        }
    }
}
