/*
 * Wraps one signal channel for a WPF list, holding its name, a selectable X, Y or Z direction that
 * raises PropertyChanged, and a list of PPVValue records. PrepareCal clears the list; each
 * AddValue then reads one block of samples at a data position, runs FFTCal on it and stores the
 * largest value with its frequency. GetMaxPPV, GetResult and GetHistogramData read those records,
 * and GetHistogramData expects them in ascending time. The direction also picks the channel's plot
 * colour.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ObdeVio;
using Algorithm;
using System.ComponentModel;
using System.Drawing;

namespace CommonReport.Lorravio
{
    /// <summary>
    /// WPF上使用的数据结构
    /// </summary>
    public class WpfSignal : INotifyPropertyChanged
    {
        public const string DirectionX = "X";
        public const string DirectionY = "Y";
        public const string DirectionZ = "Z";

        /// <summary>
        /// Rounding digits: peak values keep three decimals and frequencies keep one.
        /// </summary>
        public const int PPVDigitalCount = 3;
        public const int FreqDigitalCount = 1;

        /// <summary>
        /// One FFTCal per signal; AddValue reconfigures it on every call with the current block
        /// length and sample rate.
        /// </summary>
        private FFTCal m_FFTCal;
        private Signal m_Signal;

        /// <summary>
        /// 通道名称
        /// </summary>
        public string ChannelName
        {
            get;
            set;
        }
        /// <summary>
        /// 方向
        /// </summary>
        public List<string> DirectionList
        {
            get;
            set;
        }

        private string _Direction;
        public string Direction
        {
            get { return _Direction; }
            set { _Direction = value; OnPropertyChanged("Direction"); }
        }


        public WpfSignal(Signal signal, string direcion)
        {
            m_Signal = signal;
            m_FFTCal = new FFTCal();
            ChannelName = signal.GetName();

            DirectionList = new List<string>();
            DirectionList.Add(DirectionX);
            DirectionList.Add(DirectionY);
            DirectionList.Add(DirectionZ);

            // Set through the backing field so that no PropertyChanged is raised during
            // construction.
            _Direction = direcion;

            m_lstValue = new List<PPVValue>();
        }

        public float GetSampleFreq()
        {
            return m_Signal.GetSampleFreq();
        }

        private List<PPVValue> m_lstValue;

       /// <summary>
       /// 准备计算
       /// </summary>
        public void PrepareCal()
        {
            // Must run before a new series of AddValue calls; otherwise records from the previous
            // run stay and feed GetMaxPPV and the histogram.
            m_lstValue.Clear();
        }

        public void AddValue(DateTime time, DATAPOS dataPos)
        {
            // Starts with zero value and frequency and is added even when the block is short or
            // the FFT fails, so every AddValue call adds exactly one record.
            PPVValue record = new PPVValue(time, 0f, 0f);
            float[] arrData = null;
            float[] arrTime = null;

            m_Signal.ReadSerialDataFromFile(0, dataPos.nTotalDataPos, dataPos.nPerDataCount, ref arrData, ref arrTime, false);
            //先对数据进行FFT变化获得所有频率对应的PV
            if (arrData.Length == dataPos.nPerDataCount)
            {
                int nSampleCount = arrData.Length;
                m_FFTCal.SetParam(nSampleCount, GetSampleFreq());
                bool bOk =  m_FFTCal.CalFFT(arrData);
                if (bOk)
                {
                    //求出最大值
                    float fMaxValue;
                    int nMaxIndex = arrData.GetMax(out fMaxValue);

                    //保存最大值数据
                    record.m_Value = ExtFun.Round(fMaxValue, PPVDigitalCount);

                    //计算出对应频率值
                    float fStep = GetSampleFreq() / nSampleCount;
                    // The frequency step is the sample rate over the block length: at 1000 Hz with
                    // 500 samples the step is 2 Hz, so a maximum at index 37 gives 74.0 Hz.
                    record.m_Freq = ExtFun.Round(nMaxIndex * fStep, FreqDigitalCount);

                }
            }

            m_lstValue.Add(record);

        }

        /// <summary>
        /// 获得PPV最大值
        /// </summary>
        /// <returns></returns>
        public PPVValue GetMaxPPV()
        {
            // With no records the result carries DateTime.Now and zeros; on equal values the
            // earlier record wins, since only a strictly greater value replaces it.
            PPVValue retValue = new PPVValue(DateTime.Now, 0f, 0f);
            for (int i = 0; i < m_lstValue.Count; i++)
            {
                if (i == 0)
                {
                    retValue = m_lstValue[i];
                }
                else
                {
                    if (m_lstValue[i].m_Value > retValue.m_Value)
                    {
                        retValue = m_lstValue[i];
                    }
                }
            }
            return retValue;
        
        }


        public List<PPVValue> GetResult()
        {
            // Returns the internal list itself, so callers see later AddValue and PrepareCal
            // changes.
            return m_lstValue;
 
        }



        public Algorithm.Signal GetSignal()
        {
            return m_Signal;
        
        }

        public int GetDirectionSignalColor()
        {
            return GetDirectionColor(_Direction);
 
        }

        /// <summary>
        /// An unrecognised direction falls back to blue, the same as Z; colours are returned as
        /// ARGB integers.
        /// </summary>
        private static int GetDirectionColor(string direction)
        {
            switch (direction)
            {
                case DirectionX:
                    return System.Drawing.Color.Red.ToArgb();
                case DirectionY:
                    return System.Drawing.Color.Green.ToArgb();
                case DirectionZ:
                    return System.Drawing.Color.Blue.ToArgb();
                default:
                    return System.Drawing.Color.Blue.ToArgb();

            }
        }





        /// <summary>
        /// 获得直方图数据
        /// </summary>
        /// <param name="lstDateTime">时间列表</param>
        /// <returns>直方图数据</returns>
        public List<PPVValue> GetHistogramData(List<DateTime> lstDateTime)
        {
            // With fewer than two boundary times there is no interval and the result is empty.
            // Example: boundaries t0, t1 and t2 give four points (t0,m1), (t1,m1), (t1,m2),
            // (t2,m2), one flat step per interval at its maximum.
            List<PPVValue> lstRet = new List<PPVValue>();

            List<PPVValue> lstResult = GetResult();

            if (lstResult.Count == 0)
            {
                return lstRet;
            }

            for (int i = 0; i < lstDateTime.Count - 1; i++)
            {
                DateTime fromTime = lstDateTime[i];//起始时间
                DateTime toTime = lstDateTime[i + 1];//截止时间

                float maxVal= 0;
                float maxFreq = 0;
                bool bFirst = true;//判断是否是第一次

                //选取区间最大值
                for (int j = 0; j < lstResult.Count; j++)
                {
                    PPVValue record = lstResult[j];
                    // Both ends are inclusive, so a record exactly on a shared boundary counts in
                    // both neighbouring intervals; an interval with no record gets value 0 and
                    // frequency 0.
                    if (record.m_Time >= fromTime && record.m_Time <= toTime)
                    {
                        if (bFirst)
                        {
                            maxVal = record.m_Value;
                            maxFreq = record.m_Freq;
                            bFirst = false;
                        }
                        else
                        {
                            if (record.m_Value > maxVal)
                            {
                                maxVal = record.m_Value;
                                maxFreq = record.m_Freq;
                            }
                        }

                    }

                    // Scanning stops at the first record after toTime, so records out of time
                    // order after that point are not considered for this interval.
                    if (record.m_Time > toTime)
                    {
                        break;
                    }
                }

                lstRet.Add(new PPVValue(fromTime, maxVal, maxFreq));
                lstRet.Add(new PPVValue(toTime, maxVal, maxFreq));
               
            }


            return lstRet;


        }




        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                // Raised only for Direction; changes to ChannelName and DirectionList do not
                // notify bindings.
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }

        }
        #endregion


        
    }
}
