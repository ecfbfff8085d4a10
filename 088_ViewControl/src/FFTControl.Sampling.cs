/*
 * Runs the sampling side of an FFT chart control. PrepareSample clears the wake-up event, starts a
 * background worker (only outside analysis mode and only when none is running), resets every
 * channel's buffers and averages, and then hands the sample info to the chart. The worker waits on
 * m_Event for up to ten seconds at a time. When signalled, it runs CalRealDataEx for each channel,
 * which cuts the channel's pending m_CalInfo into overlapped blocks, transforms and optionally
 * averages them, and stores X and result arrays. EndSample re-posts each channel's last full
 * block, and GetParamValue reports FFT settings by name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using Algorithm;
using DisplayCommon;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// FFT控件
    /// </summary>
    internal partial class FFTControl : BaseControl, ISignalInfoQuery
    {
        #region IChatParam
        /// <summary>
        /// Lookups are by parameter name only: SignalType and strSignalSerial are ignored, so every
        /// signal gets the same answer. "Type" always yields 0, and unknown names return false with
        /// Value set to null.
        /// </summary>
        public bool GetParamValue(int SignalType, string strSignalSerial, string strParamName, out object Value)
        {
            bool bHasValue = false;
            switch (strParamName)
            {
                case "Type":
                    bHasValue = true;
                    Value = 0;
                    break;
                case "SpectrumType":
                    bHasValue = true;
                    Value = m_FFTAlgParam.m_nSpectrumType;
                    break;
                case "WinType":
                    bHasValue = true;
                    Value = (int)m_FFTAlgParam.m_WindowParam.m_nWinType;
                    break;
                case "GeZhi":
                    bHasValue = true;
                    Value = m_FFTAlgParam.m_fltGeZhi;
                    break;
                default:
                    bHasValue = false;
                    Value = null;
                    break;
            }
            return bHasValue;
        }
        #endregion

        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            // Clearing the event first keeps the worker started on the next line waiting, instead
            // of processing while PrepareAlgorithm has yet to reset the channel state.
            m_Event.Reset();
            CreateDealDataThread();
            PrepareAlgorithm();
            return m_Chat.PrepareSample(sampleinfo);
        }

        
        /// <summary>
        /// 准备数据参数
        /// 配置及重设FFT算法参数值
        /// </summary>
        private void PrepareAlgorithm()
        {    
            // For each channel this resets the overlap wrapper, result arrays, data buffer and
            // process data. The complex average is reset when averaging is on and cleared when it
            // is off.
            for( int i=0; i< m_lstChatSignal.Count; i++)
            { 
                FFTChatParam fftcsp=m_lstChatSignal[i];              
                ResetOverlapBlockData(fftcsp.m_AverageWrap);
                fftcsp.lstXData = null;
                fftcsp.lstResultData = null;
                fftcsp.Calculated = false;
                if(m_bAverage)
                {
                    ResetComplexAverage(fftcsp.m_average);
                }
                else
                {
                    ClearComplexAverage(fftcsp.m_average);
                }
                ResetDataBuffer(fftcsp.m_DataBuffer);
                fftcsp.m_ProcessData.Reset();
            }
            // While m_bExistData is false, RefreshChat does nothing.
            m_bExistData = false;
        }

        /// <summary>
        /// 创建数据处理线程
        /// </summary>
        private void CreateDealDataThread()
        {
            // The null test prevents a second worker while one is alive; the worker sets m_Thread
            // back to null when it exits. In analysis mode no worker is created at all.
            if (m_Thread == null)
            {
                if (!m_IsAnalysis)
                {
                    if (m_Thread == null)
                    {
                        m_Thread = new Thread(new ParameterizedThreadStart(CalFFTThread));
                    }
                    m_Thread.Name = "FFTControl";
                    // A background thread does not keep the process alive at exit.
                    m_Thread.IsBackground = true;
                    m_Thread.Start(this);
                }
            }
         }


        /// <summary>
        /// 数据处理线程入口
        /// </summary>
        private static void CalFFTThread(Object obj)
        {
            // Receives the control that was passed to Start(this) and runs its processing loop.
            FFTControl fft = (FFTControl)obj;
            fft.CalRealTimeData();
        }


        /// <summary>
        /// 线程，不断处理当前缓冲区的数
        /// </summary>
        private void CalRealTimeData()
        {
            while (!m_bCloseThread)
            {
                // The ten-second timeout lets the loop check periodically whether sampling has
                // stopped.
                if (m_Event.WaitOne(10000)) //通知处理
                {                      
                    // The event is reset before the channels are processed, so a signal raised
                    // during processing is kept; an exception sets it again for a retry.
                    m_Event.Reset();
                    try
                    {
                        foreach (FFTChatParam fft in m_lstChatSignal)
                        {
                            CalRealDataEx(fft);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception from any channel aborts the rest of this pass's foreach, so
                        // later channels wait for the retry.
                        Utility.WriteLog(ex.Message + "\r\n" + ex.StackTrace, Utility.LogLevel.Error);
                        m_Event.Set();
                    }

                }
                else //超时
                {
                    //通道已退出
                    if (m_Chat == null)
                    {
                        break;
                    }
                    if (!m_Chat.m_bSampling) //采样控件退出采样状态
                    {
                        break;
                    }
                }
            }
            // Clearing the reference lets CreateDealDataThread start a fresh worker on the next
            // PrepareSample.
            m_Thread = null;
        }

        /// <summary>
        /// 计算实时数据
        /// </summary> 
        private void CalRealDataEx(FFTChatParam fftchatParam)
        {
            // A null m_CalInfo means this channel has no pending data.
            if (fftchatParam.m_CalInfo == null)
            {
                return;
            }
            fftchatParam.Calculated = true;
            // Each DATAPOS describes a segment of pCalBuffer, read from offset nTotalDataCount for
            // nPerDataCount values. For example, segments of 512 and 256 values are read from
            // offsets 0 and 512.
            List<DATAPOS> lstDataPos = fftchatParam.m_CalInfo.DataPoses;            
            int nInstantIndex = fftchatParam.m_CalInfo.InstantIndex;
            float[] pCalBuffer = fftchatParam.m_CalInfo.Data;
            try
            {
                int nAnalysisBlockSize = m_nAnalysisBlockSize;
                float nSampleRate = GetSignalSampleFreq(fftchatParam.m_Signal);
                bool bAverage = m_bAverage;
                // 填充数据
                int nTotalDataCount = 0;
                int nCountInOneBlock;
                fcomplex[] pCmpBuffer = null;

                // The complex buffer is needed only for averaging; otherwise CalFFT receives null.
                if (bAverage)
                    pCmpBuffer = new fcomplex[nAnalysisBlockSize];

                for (int j = 0; j < lstDataPos.Count; j++)
                {
                    // FillData returns how many complete blocks are now ready. Zero means the
                    // segment did not complete a block.
                    nCountInOneBlock = fftchatParam.m_AverageWrap.FillData(lstDataPos[j].nTotalDataPos, pCalBuffer, (int)lstDataPos[j].nPerDataCount, nTotalDataCount);
                    // The offset advances even when no block completed, so the next segment is
                    // read from after this one.
                    nTotalDataCount += (int)lstDataPos[j].nPerDataCount;
                    if (nCountInOneBlock == 0)
                        continue;

                    int currentProcessedBlockIndex = fftchatParam.m_AverageWrap.GetStartBlockIndex();
                    List<float[]> pProcessBlockData = fftchatParam.m_AverageWrap.GetProcessBlockData();
                    float[] pData = null;

                    // Each ready block's array is reused in place, first for amplitudes and then
                    // for the final spectrum values.
                    for (int k = 0; k < nCountInOneBlock; k++)
                    {
                        pData = pProcessBlockData[k];
                        if (!CalFFT(fftchatParam.Spectrum, fftchatParam.m_AddWindow, nSampleRate, pData, pCmpBuffer))
                        {
                            // A failed transform drops the channel's pending data and stops.
                            // Results published from earlier segments in this call stay in place.
                            fftchatParam.m_CalInfo = null;
                            fftchatParam.Calculated = false;
                            return;
                        }

                        if (bAverage)
                        {
                            fftchatParam.m_average.SetOrginalData(pCmpBuffer);
                            fftchatParam.m_average.GetAmp(pData);
                            // Raised once for every averaged block.
                            FireAverageChanged();//notify display that avg block data index has been changed
                        }
                        else
                        {
                            GetFftAmple(fftchatParam.Spectrum, pData);
                        }
                        // Converts the amplitudes in pData to the configured spectrum type, taking
                        // the window type into account.
                        CalculateSpectrum(m_FFTAlgParam.m_nSpectrumType, pData, nAnalysisBlockSize, 0, nSampleRate, (int)m_FFTAlgParam.m_WindowParam.m_nWinType);
                        currentProcessedBlockIndex++;
                    }

                    if (pData == null)
                        continue;

                    float[] pXData;
                    GetXData(nSampleRate, nAnalysisBlockSize, out pXData);
                    // The index has been advanced once per block; for instance, a start of 5 with
                    // three blocks gives 8. Only the last block of each segment is published as
                    // the result.
                    int currentIndexBaseBlockIndex = GetCurrentIndexBaseBlockIndex(fftchatParam.m_Signal, nInstantIndex, currentProcessedBlockIndex);
                    fftchatParam.lstXData = pXData;
                    fftchatParam.lstResultData = pData;//for General Internal Interface
                    fftchatParam.nCalResultBlockIndex = currentIndexBaseBlockIndex;
                }

                // Clearing m_CalInfo marks the pending data as consumed, so the next pass skips
                // this channel until new data arrives.
                fftchatParam.m_CalInfo = null;
                fftchatParam.Calculated = false;
            }
            catch
            {
                // Any other error also discards the pending data, without logging, unlike the
                // worker loop.
                fftchatParam.m_CalInfo = null;
                fftchatParam.Calculated = false;
            }
        }

        public override bool EndSample()
        {
            bool bSetEvent = false;

            foreach (FFTChatParam tfc in m_lstChatSignal)
            {
                // Reads the last block of the buffer. A channel with fewer than
                // m_nAnalysisBlockSize values there is skipped.
                int nPos = tfc.m_DataBuffer.GetBlockMaxIndex();
                float[] dataBuffer = null;
                float[] fftinfo = null;
                int count = tfc.m_DataBuffer.GetBlockData(nPos, 0, m_nAnalysisBlockSize, ref fftinfo, ref dataBuffer);
                if (count != m_nAnalysisBlockSize)
                {
                    continue;
                }
                // After the reset, that final block is added back as the buffer's only block.
                ResetDataBuffer(tfc.m_DataBuffer);
                AddDataBufferBlock(tfc.m_DataBuffer, 0, m_nAnalysisBlockSize, fftinfo, dataBuffer, false);
                bSetEvent = true;
            }

            // The chart command is sent only when at least one channel re-posted a block.
            if (bSetEvent)
            {
                SendChatCommand(m_Chat, 151, 0, null);
            }
            return base.EndSample();
        }

        /// <summary>
        /// 刷新图形
        /// </summary>
        public override void RefreshChat()
        {
            // The flag is cleared only after an actual redraw, so it stays set while m_Chat is
            // null.
            if (m_bExistData)
            {
                if (m_Chat != null)
                {
                    m_Chat.m_bRefresChat = true;
                    m_Chat.RefreshChat();
                    m_bExistData = false;
                }
            }
        }
   
        /// <summary>
        /// 初始化弹出菜单
        /// </summary>
        protected override void InitPopMenu()
        {
            // Creating the menu and hooking Opening first means m_ViewPopMenu is already assigned
            // when base.InitPopMenu runs.
            var menu = new ContextMenuStrip();
            menu.Opening += new CancelEventHandler(this.Menu_Opening);
            m_ViewPopMenu = menu;

            base.InitPopMenu();

            SetMenuForCursorType(10003, "10300,10301,10302,10303,10305,10307");

            SetMenuForStatInfo(10004, "10400,10413,10499,10401,10402");

            // When export is unsupported, no export items are added. When hosted in Word, only the
            // bitmap item is added; in analysis mode, save items and image copy are added;
            // otherwise there are no export items.
            if (!GetIsSupportExport())
                return;

            if (m_IsRunInWord)
            {
                SetMenuForExport(10005, "10505", new EventHandler(this.ToBmpInWord));
            }
            else if (m_IsAnalysis)
            {
                SetMenuForExport(10005, "10505,10502,10500", new EventHandler(this.MenuItemClick_Save));
                AddMenuOfCopyImage();
            }
        }  
    }
}
