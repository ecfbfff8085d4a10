/*
 * Finds the one value the meter shows for the selected signal. Time-series signals are read from
 * file when analysing without sampling, and otherwise through ViewUtil.ProcessData. The last
 * sample is then used directly or reduced to an average, maximum or minimum, depending on
 * m_nStatType. Statistics signals take the first record after the position from file, or otherwise
 * the latest buffered statistic. The result is left in m_CurrentObjValue for the caller to fetch.
 */
using System.Collections.Generic;
using AnalysisInterface;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// 取单一信号值， 根据缓冲数据的信号类型，选择用连续数据或者统计数据获取最新值
    /// </summary>
    class NewGetMeterSignalValue : BaseGetSignalValue
    {
        #region 重载函数
        public override void GetDataFromSignal()
        {
            GetCurrentSignalValue();
        }

        #endregion

        #region 私有函数

        private void GetCurrentSignalValue()
        {
            float[] fdata = null;
            float[] time = null;
            Signal selectSignal = m_SelectSignal;
            // Converts the position to a sample index. Example: position 2.5 at 1000 Hz gives
            // sample 2500.
            long posAfter2 = (long)(m_nPosAfter * selectSignal.GetSampleFreq());

            if(selectSignal.IsTimeSerial())
            {
                int instantIndex = m_nInstantIndex;
                bool bSuc = false;
                if(m_isAnalysisChat && !m_isStartSample)
                {
                    if(m_nStatType == (int)StatType.INSTANT)
                    {
                        selectSignal.ReadSerialDataFromFile(instantIndex,posAfter2,1,ref fdata,ref time,false);
                    }
                    else
                    {
                        long lLen = (long)(selectSignal.GetSampleFreq()*m_IntervalTime);
                        // The window of m_IntervalTime seconds ends at that index, and its start
                        // is clamped at 0. Example: 0.5 s at 1000 Hz from sample 2500 starts at
                        // 2000.
                        long lPosBegin = posAfter2 - lLen >= 0 ? posAfter2 - lLen : 0;
                        selectSignal.ReadSerialDataFromFile(instantIndex,lPosBegin,(int)lLen,ref fdata,ref time,false);
                    }

                    bSuc = (fdata != null && fdata.Length > 0);
                }
                else
                {
                    bSuc = ViewUtil.ProcessData(selectSignal, m_nStatType, m_IntervalTime, ref fdata, ref m_nLastPosition);
                }

                // On a failed read the previous m_CurrentObjValue is kept.
                if(bSuc)
                {
                    if(fdata != null && fdata.Length > 0)
                    {
                        m_CurrentObjValue = GetCurrentShowValue(fdata,fdata.Length - 1);
                    }
                }


            }
            else if(selectSignal.IsStatSerial())
            {
                double d = 0.0;
                if(m_isAnalysisChat && !m_isStartSample)
                {
                    long pos = (long)(m_nPosAfter*selectSignal.GetSampleFreq());
                    List<float[]> tempFloat2 = null;
                    // Reads up to 100000 statistics records starting at the position.
                    selectSignal.ReadStatDataFromFile(m_nInstantIndex,pos,100000,out fdata,out time,out tempFloat2);
                    tempFloat2 = null;

                    if(fdata.Length != 0)
                    {
                        bool bFind = false;
                        // Scans all records except the last for the first one whose time is after
                        // the position. If none is found, the first record is used.
                        for(int i = 0;i < fdata.Length - 1;i++)
                        {
                            if(time[i] > m_nPosAfter)
                            {
                                d = fdata[i];
                                bFind = true;
                                break;
                            }
                        }

                        if(!bFind)
                        {
                            d = fdata[0];
                        }
                    }
                }
                else
                {
                    d = selectSignal.GetLastStatBufferValue();
                }


                // Unlike the time-series branch, this always overwrites the value, and it writes 0
                // when the file read returned no records.
                m_CurrentObjValue = d;
            }

            fdata = null;
            time = null;
        }

        private double GetCurrentShowValue(float[] fData,int nIndex)
        {
            double dValue = 0;
            CalStatInfo statData = new CalStatInfo();
            // In instant mode the sample at nIndex is returned as it is. Other modes compute
            // statistics from index 0 up to nIndex.
            if(m_nStatType == (int)StatType.INSTANT)
            {
                dValue = fData[nIndex];
            }
            else
            {
                statData.CalStat(0,(nIndex < fData.Length ? nIndex : fData.Length),fData);
            }

            fData = null;
            switch(m_nStatType)
            {
                case (int)StatType.INSTANT:
                    break;
                case (int)StatType.AVE:
                    dValue = statData.m_fltValueAve;
                    break;
                case (int)StatType.MAX:
                    dValue = statData.m_fltValueMax;
                    break;
                case (int)StatType.MIN:
                    dValue = statData.m_fltValueMin;
                    break;
                // An unknown statistics type leaves dValue at 0.
                default:
                    break;
            }
            statData = null;
            return dValue;
        }
        #endregion
    }
}
