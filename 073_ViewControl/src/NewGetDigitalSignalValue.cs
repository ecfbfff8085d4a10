/*
 * Turns the currently selected signal into one display string for a digital readout.
 * GetDataFromSignal is the entry point. It reads one value from a file when analysing recorded
 * data, or from the live buffer while sampling. The value is then formatted as a number, a
 * localized label, a CAN display string, an NTP timestamp or an elapsed or clock time. The setters
 * for balance, decimal count and X-axis type must be called before GetDataFromSignal, because it
 * reads those fields. GetStrCurrentValue and GetMaxStrLength return what the latest read produced.
 */
using System;
using System.Collections.Generic;
using Algorithm;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// Derives from BaseGetSignalValue and uses its shared state: m_SelectSignal, m_nPosAfter,
    /// m_nInstantIndex, m_nStatType, m_IntervalTime, m_SignalType, m_isAnalysisChat,
    /// m_isStartSample, m_nLastPosition and m_CurrentObjValue.
    /// </summary>
    internal class NewGetDigitalSignalValue : BaseGetSignalValue
    {
        /// <summary>
        /// Milliseconds are followed by a further fractional field, the nanoseconds within the
        /// millisecond, so finer parts of the timestamp stay visible.
        /// </summary>
        private const string NtpTimeFormat = "yyyy-MM-dd HH:mm:ss.fff.";
        /// <summary>
        /// The three localized texts are fetched once, when the type is initialized, so later
        /// language switches do not change them.
        /// </summary>
        private static readonly string ZhengDirection = ObdeVio.MultiLanguage.GetText(275);
        private static readonly string NiDirection = ObdeVio.MultiLanguage.GetText(276);
        private static readonly string NoBalance = ObdeVio.MultiLanguage.GetText(7336);
        /// <summary>
        /// When false, GetValue shows the NoBalance text instead of a number.
        /// </summary>
        private bool m_bIsBalance;
        private int m_nXCalType;
        /// <summary>
        /// Character count of the last display string, recomputed at the end of every
        /// GetSignalValue call.
        /// </summary>
        private int m_MaxStrLength;
        /// <summary>
        /// Serves two roles: the number of decimals in numeric output, and the time-format selector
        /// in GetTimeValue.
        /// </summary>
        private int m_nDotLen;

        /// <summary>
        /// 设置平衡状态
        /// </summary>
        /// <param name="bIsBalance"></param>
        public void SetIsBalance(bool bIsBalance)
        {
            m_bIsBalance = bIsBalance;
        }

        /// <summary>
        /// 设置小数位数
        /// </summary>
        /// <param name="nDotLen"></param>
        public void SetDotLen(int nDotLen)
        {
            m_nDotLen = nDotLen;
        }

        /// <summary>
        /// 设置X轴类型
        /// </summary>
        /// <param name="nXCalType"></param>
        public void SetXCalType(int nXCalType)
        {
            m_nXCalType = nXCalType;
        }

        /// <summary>
        /// 获取最大字符长度
        /// </summary>
        /// <returns></returns>
        public int GetMaxStrLength()
        {
            return m_MaxStrLength;
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        public override void GetDataFromSignal()
        {
            GetSignalValue();
        }

        /// <summary>
        /// 当前是否走时
        /// </summary>
        /// <returns></returns>
        public bool CurrentShowTime()
        {
            bool bShowTime = false;
            // Types 52 and 167 are the same ones that GetSignalValue maps to a direction or a
            // localized shake text, so they report false here.
            if (m_SignalType == 52 || m_SignalType == 167)
            {
                bShowTime = false;
            }
            else
            {
                bShowTime = true;
            }
            return bShowTime;
        }

        /// <summary>
        /// 获取Signal值
        /// </summary>
        private void GetSignalValue()
        {
            float[] data = null;
            float[] times = null;
            var signal = m_SelectSignal;
            // Converts the cursor time in seconds to a sample index; for example, 2.5 s at 1000 Hz
            // gives sample 2500.
            long curPos = (long) (m_nPosAfter*signal.GetSampleFreq());

            DateTime timeStart;
            DateTime timeEnd;
            if (signal.IsTimeSerial())
            {
                int signalSn = m_nInstantIndex;
                // NTP measure types store timestamps as their samples, so they skip the statistics
                // path and are shown as a formatted date.
                bool isTransNTPTime = IsNtpMeasureType(signal);
                if (isTransNTPTime)
                {
                    m_CurrentObjValue = GetNtpTimeValue(signal, signalSn, curPos);
                }
                else
                {
                    timeStart = DateTime.Now;
                    timeEnd = DateTime.Now;
                    bool bRet = false;
                    // Analysis of a recording that is not currently sampling reads from the file;
                    // otherwise the live buffer is used.
                    if (m_isAnalysisChat && !m_isStartSample)
                    {
                        timeStart = DateTime.FromBinary(signal.GetStartSampleTime(signalSn));
                        timeEnd = timeStart.AddSeconds(m_nPosAfter);
                        // Sample data is only read when the X-axis type is 0; other types show a
                        // time, so no read is needed.
                        if (m_nXCalType == 0)
                        {
                            if (m_nStatType != 0)
                            {
                                // Reads a window of interval-length samples that ends at the
                                // cursor. For example, 1000 Hz with a 0.5 s interval at sample
                                // 2500 reads 500 samples from 2000; near the start, the window
                                // start is clamped to 0.
                                var m_IntervalPos = (long) (signal.GetSampleFreq()*m_IntervalTime);
                                var posBefore = curPos - m_IntervalPos > 0 ? curPos - m_IntervalPos : 0;
                                signal.ReadSerialDataFromFile(signalSn, posBefore, (int) m_IntervalPos, ref data, ref times, false);
                            }
                            else
                            {
                                // 瞬时值
                                signal.ReadSerialDataFromFile(signalSn, curPos, 1, ref data, ref times, false);
                            }
                        }
                        bRet = data != null && data.Length > 0;
                    }
                    else
                    {
                        //采集中，通过缓存更新显示
                        timeStart = DateTime.FromBinary(signal.GetStartSampleTime(0));
                        // The live end time is the buffer end position divided by the sample rate,
                        // added to the start of the first record.
                        timeEnd = timeStart.AddSeconds(signal.GetSerialBufferEndPos()/signal.GetSampleFreq());
                        // ProcessData may advance m_nLastPosition through the ref parameter, so
                        // successive refreshes carry on from that position.
                        bRet = ViewUtil.ProcessData(signal, m_nStatType, m_IntervalTime,
                                            ref data, ref m_nLastPosition);
                    }

                    // If neither branch assigns m_CurrentObjValue, it keeps the value from the
                    // previous call.
                    if (m_nXCalType != 0)
                    {
                        m_CurrentObjValue = GetTimeValue(timeEnd, timeStart);
                    }
                    else if (bRet && data != null && data.Length > 0)
                    {
                        // Passes the last index, so GetValue shows the newest sample, or a
                        // statistic over the data before it.
                        m_CurrentObjValue = GetValue(data, data.Length - 1);
                    }
                }
            }
            else if (signal.IsStatSerial())
            {
                // 读统计值
                double fltValue = 0;
                if (m_isAnalysisChat && !m_isStartSample)
                {
                    List<float[]> buffers = null;
                    // Reads up to 100000 statistic points starting at the cursor position,
                    // together with their times in seconds.
                    signal.ReadStatDataFromFile(m_nInstantIndex, curPos, 100000, out data, out times, out buffers);

                    if (data.Length > 0)
                    {
                        bool bFound = false;
                        // Takes the first point whose time lies after the cursor; the last element
                        // is never checked, and if no point qualifies, the first point is used.
                        for (var index = 0; index < data.Length - 1; index++)
                        {
                            if (times[index] > m_nPosAfter)
                            {
                                fltValue = data[index];
                                bFound = true;
                                break;
                            }
                        }
                        if (!bFound)
                        {
                            fltValue = data[0];
                        }
                    }
                    timeStart = DateTime.FromBinary(signal.GetStartSampleTime(m_nInstantIndex));
                    timeEnd = timeStart.AddSeconds(m_nPosAfter);
                }
                else
                {
                    fltValue = signal.GetLastStatBufferValue();
                    timeStart = DateTime.FromBinary(signal.GetStartSampleTime(0));
                    timeEnd = timeStart.AddSeconds(signal.GetStatBufferMaxTime());
                }

                if (m_nXCalType != 0)
                {
                    m_CurrentObjValue = GetTimeValue(timeEnd, timeStart);
                }
                else if (m_SignalType == 52)
                {
                    // A stored value of 0 means the forward direction; any other value shows the
                    // reverse text.
                    m_CurrentObjValue = fltValue == 0 ? ZhengDirection : NiDirection;
                }
                else if (m_SignalType == 167)
                {
                    m_CurrentObjValue = ObdeVio.MultiLanguage.GetText(CarOctave.GetShakeFeeling(fltValue));
                }
                else if (m_SignalType == 32)
                {
                    // Type 32 goes through CANSignal, which builds the string from the signal
                    // name, the value and the decimal count.
                    m_CurrentObjValue = CANSignal.GetCanSiganlDisplayString(signal.GetName(), fltValue, m_nDotLen);
                }
                else
                {
                    m_CurrentObjValue = SetStrFormat(fltValue, m_nDotLen);
                }
            }

            //如果没有读到数据显示为空白
            if (m_CurrentObjValue == null)
            {
                m_CurrentObjValue = "";
            }
            // Counts characters of the final string, so callers can size the display; an empty
            // result counts as 0.
            m_MaxStrLength = GetCurrentValueLength(m_CurrentObjValue.ToString());
        }

        /// <summary>
        /// 获取值
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private string GetValue(float[] data, int index)
        {
            string str = "";
            if (data.Length == 0)
            {
                return "";
            }
            if (index < 0)
            {
                return "";
            }
            double value;
            // Only balanced signals show numbers; an unbalanced one always returns the NoBalance
            // text.
            if (m_bIsBalance)
            {
                CalStatInfo calStatInfo = null;
                if (m_nStatType == 0)
                {
                    // 瞬时值
                    value = data[index];
                }
                else
                {
                    value = 0f;
                    calStatInfo = new CalStatInfo();
                    // Statistics are computed from element 0 up to the bound passed here, which is
                    // capped at the array length.
                    calStatInfo.CalStat(0, index < data.Length ? index : data.Length, data);
                }
                // A stat type that matches no case leaves value as set above: the raw sample for
                // type 0, otherwise 0.
                switch (m_nStatType)
                {
                    case (int) ValueType.Max: // 最大值
                        value = calStatInfo.m_fltValueMax;
                        break;
                    case (int) ValueType.Mean: // 平均值
                        value = calStatInfo.m_fltValueAve;
                        break;
                    case (int)ValueType.Min: // 最小值
                        value = calStatInfo.m_fltValueMin;
                        break;
                    case (int)ValueType.Rms: // 峰峰值
                        value = calStatInfo.m_fltValuePSP2;
                        break;
                    case (int)ValueType.VAL: // 有效值
                        value = calStatInfo.m_fltValueVir;
                        break;
                }
                return SetStrFormat(value, m_nDotLen);
            }
            str = NoBalance;
            return str;
        }

        /// <summary>
        /// 设置字符串格式
        /// </summary>
        /// <param name="sourceValue"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        private string SetStrFormat(double sourceValue, int len)
        {
            // Builds a custom format with len zeros after the point; for example, len 3 gives
            // "0.000", so 2.34567 shows as "2.346".
            string format = "0.";
            for (int index = 0; index < len; index++)
            {
                format += "0";
            }
            return sourceValue.ToString(format);
        }

        /// <summary>
        /// 获取当前值长度
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private int GetCurrentValueLength(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return 0;
            }
            var size = str.Length;      
            return size;
        }

        /// <summary>
        /// 获取时间值
        /// </summary>
        /// <param name="current"></param>
        /// <param name="start"></param>
        /// <returns></returns>
        private string GetTimeValue(DateTime current, DateTime start)
        {
            String str;

            // Here m_nDotLen chooses the time format rather than a decimal count.
            if (m_nDotLen == (int)E_T_Format.E_TFORMAT_YYYYMMDD)
            {
                str = current.ToString("yyyy-MM-dd");
            }
            else if (m_nDotLen == (int)E_T_Format.E_TFORMAT_HHMMSS)
            {
                str = current.ToString("HH:mm:ss.f");
            }
            else
            {
                // The elapsed span becomes a DateTime from tick 0, so only the time of day is
                // printed; for example, 75.3 s shows as 00:01:15.3, and a span of 25 hours shows
                // 01 in the hour field.
                var t = new DateTime((current - start).Ticks);
                str = t.ToString("HH:mm:ss.f");
            }

            return str;
        }

        /// <summary>
        /// ntp测量类型
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        private bool IsNtpMeasureType(Signal signal)
        {
            var type = signal.GetMeasureType();
            return type == (int)MeasureType.EMT_NTP_SERVER || type == (int)MeasureType.EMT_NTP_CLIENT;
        }

        /// <summary>
        /// 获取ntp时间值
        /// </summary>
        /// <param name="s"></param>
        /// <param name="index"></param>
        /// <param name="posAfter"></param>
        /// <returns></returns>
        private string GetNtpTimeValue(Signal s, int index, long posAfter)
        {
            string result;
            const string format = NtpTimeFormat;
            double[] data = null;
            double[] times = null;
            // Unlike GetSignalValue, this branch tests only m_isAnalysisChat, not m_isStartSample.
            if (m_isAnalysisChat)
            {
                s.ReadSerialDataFromFile(index, posAfter, 1, ref data, ref times, false);
            }
            else
            {
                long curpos = s.GetSerialBufferEndPos();
                // Live mode reads the most recent buffered sample, at end minus 1, clamped to 0
                // when the buffer is empty.
                s.ReadSerialDataFromBuffer(index, curpos<=0 ? 0 : curpos - 1, 1, ref data, ref times, false);
            }
            if (data != null && data.Length > 0)
            {
                //2024-05-20 11:49:42.723.350000 
                var date = Signal.ConvertToValrolorTime(data[0]);
                // Ticks are 100 ns, so the ticks left over within the millisecond times 100 give
                // nanoseconds; for example, 3500 ticks become 350000, padded to six digits.
                result = date.ToString(format) + (date.Ticks % TimeSpan.TicksPerMillisecond * 100).ToString("000000");
            }
            else
            {
                result = "";
            }
            return result;
        }

        /// <summary>
        /// 获取字符串当前显示内容
        /// </summary>
        /// <returns></returns>
        public string GetStrCurrentValue()
        {
            // GetSignalValue replaces null with an empty string, so this does not fail once a read
            // has run.
            return m_CurrentObjValue.ToString();
        }
    }
}
