/*
 * Holds the FFT spectrum settings for a chart (analysis block size, window type, averaging,
 * overlap, spectrum type, exponential value, threshold) and applies them to each signal's
 * FFTChatParam. Every setter stores its value in m_FFTAlgParam or a field and then calls ResetCal.
 * ResetCal reinitialises each signal's window, averager, overlap wrapper and data buffer,
 * recomputes the data, and restores the chart's measurement and log-axis settings. It then raises
 * the average-count and status events. RegisterSignal and UnRegisterSignal attach and detach the
 * handlers for each source signal's events.
 */
using System;
using System.Collections.Generic;
using Display;
using Algorithm;

using System.Threading;

namespace ViewControl
{
    internal partial class FFTControl : BaseControl, ISignalInfoQuery
    {
        protected const string ANALYSISBLOCKSIZE = "AnalysisBlockSize";
        protected const string FFTCOIEF = "fltFFTCoief";
        protected const string AVERAGE = "Average";

        /// <summary>
        /// Backs EventAverageCountChanged; FireAverageChanged raises it from ResetAverageCount and
        /// ResetCal.
        /// </summary>
        private EventHandler<EventArgs> averageCountChangedHandler;
        /// <summary>
        /// Backs the public EventDeltaChanged despite its name, and is raised only at the end of
        /// ResetCal.
        /// </summary>
        private EventHandler<EventArgs> StatusChangedHandler;

        public event EventHandler<EventArgs> EventAverageCountChanged
        {
            add { averageCountChangedHandler += value; }
            remove { averageCountChangedHandler -= value; }
        }

        public event EventHandler<EventArgs> EventDeltaChanged
        {
            add { StatusChangedHandler += value; }
            remove { StatusChangedHandler -= value; }
        }

        protected List<Signal> m_lstSignal = new List<Signal>();
        /// <summary>
        /// One FFTChatParam per signal; ResetCal and ResetAverageCount walk this list, so every
        /// entry gets the shared settings in m_FFTAlgParam.
        /// </summary>
        protected List<FFTChatParam> m_lstChatSignal = new List<FFTChatParam>();
        protected FFTAlgParam m_FFTAlgParam = new FFTAlgParam();

        /// <summary>
        /// Sets the frequency resolution GetDelta reports: sample rate / block size, e.g. 8192 /
        /// 4096 = 2.
        /// </summary>
        protected int m_nAnalysisBlockSize = 4096;  //分析块大小
        protected float m_fltFFTCoief = 1.634f;
        protected bool m_bAverage = true;

        ManualResetEvent m_Event;
        Thread m_Thread;

        bool m_bExistData = false;

        bool m_bCloseThread = false;

        int m_nInstantIndex;
        double m_dbPoint;

        /// <summary>
        /// Unregisters the signals before closing so no signal event can trigger ResetCal on a
        /// closed chart; the wait event is closed last.
        /// </summary>
        public override void CloseChat()
        {
            //线程处理，通知线程结束
            m_bCloseThread = true;
            UnRegisterAllSignal();
            base.CloseChat();
            m_Event.Close();
        }

        public float GetExpValue()
        {
            return m_FFTAlgParam.m_expValue;
        }

        public void SetExpValue(float value)
        {
            m_FFTAlgParam.m_expValue = value;
            ResetCal();
        }
        private void FireAverageChanged()
        {
            if (averageCountChangedHandler != null)
            {
                averageCountChangedHandler(this, new EventArgs());
            }
        }

        #region 声明为Public的函数
        public float GetCoief()
        {
            return m_fltFFTCoief;
        }

        public void SetCalAverage(bool isCalAverage)
        {
            m_bAverage = isCalAverage;
            ResetCal();
        }

        public bool GetCalAverage()
        {
            return m_bAverage;
        }

        public void SetGezhi(float value)
        {
            m_FFTAlgParam.m_fltGeZhi = value;
            ResetCal();
        }

        public float GetGezhi()
        {
            return m_FFTAlgParam.m_fltGeZhi;
        }

        /// <summary>
        /// Writes the same field as SetSpectrumType, so the two setters are interchangeable.
        /// </summary>
        public void SetTopValueType(int value)
        {
            m_FFTAlgParam.m_nSpectrumType = value;
            ResetCal();
        }

        public int GetTopValueType()
        {
            return m_FFTAlgParam.m_nSpectrumType;
        }


        /// <summary>
        /// The new size is kept even on failure; the result is false when InitFFTChatParam failed
        /// for at least one signal.
        /// </summary>
        public bool SetAnalysisBlockSize(int analysisBlockSize)
        {
            m_nAnalysisBlockSize = analysisBlockSize;
            return ResetCal();
        }

        /// <summary>
        /// 获取分辨率
        /// </summary>
        /// <returns></returns>
        public double GetDelta()
        {
            // Asks the chart for the current signal's info; 1 is returned whenever the query, the
            // lookup by serial number or the signal itself is missing.
            m_QueyCmd.m_nLineIndex = -1;
            if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, (int)DisplayCommand.GET_SIGNAL_INFO_BYNAME) == false)
            {
                return 1;
            }

            SignalInfo inInfo = m_QueyCmd.m_wParam as SignalInfo;

            FFTChatParam p = FindChatParam(inInfo.SerialNumber);
            if (p == null)
            {
                return 1;
            }

            if (p.m_Signal != null)
                return p.m_Signal.GetSampleFreq() / m_nAnalysisBlockSize;
            return 1;
        }


        public int GetAnalysisBlockSize()
        {
            return m_nAnalysisBlockSize;
        }

        public void SetAverageType(AVERAGE_TYPE averagetype)
        {
            m_FFTAlgParam.m_nAverageType = averagetype;
            ResetCal();
        }

        public AVERAGE_TYPE GetAverageType()
        {
            return m_FFTAlgParam.m_nAverageType;
        }

        public void SetOverlap(int overlap)
        {
            m_FFTAlgParam.m_nOverlap = overlap;
            ResetCal();
        }

        public int GetOverLap()
        {
            return m_FFTAlgParam.m_nOverlap;
        }

        public int GetSpectrumType()
        {
            return m_FFTAlgParam.m_nSpectrumType;
        }

        public void SetSpectrumType(int spectrumType)
        {
            m_FFTAlgParam.m_nSpectrumType = spectrumType;
            ResetCal();
        }

        public void SetWindowType(WIN_TYPE winType)
        {
            m_FFTAlgParam.m_WindowParam.m_nWinType = winType;
            ResetCal();
        }

        public WIN_TYPE GetWindowType()
        {
            return m_FFTAlgParam.m_WindowParam.m_nWinType;
        }


        /// <summary>
        /// Resets the chart's average count and every per-signal averager, then notifies listeners;
        /// the FFT settings are left unchanged.
        /// </summary>
        public void ResetAverageCount()
        {
            ExtFun.SendCmd(m_Chat, (int)DisplayCommand.INIT_SPECTRAM_AVERAGE_COUNT, null, null);
            foreach (FFTChatParam child in m_lstChatSignal)
            {
                child.m_average.ResetAverage();
            }

            FireAverageChanged();
        }


        /// <summary>
        /// 计算数据
        /// </summary>
        /// <returns></returns>
        private bool ResetCal()
        {
            bool bReturn = true;

            //开窗后计算
            foreach (FFTChatParam child in m_lstChatSignal)
            {
                // The loop continues past a failure, so every signal is reinitialised and one
                // failure makes the whole result false.
                if (InitFFTChatParam(child) == false)
                    bReturn = false;
            }

            // These defaults are only placeholders; each pair is re-sent only if its query
            // succeeded.
            bool isChange = false;
            double average = 0;
            double value = 10;
            bool isValid = false;
            double delta = 0;
            double deltaValue = 10;

            // The measurement display and axis delta are read before the delayed command is queued
            // so they can be put back right after it.
            QueryCommand query = new QueryCommand((int)DisplayCommand.GET_MEASURE_DISPLAY_PARAM);
            if (m_Chat.Query(query))
            {
                isChange = true;
                average = (double)query.m_wParam;
                value = (double)query.m_lParam;
            }

            query = new QueryCommand((int)DisplayCommand.GET_AXIS_DELTX);
            if (m_Chat.Query(query))
            {
                isValid = true;
                delta = (double)query.m_wParam;
                deltaValue = (double)query.m_lParam;
            }

            m_Chat.DelayDealCmd((int)DisplayCommand.DELAY_AFTER_WINDOWTYPE_CHANGE);

            if (isChange)
            {
                ExtFun.SendCmd(m_Chat, (int)DisplayCommand.COMMAND_MEASURE_DISPLAY_CHANGE, average, value);
            }

            if (isValid)
            {
                query = new QueryCommand((int)DisplayCommand.GET_AXIS_SCALE_TYPE);
                if (m_Chat.Query(query))
                {
                    Display.AXIS_X_TYPE isScale = (Display.AXIS_X_TYPE)query.m_wParam;

                    // The X delta is restored only for a logarithmic X axis; on a linear axis it
                    // is not re-sent.
                    if (isScale == Display.AXIS_X_TYPE.AXIS_XTYPE_LOG)
                    {
                        ExtFun.SendCmd(GetChat(), (int)DisplayCommand.COMMAND_AXIS_DELTX_CHANGE, delta, deltaValue);
                    }
                }
            }

            FireAverageChanged();

            if (StatusChangedHandler != null)
                StatusChangedHandler(this, new EventArgs());

            return bReturn;
        }

        /// <summary>
        /// 计算FFTChat参数
        /// </summary>
        /// <param name="fftParam"></param>
        /// <returns></returns>
        private bool InitFFTChatParam(FFTChatParam fftParam)
        {
            WindowParam winParam;
            // Flat-top is replaced by Hanning on a clone, so m_FFTAlgParam keeps flat-top for
            // GetWindowType; other window types pass the shared object itself.
            if (m_FFTAlgParam.m_WindowParam.m_nWinType == WIN_TYPE.WIN_TYPE_FLATTOP)
            {
                winParam = m_FFTAlgParam.m_WindowParam.Clone();
                winParam.m_nWinType = WIN_TYPE.WIN_TYPE_HANNING;
            }
            else
            {
                winParam = m_FFTAlgParam.m_WindowParam;
            }

            fftParam.m_AddWindow.SetAttribute(winParam, m_nAnalysisBlockSize, fftParam.m_Signal.GetSampleFreq());

            if (m_bAverage)
            {
                // Averaging takes its type and count from the shared parameters, and the averager
                // restarts empty whenever any setting changes.
                fftParam.m_average.SetAttribute(m_nAnalysisBlockSize, m_FFTAlgParam.m_nAverageType, m_FFTAlgParam.m_nAverageCount);

                fftParam.m_average.SetExpValue(m_FFTAlgParam.m_expValue);

                fftParam.m_average.ResetAverage();

                // With averaging, the wrapper uses the configured overlap and a third argument of
                // 10 for real-time signals or 0 otherwise.
                if (fftParam.m_Signal.IsRealTime())
                    fftParam.m_AverageWrap.SetWrapInfo(m_nAnalysisBlockSize, m_FFTAlgParam.m_nOverlap, 10);
                else
                    fftParam.m_AverageWrap.SetWrapInfo(m_nAnalysisBlockSize, m_FFTAlgParam.m_nOverlap, 0);
            }
            else
            {
                // Without averaging, the averager is cleared and overlap is forced to 0; real-time
                // signals get 1 as the third argument and others 0.
                fftParam.m_average.Clear();

                if (fftParam.m_Signal.IsRealTime())
                    fftParam.m_AverageWrap.SetWrapInfo(m_nAnalysisBlockSize, 0, 1);
                else
                    fftParam.m_AverageWrap.SetWrapInfo(m_nAnalysisBlockSize, 0, 0);
            }

            fftParam.m_AverageWrap.ReSet();

            // Sizes the block buffer from the block size, e.g. 4096 × 8 = 32768 gives 1048576 /
            // 32768 = 32 blocks. A block size of 262144 gives 2097152 and a count of 0, which is
            // raised to 2.
            int bufferSize = m_nAnalysisBlockSize * 4 * 2;

            int count = 1048576 / bufferSize;

            if (count < 2)
                count = 2;

            //设置内存
            fftParam.m_DataBuffer.SetBlockBufferSize(count, 0);

            // The buffer is emptied after resizing so CalData starts with no stale blocks.
            fftParam.m_DataBuffer.Reset();

            // The signal's data is recomputed with the new window and averaging, and its result
            // becomes this method's result.
            return CalData(fftParam);
        }

        /// <summary>
        /// A sample-rate change alters the resolution and window attributes, so all signals are
        /// reinitialised, not just the sender.
        /// </summary>
        protected void SourceSignal_EventSampleFreqChanged(object sender, SignalEventArgs e)
        {
            ResetCal();
        }


        #endregion


        #region Select Process

        /// <summary>
        /// Subscribes 12 handlers; deletion and closing share one handler, and five parameter
        /// events share BaseParamChanged. There is no guard against calling twice, so each call
        /// needs one matching UnRegisterSignal.
        /// </summary>
        public void RegisterSignal(Signal ySignal)
        {
            if (ySignal != null)
            {
                ySignal.EventDataChanged += new EventHandler<DataChangedEventArgs>(UpdateDataSource);
                ySignal.EventSampleFreqChanged += new EventHandler<SignalEventArgs>(SourceSignal_EventSampleFreqChanged);
                ySignal.EventDelSignal += new EventHandler<SignalEventArgs>(SourceSignal_EventDelSignal);
                ySignal.EventSignalSerialChanged += new EventHandler<SignalInfoChangeEventArgs>(_y_EventSignalSerialChanged);
                ySignal.EventSignalNameChanged += new EventHandler<SignalInfoChangeEventArgs>(ySignal_EventSignalNameChanged);

                ySignal.EventSignalClosed += new EventHandler<SignalEventArgs>(SourceSignal_EventDelSignal);
                ySignal.EventStatusChanged += new EventHandler<SignalEventArgs>(ySignal_EventStatusChanged);
                ySignal.EventSampleParamChanged += new EventHandler<SignalEventArgs>(BaseParamChanged);
                ySignal.EventBaseChanged += new EventHandler<SignalEventArgs>(BaseParamChanged);
                ySignal.EventUnitChanged += new EventHandler<SignalInfoChangeEventArgs>(BaseParamChanged);
                ySignal.CoordinateChanged += new EventHandler<SignalEventArgs>(BaseParamChanged);
                ySignal.EventAnalysisBlockSizeChanged += new EventHandler<SignalEventArgs>(BaseParamChanged);
            }
        }

        /// <summary>
        /// A name change only queues the chart's delayed command; no FFT recalculation is done.
        /// </summary>
        private void ySignal_EventSignalNameChanged(object sender, SignalInfoChangeEventArgs e)
        {
            m_Chat.DelayDealCmd((int)DisplayCommand.DELAY_AFTER_WINDOWTYPE_CHANGE);
        }


        /// <summary>
        /// Removing a newly created delegate works because delegates compare equal by target and
        /// method, and each of the 12 subscriptions made in RegisterSignal is removed once.
        /// </summary>
        public void UnRegisterSignal(Signal ySignal)
        {
            if (ySignal != null)
            {
                ySignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(UpdateDataSource);
                ySignal.EventSampleFreqChanged -= new EventHandler<SignalEventArgs>(SourceSignal_EventSampleFreqChanged);
                ySignal.EventDelSignal -= new EventHandler<SignalEventArgs>(SourceSignal_EventDelSignal);
                ySignal.EventSignalSerialChanged -= new EventHandler<SignalInfoChangeEventArgs>(_y_EventSignalSerialChanged);
                ySignal.EventStatusChanged -= new EventHandler<SignalEventArgs>(ySignal_EventStatusChanged);
                ySignal.EventSampleParamChanged -= new EventHandler<SignalEventArgs>(BaseParamChanged);
                ySignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(BaseParamChanged);
                ySignal.EventUnitChanged -= new EventHandler<SignalInfoChangeEventArgs>(BaseParamChanged);
                ySignal.EventAnalysisBlockSizeChanged -= new EventHandler<SignalEventArgs>(BaseParamChanged);
                ySignal.EventSignalClosed -= new EventHandler<SignalEventArgs>(SourceSignal_EventDelSignal);
                ySignal.EventSignalNameChanged -= new EventHandler<SignalInfoChangeEventArgs>(ySignal_EventSignalNameChanged);
                ySignal.CoordinateChanged -= new EventHandler<SignalEventArgs>(BaseParamChanged);
            }
        }

        #endregion
    }
}
