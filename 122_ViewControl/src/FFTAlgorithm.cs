/*
 * Computes amplitude and phase spectra from a source signal, either block by block or as a running
 * complex average of block spectra. The constructor stores the settings, sizes the buffers to the
 * analysis block, configures the overlap, averaging and window helpers, and then subscribes to the
 * signal's data-changed event. Each event fetches new samples, cuts them into blocks through the
 * overlap helper, and sends each block through DC removal, windowing and the FFT; the results land
 * in the amplitude and phase arrays that GetAmpData and GetPhaseData read. Every setter and
 * PrepareSample clear the has-data flag, so readers see false until a new block has been computed.
 */
using System;
using System.Collections.Generic;
using Algorithm;


namespace ViewControl
{
    /// <summary>
    /// 频谱分析算法类
    /// </summary>
    class FFTAlgorithm
    {
        /// <summary>
        /// 是否求平均,false:单块 true:平均
        /// </summary>
        private bool m_IsAverage;
        /// <summary>
        /// 分析用的数据块大小
        /// </summary>
        private int m_AnalysisBlockSize;
        /// <summary>
        /// 重叠率
        /// </summary>
        private int m_OverLap;
        /// <summary>
        /// 格值
        /// </summary>
        private float m_fltGeZhi;
        /// <summary>
        /// 频谱类型(0:幅值 1:能量）
        /// </summary>
        private int m_nSpectrumType = 0;
        /// <summary>
        /// 重叠块数据
        /// </summary>
        private OverlapBlockData m_averagefftwrap;
        /// <summary>
        /// 复数平均类
        /// </summary>
        private ComplexAverage m_CplxAverage;
        /// <summary>
        /// 加窗参数类
        /// </summary>
        private WindowParam m_WindowParam;
        /// <summary>
        /// 加窗类
        /// </summary>
        private AddWindow m_AddWindow;
        /// <summary>
        /// FFT类
        /// </summary>
        private FFT m_FFT;
        /// <summary>
        /// 采样处理类
        /// </summary>
        private ProcessData m_ProcessData;
        /// <summary>
        /// 频谱源数据点
        /// </summary>
        public Signal m_SourceSignal;
        /// <summary>
        /// 复数格式的频谱数据
        /// </summary>
        private fcomplex[] m_aSpec;
        /// <summary>
        /// 临时用的数据缓存
        /// </summary>
        private float[] m_Data;
        /// <summary>
        /// 幅值谱
        /// </summary>
        private float[] m_AmpData;
        /// <summary>
        /// 相位谱
        /// </summary>
        private float[] m_PhaseData;

        /// <summary>
        /// 是否存在数据(用于判断是否已经得到频谱，调用PrepareSample时重置)
        /// </summary>
        private bool m_IsExistData;

        /// <summary>
        /// 频谱分析算法构造函数
        /// </summary>
        /// <param name="sourceSignal">源数据点</param>
        /// <param name="isAverage">是否求平均,false:单块,true:求平均</param>
        /// <param name="analysisBlockSize">分析用数据块大小</param>
        /// <param name="windowType">加窗类型</param>
        /// <param name="overLap">重叠率(采样率/2.56/_nPointPerPot)</param>
        /// <param name="geZhi">格值</param>
        public FFTAlgorithm(Signal sourceSignal, bool isAverage, int analysisBlockSize, int windowType, int overLap, float geZhi)
        {
            // Stays false until the event handler finishes a block, so early reads report that no
            // spectrum exists yet.
            m_IsExistData = false;

            m_SourceSignal = sourceSignal;
            m_averagefftwrap = new OverlapBlockData();
            m_CplxAverage = new ComplexAverage();
            m_AddWindow = new AddWindow();
            m_FFT = new FFT();
            m_WindowParam = new WindowParam();
            m_ProcessData = new ProcessData();

            m_IsAverage = isAverage;
            m_AnalysisBlockSize = analysisBlockSize;

            m_WindowParam.m_nWinType = (WIN_TYPE)(windowType);   
            m_OverLap = overLap;
            m_fltGeZhi = geZhi;      

            // Buffers are allocated and helpers configured before subscribing, so the handler
            // cannot run against unallocated arrays or unconfigured helpers.
            AllocateBuffer();
            ResetAlgParam();
            sourceSignal.EventDataChanged += new EventHandler<DataChangedEventArgs>(SourceSignalDataChanged);
        }

        /// <summary>
        /// 设置是否计算平均
        /// </summary>
        /// <param name="isAverage">单块或平均</param>
        public void SetIsAverage(bool isAverage)
        {
            m_IsAverage = isAverage;
            // Switching mode reconfigures the overlap helper: averaging uses m_OverLap, while
            // single-block mode passes an overlap of 0.
            ResetAlgParam();
        }
        /// <summary>
        /// 设置分析数据块
        /// </summary>
        /// <param name="analysisBlockSize">分析数据块大小</param>
        public void SetAnalysisBlockSize(int analysisBlockSize)
        {
            m_AnalysisBlockSize = analysisBlockSize;
            // New arrays of the new size replace the old ones, so earlier amplitude and phase
            // values read as zero until the next block.
            AllocateBuffer();
            ResetAlgParam();
        }
        /// <summary>
        /// 设置重叠率
        /// </summary>
        /// <param name="overLap">重叠率</param>
        public void SetOverLap(int overLap)
        {
            m_OverLap = overLap;
            // Overlap is only passed to the overlap helper in averaging mode; in single-block mode
            // this call only resets state.
            ResetAlgParam();
        }

        /// <summary>
        /// 设置格值
        /// </summary>
        /// <param name="getZhi">格值</param>
        public void SetGeZhi(float getZhi)
        {
            m_fltGeZhi = getZhi;
            // The scale value is read in CalFFT for every block; the reset clears the has-data
            // flag and any partly filled blocks.
            ResetAlgParam();
        }

        /// <summary>
        /// 设置加窗类型
        /// </summary>
        /// <param name="windowType">加窗类型</param>
        public void SetWindowType(int windowType)
        {
            // Only m_WindowParam changes here; ResetAlgParam passes it on to the windowing helper.
            m_WindowParam.m_nWinType = (WIN_TYPE)windowType;
            ResetAlgParam();
        }


        /// <summary>
        /// 数据块通告函数
        /// </summary>
        /// <param name="sender">数据块提供者</param>
        /// <param name="e">数据块通告参数</param>
        void SourceSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            // Any exception ends the handler quietly, and the last computed spectra and the
            // has-data flag stay as they were.
            try
            {
                Signal sourceSignal = m_SourceSignal;
                int analysisBlockSize = m_AnalysisBlockSize;
                bool bclear;

                //从现成中取的当前时间段之后的数据
                int nStartPointIndex = 0;
                int nChannelID = 0;
                List<DATAPOS> astSrcDataPos;
                float[] pSourceData = null;

                // A false return means nothing is processed, and no state changes for this event.
                if (!m_ProcessData.GetProcessData(sourceSignal, ref pSourceData, 0, out nChannelID, out astSrcDataPos, out bclear, false))
                {
                    return;
                }

                // Position just past the last segment; for example, a segment starting at 4096
                // with 1024 points gives 5120, which SetPosCount records for this channel.
                long nDataPos = astSrcDataPos[astSrcDataPos.Count - 1].nTotalDataPos + astSrcDataPos[astSrcDataPos.Count - 1].nPerDataCount;

                m_ProcessData.SetPosCount(nChannelID, nDataPos);

                // CalFFT rejects a spectrum array shorter than the block, so this grows it when it
                // is too small.
                if (m_aSpec.Length < analysisBlockSize)
                {
                    m_aSpec = new fcomplex[analysisBlockSize];
                }

                // Segments lie one after another in pSourceData; with counts 1024 and 512, the
                // second segment starts at index 1024.
                int nDataIndex = 0;
                for (int i = 0; i < astSrcDataPos.Count; i++)
                {
                    //把一块数据放入子结点数目重叠块中,一旦满数据就前进
                    int nBlockCount = m_averagefftwrap.FillData(astSrcDataPos[i].nTotalDataPos, pSourceData, (int)astSrcDataPos[i].nPerDataCount, nDataIndex);
                    nDataIndex += (int)astSrcDataPos[i].nPerDataCount;
                    //当覆盖数据块数大于0时,计算FFT    如果重叠等于0 只能if里面取值 就是说不会进if取不到值影响GetProcessDataAvg
                    if (nBlockCount != 0)
                    {
                        // 取开始处理的数据开始块索引位置
                        nStartPointIndex = m_averagefftwrap.GetStartBlockIndex();
                        //获取当前需要处理的数据起始位置
                        List<float[]> aCurSourceData = m_averagefftwrap.GetProcessBlockData();
                        // The overlap helper may finish several blocks from one segment; each is
                        // handled in order.
                        for (int j = 0; j < nBlockCount; j++)
                        {
                            float[] aSourceData = aCurSourceData[j];
                            //第二版算法修改,加窗在前面
                            if (!m_IsAverage)   //当是单块即不求平均的算法
                            {
                                {
                                    // In single-block mode each successful block overwrites
                                    // m_AmpData and m_PhaseData, so after the event only the last
                                    // block's spectrum remains.
                                    if (CalFFT(aSourceData, m_aSpec, sourceSignal.GetSampleFreq(), m_AnalysisBlockSize))
                                    {
                                        m_FFT.GetAmple(m_AmpData);

                                        // Converts m_AmpData using m_nSpectrumType, which stays 0
                                        // in this class, together with the sample frequency and
                                        // window type.
                                        Spectrum.CalSpectrum(m_nSpectrumType, m_AmpData, analysisBlockSize,
                                            0, m_SourceSignal.GetSampleFreq(), (int)m_WindowParam.m_nWinType);
                                        m_FFT.GetPhase(m_PhaseData);
                                        m_IsExistData = true;
                                    }
                                }
                            }
                            else //当计算为频谱平均时
                            {
                                if (CalFFT(aSourceData, m_aSpec, sourceSignal.GetSampleFreq(), m_AnalysisBlockSize))
                                {
                                    // The new complex spectrum is added to the averager, the
                                    // average is read back into m_aSpec, and amplitude and phase
                                    // come from the averager rather than from m_FFT.
                                    m_CplxAverage.SetOrginalData(m_aSpec);

                                    m_CplxAverage.GetAverageData(m_aSpec);

                                    m_CplxAverage.GetAmp(m_AmpData);

                                    Spectrum.CalSpectrum(m_nSpectrumType, m_AmpData, analysisBlockSize,
                                        0, m_SourceSignal.GetSampleFreq(), (int)m_WindowParam.m_nWinType);
                                    m_CplxAverage.GetPhase(m_PhaseData);
                                    m_IsExistData = true;
                                }
                            }

                            nStartPointIndex++;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 计算频谱
        /// </summary>
        /// <param name="_aData">数据</param>
        /// <param name="aSpec">复数频谱数据</param>
        /// <param name="sampleFreq">采样频率</param>
        /// <param name="analysisBlockSize">分析用的数据块大小</param>
        private bool CalFFT(float[] _aData, fcomplex[] aSpec, float sampleFreq, int analysisBlockSize)
        {
            // Needs non-null arrays and a spectrum array at least as long as the block.
            if (_aData == null || aSpec == null || aSpec.Length < _aData.Length)
            {
                return false;
            }

            // The steps run in this order on the same array, and the first one that fails returns
            // false, so the caller keeps its previous spectra.
            if (!CommonFunc.MoveDC(_aData, _aData.Length))
            {
                return false;
            }

            if (!m_AddWindow.window(_aData, _aData.Length))
            {
                return false;
            }

            if (!m_FFT.fft(_aData.Length, _aData))
            {
                return false;
            }

            // The count comes from the sample frequency, the block size and the scale value, and
            // is set on m_FFT before GetSpec copies the spectrum into aSpec.
            int nGeZhiCount = FFT.GetSeparateCount(sampleFreq, analysisBlockSize, m_fltGeZhi);
            m_FFT.SetGeZhiCount(nGeZhiCount, true);
            m_FFT.GetSpec(aSpec);
            return true;
        }

        /// <summary>
        /// 取幅值数据
        /// </summary>
        /// <param name="index">数组下标</param>
        /// <param name="ampData">幅值数据</param>
        /// <returns>true:成功 false:失败</returns>
        public bool GetAmpData(int index, out float ampData)
        {
            // An index past the end is clamped to the last element, and a negative index throws.
            // The return value is the has-data flag, not whether the index was valid.
            if (index >= m_AmpData.Length)
            {
                ampData = m_AmpData[m_AmpData.Length - 1];
            }
            else
            {
                ampData = m_AmpData[index];
            }
            return m_IsExistData;
        }

        /// <summary>
        /// 取相位数据
        /// </summary>
        /// <param name="index">数组下标</param>
        /// <param name="phaseData">相位数据</param>
        /// <returns>true:成功 false:失败</returns>
        public bool GetPhaseData(int index, out float phaseData)
        {
            // Same clamping and return rule as GetAmpData.
            if (index >= m_PhaseData.Length)
            {
                phaseData = m_PhaseData[m_PhaseData.Length - 1];
            }
            else
            {
                phaseData = m_PhaseData[index];
            }
            return m_IsExistData;
        }

        /// <summary>
        /// 启动采样时做一些准备工作
        /// </summary>
        public void PrepareSample()
        {
            // Clears the flag and the stored read positions, resets or clears the averager to
            // match the mode, then discards partly filled blocks.
            m_IsExistData = false;
            m_ProcessData.Reset();
            if (m_IsAverage)
            {
                m_CplxAverage.ResetAverage();
            }
            else
            {
                m_CplxAverage.Clear();
            }

            m_averagefftwrap.ReSet();
        }

        /// <summary>
        /// FFT算法资源释放
        /// </summary>
        public void Dispose()
        {
            // Removing through a new delegate works because delegates compare equal by target and
            // method.
            if(m_SourceSignal != null)
                m_SourceSignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(SourceSignalDataChanged);
        }

        /// <summary>
        /// 根据分析用的数据块大小重新分配空间
        /// </summary>
        private void AllocateBuffer()
        {
            // All four buffers share the block length; GetAmpData and GetPhaseData index into the
            // first two.
            int analysisBlockSize = m_AnalysisBlockSize;
            m_AmpData = new float[analysisBlockSize];
            m_PhaseData = new float[analysisBlockSize];
            m_aSpec = new fcomplex[analysisBlockSize];
            m_Data = new float[analysisBlockSize];
        }

        /// <summary>
        /// 重置所有算法参数
        /// </summary>
        private void ResetAlgParam()
        {
            m_IsExistData = false;

            if (m_IsAverage)  //当平均标志为真时,进入平均
            {
                // Sets block size and average type before ResetAverage, so averaging starts over
                // with the current size.
                m_CplxAverage.SetAttribute(m_AnalysisBlockSize, AVERAGE_TYPE.AVERAGE_VALUE, 0);

                m_CplxAverage.ResetAverage();
                if (m_SourceSignal.IsRealTime())
                {
                    // Real-time signals get a third argument of 10, other signals 0; in
                    // single-block mode the values are 1 and 0.
                    m_averagefftwrap.SetWrapInfo(m_AnalysisBlockSize, m_OverLap, 10);  //预取得数据块数等3个参数（重叠块数量） 
                }
                else
                {
                    m_averagefftwrap.SetWrapInfo(m_AnalysisBlockSize, m_OverLap, 0);//预取得数据块数等3个参数
                }
            }
            else //当平均标志为假时,
            {
                m_CplxAverage.Clear();
                if (m_SourceSignal.IsRealTime())
                {
                    m_averagefftwrap.SetWrapInfo(m_AnalysisBlockSize, 0, 1);//预取得数据块数等3个参数
                }
                else
                {
                    m_averagefftwrap.SetWrapInfo(m_AnalysisBlockSize, 0, 0);//预取得数据块数等3个参数
                }
                
            }
            // Applied in both modes, after the mode-specific setup.
            m_CplxAverage.SetExpValue(2);

            // Runs on every reset, so window type, block size and sample frequency changes all
            // reach the windowing helper.
            m_AddWindow.SetAttribute(m_WindowParam, m_AnalysisBlockSize, m_SourceSignal.GetSampleFreq());

            // Drops blocks filled under the old settings so the next data starts from an empty
            // state.
            m_averagefftwrap.ReSet();
        }


    }
}
