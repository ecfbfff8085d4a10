/*
 * Shows signal lines in an FFT chart, keeps them in step with the chart, and computes a one-block
 * spectrum for a signal. Both ChangeSelectLine overloads use FFTAgent to build line descriptions
 * and send them to m_Chat as numbered commands. ReSetAllSignalInPanel then rebuilds m_lstSignal
 * from the chart's own list, and AddAndDelFFTChatParam syncs the per-signal parameters; online
 * signals are recomputed when not sampling. CalData reads one block at offset m_dbPoint, runs
 * CalFFT (optional DC removal, window, FFT), and stores the amplitudes with x values in the
 * parameter's buffer. m_lstSignal and m_lstChatSignal are shared state, and the delete paths trim
 * both and unregister the signal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Algorithm;
using Display;

namespace ViewControl
{
    partial class FFTControl : BaseControl, ISignalInfoQuery
    {
        //计算数据
        private bool CalData(FFTChatParam fftchp)
        {
            // With averaging on, the single-block spectrum is not computed and the caller gets
            // false.
            if (m_bAverage == true)
                return false;
            float SampleFre = fftchp.m_Signal.GetSampleFreq();
            // The start sample is about m_dbPoint times the sample rate, cast to long; for example
            // 2.5 at 1000 Hz gives about 2500.
            long tmp_datastartindex = (long)(m_nAnalysisBlockSize * ((m_dbPoint * SampleFre) / m_nAnalysisBlockSize));
            long tmp_dataendindex = fftchp.m_Signal.GetTotalDataCount();
            // If less than a full block is left after the start, the start moves back so the block
            // ends at the last sample: 3000 samples, block 1024 and start 2500 become start 1976.
            if (tmp_dataendindex - tmp_datastartindex < m_nAnalysisBlockSize)
            {
                tmp_datastartindex = tmp_dataendindex - m_nAnalysisBlockSize;
            }
            // When the file holds fewer samples than one block, the start would go negative; it is
            // clamped to 0, the read returns a short count, and the check below fails.
            if (tmp_datastartindex < 0)
            {
                tmp_datastartindex = 0;
            }
            float[] fltData = null;
            float[] tmp_xData = null;
            long lngReadedPoint = fftchp.m_Signal.ReadSerialDataFromFile(m_nInstantIndex, tmp_datastartindex, m_nAnalysisBlockSize, ref fltData, ref tmp_xData, false);
            // The x values from the file are dropped; they are rebuilt from the sample rate at
            // GetXData.
            tmp_xData = null;
            // A short read aborts, so CalFFT only ever sees exactly m_nAnalysisBlockSize samples.
            if (lngReadedPoint != m_nAnalysisBlockSize) 
                return false;

            // aSpec is null here, so only the FFT object keeps the result and no complex spectrum
            // is copied out.
            if (CalFFT(fftchp.Spectrum, fftchp.m_AddWindow, SampleFre, fltData, null) == false) 
                return false;

            // A fresh array receives the amplitudes from the FFT object, so the raw samples are no
            // longer used.
            fltData = new float[m_nAnalysisBlockSize];
            GetFftAmple(fftchp.Spectrum, fltData);

            CalculateSpectrum(m_FFTAlgParam.m_nSpectrumType, fltData, m_nAnalysisBlockSize, 0, SampleFre, (int)m_FFTAlgParam.m_WindowParam.m_nWinType);

            GetXData(SampleFre, m_nAnalysisBlockSize, out tmp_xData);

            // Reset comes first so the buffer holds only this block, starting at index 0.
            fftchp.m_DataBuffer.Reset();
            fftchp.m_DataBuffer.AddBlockData(0, m_nAnalysisBlockSize, fltData, tmp_xData, false);
            return true;
        }

        //计算FFT
        private bool CalFFT(FFT fft, AddWindow window, float fltSampleFreq, float[] aData, fcomplex[] aSpec)
        {
            if (aData == null)
                return false;
            // DC removal runs only for a nonzero m_fltGeZhi, and it happens before windowing.
            if (m_FFTAlgParam.m_fltGeZhi != 0)
            {
                if (!MoveDcData(aData, aData.Length))
                    return false;
            }
            if (!ApplyWindowFunction(window, aData, aData.Length))
                return false;
            else
            {
                if (!RunFft(fft, aData.Length, aData))
                    return false;
                else
                {
                    // The number of separated bins depends on sample rate, block size and
                    // m_fltGeZhi; the flag passed on is true only when m_fltGeZhi is nonzero.
                    int tmp_Zindex = GetFftSeparateCount(fltSampleFreq, m_nAnalysisBlockSize, m_FFTAlgParam.m_fltGeZhi);
                    SetFftValueCount(fft, tmp_Zindex, !(m_FFTAlgParam.m_fltGeZhi == 0));
                }
            }
            if (aSpec != null)
            {
                // The spectrum is copied only when aSpec matches the data length; otherwise the
                // copy is skipped and the method still returns true.
                if (aSpec.Length == aData.Length)
                {
                    GetFftSpectrum(fft, aSpec);
                }
            }
            return true;
        }

        //画线
        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            if (IsHandleCreated == false)
            {
                return;
            }
            if (m_SignalQuery == null)
            {
                return;
            }
            Signal tmp_Signal = m_SignalQuery.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType, signainfo.SerialNumber);
            if (tmp_Signal == null)
            {
                return;
            }
            else
            {
                // Command 3 adds a new line. If the run serial is already in m_SelSignalSerial, it
                // becomes 113 and the SignalInfo is sent in place of line data.
                int tmp_Cmd = 3;
                object tmp_Object = null;
                if (Array.Exists(m_SelSignalSerial, new Predicate<string>(delegate(string strSerial)
                {
                    return strSerial == signainfo.RunSerialNumber;
                })) == true)
                {
                    tmp_Cmd = 113;
                }

                if (tmp_Cmd == 3)
                {
                    //判断是否一样，如果一不样则重加，
                    FFTAgent tmp_FFTAgent = new FFTAgent();
                    tmp_FFTAgent.m_bBufferRead = true;
                    tmp_FFTAgent.m_strYRunSerialNumber = signainfo.RunSerialNumber;
                    tmp_FFTAgent.m_strYRunName = signainfo.RunName;

                    tmp_FFTAgent.m_SourceSignal = tmp_Signal;

                    tmp_FFTAgent.m_iSignalInfoQuery = this;

                    // AddChat runs before GetLineCondition, so a failed condition returns after
                    // the chart parameter was added but before any command is sent.
                    AddChat(tmp_Signal);

                    AddLineInfo tmp_AddLineInfo;
                    if (tmp_FFTAgent.GetLineCondition(out tmp_AddLineInfo) == false) 
                        return;
                    tmp_Object = tmp_AddLineInfo;
                }
                else
                {
                    tmp_Object = signainfo;
                }

                // After the command, the panel list is rebuilt from the chart, and then the chart
                // parameters are added or deleted to match.
                ExtFun.SendCmd(m_Chat, tmp_Cmd, tmp_Object, null);
                //判断实时数据
                ReSetAllSignalInPanel();
                AddAndDelFFTChatParam();
                if (tmp_Cmd == 3)
                {
                    // Only the run named "OnLineRunSerialNumber" is recomputed, and only while the
                    // controller is not sampling.
                    if (!m_MainController.IsSampling())
                    {
                        if (signainfo.RunSerialNumber == "OnLineRunSerialNumber")
                            CalRealData(tmp_Signal);
                    }

                    SetProjectCursor(Display.CURSOR_TYPE.CURSOR_TYPE_SINGLE);
                }
            }
        }

        //批量划线
        public override void ChangeSelectLine(List<SignalInfo> lstsignainfo,bool bAdd)
        {
            if (m_SignalQuery == null) return;

            List<AddLineInfo> tmp_AddLineInfos = new List<AddLineInfo>();
            List<Signal> tmpNeedCalRealSignals = new List<Signal>();
            List<string> tmpNeedCalRealSignalsSerial = new List<string>();
            // With bAdd false the lists stay empty, and command 7 goes out with an empty list and
            // false.
            if (bAdd == true)
            {
                foreach (SignalInfo item in lstsignainfo)
                {
                    if (item == null) continue;
                    Signal tmp_Signal = m_SignalQuery.FindSignal(item.RunSerialNumber, item.SignalType, item.SerialNumber);
                    if (tmp_Signal != null)
                    {
                        // These two lists are filled together, so index i in one matches index i
                        // in the other.
                        tmpNeedCalRealSignals.Add(tmp_Signal);
                        tmpNeedCalRealSignalsSerial.Add(item.RunSerialNumber);

                        FFTAgent tmp_FFTAgent = new FFTAgent();
                        tmp_FFTAgent.m_bBufferRead = true;
                        tmp_FFTAgent.m_strYRunSerialNumber = item.RunSerialNumber;
                        tmp_FFTAgent.m_strYRunName = item.RunName;

                        tmp_FFTAgent.m_SourceSignal = tmp_Signal;

                        tmp_FFTAgent.m_iSignalInfoQuery = this;

                        AddChat(tmp_Signal);

                        AddLineInfo tmp_AddLineInfo;
                        // A signal whose line condition fails is still queued for recomputation
                        // and has already had AddChat called.
                        if (tmp_FFTAgent.GetLineCondition(out tmp_AddLineInfo) == true)
                        {
                            tmp_AddLineInfos.Add(tmp_AddLineInfo);
                        }
                    }
                }
            }
            ExtFun.SendCmd(m_Chat, 7, tmp_AddLineInfos, bAdd);
            //判断实时数据
            ReSetAllSignalInPanel();
            AddAndDelFFTChatParam();
            if (bAdd == true && tmpNeedCalRealSignals != null && tmpNeedCalRealSignalsSerial != null
                && tmpNeedCalRealSignals.Count == tmpNeedCalRealSignalsSerial.Count && tmpNeedCalRealSignals.Count > 0)
            {
                for(int i=0;i<tmpNeedCalRealSignals.Count;i++)
                {
                    Signal signal = tmpNeedCalRealSignals[i];
                    String serialname = tmpNeedCalRealSignalsSerial[i];
                    // Each queued online signal is recomputed only when sampling is off. The
                    // cursor is set once for the whole batch.
                    if (serialname == "OnLineRunSerialNumber")
                    {
                        if (!m_MainController.IsSampling())
                            CalRealData(signal);
                    }
                }

                SetProjectCursor(Display.CURSOR_TYPE.CURSOR_TYPE_SINGLE);
            }
        }

        //键盘按键
        protected override void OnUpDownKeyClick(Keys keyData)
        {
            List<Signal> tmp_lstsignal = null;
            // Keys are ignored unless this control holds focus.
            if (HasControlFocus(this) == false)
            {
                return;
            }
            if (GetCommonControlFocus(this) == false)
            {
                return;
            }
            // In designer mode without a drawn title, keys do nothing.
            if (m_IsDrawTitle == false)
            {
                if (m_IsDesigner == true)
                {
                    return;
                }
            }

            if (keyData == Keys.Down)
            {
                // Down passes true and Up passes false. Any other key leaves the list null, and
                // the method returns below.
                tmp_lstsignal = FireSelectLineChange(true);
            }
            else if (keyData == Keys.Up)
            {
                tmp_lstsignal = FireSelectLineChange(false);
            }

            if (tmp_lstsignal == null)
            {
                return;
            }
            if (tmp_lstsignal.Count == 0)
            {
                return;
            }

            ResetSignalList(tmp_lstsignal);
            if (!m_MainController.IsSampling())
            {
                // Recomputation happens only when not sampling and not in analysis mode; command
                // 152 is sent either way.
                if (m_IsAnalysis == false)
                {
                    int tmp_Index = 0;

                    while (tmp_Index < tmp_lstsignal.Count)
                    {
                        CalRealData(tmp_lstsignal[tmp_Index]);

                        tmp_Index++;
                    }
                }
            }

            ExtFun.SendCmd(m_Chat, 152, tmp_lstsignal, null);
        }

        /// <summary>
        /// Empty override without a base call, so the mouse wheel has no effect in this control.
        /// </summary>
        protected override void BaseControl_MouseWheel(Object sender, MouseEventArgs e)
        {

        }

        public override string[] GetSelectSignal()
        {
            int tmp_Index = 0;
            // The array is sized to the whole list while null entries are skipped, so the trailing
            // slots stay null: three entries with one null leave the last slot empty.
            m_SelSignalSerial = new string[m_lstSignal.Count];
            foreach (Signal tmpSignal in m_lstSignal)
            {
                if (tmpSignal == null) continue;
                m_SelSignalSerial[tmp_Index] = GetRunSerialNumber(tmpSignal);
                tmp_Index++;
            }
            return m_SelSignalSerial;
        }

        private void ySignal_EventStatusChanged(Object sender, SignalEventArgs e)
        {
            // A signal whose status is no longer on is handled as a deletion.
            if (IsSignalStatusOn(e.datachangesignal)) return;
            SourceSignal_EventDelSignal(sender, e);
        }

        //删除实时信号
        protected void SourceSignal_EventDelSignal(Object sender, SignalEventArgs e)
        {
            lock (m_lstSignal)
            {
                // The match is by run serial number, but the event's own signal object is removed.
                // The break ends the foreach before the changed collection is enumerated again.
                foreach (Signal item in m_lstSignal)
                {
                    if (GetRunSerialNumber(item) == GetRunSerialNumber(e.datachangesignal))
                    {
                        m_lstSignal.Remove(e.datachangesignal);
                        break;
                    }
                }
            }

            // The chart parameter is matched by reference to the deleted signal.
            FFTChatParam info = m_lstChatSignal.Find(delegate(FFTChatParam fftcp)
            {
                return fftcp.m_Signal == e.datachangesignal;
            });
            if (info != null)
            {
                m_lstChatSignal.Remove(info);
            }

            UnRegisterSignal(e.datachangesignal);
            SignalInfo tmp_SignalInfo = new SignalInfo(null);
            tmp_SignalInfo.RunSerialNumber = GetRunSerialNumber(e.datachangesignal);
            // Command 113 with just the run serial removes the line from the chart, and 139
            // follows it.
            ExtFun.SendCmd(m_Chat, 113, tmp_SignalInfo, null);
            ExtFun.SendCmd(m_Chat, 139, null, null);
        }

        //重绘
        private void ReSetAllSignalInPanel()
        {
            //删除m_lstSignal和m_lstChatSignal在tmp_SignalInfo里没有的FFT线条
            UnRegisterAllSignal();
            // If command 6 fails, m_lstSignal is already empty from the unregister step and the
            // chart parameters are cleared too, leaving nothing shown.
            if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, 6, null, null) == false)
            {
                lock (m_lstChatSignal)
                {
                    m_lstChatSignal.Clear();
                }
                return;
            }
            List<SignalInfo> tmp_SignalInfo = m_QueyCmd.m_wParam as List<SignalInfo>;
            List<SignalInfo>.Enumerator etr = tmp_SignalInfo.GetEnumerator();
            while (etr.MoveNext())
            {
                SignalInfo tp_SignalInfo = etr.Current;
                Signal tmpSignal = m_SignalQuery.FindSignal(tp_SignalInfo.RunSerialNumber, tp_SignalInfo.SignalType, tp_SignalInfo.SerialNumber);
                if (tmpSignal != null)
                {
                    // Each signal the chart reports is re-added and re-registered, so m_lstSignal
                    // mirrors the chart's list.
                    m_lstSignal.Add(tmpSignal);

                    RegisterSignal(tmpSignal);
                }
            }
            // Stale parameters are collected first and removed afterwards, because removing inside
            // the foreach would break the enumeration.
            List<FFTChatParam> luslsfc = new List<FFTChatParam>();
            foreach (FFTChatParam fftcp in m_lstChatSignal)
            {
                if (m_lstSignal.Count(delegate(Signal item)
                {
                    return item == fftcp.m_Signal;
                }) == 0)
                {
                    luslsfc.Add(fftcp);
                }
            }
            for (int i = 0; i < luslsfc.Count; i++)
            {
                m_lstChatSignal.Remove(luslsfc[i]);
            }
            // Command 138 passes the current chart rectangle after the rebuild.
            ExtFun.SendCmd(m_Chat, 138, GetControlChartRect(this), null);
        }

        //注销所以注册波形
        private void UnRegisterAllSignal()
        {
            if (m_lstSignal == null)
            {
                return;
            }

            // Each signal is unregistered before the list is cleared, so no event subscriptions
            // remain for removed signals.
            foreach (Signal item in m_lstSignal)
            {
                UnRegisterSignal(item);
            }
            m_lstSignal.Clear();
        }
    }
}
