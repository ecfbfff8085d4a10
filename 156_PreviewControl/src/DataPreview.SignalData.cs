/*
 * Loads one Signal into the preview control and turns its samples into line data for drawing.
 * SetSignal drops signals that are neither time series nor statistical, then clears old state with
 * ResetControl, hooks the signal's close and delete events, and calls ReGetDataRefresh. That
 * method reads the colour, frequency and sampling mode, fills the lines for continuous mode or for
 * one instant block, and then keeps the visible time range inside the signal span. For a block,
 * FillIntantIndexLines calls GetShowData, which reads samples from the buffer or a file and cuts
 * large reads down to min/max pairs before CalLinePels. CloseChat unhooks the panel handlers and
 * disposes both timers.
 */
namespace PreviewControl
{
    using Algorithm;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using ViewControl;

    public partial class DataPreview : CommonControl, IDataPreview
    {
        /// <summary>
        /// Rebuilds all display state from m_signal and returns at once when there is none;
        /// bGetAllData widens the visible range to the whole signal and moves m_userYellowLine to
        /// its end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReGetDataRefresh(bool bGetAllData)
        {
            bool bRangeChanged = false;
            if (m_signal == null)
            {
                return;
            }
            // Subscribers are told about the selection before any state is rebuilt, and they get
            // the run serial number and the same flag.
            if (SignalSelectChanged != null)
            {
                SignalSelectChanged(m_strRunSerialNumber, bGetAllData);
            }
            // Clears the empty flag and drops the cached bitmap so the next paint draws from the
            // new data.
            m_isNull = false;
            base.DisposeBitmap();
            m_SelSignalSerial = new string[] { m_signal.GetSerialNumber() };
            m_lineclr = Color.FromArgb(ReadSignalColor(m_signal));
            // The pen always uses full alpha, whatever alpha the stored colour holds.
            m_linepen = new Pen(Color.FromArgb(255, m_lineclr));
            m_SampleFreq = ReadSampleFreq(m_signal);
            m_bIsContinue = CheckContinueSampleMode(m_signal);
            if (m_bIsContinue)
            {
                m_nIntantIndex = 0;
                FillContinueLines();
            }
            else
            {
                m_nInstantCount = ReadInstantCount(m_signal);
                int nBlockSize = ReadSampleBlockSize(m_signal);
                // Time of the last sample in a block, counting from sample 0: 1000 samples at 500
                // Hz gives 999 / 500 = 1.998 s.
                m_SignalEndTime = (nBlockSize - 1) / ((double)ReadSampleFreq(m_signal));
                m_SignalStartTime = 0.0;
                // An instant index left over from an earlier signal that is now out of range falls
                // back to block 0 and forces the range update below.
                if (m_nIntantIndex >= m_nInstantCount)
                {
                    bRangeChanged = true;
                    m_nIntantIndex = 0;
                }
                // With no instants the control stays empty and no lines are filled.
                if (m_nInstantCount < 1)
                {
                    m_isNull = true;
                }
                else
                {
                    FillIntantIndexLines(m_nIntantIndex);
                }
            }
            UpdateState();
            // The next checks keep the visible range inside the signal span; each correction sets
            // bRangeChanged so SetTimeAreaEx runs only when the range changed.
            if (__usebegintime < m_SignalStartTime)
            {
                bRangeChanged = true;
                __usebegintime = m_SignalStartTime;
            }
            if (__useendtime > m_SignalEndTime)
            {
                bRangeChanged = true;
                __useendtime = m_SignalEndTime;
            }
            if (__usebegintime > __useendtime)
            {
                bRangeChanged = true;
                __usebegintime = m_SignalStartTime;
                __useendtime = m_SignalEndTime;
            }
            // An end time of zero is treated as an unset range, so the full span is used.
            if (__useendtime == 0.0)
            {
                bRangeChanged = true;
                __usebegintime = m_SignalStartTime;
                __useendtime = m_SignalEndTime;
            }
            if (bGetAllData)
            {
                bRangeChanged = true;
                __usebegintime = m_SignalStartTime;
                __useendtime = m_SignalEndTime;
                m_userYellowLine = m_SignalEndTime;
            }
            // Pushes the corrected range, the instant index and the yellow line position out in
            // one call.
            if (bRangeChanged)
            {
                SetTimeAreaEx(m_nIntantIndex, __usebegintime, __useendtime, m_userYellowLine, true);
            }
        }

        /// <summary>
        /// A null signal clears the control and paints an empty panel. A non-null signal that fails
        /// both type checks returns early, so the current signal stays shown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSignal(Signal _signal, bool bGetAllData = false)
        {
            if (_signal != null && !CheckTimeSerial(_signal) && !IsSignalStatSerial(_signal))
            {
                return;
            }
            // ResetControl runs while m_signal still points at the old signal so that DelEvent can
            // unhook it; AddEvent runs only after the new signal is stored.
            ResetControl();
            if (_signal == null)
            {
                DataPanel.Invalidate(true);
                return;
            }
            m_signal = _signal;
            AddEvent();
            ReGetDataRefresh(bGetAllData);
        }

        /// <summary>
        /// Handlers are removed before each timer is disposed, and the close is reported only once
        /// the control is torn down.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CloseChat()
        {
            ResetControl();
            m_Backtimer.Tick -= new EventHandler(m_Backtimer_Tick);
            m_Backtimer.Enabled = false;
            m_Backtimer.Dispose();
            DataPanel.Resize -= new EventHandler(EventOnDataPanelResize);
            DataPanel.Paint -= new PaintEventHandler(DataPanel_Paint);
            DataPanel.MouseDown -= new MouseEventHandler(DataPanel_MouseDown);
            DataPanel.MouseMove -= new MouseEventHandler(DataPanel_MouseMove);
            DataPanel.MouseUp -= new MouseEventHandler(DataPanel_MouseUp);
            DataPanel.MouseLeave -= new EventHandler(DataPanel_MouseLeave);
            leftpanel.Paint -= new PaintEventHandler(leftpanel_Paint);
            leftpanel.MouseClick -= new MouseEventHandler(leftpanel_MouseClick);
            panel123.Click -= new EventHandler(Right_Click);
            panel123.Paint -= new PaintEventHandler(panel123_Paint);
            m_timer.Enabled = false;
            m_timer.Tick -= new EventHandler(timer1_Tick);
            m_timer.Dispose();
            InvokeCloseChat(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Signal GetSignal()
        {
            return m_signal;
        }

        /// <summary>
        /// Mirrors AddEvent; both signal events go to the same handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelEvent()
        {
            if (m_signal != null)
            {
                m_signal.EventSignalClosed -= new EventHandler<SignalEventArgs>(EventDelSignal);
                m_signal.EventDelSignal -= new EventHandler<SignalEventArgs>(EventDelSignal);
            }
        }

        /// <summary>
        /// Closing or deleting the signal empties the control. ResetControl also unhooks these
        /// handlers, so no further events arrive from that signal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EventDelSignal(object sender, SignalEventArgs e)
        {
            ResetControl();
            DataPanel.Invalidate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddEvent()
        {
            if (m_signal != null)
            {
                m_signal.EventSignalClosed += new EventHandler<SignalEventArgs>(EventDelSignal);
                m_signal.EventDelSignal += new EventHandler<SignalEventArgs>(EventDelSignal);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetControl()
        {
            // DelEvent needs m_signal, so it must run before the field is set to null at the end.
            DelEvent();
            m_nStartNoDataCount = 0L;
            m_SignalStartTime = 0.0;
            m_CurType = 0;
            // New lists are created rather than cleared.
            m_lstNoDataInfo = new List<DATAPOS>();
            m_lstSaveDataInfo = new List<DATAPOS>();
            DisposeBitmap();
            m_bSignalDataMax = false;
            m_isNull = true;
            m_signal = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillIntantIndexLines(int intantIndex)
        {
            int nBlockSize = 0;
            if (m_signal == null)
            {
                return;
            }
            if (m_nIntantIndex < 0 || m_nIntantIndex >= m_nInstantCount)
            {
                m_nIntantIndex = 0;
            }
            m_nIntantIndex = intantIndex;
            m_SaveDataInfoIndex = intantIndex;
            UpdateState();
            nBlockSize = m_signal.GetSampleBlockSize();
            // The end time adds m_SignalEndTime, so ReGetDataRefresh must set that field before
            // calling here.
            m_starttime = DateFromBinary(GetSignalStartSampleTime(m_signal, intantIndex));
            m_endtime = m_starttime.AddSeconds(m_SignalEndTime);
            if (nBlockSize <= 0)
            {
                m_isNull = true;
                DataPanel.Invalidate();
                return;
            }
            m_bSignalDataMax = false;
            // Blocks larger than m_maxdotCount, or any block while the preview state is None, are
            // not read. Only the size is kept in m_TotalCount, and GetShowData returns early
            // because of the flag.
            if (nBlockSize > m_maxdotCount || m_PreViewState == PreViewState.None)
            {
                m_bSignalDataMax = true;
                m_TotalCount = nBlockSize;
                DataPanel.Invalidate();
                return;
            }
            GetShowData(intantIndex, 0L, nBlockSize);
            // Axis limits are read only after the data load.
            PMinValue = (double)m_signal.GetMinCoordValue();
            pMaxValue = GetSignalMaxCoordValue(m_signal);
            DataPanel.Invalidate();
        }

        /// <summary>
        /// Returns the raw sample count read, 0 when nothing came back, or m_TotalCount when the
        /// block was marked too large. It leaves m_LineData holding either every sample or min/max
        /// pairs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected int GetShowData(int nInstantIndex, long startpos, int _TotalCount)
        {
            if (m_bSignalDataMax)
            {
                return (int)m_TotalCount;
            }

            float[] dt = null;
            float[] vt = null;
            long nReadCount;
            List<float[]> list = null;
            m_LineData = new PointF[0];
            m_LinePels = new PointF[0];
            // Time-series signals use the serial readers and other signals use the statistical
            // readers; each kind reads from the live buffer when real time and from the file
            // otherwise.
            if (CheckTimeSerial(m_signal))
            {
                if (m_signal.IsRealTime())
                {
                    nReadCount = m_signal.ReadSerialDataFromBuffer(nInstantIndex, startpos, _TotalCount, ref dt, ref vt, true);
                }
                else
                {
                    nReadCount = m_signal.ReadSerialDataFromFile(nInstantIndex, startpos, _TotalCount, ref dt, ref vt, true);
                }
            }
            else if (IsSignalRealTime(m_signal))
            {
                nReadCount = m_signal.ReadStatDataFromBuffer(nInstantIndex, startpos, _TotalCount, out dt, out vt, out list);
            }
            else
            {
                nReadCount = m_signal.ReadStatDataFromFile(nInstantIndex, startpos, _TotalCount, out dt, out vt, out list);
            }
            m_TotalCount = nReadCount;

            // CalLinePels still runs on the empty arrays so that earlier pixel points are
            // replaced.
            if (nReadCount <= 0L || vt.Length == 0 || dt.Length == 0)
            {
                CalLinePels();
                m_isNull = true;
                return 0;
            }

            // On time series with a non-zero clock mode, vt holds sample numbers starting at 1,
            // which are turned into seconds: at 500 Hz, sample 1 becomes 0 s and sample 501
            // becomes 1 s.
            if (m_signal.GetSampleClockMode() != 0 && m_signal.IsTimeSerial())
            {
                float sampleFreq = ReadSampleFreq(m_signal);
                for (int j = 0; j < vt.Length; j++)
                {
                    vt[j] = (vt[j] - 1f) / sampleFreq;
                }
            }

            if (vt.Length > 0)
            {
                m_fltXStartValue = vt[0];
            }

            // Up to twice m_dotCount samples are copied as they are, because thinning would not
            // shorten them.
            if (nReadCount <= m_dotCount * 2L)
            {
                m_LineData = new PointF[nReadCount];
                for (int i = 0; i < nReadCount; i++)
                {
                    m_LineData[i].X = vt[i];
                    m_LineData[i].Y = dt[i];
                }
                CalLinePels();
                return (int)nReadCount;
            }

            // Thinning: each of m_dotCount buckets covers nReadCount/m_dotCount samples, e.g. 10000
            // samples over 500 dots gives 20 per bucket, and each bucket yields two points, so the
            // output holds m_dotCount * 2 points.
            double dBucketSize = (double)nReadCount / m_dotCount;
            m_LineData = new PointF[m_dotCount * 2];
            for (int k = 0; k < m_dotCount; k++)
            {
                long first = (long)(k * dBucketSize);
                long last = (long)((k + 1) * dBucketSize);
                // Clamps the last bucket to the final sample so rounding of (k + 1) * dBucketSize cannot
                // index past the arrays.
                if (last >= nReadCount - 1L)
                {
                    last = nReadCount - 1L;
                }

                // Both bucket ends are scanned inclusively, so a sample on a boundary belongs to
                // two buckets: with 20 per bucket, bucket 0 covers 0..20 and bucket 1 covers
                // 20..40.
                DPOS maxPos = default(DPOS);
                DPOS minPos = default(DPOS);
                maxPos.x = vt[first];
                maxPos.y = dt[first];
                minPos.x = vt[first];
                minPos.y = dt[first];
                long maxIndex = first;
                long minIndex = first;
                for (long n = first; n <= last; n++)
                {
                    if (dt[n] > maxPos.y)
                    {
                        maxPos.x = vt[n];
                        maxPos.y = dt[n];
                        maxIndex = n;
                    }
                    if (dt[n] < minPos.y)
                    {
                        minPos.x = vt[n];
                        minPos.y = dt[n];
                        minIndex = n;
                    }
                }

                // Each pair spans the bucket's first and last times, and the extremes go in the
                // order they occurred, which keeps the wave's shape. For example, a minimum at
                // index 25 and a maximum at 32 give (min, max). When both extremes are at the
                // first sample, min comes first.
                m_LineData[2 * k].X = vt[first];
                m_LineData[2 * k + 1].X = vt[last];
                if (minIndex <= maxIndex)
                {
                    m_LineData[2 * k].Y = (float)minPos.y;
                    m_LineData[2 * k + 1].Y = (float)maxPos.y;
                }
                else
                {
                    m_LineData[2 * k].Y = (float)maxPos.y;
                    m_LineData[2 * k + 1].Y = (float)minPos.y;
                }
            }
            // Converts the data points to pixels; the value returned is the number of samples
            // read, not the number of points.
            CalLinePels();
            return (int)nReadCount;
        }
    }
}
