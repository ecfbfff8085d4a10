/*
 * Reads a signal's working parameters through an ISignalInfoQuery and copies them into the two
 * condition objects used for display and analysis. InitOriginCondition first uses screen size,
 * delay and sample settings to decide whether a full recompute is forced. When that flag is set,
 * or no update is under way, it rewrites the position block of the origin condition. A second
 * pass, keyed on the output signal type, copies type-specific settings such as spectrum, octave,
 * order or pulse values from the source signal into Condition. The returned flag tells the caller
 * whether the recompute was forced.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;

using Algorithm;


namespace Display
{
    /// <summary>
    /// 数据接口类
    /// </summary>
    public class CommonDefine
    {
        /// <summary>
        /// 初始化源数据条件
        /// </summary>
        /// <param name="Origincondition">原始数据条件（窗口缓存数据）</param>
        /// <param name="query">信号数据接口</param>
        /// <param name="signaltype">输出信号类型</param>
        /// <param name="sourcesignaltype">原始信号类型</param>
        /// <param name="bUpdate">工作参数是否更新的标志</param>
        /// <returns>返回的数据条件是否发生变化</returns>

        public static bool InitOriginCondition(OriginDataCondition Origincondition, Condition condition, ISignalInfoQuery query, int signaltype, int sourcesignaltype,string strSourceSignalSerial, bool bUpdate)
        {
            int nSource;
            long nScreenSize;
            bool bForceFFT = false;           
            int nDelayCount;
            object pValue;          
            bool bIsPositive;
            // dt stays 0 unless the Y data type is 0 or 2, so for other types a continuous-mode
            // source ends up with a screen time of 0.
            double dt = 0;

            // With no query nothing is read or written, and false tells the caller that no
            // recompute is forced.
            if (query == null)
                return false;

            // Screen size, delay count and delay sign are looked up by output signal type, while
            // sample mode, sample frequency and block size below are looked up by source signal
            // type.
            nScreenSize = query.GetMaxScreenSize(signaltype, strSourceSignalSerial);
            //获取延时点数
            nDelayCount = query.GetDelayCount(signaltype, strSourceSignalSerial);
            bIsPositive = query.IsPostiveDelay(signaltype, strSourceSignalSerial);

            pValue = null;
            // float.TryParse writes 0 into m_fltGezhi when the text does not parse, so a value
            // that is present but unreadable clears the old setting.
            query.GetParamValue(signaltype, strSourceSignalSerial, "GeZhi", out pValue);
            if (pValue != null)
                float.TryParse(pValue.ToString(), out condition.m_fltGezhi);

            // Only Y data types 0 and 2 can avoid a forced recompute, and only when the source
            // samples continuously; every other type always forces it.
            switch (condition.m_YDataType)
            {
            case 0:
            case 2:
                if (!query.IsContinueSampleMode(sourcesignaltype, strSourceSignalSerial))
                    bForceFFT = true;
                // In continuous mode dt is the time the whole screen covers, found by dividing the
                // screen's point count by the sample rate.
                dt = nScreenSize / query.GetSampleFreq(sourcesignaltype, strSourceSignalSerial);
                break;
            default:
                bForceFFT = true;
                break;
            }

            nSource = query.GetAnalysisBlockSize(sourcesignaltype, strSourceSignalSerial);

            // When bUpdate is true and no recompute is forced, the existing position (block sizes,
            // delay and screen times) is kept unchanged.
            if (bForceFFT || !bUpdate)
            {
                //原始数据的块数
                Origincondition.m_Position.BlockSize = nSource;
                //数据段为窗口显示数据段大小
                Origincondition.m_Position.BlockMaxShowSize = nScreenSize;
                //数据段的点数等于窗口个数
                Origincondition.m_Position.ScreenDataCount = nScreenSize;

                if (query.IsContinueSampleMode(sourcesignaltype, strSourceSignalSerial))
                {
                    // In continuous mode the delay is dropped, and the screen starts at time 0 and
                    // spans dt.
                    Origincondition.m_Position.SetDelayCount(0);
                    Origincondition.m_Position.m_bPositive = bIsPositive;
                    Origincondition.m_Position.ScreenStartTime = 0;
                    Origincondition.m_Position.ScreenTime = dt;
                }
                else
                {
                    Origincondition.m_Position.SetDelayCount(nDelayCount);
                    Origincondition.m_Position.m_bPositive = bIsPositive;
                    Origincondition.m_Position.ScreenStartTime = 0;
                    // Otherwise the configured delay applies, and the screen time counts the gaps
                    // between samples, which is one fewer than the points: 1024 points at 1024 Hz
                    // give 1023 intervals.
                    Origincondition.m_Position.ScreenTime = (nScreenSize - 1) / query.GetSampleFreq(sourcesignaltype, strSourceSignalSerial);
                }
            }

            // Each parameter below is read from the source signal and written only when the query
            // succeeds and the boxed value has the expected type, so a missing or mistyped value
            // leaves the field's earlier value in place.
            switch (signaltype)
            {
            case 11:
            case 12:
            case 135:
            case 176:
                if (query.GetParamValue(sourcesignaltype, strSourceSignalSerial, "Type", out pValue) &&
                    pValue is int)
                    condition.m_nYCalType = (SIGNAL_CAL_TYPE)pValue;

                if (query.GetParamValue(sourcesignaltype, strSourceSignalSerial, "SpectrumType", out pValue) &&
                    pValue is int)
                    condition.m_SpectrumType = (SPECTRUM_TYPE)pValue;

                if (query.GetParamValue(sourcesignaltype, strSourceSignalSerial, "WinType", out pValue) && pValue is int)
                {
                    condition.m_nWinType = (int)pValue;
                }

                // AverageType must arrive boxed as AVERAGE_TYPE itself; a plain int does not match
                // and is ignored.
                if (query.GetParamValue(sourcesignaltype, strSourceSignalSerial, "AverageType", out pValue) && 
                    pValue is Algorithm.AVERAGE_TYPE)
                {
                    condition.m_AVERAGE_TYPE = (Algorithm.AVERAGE_TYPE)pValue;
                }

                if (query.GetParamValue(sourcesignaltype, strSourceSignalSerial, "IsZoomFFT", out pValue))
                {
                    if (pValue is int)
                        condition.m_IsZoomFFTAverage = (int)pValue;
                }

                if (query.GetParamValue(sourcesignaltype, strSourceSignalSerial, "FFTWeightType", out pValue) &&
                    pValue is int)
                {
                    condition.m_nFFTWeight = (int)pValue;
                }
                break;
            case 14:
            case 100:
            case 112:
                // The octave group takes octave, weighting and window settings, and shares
                // m_nWinType with the spectrum group above.
                if (query.GetParamValue(sourcesignaltype, strSourceSignalSerial, "OctaveType", out pValue) &&
                    pValue is int)
                    condition.m_OctaveType = (int)pValue;
                if (query.GetParamValue(sourcesignaltype, strSourceSignalSerial, "WeightType", out pValue) &&
                    pValue is int)
                    condition.m_WeightType = (int)pValue;
                if (query.GetParamValue(sourcesignaltype, strSourceSignalSerial, "WinType", out pValue) && pValue is int)
                    condition.m_nWinType = (int)pValue;
                break;
            case 34:
                // The minimum and maximum frequency parameters are stored in the start and end Sao
                // fields.
                if (query.GetParamValue(sourcesignaltype, strSourceSignalSerial, "SaoMinFreq", out pValue) &&
                    pValue is float)
                    condition.m_fltStartSaoAmp = (float)pValue;

                if (query.GetParamValue(sourcesignaltype, strSourceSignalSerial, "SaoMaxFreq", out pValue) &&
                    pValue is float)
                    condition.m_fltEndSaoAmp = (float)pValue;
                break;
            case 38:
            case 39:
                if (query.GetParamValue(sourcesignaltype, strSourceSignalSerial, "ORDER_RESOLUTION", out pValue))
                {
                    if (pValue is int)
                    {
                        condition.m_CycleMachine.m_nCyclesNormal = (int)pValue;
                    }
                }
                if (query.GetParamValue(sourcesignaltype, strSourceSignalSerial, "ORDER_UPLIMIT", out pValue))
                {
                    if (pValue is int)
                        condition.m_CycleMachine.m_nOrderUp = (int)pValue;
                }
                // The shown order index is computed from whatever resolution and upper limit are
                // now held, whether or not they were just read: a resolution of 4 and a limit of
                // 20 give 80.
                condition.m_CycleMachine.m_nShowOrderIndex = condition.m_CycleMachine.m_nOrderUp * condition.m_CycleMachine.m_nCyclesNormal;
                break;
            case 40:
                if (query.GetParamValue(sourcesignaltype, strSourceSignalSerial, "ORDER_RESOLUTION", out pValue) &&
                    pValue is int)
                {
                    condition.m_CycleMachine.m_nCyclesNormal = (int)pValue;
                    // For type 40 the index equals the resolution alone, and it changes only when
                    // a resolution is read.
                    condition.m_CycleMachine.m_nShowOrderIndex = condition.m_CycleMachine.m_nCyclesNormal;
                }

                if (query.GetParamValue(sourcesignaltype, strSourceSignalSerial, "ORDER_UPLIMIT", out pValue) &&
                    pValue is int)
                    condition.m_CycleMachine.m_nOrderUp = (int)pValue;

                if (query.GetParamValue(sourcesignaltype, strSourceSignalSerial, "ORDER_STARTCANV", out pValue) &&
                    pValue is int)
                    condition.m_CycleMachine.m_fltLowSpeed = (int)pValue;

                if (query.GetParamValue(sourcesignaltype, strSourceSignalSerial, "ORDER_ENDCANV", out pValue) &&
                    pValue is int)
                    condition.m_CycleMachine.m_fltHighSpeed = (int)pValue;

                if (query.GetParamValue(sourcesignaltype, strSourceSignalSerial, "SpeedStatus", out pValue) &&
                    pValue is int)
                    condition.m_CycleMachine.m_SpeedStatus = (int)pValue;

                // Equal speed bounds, such as both 0, widen to the range 0 to 100000; reversed
                // bounds are swapped, so 3000 and 500 become 500 to 3000.
                if (condition.m_CycleMachine.m_fltLowSpeed == condition.m_CycleMachine.m_fltHighSpeed)
                {
                    condition.m_CycleMachine.m_fltLowSpeed = 0;
                    condition.m_CycleMachine.m_fltHighSpeed = 100000;
                }
                else if (condition.m_CycleMachine.m_fltLowSpeed > condition.m_CycleMachine.m_fltHighSpeed)
                {
                    double v = condition.m_CycleMachine.m_fltLowSpeed;
                    condition.m_CycleMachine.m_fltLowSpeed = condition.m_CycleMachine.m_fltHighSpeed;
                    condition.m_CycleMachine.m_fltHighSpeed = v;
                }
                break;
            case 164:
                if (query.GetParamValue(sourcesignaltype, strSourceSignalSerial, "WeightType", out pValue) &&
                    pValue is int)
                {
                    condition.m_WeightType = (int)pValue;
                }
                break;
            case 180:
            case 182:
            case 183:
                // Pulse count is the only parameter these three signal types take.
                if (query.GetParamValue(sourcesignaltype, strSourceSignalSerial, "PulseCount", out pValue))
                {
                    if (pValue is int)
                    {
                        condition.m_nPulse = (int)pValue;
                    }
                }
                break;
            }           

            // The result is the forced-recompute flag: true when the Y data type is not 0 or 2, or
            // when the source is not in continuous sample mode.
            return bForceFFT;
        }
    }
}
