/*
 * Computes spectra of one linked source signal and writes them to FFT or average FFT destination
 * signals. LinkSignal or SetCalAverage creates a destination of the current mode, and
 * PrepareAlgModule runs ResetCal, which sets up the complex averager, the OverlapBlockData block
 * splitter and the window from m_FFTAlgParam and m_FFTSel. In non-average mode ResetCal then
 * computes one static spectrum through CalData. The real-time path needs CalRealData to capture
 * the newest source data as m_CalInfo before CalRealDataEx splits, transforms, optionally averages
 * and publishes it in lstResultData and lstXData. The Set methods store a parameter, mirror it
 * into the destinations' headers or attribute copies, and call AllParamSignalFileReset.
 */
using System;
using System.Collections.Generic;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// Whether destinations are plain FFT or average FFT signals follows m_FFTSel.m_bAverage in
    /// LinkSignal, SetCalAverage and SetCalAmp; CreateSignal instead takes the kind from its
    /// argument.
    /// </summary>
    public class FFTAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Written to m_AlgorithmType by the constructor.
        /// </summary>
        public const int FFT_ALGORITHM = 4;

        /// <summary>
        /// 计算参数
        /// </summary>
        public FFTAlgParam m_FFTAlgParam;
        /// <summary>
        /// 类型选择
        /// </summary>
        public FFT_SEL m_FFTSel;
        /// <summary>
        /// 谱平均参数
        /// </summary>
        public Algorithm.ComplexAverage m_CplxAverage;

        /// <summary>
        /// Keeps the transform state between fft() and the later GetAmple, GetSpec and
        /// SetGeZhiCount calls, so a block's results have to be read before the next CalFFT call
        /// runs a new transform.
        /// </summary>
        private Algorithm.FFT m_FFT;
        /// <summary>
        /// Windows each block before the transform; ResetCal sets it up from the window parameters,
        /// the analysis block size and a sample rate.
        /// </summary>
        private Algorithm.AddWindow m_AddWindow;
        /// <summary>
        /// Cuts incoming sample runs into analysis blocks for CalRealDataEx. ResetCal sets its
        /// layout (overlap only when averaging) and ReSet clears buffered samples before each run.
        /// </summary>
        private OverlapBlockData m_averagefftwrap;

        #region event declaration.

        /// <summary>
        /// declare FFT average changed event.
        /// </summary>
        public event EventHandler<EventArgs> EventAverageCountChanged;

        #endregion

        /// <summary>
        /// Colors of destination signals keyed by their FFT type. SetCalAverage saves them before
        /// deleting the destinations, and AddFFTSignal/AddAveFFTSignal re-apply the saved amplitude
        /// color to the signal they recreate.
        /// </summary>
        private Dictionary<int, int> dictColor = new Dictionary<int, int>();

        private fcomplex[] m_aSpec = new fcomplex[0];

        /// <summary>
        /// Each new instance gets a fresh GUID as its file name with the .fft suffix; Clone later
        /// overwrites the clone's name with the source instance's name.
        /// </summary>
        public FFTAlgorithm()
        {
            m_AlgorithmType = FFT_ALGORITHM;
            m_FFTAlgParam = new FFTAlgParam();
            m_FFTSel = new FFT_SEL();
            // Registers both destination kinds from the static SupportSignalType list.
            m_ExistSignalTypes.AddRange(SupportSignalType);
            m_CplxAverage = new Algorithm.ComplexAverage();
            m_FFT = new Algorithm.FFT();
            m_AddWindow = new Algorithm.AddWindow();
            m_averagefftwrap = new OverlapBlockData();
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".fft";
        }

        /// <summary>
        /// 设置期望值
        /// </summary>
        /// <param name="_expValue"></param>
        public void SetExpValue(float _expValue)
        {
            // Only the stored value changes here; the averager receives it at the next ResetCal
            // through m_CplxAverage.SetExpValue.
            m_FFTAlgParam.m_expValue = _expValue;
            // Every parameter setter in this class except SetInstantIndex and SetdbPoint ends with
            // this call.
            AllParamSignalFileReset();
        }

        /// <summary>
        /// Switches between single-block and averaged output. If the flag is unchanged or no source
        /// is linked, only the flag is stored. Otherwise the destinations are replaced by one of
        /// the other kind built from the first source, and dictColor carries their colors across.
        /// </summary>
        public void SetCalAverage(bool bCalAverage)
        {
            if (bCalAverage != m_FFTSel.m_bAverage && m_SourceSignals.Count > 0)
            {
                //记录
                for (int i = 0; i < DesSignals.Count; i++)
                {
                    // Only destinations whose attribute is an FFTAttri are recorded; the key is
                    // the FFT type, so a later destination of the same type overwrites an earlier
                    // entry.
                    FFTAttri ai = DesSignals[i].GetAttri() as FFTAttri;
                    if (ai != null)
                    {
                        dictColor[ai.m_nType] = DesSignals[i].GetColor();
                    }
                }

                // Removing every destination first means GetFFTSignal/GetAveFFTSignal inside the
                // Add methods find nothing, so a new amplitude destination is created whenever
                // m_bAmp is set.
                DeleteAllDesSignal();
                if (bCalAverage)
                {
                    // Needs at least one source signal; the rebuild is skipped above when none
                    // is linked.
                    AddAveFFTSignal(m_SourceSignals[0]);
                }
                else
                {
                    AddFFTSignal(m_SourceSignals[0]);
                }
            }
            m_FFTSel.m_bAverage = bCalAverage;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// Turns the amplitude output on or off for the current mode. Turning it on calls the Add
        /// method, which creates a destination only if none of that type exists, so repeated calls
        /// add no duplicate. With no source linked, only the flag is stored. Turning it off deletes
        /// the matching destination if one is present.
        /// </summary>
        public void SetCalAmp(bool bCalAmp)
        {
            m_FFTSel.m_bAmp = bCalAmp;
            if (m_FFTSel.m_bAmp)
            {
                if (m_SourceSignals.Count != 0)
                {
                    if (m_FFTSel.m_bAverage)
                    {
                        AddAveFFTSignal(m_SourceSignals[0]);
                    }
                    else
                    {
                        AddFFTSignal(m_SourceSignals[0]);
                    }
                }
            }
            else
            {
                if (m_FFTSel.m_bAverage)
                {
                    AverageFFTSignal avefftsignal = GetAveFFTSignal(FFTPARAM_CONSTANT.GEZHI_FFT_AMP);
                    if (avefftsignal != null)
                    {
                        DelDesSignal(avefftsignal);
                    }
                }
                else
                {
                    FFTSignal fftsignal = GetFFTSignal(FFTPARAM_CONSTANT.GEZHI_FFT_AMP);
                    if (fftsignal != null)
                    {
                        DelDesSignal(fftsignal);
                    }
                }
            }
            AllParamSignalFileReset();
        }

        /// <summary>
        /// Mirrors the overlap into the attribute copy and the header of every FFT and average FFT
        /// destination. Block splitting uses it only after ResetCal hands it to m_averagefftwrap,
        /// and only in average mode, because the non-average branch there passes 0.
        /// </summary>
        public void SetOverlap(int nOverlap)
        {
            m_FFTAlgParam.m_nOverlap = nOverlap;
            foreach (Signal sig in m_DesSignals)
            {
                switch (sig.GetSignalType())
                {
                    case SIGNAL_CONSTANT.FFT_SIGNAL:
                        FFTSignal fftsig = sig as FFTSignal;
                        if (fftsig != null)
                        {
                            fftsig.GetFFTAttri().m_FFTAlgParam.m_nOverlap = nOverlap;
                            fftsig.GetFFTHeader().m_nOverlap = nOverlap;
                        }
                        break;
                    case SIGNAL_CONSTANT.AVERAGEFFT_SIGNAL:
                        AverageFFTSignal avefftsig = sig as AverageFFTSignal;
                        if (avefftsig != null)
                        {
                            avefftsig.GetFFTAttri().m_FFTAlgParam.m_nOverlap = nOverlap;
                            avefftsig.GetFFTHeader().m_nOverlap = nOverlap;
                        } 
                        break;
                }
            }

            AllParamSignalFileReset();
        }

        /// <summary>
        /// Same mirroring as SetOverlap. The spectrum type drives Spectrum.CalSpectrum in both
        /// compute paths and the unit text from GetSignalUnit. This method does not call SetUnit on
        /// existing destinations; their units are rebuilt in InitAttriAndHeader and in the
        /// unit-changed handler.
        /// </summary>
        public void SetSpectrumType(int nSpectrumType)
        {
            m_FFTAlgParam.m_nSpectrumType = nSpectrumType;
            foreach (Signal sig in m_DesSignals)
            {
                switch (sig.GetSignalType())
                {
                    case SIGNAL_CONSTANT.FFT_SIGNAL:
                        FFTSignal fftsig = sig as FFTSignal;
                        if (fftsig != null)
                        {
                            fftsig.GetFFTAttri().m_FFTAlgParam.m_nSpectrumType = nSpectrumType;
                            fftsig.GetFFTHeader().m_nSpectrumType = nSpectrumType;
                        }
                        break;
                    case SIGNAL_CONSTANT.AVERAGEFFT_SIGNAL:
                        AverageFFTSignal avefftsig = sig as AverageFFTSignal;
                        if (avefftsig != null)
                        {
                            avefftsig.GetFFTAttri().m_FFTAlgParam.m_nSpectrumType = nSpectrumType;
                            avefftsig.GetFFTHeader().m_nSpectrumType = nSpectrumType;
                        }
                        break;
                }
            }
            AllParamSignalFileReset();
        }

        /// <summary>
        /// Writes to m_FFTSel rather than m_FFTAlgParam. The value becomes the analysis block size
        /// only while m_bLargeFFT is off, and each destination receives it through
        /// SetAnalysisBlockSize.
        /// </summary>
        public void SetFFTSize(int nFFTSize)
        {
            m_FFTSel.m_nAnalysisBlockSize = nFFTSize;
            foreach (Signal sig in m_DesSignals)
            {
                switch (sig.GetSignalType())
                {
                    case SIGNAL_CONSTANT.FFT_SIGNAL:
                        FFTSignal fftsig = sig as FFTSignal;
                        if (fftsig != null)
                        {
                            fftsig.SetAnalysisBlockSize(nFFTSize);
                        }
                        break;
                    case SIGNAL_CONSTANT.AVERAGEFFT_SIGNAL:
                        AverageFFTSignal avefftsig = sig as AverageFFTSignal;
                        if (avefftsig != null)
                        {
                            avefftsig.SetAnalysisBlockSize(nFFTSize);
                        }
                        break;
                }
            }
            AllParamSignalFileReset();
        }

        /// <summary>
        /// Only the destination headers receive the new average type; the attribute parameter
        /// copies keep the value they were cloned with. The averager starts using the type when
        /// ResetCal calls SetAttribute.
        /// </summary>
        public void SetAverageType(AVERAGE_TYPE averagetype)
        {
            m_FFTAlgParam.m_nAverageType = averagetype;
            foreach (Signal sig in m_DesSignals)
            {
                switch (sig.GetSignalType())
                {
                    case SIGNAL_CONSTANT.FFT_SIGNAL:
                        FFTSignal fftsig = sig as FFTSignal;
                        if (fftsig != null)
                        {
                            fftsig.GetFFTHeader().m_nAverageType = averagetype;
                        }
                        break;
                    case SIGNAL_CONSTANT.AVERAGEFFT_SIGNAL:
                        AverageFFTSignal avefftsig = sig as AverageFFTSignal;
                        if (avefftsig != null)
                        {
                            avefftsig.GetFFTHeader().m_nAverageType = averagetype;
                        }
                        break;
                }
            }
            AllParamSignalFileReset();
        }

        /// <summary>
        /// As with the average type, only headers are updated here; the count takes effect in
        /// m_CplxAverage once ResetCal calls SetAttribute.
        /// </summary>
        public void SetAverageCount(int nAverageCount)
        {
            m_FFTAlgParam.m_nAverageCount = nAverageCount;
            foreach (Signal sig in m_DesSignals)
            {
                switch (sig.GetSignalType())
                {
                    case SIGNAL_CONSTANT.FFT_SIGNAL:
                        FFTSignal fftsig = sig as FFTSignal;
                        if (fftsig != null)
                        {
                            fftsig.GetFFTHeader().m_nAverageCount = nAverageCount;
                        } 
                        break;
                    case SIGNAL_CONSTANT.AVERAGEFFT_SIGNAL:
                        AverageFFTSignal avefftsig = sig as AverageFFTSignal;
                        if (avefftsig != null)
                        {
                            avefftsig.GetFFTHeader().m_nAverageCount = nAverageCount;
                        }
                        break;
                }
            }

            AllParamSignalFileReset();
        }

        /// <summary>
        /// Updates both header and attribute copies. If WINDOW_FLATTOP_1 is chosen, ResetCal sets
        /// up m_AddWindow with WINDOW_FLATTOP_2, while Spectrum.CalSpectrum is still passed the
        /// stored type.
        /// </summary>
        public void SetWindowType(WIN_TYPE winType)
        {
            m_FFTAlgParam.m_WindowParam.m_nWinType = winType;
            foreach (Signal sig in m_DesSignals)
            {
                switch (sig.GetSignalType())
                {
                    case SIGNAL_CONSTANT.FFT_SIGNAL:
                        FFTSignal fftsig = sig as FFTSignal;
                        if (fftsig != null)
                        {
                            fftsig.GetFFTHeader().m_WindowParam.m_nWinType = winType;
                            fftsig.GetFFTAttri().m_FFTAlgParam.m_WindowParam.m_nWinType = winType;

                        }
                        break;
                    case SIGNAL_CONSTANT.AVERAGEFFT_SIGNAL:
                        AverageFFTSignal avefftsig = sig as AverageFFTSignal;
                        if (avefftsig != null)
                        {
                            avefftsig.GetFFTHeader().m_WindowParam.m_nWinType = winType;
                            avefftsig.GetFFTAttri().m_FFTAlgParam.m_WindowParam.m_nWinType = winType;
                        }
                        break;
                }
            }
            AllParamSignalFileReset();
        }

        /// <summary>
        /// A nonzero value makes CalFFT call CommonFunc.MoveDC on each block before windowing and
        /// pass true to SetGeZhiCount; zero skips MoveDC and passes false.
        /// </summary>
        public void SetGeZhi(float fltGeZhi)
        {
            m_FFTAlgParam.m_fltGeZhi = fltGeZhi;
            foreach (Signal sig in m_DesSignals)
            {
                switch (sig.GetSignalType())
                {
                    case SIGNAL_CONSTANT.FFT_SIGNAL:
                        FFTSignal fftsig = sig as FFTSignal;
                        if (fftsig != null)
                        {
                            fftsig.GetFFTHeader().m_fltGeZhi = fltGeZhi;
                        }
                        break;
                    case SIGNAL_CONSTANT.AVERAGEFFT_SIGNAL:
                        AverageFFTSignal avefftsig = sig as AverageFFTSignal;
                        if (avefftsig != null)
                        {
                            avefftsig.GetFFTHeader().m_fltGeZhi = fltGeZhi;
                        }
                        break;
                }
            }

            AllParamSignalFileReset();
        }

        /// <summary>
        /// Both destination kinds share one case and are cast to FFTSignal; a signal for which that
        /// cast yields null is skipped. Only the attribute parameter copy is changed, not the
        /// header.
        /// </summary>
        public void SetFFTWeight(int nFFTWeight)
        {
            m_FFTAlgParam.m_nFFTWeight = nFFTWeight;
            foreach (Signal sig in m_DesSignals)
            {
                switch (sig.GetSignalType())
                {
                    case SIGNAL_CONSTANT.FFT_SIGNAL:
                    case SIGNAL_CONSTANT.AVERAGEFFT_SIGNAL:
                        {
                            FFTSignal fftsig = sig as FFTSignal;
                            if (fftsig != null)
                            {
                                fftsig.GetFFTAttri().m_FFTAlgParam.m_nFFTWeight = nFFTWeight;
                            }
                            break;
                        }
                }
            }

            AllParamSignalFileReset();
        }

        /// <summary>
        /// Passed as the first argument of ReadSerialDataFromFile in CalData.
        /// </summary>
        int m_nInstantIndex = 0;
        /// <summary>
        /// CalData multiplies this by the source sample frequency to get the first sample index of
        /// the block it reads.
        /// </summary>
        double m_dbPoint = 0;

        /// <summary>
        /// Neither this setter nor SetdbPoint triggers a computation; the values apply from the
        /// next CalData call.
        /// </summary>
        public void SetInstantIndex(int InstantIndex)
        {
            m_nInstantIndex = InstantIndex;
        }
        public void SetdbPoint(double Point)
        {
            m_dbPoint = Point;
        }

        /// <summary>
        /// Copies the parameter objects through their Clone methods and keeps the same file name
        /// and suffix. They are assigned before PrepareAlgModule because its ResetCal reads them to
        /// set up the averager, splitter and window. The clone's file is then opened or created
        /// under strDirectory.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            FFTAlgorithm fftalg = (FFTAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            fftalg.m_FFTAlgParam = m_FFTAlgParam.Clone();
            fftalg.m_FFTSel = m_FFTSel.Clone();
            fftalg.m_FileSuffix = m_FileSuffix;
            fftalg.m_FileName = m_FileName;
            fftalg.PrepareAlgModule(false, true);
            fftalg.CreateOrOpenFile(strDirectory, bNew);
                        
            return fftalg;
        }

        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Reconfigures this algorithm's computation state before the base class does its own
            // preparation with the same flags.
            ResetCal();
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        /// <summary>
        /// Rebuilds the averaging, block-splitting and window setup from the current parameters,
        /// then returns CalData's result. That makes the return value false whenever averaging is
        /// on, even though the reset itself went through.
        /// </summary>
        public bool ResetCal()
        {
            // Fallback rate for the window setup while no destination exists; otherwise the first
            // destination's sample frequency is used.
            float fSampleFreq = 1000;
            if (m_DesSignals.Count != 0)
            {
                fSampleFreq = m_DesSignals[0].GetSampleFreq();
            }
            if (m_FFTSel.m_bAverage)
            {
                // Average mode: the averager is sized to the analysis block, given the average
                // type and count, and restarted; the splitter uses the configured overlap.
                m_CplxAverage.SetAttribute(GetAnalysisBlockSize(), m_FFTAlgParam.m_nAverageType, m_FFTAlgParam.m_nAverageCount);
                m_CplxAverage.ResetAverage();

                if (m_IsOnLineStatus)
                {
                    m_averagefftwrap.SetWrapInfo(GetAnalysisBlockSize(), m_FFTAlgParam.m_nOverlap, 10);      // 主机实时处理时，需要处理中间数据，预留10个blocksize
                }
                else
                {
                    m_averagefftwrap.SetWrapInfo(GetAnalysisBlockSize(), m_FFTAlgParam.m_nOverlap, 0);
                }
            }
            else
            {
                // Non-average mode: the averager is cleared and the splitter uses no overlap.
                // Online status reserves one block instead of the ten used when averaging.
                m_CplxAverage.Clear();
                if (m_IsOnLineStatus)
                {
                    m_averagefftwrap.SetWrapInfo(GetAnalysisBlockSize(), 0, 1);
                }
                else
                {
                    m_averagefftwrap.SetWrapInfo(GetAnalysisBlockSize(), 0, 0);
                }
            }
            // The expected value goes to the averager in both modes.
            m_CplxAverage.SetExpValue(m_FFTAlgParam.m_expValue);
            if (m_FFTAlgParam.m_WindowParam.m_nWinType == WIN_TYPE.WINDOW_FLATTOP_1)
            {
                //Flattop1特殊处理, 采用窗函数补偿，然后采用大值平均方式
                WindowParam wparam = m_FFTAlgParam.m_WindowParam.Clone();
                // Works on a clone, so m_FFTAlgParam and the headers copied from it still report
                // WINDOW_FLATTOP_1.
                wparam.m_nWinType = WIN_TYPE.WINDOW_FLATTOP_2;
                m_AddWindow.SetAttribute(wparam, GetAnalysisBlockSize(), fSampleFreq);            
            }
            else 
            {
                m_AddWindow.SetAttribute(m_FFTAlgParam.m_WindowParam, GetAnalysisBlockSize(), fSampleFreq);            
            }
             
            // Runs after SetWrapInfo, so any samples buffered under the old layout are dropped
            // before the next FillData.
            m_averagefftwrap.ReSet();

            return CalData();
        }

        /// <summary>
        /// Computes one spectrum for a static view. It reads one block from the first source at
        /// m_nInstantIndex and the sample index derived from m_dbPoint, then windows, transforms
        /// and converts it, and replaces the first destination's buffer with the result. Returns
        /// false in average mode, with no source, on a short read or when CalFFT fails.
        /// </summary>
        public bool CalData()
        {
            if( m_FFTSel.m_bAverage )
            {
                return false;
            }
            
            if( SourceSignals.Count == 0 )
            {
                return false;
            }

            Signal sig = SourceSignals[0];
            float fSFreq = sig.GetSampleFreq();
            // Multiplying and then dividing by the block size changes nothing apart from rounding;
            // the start is the time point times the sample rate, truncated. Example: point 0.5 at
            // 2048 Hz gives index 1024.
            long pointIndex = (long)(m_FFTSel.m_nAnalysisBlockSize * ((m_dbPoint*fSFreq) / m_FFTSel.m_nAnalysisBlockSize));
            long totalPoints = sig.GetTotalDataCount();
            // Pulls the start back so a whole block fits before the end: with 5000 points and a
            // 1024 block, a start of 4500 becomes 3976.
            if (totalPoints - pointIndex < m_FFTSel.m_nAnalysisBlockSize)
            {
                pointIndex = totalPoints - m_FFTSel.m_nAnalysisBlockSize;
            }
            // A signal shorter than one block makes the previous step negative; the start is
            // clamped to 0, and the read below must still return a full block or the method
            // returns false.
            if (pointIndex < 0)
            {
                pointIndex = 0;
            }

            float[] aData = null;
            float[] aType = null;
            // Any count other than one full block is treated as failure.
            if (sig.ReadSerialDataFromFile(m_nInstantIndex, pointIndex, m_FFTSel.m_nAnalysisBlockSize, ref aData, ref aType, false) != m_FFTSel.m_nAnalysisBlockSize)
            {
                aData = null;
                return false;
            }

            // Passed to CalFFT, which copies the complex spectrum into it only when its length
            // equals the block length.
            fcomplex[] spec = new fcomplex[m_FFTSel.m_nAnalysisBlockSize];
            if (!CalFFT(fSFreq, aData, spec))
            {
                aData = null;
                return false;
            }
            aData = null;

            float[] fltResultData = new float[m_FFTSel.m_nAnalysisBlockSize];
            
            // Magnitudes come from m_FFT's state after the CalFFT call above, not from spec.
            m_FFT.GetAmple(fltResultData);
            // Converts the magnitudes in place to the configured spectrum type; the window type is
            // passed along as an int.
            Spectrum.CalSpectrum(m_FFTAlgParam.m_nSpectrumType, fltResultData, m_FFTSel.m_nAnalysisBlockSize, 0, fSFreq, (int)m_FFTAlgParam.m_WindowParam.m_nWinType);
            float[] fltXData;
            GetXData(fSFreq, m_FFTSel.m_nAnalysisBlockSize, out fltXData);
            // Only the first destination receives the result, reset first so the block saved at
            // position 0 replaces any earlier content.
            DesSignals[0].Reset();
            DesSignals[0].SaveBlockDataToBuffer(0, m_FFTSel.m_nAnalysisBlockSize, fltResultData, fltXData, false, false);
            fltResultData = null;
            fltXData = null;
            return true;
        }

        /// <summary>
        /// 当前处理算法需要的Buffer大小,tmpBuffer是pTmpBuffer的长度
        /// </summary>
        /// <param name="nTmpBufferSize"></param>
        /// <returns></returns>
        public override int NeedOneBlockBufferSize(ref int nTmpBufferSize)
        {
            // Adds seven times four times the analysis block size to the running temporary size
            // before the base adds its own share; a 1024 block adds 28672.
            nTmpBufferSize += GetAnalysisBlockSize() * 4 * 7;
            int nReturn = base.NeedOneBlockBufferSize(ref nTmpBufferSize);
            return nReturn;
        }

        /// <summary>
        /// 计算之前的准备工作
        /// </summary>
        /// <param name="sampleinfo">采集信息</param>
        public override void PrepareSample(Algorithm.Sample_Info sampleinfo)
        {
            // Starts each acquisition from a clean state: the averager restarts or is cleared
            // according to the mode, the splitter drops leftover samples, and m_bCal is lowered so
            // no stale pending computation is reported.
            base.PrepareSample(sampleinfo);
            if (m_FFTSel.m_bAverage)
            {
                m_CplxAverage.ResetAverage();
            }
            else
            {
                m_CplxAverage.Clear();
            }
            m_averagefftwrap.ReSet();
            m_bCal = false;
        }
        /// <summary>
        /// 停止采样数据
        /// </summary>
        public override void StopSample()
        {
            base.StopSample();
        }

        /// <summary>
        /// 获取该算法中的数据读写文件的个数
        /// </summary>
        /// <returns></returns>
        public override int GetFileOperatorCount()
        {
            // Reports a single data file, however many destinations exist.
            return 1;
        }
        
        /// <summary>
        /// 创建一个指定类型的信号
        /// </summary>
        /// <param name="_type">数据类型</param>
        /// <returns></returns>
        public override Signal CreateSignal(int _type)
        {
            // Builds an amplitude destination of the requested kind without a source, so name,
            // color and default scale are not taken from one; the unit is set in
            // InitAttriAndHeader only if a source is already linked. Any other type returns null
            // and creates nothing.
            Signal sig = null;
            switch (_type)
            {
                case SIGNAL_CONSTANT.FFT_SIGNAL:
                    sig = CreateFFTSignal(null, FFTPARAM_CONSTANT.GEZHI_FFT_AMP);
                    break;
                case SIGNAL_CONSTANT.AVERAGEFFT_SIGNAL:
                    sig = CreateAveFFTSignal(null, FFTPARAM_CONSTANT.GEZHI_FFT_AMP);
                    break;
            }

            return sig;
        }
        #region Event Process
        protected override void signal_EventUnitChanged(object sender, Algorithm.SignalInfoChangeEventArgs e)
        {
            // Events without a changed signal are ignored. Otherwise each FFT and average FFT
            // destination rebuilds its unit from its own FFT type, the algorithm's current
            // spectrum type and the new source unit.
            if (e.datachangesignal == null)
            {
                return;
            }

            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].GetSignalType() == SIGNAL_CONSTANT.FFT_SIGNAL)
                {
                    FFTSignal fftsignal = DesSignals[i] as FFTSignal;
                    if (fftsignal != null)
                    {
                        string strSourceUnit = GetSignalUnit(fftsignal.GetFFTAttri().m_nType, m_FFTAlgParam.m_nSpectrumType, e.datachangesignal.GetUnit());
                        fftsignal.SetUnit(strSourceUnit);
                    }
                }
                else if (DesSignals[i].GetSignalType() == SIGNAL_CONSTANT.AVERAGEFFT_SIGNAL)
                {
                    AverageFFTSignal avefftsignal = DesSignals[i] as AverageFFTSignal;
                    if (avefftsignal != null)
                    {
                        string strSourceUnit = GetSignalUnit(avefftsignal.GetFFTAttri().m_nType, m_FFTAlgParam.m_nSpectrumType, e.datachangesignal.GetUnit());
                        avefftsignal.SetUnit(strSourceUnit);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a plain FFT destination. When a source is given, it copies the source's name,
        /// derived unit, color and default range. It then fills attribute and header from the
        /// parameters, runs the base initialization, and finally adds the signal to the destination
        /// list.
        /// </summary>
        protected FFTSignal CreateFFTSignal(Signal sourcesignal, int nType)
        {
            FFTSignal fftsignal = new FFTSignal();
            // Set first because GetSignalUnit and SetDefaultCoordMaxMin branch on the type.
            fftsignal.GetFFTAttri().m_nType = nType;
            if (sourcesignal != null)
            {
                fftsignal.ChangeSignalName(sourcesignal.GetName());
                fftsignal.InitSignal(sourcesignal);
                string strSourceUnit = GetSignalUnit(nType, m_FFTAlgParam.m_nSpectrumType, sourcesignal.GetUnit());
                fftsignal.SetUnit(strSourceUnit);
                fftsignal.SetColor(sourcesignal.GetColor());
                SetDefaultCoordMaxMin(sourcesignal, fftsignal, nType, fftsignal.GetFFTAttri().m_FFTAlgParam.m_nSpectrumType, false);
            }
            InitAttriAndHeader(fftsignal);
            base.InitSignal(fftsignal);
            base.AddDesSignal(fftsignal);
            return fftsignal;
        }

        /// <summary>
        /// Same steps as CreateFFTSignal, producing the averaged kind.
        /// </summary>
        protected AverageFFTSignal CreateAveFFTSignal(Signal sourcesignal, int nType)
        {
            AverageFFTSignal fftsignal = new AverageFFTSignal();
            fftsignal.GetFFTAttri().m_nType = nType;
            if (sourcesignal != null)
            {
                fftsignal.ChangeSignalName(sourcesignal.GetName());
                fftsignal.InitSignal(sourcesignal);
                string strSourceUnit = GetSignalUnit(nType, m_FFTAlgParam.m_nSpectrumType, sourcesignal.GetUnit());
                fftsignal.SetUnit(strSourceUnit);
                fftsignal.SetColor(sourcesignal.GetColor());
                SetDefaultCoordMaxMin(sourcesignal, fftsignal, nType, fftsignal.GetFFTAttri().m_FFTAlgParam.m_nSpectrumType, false);
            }
            InitAttriAndHeader(fftsignal);
            base.InitSignal(fftsignal);
            base.AddDesSignal(fftsignal);
            return fftsignal;
        }

        public override void ChangeGetCoordStatus(Signal signal, bool bAutoGetScale)
        {
            // Signals that are not destinations of this algorithm are ignored.
            if (!IsExistDesSignal(signal))
            {
                return;
            }

            signal.GetAttri().m_IsAutoGetScale = bAutoGetScale;
            // The range is recomputed from the first source in update mode. SetDefaultCoordMaxMin
            // returns early when the destination's IsAutoGetScale reports false, so switching
            // auto-scale off leaves the current range in place.
            if (SourceSignals.Count != 0)
            {
                if (signal.GetSignalType() == SIGNAL_CONSTANT.AVERAGEFFT_SIGNAL)
                {
                    AverageFFTSignal fftsig = signal as AverageFFTSignal;
                    SetDefaultCoordMaxMin(SourceSignals[0], fftsig, fftsig.GetFFTAttri().m_nType, fftsig.GetFFTAttri().m_FFTAlgParam.m_nSpectrumType, true);
                }
                else
                {
                    FFTSignal fftsig = signal as FFTSignal;
                    SetDefaultCoordMaxMin(SourceSignals[0], fftsig, fftsig.GetFFTAttri().m_nType, fftsig.GetFFTAttri().m_FFTAlgParam.m_nSpectrumType, true);
                }
            }
        }

        /// <summary>
        /// Builds a destination's unit from the source unit. For the amplitude type and type 5 the
        /// spectrum type decides the decoration: with source unit g, RMS amplitude gives grms, peak
        /// power gives (g)^2 and RMS PSD gives grms^2/Hz. Types 1 and 2 keep the source unit, 3 and
        /// 4 give a degree sign, and any other type gives an empty string.
        /// </summary>
        private string GetSignalUnit(int nType, int nSpectrumType, string strSourceUnit)
        {
            string strUnit = "";
            switch (nType)
            {
                case FFTPARAM_CONSTANT.GEZHI_FFT_AMP:
                case 5:
                    switch (nSpectrumType)
                    {
                        //Amp.(Pk)
                        case SPECTRUM_CONSTANT.PK_AMPLITUDE:
                            strUnit = strSourceUnit;
                            break;
                        //Amp.(RMS)
                        case SPECTRUM_CONSTANT.RMS_AMPLITUDE:
                            strUnit = strSourceUnit + "rms";
                            break;
                        //Pw.(DaPk)
                        case SPECTRUM_CONSTANT.PK_POWER_SPECTRUM:
                            strUnit = "(" + strSourceUnit + ")^2";
                            break;
                        //Pw.(DaRMS)
                        case SPECTRUM_CONSTANT.RMS_POWER_SPECTRUM:
                            strUnit = strSourceUnit + "rms^2";
                            break;
                        //PSD(Pk^2/Hz)
                        case SPECTRUM_CONSTANT.PK_PSD:
                            strUnit = "(" + strSourceUnit + ")^2/Hz";
                            break;
                        //PSD(RMS^2/HZ)
                        case SPECTRUM_CONSTANT.RMS_PSD:
                            strUnit = strSourceUnit + "rms^2/Hz";
                            break;
                        // AMP(PK/sqrt(Hz))
                        case SPECTRUM_CONSTANT.PK_AMP_DIV_SQRT_FREQ:
                            strUnit = strSourceUnit + "/sqrt(Hz)";
                            break;
                        // AMP(RMS/sqrt(Hz))
                        case SPECTRUM_CONSTANT.RMS_AMP_DIV_SQRT_FREQ:
                            strUnit = strSourceUnit + "rms/sqrt(Hz)";
                            break;
                        // Weighted DaPk
                        case SPECTRUM_CONSTANT.WEIGHTED_PK_POWER_SPECTRUM:
                            strUnit = strSourceUnit;
                            break;
                        default:
                            strUnit = strSourceUnit;
                            break;
                    }
                    break;
                case 1:
                case 2:
                    strUnit = strSourceUnit;
                    break;
                case 3:
                case 4:
                    strUnit = "°";
                    break;
            }

            return strUnit;
        }

        /// <summary>
        /// Chooses a default axis range for a destination from the source's range. Amplitude-like
        /// spectra run from 0 to the source maximum. The weighted peak power spectrum runs to twice
        /// that maximum, and power and PSD spectra run to its square, so a maximum of 10 gives 100.
        /// Types 1 and 2 copy the source range, type 3 spans -180 to 180, type 4 spans 0 to 360,
        /// and other types get 0 to 0.
        /// </summary>
        private void SetDefaultCoordMaxMin(Signal sourcesignal, Signal Dessignal, int nType, int nSpectrumType, bool bUpdate)
        {
            // Without a source there is nothing to derive from, so the destination keeps its
            // range.
            if (sourcesignal == null)
            {
                return;
            }
            // In update mode only destinations that still auto-scale are changed, so a range fixed
            // on the destination survives source changes.
            if (bUpdate)
            {
                if (!Dessignal.IsAutoGetScale())
                {
                    return;
                }
            }
            double dMin = 0, dMax = 0;
            switch (nType)
            {
                case FFTPARAM_CONSTANT.GEZHI_FFT_AMP:
                case 5:
                    {
                        dMin = 0;
                        switch (nSpectrumType)
                        {
                            //Amp.(Pk)
                            case SPECTRUM_CONSTANT.PK_AMPLITUDE:
                            //Amp.(RMS)
                            case SPECTRUM_CONSTANT.RMS_AMPLITUDE:
                            // AMP(PK/sqrt(Hz))
                            case SPECTRUM_CONSTANT.PK_AMP_DIV_SQRT_FREQ:
                            // AMP(RMS/sqrt(Hz))
                            case SPECTRUM_CONSTANT.RMS_AMP_DIV_SQRT_FREQ:  
                                {
                                    dMax = sourcesignal.GetMaxCoordValue();
                                    break;
                                }
                            // Weighted DaPk 修改上限
                            case SPECTRUM_CONSTANT.WEIGHTED_PK_POWER_SPECTRUM:
                                {
                                    dMax = sourcesignal.GetMaxCoordValue()*2;
                                    break;
                                }
                            // Power spectrum
                            case SPECTRUM_CONSTANT.PK_POWER_SPECTRUM:
                            case SPECTRUM_CONSTANT.RMS_POWER_SPECTRUM:
                            // PSD
                            case SPECTRUM_CONSTANT.PK_PSD:
                            case SPECTRUM_CONSTANT.RMS_PSD:
                                {
                                    dMax = sourcesignal.GetMaxCoordValue() * sourcesignal.GetMaxCoordValue();
                                    break;
                                }

                            default:
                                {
                                    dMax = sourcesignal.GetMaxCoordValue();
                                    break;
                                }
                        }
                        break;
                    }
                case 1:
                case 2:
                    dMin = sourcesignal.GetMinCoordValue();
                    dMax = sourcesignal.GetMaxCoordValue();
                    break;
                case 3:
                    dMin = -180;
                    dMax = 180;
                    break;
                case 4:
                    dMin = 0;
                    dMax = 360;
                    break;
            }

            // Update mode uses UpdateMaxMinCoordValue, creation uses ChangeMaxMinValue; both take
            // the maximum before the minimum.
            if (bUpdate)
            {
                Dessignal.UpdateMaxMinCoordValue(dMax, dMin);
            }
            else
            {
                Dessignal.ChangeMaxMinValue(dMax, dMin);
            }
        }

        /// <summary>
        /// Copies the current parameters into every destination header that is an FFTHeader, the
        /// same fields InitAttriAndHeader sets. Attributes and units are left untouched.
        /// </summary>
        public void SetSignalHead()
        {
            for (int i = 0; i < DesSignals.Count; i++)
            {
                FFTHeader ih = DesSignals[i].GetHeader() as FFTHeader;
                if (ih != null)
                {
                    ih.m_nSpectrumType = m_FFTAlgParam.m_nSpectrumType;
                    ih.m_nAverageType = m_FFTAlgParam.m_nAverageType;
                    ih.m_nAverageCount = m_FFTAlgParam.m_nAverageCount;
                    ih.m_nOverlap = m_FFTAlgParam.m_nOverlap;
                    ih.m_fltGeZhi = m_FFTAlgParam.m_fltGeZhi;
                    ih.m_WindowParam.CopyData(m_FFTAlgParam.m_WindowParam);
                    ih.m_bZoomFFTAve = m_FFTAlgParam.m_bZoomFFTAve;
                    ih.m_ZoomFFTStartFreq = m_FFTAlgParam.m_ZoomFFTStartFreq;
                    ih.m_ZoomFFTEndFreq = m_FFTAlgParam.m_ZoomFFTEndFreq;
                    ih.m_ZoomFFTZoomInNum = m_FFTAlgParam.m_ZoomFFTZoomInNum;

                }
            }
        }

        protected override void InitAttriAndHeader(Signal signal)
        {
            // Base initialization comes first. The FFT-specific fields below then replace whatever
            // parameter values the header and attribute held.
            base.InitAttriAndHeader(signal);

            FFTAttri fftAttri = null;
            FFTHeader fftHeader = null;
            if (signal.GetSignalType() == SIGNAL_CONSTANT.AVERAGEFFT_SIGNAL)
            {
                AverageFFTSignal avesig = signal as AverageFFTSignal;
                if (avesig != null)
                {
                    fftAttri = avesig.GetFFTAttri();
                    fftHeader = avesig.GetFFTHeader();
                }
            }
            else if (signal.GetSignalType() == SIGNAL_CONSTANT.FFT_SIGNAL)
            {
                FFTSignal fftsig = signal as FFTSignal;
                if (fftsig != null)
                {
                    fftAttri = fftsig.GetFFTAttri();
                    fftHeader = fftsig.GetFFTHeader();
                }
            }

            if (fftAttri != null)
            {
                // Each destination gets its own parameter copy, which the Set methods later update
                // field by field.
                fftAttri.m_FFTAlgParam = m_FFTAlgParam.Clone();
                // The unit is rebuilt only while a source is linked; without one the signal keeps
                // its current unit.
                if (SourceSignals.Count != 0)
                {
                    string strSourceUnit = GetSignalUnit(fftAttri.m_nType, m_FFTAlgParam.m_nSpectrumType, SourceSignals[0].GetUnit());
                    signal.SetUnit(strSourceUnit);
                }
            }
            if (fftHeader != null)
            {
                fftHeader.m_nSpectrumType = m_FFTAlgParam.m_nSpectrumType;
                fftHeader.m_nAverageType = m_FFTAlgParam.m_nAverageType;
                fftHeader.m_nAverageCount = m_FFTAlgParam.m_nAverageCount;
                fftHeader.m_nOverlap = m_FFTAlgParam.m_nOverlap;
                fftHeader.m_fltGeZhi = m_FFTAlgParam.m_fltGeZhi;
                fftHeader.m_WindowParam.CopyData(m_FFTAlgParam.m_WindowParam);
                fftHeader.m_bZoomFFTAve = m_FFTAlgParam.m_bZoomFFTAve;
                fftHeader.m_ZoomFFTStartFreq = m_FFTAlgParam.m_ZoomFFTStartFreq;
                fftHeader.m_ZoomFFTEndFreq = m_FFTAlgParam.m_ZoomFFTEndFreq;
                fftHeader.m_ZoomFFTZoomInNum = m_FFTAlgParam.m_ZoomFFTZoomInNum;
            }
            // Applied to every signal passed in, FFT kinds or not; the size comes from
            // GetAnalysisBlockSize and so depends on m_bLargeFFT.
            signal.SetAnalysisBlockSize(GetAnalysisBlockSize());
        }
      
        /// <summary>
        /// Links only the first given source. The previous setup is removed, one destination of the
        /// current mode is created, and the modules are prepared, which in non-average mode also
        /// computes a first spectrum through ResetCal. With no sources, the current destinations
        /// are returned unchanged.
        /// </summary>
        public override List<Signal> LinkSignal(params Signal[] sourcesignals)
        {
            if (sourcesignals == null || sourcesignals.Length == 0)
            {
                return m_DesSignals;
            }
            DelAlgorithm();
            AddSourceSignal(sourcesignals[0]);
            if (m_FFTSel.m_bAverage)
            {
                AddAveFFTSignal(sourcesignals[0]);
            }
            else
            {
                AddFFTSignal(sourcesignals[0]);
            }
            PrepareAlgModule(false, true);
            return m_DesSignals;
        }

        /// <summary>
        /// Re-derives auto-scaled ranges when the source range changes. Only plain FFT destinations
        /// are handled here, using each destination's own FFT type and attribute spectrum type.
        /// </summary>
        protected override void signal_CoordinateChanged(object sender, Algorithm.SignalEventArgs e)
        {
            if (e.datachangesignal == null)
            {
                return;
            }
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                if (m_DesSignals[i].GetSignalType() == SIGNAL_CONSTANT.FFT_SIGNAL)
                {
                    FFTSignal fftsignal = m_DesSignals[i] as FFTSignal;
                    if (fftsignal != null)
                    {
                        SetDefaultCoordMaxMin(e.datachangesignal, m_DesSignals[i], fftsignal.GetFFTAttri().m_nType, fftsignal.GetFFTAttri().m_FFTAlgParam.m_nSpectrumType, true);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Appends AmpFFT to the source name for the amplitude type and nothing for other types;
        /// source Ch1 gives Ch1AmpFFT.
        /// </summary>
        private string GetSignalName(int signaltype, string strSourceName, int nType)
        {
            string strName = "";
            switch (nType)
            {
                case FFTPARAM_CONSTANT.GEZHI_FFT_AMP:
                    strName = "AmpFFT";
                    break;
            }

            return strSourceName + strName;
        }
        /// <summary>
        /// FFT处理
        /// </summary>
        /// <param name="fltSampleFreq"></param>
        /// <param name="_aData"></param>
        /// <param name="aSpec"></param>
        /// <returns></returns>
        private bool CalFFT(float fltSampleFreq, float[] _aData, fcomplex[] aSpec)
        {

            // A null block counts as failure. Order matters here: DC removal and windowing act on
            // the block before m_FFT.fft, and the separate count is set only after the transform.
            if (_aData == null)
            {
                return false;
            }
            if (m_FFTAlgParam.m_fltGeZhi != 0.0)
            {
                // Runs only for a nonzero value; a false result from MoveDC aborts the block.
                if (!CommonFunc.MoveDC(_aData, _aData.Length))
                {
                    return false;
                }
            }
            if (!m_AddWindow.window(_aData, _aData.Length))
            {
                return false;
            }
            if (!m_FFT.fft(_aData.Length, _aData))
            {
                return false;
            }
            // The separate count depends on the sample rate, the analysis block size and the
            // value. The flag passed with it is false when the value is zero.
            int nSeparateCount = Algorithm.FFT.GetSeparateCount(fltSampleFreq, GetAnalysisBlockSize(), m_FFTAlgParam.m_fltGeZhi);
            m_FFT.SetGeZhiCount(nSeparateCount, m_FFTAlgParam.m_fltGeZhi != 0.0);
            // The complex spectrum is copied out only for a buffer of the block's length.
            // CalRealDataEx passes null outside average mode, so there only m_FFT's state is kept.
            if (aSpec != null && aSpec.Length == _aData.Length)
            {
                m_FFT.GetSpec(aSpec);
            }

            return true;
        }

        private void AddFFTSignal(Signal soucesignal)
        {
            // Creates the amplitude destination only if none of that type exists and amplitude
            // output is on, then restores a color saved in dictColor. The algorithm file in
            // m_AlgDir is created or reopened either way.
            FFTSignal fftsignal = null;
            if (GetFFTSignal(FFTPARAM_CONSTANT.GEZHI_FFT_AMP) == null && m_FFTSel.m_bAmp)
            {
                fftsignal = CreateFFTSignal(soucesignal, FFTPARAM_CONSTANT.GEZHI_FFT_AMP);
                if (dictColor.ContainsKey(FFTPARAM_CONSTANT.GEZHI_FFT_AMP))
                {
                    fftsignal.SetColor(dictColor[FFTPARAM_CONSTANT.GEZHI_FFT_AMP]);
                }
            }
            CreateOrOpenFile(m_AlgDir , true );
        }

        private void AddAveFFTSignal(Signal soucesignal)
        {
            // Averaged counterpart of AddFFTSignal, with the same existence check, color restore
            // and file step.
            AverageFFTSignal avefftsignal = null;
            if (GetAveFFTSignal(FFTPARAM_CONSTANT.GEZHI_FFT_AMP) == null && m_FFTSel.m_bAmp)
            {
                avefftsignal = CreateAveFFTSignal(soucesignal, FFTPARAM_CONSTANT.GEZHI_FFT_AMP);
                if (dictColor.ContainsKey(FFTPARAM_CONSTANT.GEZHI_FFT_AMP))
                {
                    avefftsignal.SetColor(dictColor[FFTPARAM_CONSTANT.GEZHI_FFT_AMP]);
                }
            }
            CreateOrOpenFile(m_AlgDir, true);
        }

        private FFTSignal GetFFTSignal(int nType)
        {
            // Linear search returning the first plain FFT destination with the given FFT type, or
            // null.
            foreach (Signal sig in m_DesSignals)
            {
                if (sig.GetSignalType() == SIGNAL_CONSTANT.FFT_SIGNAL)
                {
                    FFTSignal fftsignal = sig as FFTSignal;
                    if (fftsignal != null)
                    {
                        if (fftsignal.GetFFTAttri().m_nType == nType)
                        {
                            return fftsignal;
                        }
                    }
                }
            }
            return null;
        }

        private AverageFFTSignal GetAveFFTSignal(int nType)
        {
            // Linear search returning the first average FFT destination with the given FFT type,
            // or null.
            foreach (Signal sig in m_DesSignals)
            {
                if (sig.GetSignalType() == SIGNAL_CONSTANT.AVERAGEFFT_SIGNAL)
                {
                    AverageFFTSignal fftsignal = sig as AverageFFTSignal;
                    if (fftsignal != null)
                    {
                        if (fftsignal.GetFFTAttri().m_nType == nType)
                        {
                            return fftsignal;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The two destination kinds this algorithm produces; the constructor copies them into
        /// m_ExistSignalTypes.
        /// </summary>
        public static int [] SupportSignalType ={SIGNAL_CONSTANT.FFT_SIGNAL, SIGNAL_CONSTANT.AVERAGEFFT_SIGNAL};

        public override void GetMinContinueDataCount(ref int nBlockSize)
        {
            // Raises the caller's minimum contiguous count to at least one analysis block; 512
            // becomes 1024 with a 1024 block, and larger values stay.
            if (nBlockSize < GetAnalysisBlockSize())
            {
                nBlockSize = GetAnalysisBlockSize();
            }
            return;
        }

        public int GetAnalysisBlockSize()
        {
            // In large mode with value type 0, m_fltValue is multiplied by the first destination's
            // sample rate and capped at 8388608; 2.5 at 10000 Hz gives 25000. With no destination
            // yet this branch returns 1024. In large mode with any other value type, the truncated
            // m_fltValue is the size.
            if (m_FFTSel.m_bLargeFFT)
            {
                if (m_FFTSel.m_nValueType == 0)
                {
                    if (DesSignals.Count != 0)
                    {
                        long nBlockSize = (long)(m_FFTSel.m_fltValue * DesSignals[0].GetSampleFreq());
                        if (nBlockSize >= 8388608)
                        {
                            nBlockSize = 8388608;
                        }
                        return (int)nBlockSize;
                    }
                    return 1024;
                }
                return (int)m_FFTSel.m_fltValue;
            }
            else
            {
                // Outside large mode, the size set through SetFFTSize is used.
                return m_FFTSel.m_nAnalysisBlockSize;
            }
        }

        public void ResetAverage()
        {
            // Restarts the running average; its size, type and count stay as ResetCal set them.
            m_CplxAverage.ResetAverage();
        }

        public void CalRealData(bool m_IsAnalysis)
        {
            // First half of the real-time path: fetch the newest source data, keep it as m_CalInfo
            // for CalRealDataEx, and raise m_bCal. If no data is returned, nothing is stored.
            Signal sourcesig = SourceSignals[0];

            int nStartInstance = 0;
            List<DATAPOS> lstDataPos;
            float[] aData = null;
            bool bFIFO;
            bool bReturn = m_ProcessData.GetProcessData(sourcesig, ref aData, 0, out nStartInstance, out lstDataPos ,out bFIFO, false);
            if (!bReturn)
            {
                return;
            }
            // 处理完之后重新设定这个
            long nLastTotalDataPos = lstDataPos[lstDataPos.Count - 1].nTotalDataPos + lstDataPos[lstDataPos.Count - 1].nPerDataCount;

            // With several runs, the newest run holding at least one block is searched from the
            // end. Example with block 1024 and runs of 1000, 4096 and 300 points: the last run is
            // too short, so the middle one is chosen, 1000 samples are skipped, and only its 4096
            // samples are kept. If no run is long enough, all runs are kept.
            if (lstDataPos.Count > 1)
            {
                bool bFind = false;
                int nFind = 0;
                for (int i = 0; i < lstDataPos.Count; i++)
                {
                    nFind = lstDataPos.Count - 1 - i;
                    if (lstDataPos[nFind].nPerDataCount >= m_FFTSel.m_nAnalysisBlockSize)
                    {
                        bFind = true;
                        break;
                    }
                }
                if (bFind)
                {
                    int nSkip = 0;
                    for (int i = 0; i < nFind; i++)
                    {
                        nSkip += (int)lstDataPos[i].nPerDataCount;
                    }
                    // The end position moves to the chosen run's end, so the samples after it are
                    // not counted as consumed.
                    nLastTotalDataPos = lstDataPos[nFind].nTotalDataPos + lstDataPos[nFind].nPerDataCount;
                    DATAPOS dp;
                    dp.nTotalDataPos = lstDataPos[nFind].nTotalDataPos;
                    dp.nPerDataCount = lstDataPos[nFind].nPerDataCount;
                    lstDataPos.Clear();
                    lstDataPos.Add(dp);
                    float[] newbuffer = new float[dp.nPerDataCount];
                    // Buffer.BlockCopy counts bytes, hence the factor of 4 for float samples on
                    // both offset and length.
                    Buffer.BlockCopy(aData, nSkip * 4, newbuffer, 0, (int)dp.nPerDataCount * 4);
                    aData = newbuffer;
                }
            }

            // Records the instant and end position with m_ProcessData before any spectrum is
            // computed from this data.
            m_ProcessData.SetPosCount(nStartInstance, nLastTotalDataPos);

            CalInfo cal = new CalInfo();
            cal.Data = aData;
            cal.DataPoses = lstDataPos;
            cal.InstantIndex = nStartInstance;
            m_CalInfo = cal;

            // Tells callers that input is waiting for CalRealDataEx.
            m_bCal = true;

        }
        /// <summary>
        /// Last spectrum published by CalRealDataEx; replaced, not appended, whenever a run yields
        /// complete blocks.
        /// </summary>
        public float[] lstResultData;
        /// <summary>
        /// Frequency axis matching lstResultData, one value per bin.
        /// </summary>
        public float[] lstXData;
        /// <summary>
        /// Block index of the last published result, from GetCurrentIndexBaseBlockIndex.
        /// </summary>
        public int nCalResultBlockIndex = 0;
        /// <summary>
        /// Input handed from CalRealData to CalRealDataEx; set to null once consumed or after a
        /// failure.
        /// </summary>
        public CalInfo m_CalInfo = null;
        /// <summary>
        /// Raised while input is pending or being processed; cleared on completion, on failure and
        /// in PrepareSample.
        /// </summary>
        public bool m_bCal = false;

        /// <summary>
        /// Second half of the real-time path. Each stored run goes to the splitter, which reports
        /// how many complete blocks are ready. Each block is transformed and reduced to amplitudes,
        /// directly or through the complex averager, then converted to the spectrum type. Only the
        /// last block of a run that yielded blocks is published. A failed transform or any
        /// exception drops the input and clears m_bCal.
        /// </summary>
        public void CalRealDataEx()
        {
            if (m_CalInfo == null)
            {
                return;
            }
            m_bCal = true;
            List<DATAPOS> lstDataPos = m_CalInfo.DataPoses;
            float[] aData = m_CalInfo.Data;
            int nStartInstance = m_CalInfo.InstantIndex;
            try
            {
                int nBlockBufferSize = GetAnalysisBlockSize();
                float fSampleFreq = SourceSignals[0].GetSampleFreq();
                bool bAverage = m_FFTSel.m_bAverage;
                fcomplex[] specresult = null;
                // The averager takes the complex spectrum, so a complex buffer is allocated only
                // in average mode.
                if (bAverage)
                {
                    specresult = new fcomplex[nBlockBufferSize];
                }
                int nTotalDataIndex = 0;
                for (int i = 0; i < lstDataPos.Count; i++)
                {
                    // nTotalDataIndex is this run's offset inside aData and advances by the run
                    // length after each run.
                    int nSingleProcessWrapBlockCount = m_averagefftwrap.FillData(lstDataPos[i].nTotalDataPos, aData, (int)lstDataPos[i].nPerDataCount, nTotalDataIndex);
                    nTotalDataIndex += (int)lstDataPos[i].nPerDataCount;

                    if (nSingleProcessWrapBlockCount != 0)
                    {
                        // Starting block index for this batch, counted upward per processed block
                        // to locate the published result.
                        int nCurrentIndex = m_averagefftwrap.GetStartBlockIndex();
                        List<float[]> lstProcessWrapData = m_averagefftwrap.GetProcessBlockData();
                        float[] fltResultData = null;

                        for (int index = 0; index < nSingleProcessWrapBlockCount; index++)
                        {
                            fltResultData = lstProcessWrapData[index];
                            if (!CalFFT(fSampleFreq, fltResultData, specresult))
                            {
                                m_CalInfo = null;
                                m_bCal = false;
                                return;
                            }

                            if (!bAverage)
                            {
                                // The block's own array receives its amplitude spectrum, so
                                // fltResultData holds the output after this step.
                                m_FFT.GetAmple(fltResultData);
                            }
                            else
                            {
                                // Each block is added to the running average and fltResultData
                                // receives the averaged amplitude; listeners are notified once per
                                // block.
                                m_CplxAverage.SetOrginalData(specresult);
                                m_CplxAverage.GetAmp(fltResultData);
                                FireAverageChanged();
                            }

                            Spectrum.CalSpectrum(m_FFTAlgParam.m_nSpectrumType, fltResultData, nBlockBufferSize, 0, fSampleFreq, (int)m_FFTAlgParam.m_WindowParam.m_nWinType);
                            // After the loop this equals the start index plus the blocks
                            // processed; start 7 with 3 blocks gives 10.
                            nCurrentIndex++;
                        }

                        // Only the last block of the batch is published; earlier blocks affect the
                        // output only through the averager.
                        if (fltResultData != null)
                        {
                            float[] fltXData;
                            GetXData(fSampleFreq, nBlockBufferSize, out fltXData);
                            nCalResultBlockIndex = GetCurrentIndexBaseBlockIndex(SourceSignals[0], nStartInstance, nCurrentIndex);
                            lstXData = fltXData;
                            lstResultData = fltResultData;
                        }

                    }
                }
                specresult = null;
                m_CalInfo = null;
                m_bCal = false;
            }
            catch
            {
                m_CalInfo = null;
                m_bCal = false;
            }
        }

        /// <summary>
        /// Raised once per averaged block from CalRealDataEx; nothing happens without subscribers.
        /// </summary>
        private void FireAverageChanged()
        {
            if (EventAverageCountChanged != null)
            {
                EventAverageCountChanged(this, new EventArgs());
            }
        }

        protected void GetXData(float fltSampleFreq, int nAnalysisBlockSize, out float[] fltXData)
        {
            // Bin frequencies i*fs/N for all N bins, not only up to half the rate: with fs 1024 Hz
            // and N 1024, bin 10 is 10 Hz and the last bin 1023 Hz.
            fltXData = new float[nAnalysisBlockSize];
            for (int i = 0; i < nAnalysisBlockSize; i++)
            {
                fltXData[i] = i * fltSampleFreq / nAnalysisBlockSize;
            }
        }

        private int GetCurrentIndexBaseBlockIndex(Signal signal, int nInstantIndex, int nBlockIndex)
        {
            // Maps a block counter to a global block index. In continuous sample mode the counter
            // is returned unchanged. Otherwise each source sample block holds (sampleBlock -
            // analysis) / step + 1 analysis blocks, and the counter is offset by that many per
            // instant. Example: sample block 4096, analysis 1024 and 50% overlap give step 512 and
            // 7 blocks, so instant 2 with counter 3 gives 17.
            int nOverlap = 0;
            if (m_FFTSel.m_bAverage)
            {
                nOverlap = m_FFTAlgParam.m_nOverlap;
            }
            int nAnalysisSize = GetAnalysisBlockSize();
            int nBlockSize = signal.GetSampleBlockSize();
            // The step shrinks by the overlap percentage, which counts only in average mode; 1024
            // with 25% overlap gives 768.
            int nStep = (nAnalysisSize * (100 - nOverlap) / 100);
            if (signal.IsContinueSampleMode())
            {
                return nBlockIndex;
            }

            int nSpinInBlock = (nBlockSize - nAnalysisSize) / nStep;
            // A sample block smaller than the analysis block gives a negative quotient, clamped so
            // it still counts as one analysis block after the increment.
            if (nSpinInBlock < 0)
            {
                nSpinInBlock = 0;
            }
            nSpinInBlock += 1;
            return nBlockIndex + nSpinInBlock * (nInstantIndex);
        }

    }

    
}
