/*
 * Reads the current value of the selected signal for the bar chart, either from file when this is
 * an analysis chart that is not sampling or from live data otherwise. Time-series data is reduced
 * by m_nStatType: 0 takes the last sample, 1 the average, 2 the maximum with the minimum kept as a
 * second value, and 3 and 4 other CalStat results. Stat-series data yields a single stored value.
 * The result goes to m_CurrentObjValue, and GetValue2 exposes the second value.
 */
using System.Collections.Generic;

namespace ViewControl
{
    /// <summary>
    /// 从信号源获取数据
    /// </summary>
    class NewGetBarSignalValue : BaseGetSignalValue
    {
        /// <summary>
        /// Set on every time-series computation and left unchanged by the stat-series path.
        /// </summary>
        private double m_Value2;

        /// <summary>
        /// 获取第二个值（最小值）
        /// </summary>
        public double GetValue2()
        {
            return m_Value2;
        }

        /// <summary>
        /// 从信号源取数据，精简
        /// </summary>
        public override void GetDataFromSignal()
        {
            GetCurrentSignalValue();
        }

        /// <summary>
        /// 获取当前值
        /// </summary>
        private void GetCurrentSignalValue()
        {
            float[] data = null;
            float[] fTime = null;
            Algorithm.Signal SignalObj = m_SelectSignal;
            // Position times sample frequency gives a sample offset, e.g. 2.5 with a frequency of
            // 1000 gives 2500.
            long llInstantPos_In_Pos = (long)(m_nPosAfter * SignalObj.GetSampleFreq());
            if (SignalObj.IsTimeSerial())
            {
                int nInstantIndex = m_nInstantIndex;
                bool bHasData = false;
                if (m_isAnalysisChat && !m_isStartSample)
                {   //未采集从文件中读取数据
                    if (0 == m_nStatType)
                    {
                        SignalObj.ReadSerialDataFromFile(nInstantIndex, llInstantPos_In_Pos, 1, ref data, ref fTime, false);
                    }
                    else
                    {
                        // Window length is interval times frequency, and the start is clamped at
                        // 0: at position 2500 with length 1000 the read starts at 1500, and at
                        // position 500 it starts at 0 but still reads 1000 samples.
                        long lReadLength = (long)(SignalObj.GetSampleFreq() * m_IntervalTime);
                        long lReadStartPosition = llInstantPos_In_Pos - lReadLength > 0 ? llInstantPos_In_Pos - lReadLength : 0;
                        SignalObj.ReadSerialDataFromFile(nInstantIndex, lReadStartPosition, (int)lReadLength, ref data, ref fTime, false);
                    }
                    bHasData = data != null && data.Length > 0;
                }
                else
                {
                    // m_nLastPosition is passed by ref so the helper can update it between calls.
                    bHasData = ViewUtil.ProcessData(SignalObj, m_nStatType, m_IntervalTime, ref data, ref m_nLastPosition); //预处理数据分析
                }

                // Without data, m_CurrentObjValue keeps its previous value.
                if (bHasData && data != null && data.Length > 0)
                {
                    //CurrentChangeValue表示读取到的统计值
                    m_CurrentObjValue = GetCurrentShowValue(data, data.Length - 1);
                }
            }
            else if (SignalObj.IsStatSerial())
            {
                double dValue = 0d;
                if (m_isAnalysisChat && !m_isStartSample)
                {
                    List<float[]> listData = null;
                    long lReadStartPosition = (long)(m_nPosAfter * SignalObj.GetSampleFreq());
                    // Reads up to 100000 stat points starting at the same sample offset as the
                    // time-series path.
                    SignalObj.ReadStatDataFromFile(m_nInstantIndex, lReadStartPosition, 100000, out data, out fTime, out listData);
                    if (data.Length != 0)
                    {
                        bool bFound = false;
                        // Takes the first point whose time is past m_nPosAfter, falling back to
                        // the first point when none matches.
                        for (int i = 0; i < data.Length - 1; i++)
                        {
                            if (fTime[i] > m_nPosAfter)
                            {
                                dValue = data[i];
                                bFound = true;
                                break;
                            }
                        }

                        if (!bFound)
                        {
                            dValue = data[0];
                        }
                    }
                }
                else
                {
                    // The live path uses the latest value in the signal's stat buffer.
                    dValue = SignalObj.GetLastStatBufferValue();
                }

                // An empty file read leaves dValue at 0.
                m_CurrentObjValue = dValue;
            }
        }

        /// <summary>
        /// 获取当前显示值
        /// </summary>
        private double GetCurrentShowValue(float[] fData, int nIndex)
        {
            double dTemp = 0d;
            double dValue2 = 0d;
            Algorithm.CalStatInfo SatisfyInfo = new Algorithm.CalStatInfo();
            if (0 == m_nStatType)
            {
                dTemp = fData[nIndex];
            }
            else
            {
                // The caller passes the last index, so nEndPosition is fData.Length - 1.
                int nEndPosition = nIndex < fData.Length ? nIndex : fData.Length;
                SatisfyInfo.CalStat(0, nEndPosition, fData);
            }

            fData = null;

            // Type 0 has no case, so the raw sample set above is kept.
            switch (m_nStatType)
            {
                case 1: dTemp = SatisfyInfo.m_fltValueAve; break;
                case 2: dTemp = SatisfyInfo.m_fltValueMax; dValue2 = SatisfyInfo.m_fltValueMin; break;
                case 3: dTemp = SatisfyInfo.m_fltValueVir1; break;
                case 4: dTemp = SatisfyInfo.m_fltValueVir; break;
            }

            // dValue2 is non-zero only for type 2, so other types reset the second value to 0.
            m_Value2 = dValue2;
            return dTemp;
        }
    }
}
