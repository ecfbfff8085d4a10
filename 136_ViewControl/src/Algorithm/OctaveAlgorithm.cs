/*
 * Computes octave-band spectra from one source signal and writes them to octave destination
 * signals that this class creates. Each setter changes the shared parameter object m_AlgParam and
 * then calls AllParamSignalFileReset. Setters that move band limits also recompute them through
 * CalStartPosAndFreqNum. PrepareAlgModule turns those parameters into settings for the averager,
 * the overlap wrapper, the window and the Octave helper, and it runs again on linking and cloning.
 * For live data, CalRealData stores the newest samples in m_CalInfo and sets m_bCal; CalRealDataEx
 * then transforms each ready block and publishes band values in lstXData, lstResultData and
 * nCalResultBlockIndex. CalData instead reads one block from a recorded file, at the position
 * given by SetInstantIndex and SetdbPoint.
 */
using System;
using System.Collections.Generic;
using ViewControl;

namespace Algorithm
{
    public class OctaveAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Raised by FireAverageChanged each time CalRealDataEx folds another averaged spectrum in.
        /// </summary>
        public event EventHandler<EventArgs> EventAverageCountChanged; 
        private const int OCTAVE_ALGORITHM = 5;
        /// <summary>
        /// Built from m_AlgParam in PrepareAlgModule and ResetCal; maps FFT amplitudes to band
        /// values and supplies the band count used to size the result arrays.
        /// </summary>
        public Octave m_Octave = new Octave();

        /// <summary>
        /// The constructor adds these types to m_ExistSignalTypes.
        /// </summary>
        public  static int[] SupportSignalType = new int[] { Signal.OCTAVE_SIGNAL };
        private const string XML_ANALYSISBLOCKSIZE = "AnalysisBlockSize";
        private const string XML_OCCTAVESTATSUFFIX = "OcctaveStatSuffix";

        private AddWindow m_AddWindow = new AddWindow();
        private FFT m_FFT = new FFT();
        public OctaveAlgParam m_AlgParam;//算法参数

        // 20100520
        public ComplexAverage m_CplxAverage = new ComplexAverage();    // 平均器(在线用)
        /// <summary>
        /// Cuts incoming sample runs into analysis blocks; FillData returns how many blocks are
        /// ready, and GetProcessBlockData hands them out.
        /// </summary>
        public OverlapBlockData m_averagefftwrap = new OverlapBlockData();   // (专用于平均处理的wrap)
        public CalInfo m_CalInfo;    // 用于保存在线计算的数据源
        /// <summary>
        /// CalRealData sets this flag after storing m_CalInfo. CalRealDataEx clears it on every
        /// path after its null check.
        /// </summary>
        public bool m_bCal = false;  // 如果转为true则马上调用在线计算	
        /// <summary>
        /// Sets a lower bound in GetMinContinueDataCount and scales the buffer reserved in
        /// NeedOneBlockBufferSize; SetAnalysisBlockSize also copies it to the destination signals.
        /// </summary>
        public int m_AnalysisBlcokSize = 1024; // 分析点数
        /// <summary>
        /// Sample frequency divided by block size; for example 1000 Hz over 1024 points gives about
        /// 0.977 Hz per bin.
        /// </summary>
        private double m_Delta = 1.0f;   // 频率分辨率
        private fcomplex[] m_Specs = new fcomplex[0];  // 中间FFT结果	
        /// <summary>
        /// CalRealDataEx replaces these three fields together, once per source run that yields a
        /// block, so readers see the last run's whole arrays.
        /// </summary>
        public int nCalResultBlockIndex;	// 在线计算的滚动序号
        public float[] lstResultData;		// 在线计算的Y值结果
        public float[] lstXData;			// 在线计算的X值结果
        // 20091110 为了从记录文件中进行CalData 计算从文件的哪个点进行计算
        private int m_nInstantIndex;  // 瞬态文件索引
        /// <summary>
        /// CalData multiplies this by the source sample frequency to get the sample position where
        /// reading starts.
        /// </summary>
        private double m_dbPoint;  // 进行计算的位置

        /// <summary>
        /// Registers the algorithm type and the supported signal types, and starts with default
        /// parameters.
        /// </summary>
        public OctaveAlgorithm()
            : base()
        {
            m_AlgorithmType = OCTAVE_ALGORITHM;
            m_ExistSignalTypes.AddRange(SupportSignalType);

            m_AlgParam = new OctaveAlgParam();
        }
       
        public override bool InitAlgorithm()
        {
            return base.InitAlgorithm();
        }

        /// <summary>
        /// Declared with new, so it hides the base member instead of overriding it; a call made
        /// through a DHAlgorithm reference runs the base version.
        /// </summary>
        new public void SetExpValue(float expValue)
        {
            m_AlgParam.m_ExpValue = expValue;
            AllParamSignalFileReset();
        }

        // 2010/10/9
        public void SetAnalysisBlockSize(int analysisBlockSize)
        {
            // With a block-serial source, the size change is dropped entirely: neither the field
            // nor the destination signals change.
            if (IsSourceSignalBlock())
            {
                return;
            }

            m_AnalysisBlcokSize = analysisBlockSize;

            foreach (Signal otherSignal in DesSignals)
            {
                otherSignal.SetAnalysisBlockSize(analysisBlockSize);
            }

            AllParamSignalFileReset();
        }

        public void SetAverage(bool bAverage)
        {
            m_AlgParam.m_IsAverage = bAverage;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 2010/11/23 修改频率分辨率
        /// </summary>
        /// <param name="octaveType"></param>
        public void SetOctaveType(OCTAVE_TYPE octaveType)
        {
            m_AlgParam.m_OctaveType = octaveType;
            // A new octave type changes the band set, so the start position, band count and edge
            // frequencies are recomputed before the reset.
            CalStartPosAndFreqNum(false);
            AllParamSignalFileReset();
        }

        public void SetWeightType(WEIGHT_TYPE weightType)
        {
            m_AlgParam.m_WeightType = weightType;
            // Each destination signal holds its own copy of the parameters (see
            // InitAttriAndHeader), so the weight type is copied to each one; signals whose
            // attribute is not an OctaveAttri are skipped.
            foreach (Signal otherSignal in m_DesSignals)
            {
                OctaveAttri attri = otherSignal.GetAttri() as OctaveAttri;
                if (attri != null)
                {
                    attri.m_AlgParam.m_WeightType = weightType;
                }
            }
            CalStartPosAndFreqNum(false);
            AllParamSignalFileReset();
        }

        public void SetWinType(WIN_TYPE wintype)
        {
            m_AlgParam.m_WindowParam.m_nWinType = wintype;
            AllParamSignalFileReset();
        }

        public void SetStartFreqIndex(int index)
        {
            m_AlgParam.m_OctaveLowIndex = index;
            // Passes true to mark the low index as the changed bound; the other callers pass
            // false.
            CalStartPosAndFreqNum(true);
            AllParamSignalFileReset();
        }

        public void SetEndFreqIndex(int index)
        {
            m_AlgParam.m_OctaveHighIndex = index;

            CalStartPosAndFreqNum(false);
            AllParamSignalFileReset();
        }

        private void CalStartPosAndFreqNum(bool bChangeLow)
        {
            // The weight type and both indices go in by ref, so the call may adjust them. It
            // writes the start position, centre-frequency count and start and end frequencies back
            // into m_AlgParam.
            Octave.GetOctaveFreqNumAndStartPos((int)m_AlgParam.m_OctaveType, ref m_AlgParam.m_WeightType,
                    ref m_AlgParam.m_OctaveHighIndex, ref m_AlgParam.m_OctaveLowIndex, out m_AlgParam.m_StartPos, out m_AlgParam.m_CenterFreqNum,
                    out m_AlgParam.m_StartFreq, out m_AlgParam.m_EndFreq, bChangeLow);
        }

        public void SetAverageType(AVERAGE_TYPE type)
        {
            m_AlgParam.m_AverageType = type;
            AllParamSignalFileReset();
        }


        public void SetAverageCount(int nAverageCount)
        {
            m_AlgParam.m_AverageCount = nAverageCount;
            AllParamSignalFileReset();
        }

        public void SetOverlap(int nOverlap)
        {
            m_AlgParam.m_Overlap = nOverlap;
            AllParamSignalFileReset();
        }

        public void SetSpectrumType(int nSpectrumType)
        {
            m_AlgParam.m_nSpectrumType = nSpectrumType;
            AllParamSignalFileReset();
        }
        public void SetDBRefMeterage(string value)
        {
            m_AlgParam.m_strDBRefMeterage = value;
            AllParamSignalFileReset();
        }
        public void SetDBValue(double value)
        {
            m_AlgParam.m_dDB = value;
            AllParamSignalFileReset();
        }
        public void SetFreqValueNotAddWeight(bool value)
        {
            m_AlgParam.m_bFreqValueNotAddWeight = value;
            AllParamSignalFileReset();
        }

        // 20091110 为了从记录文件中进行CalData 计算从文件的哪个点进行计算
        public void SetInstantIndex(int InstantIndex)
        {
            m_nInstantIndex = InstantIndex;
        }
        public void SetdbPoint(double Point)
        {
            m_dbPoint = Point;
        }

        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The base clone comes first; the copied parameters, names and block size must be in
            // place before PrepareAlgModule configures the modules from them and the file is
            // created or opened.
            OctaveAlgorithm newAlg = (OctaveAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);

            // The clone takes the object returned by Clone() and does not share this instance's
            // parameter reference.
            newAlg.m_AlgParam = m_AlgParam.Clone();
            newAlg.m_FileName = m_FileName;
            newAlg.m_FileSuffix = m_FileSuffix;
            newAlg.m_AnalysisBlcokSize = m_AnalysisBlcokSize;

            newAlg.PrepareAlgModule(false, true);
            newAlg.CreateOrOpenFile(strDirectory, bNew);

            return newAlg;
        }

        public override void StopSample()
        {
            // Drops the intermediate spectrum when sampling stops.
            m_Specs = new fcomplex[0];
            base.StopSample();
        }

        public override int GetFileOperatorCount()
        {
            return 1;
        }

        public override Signal CreateSignal(int _type)
        {
            Signal signal = null;
            // Any other type returns null.
            if (_type == 14)//OCTAVE_SIGNAL
            {
                signal = CreateOctaveSignal(null);
            }
            return signal;
        }

        /// <summary>
        /// With a source, the new signal copies its name and colour and is initialised from it;
        /// with null it only gets the parameter copy and header. In both cases it is added to the
        /// destination list.
        /// </summary>
        public Signal CreateOctaveSignal(Signal signalSource)
        {
            OctaveSignal signal = new OctaveSignal();
            if (signalSource != null)
            {
                signal.ChangeSignalName(signalSource.GetName());
                signal.SetColor(signalSource.GetColor());
                signal.InitSignal(signalSource);

                if (signal.IsAutoGetScale())
                {
                    // The minimum is pinned at 0, so the scale runs from 0 up to the source's
                    // maximum.
                    signal.UpdateMaxMinCoordValue(signalSource.GetMaxCoordValue(), 0);
                }
            }
            InitAttriAndHeader(signal);

            base.InitSignal(signal);
            AddDesSignal(signal);

            return signal;

        }

        public override void ChangeGetCoordStatus(Signal signal, bool bAutoGetScale)
        {
            // Signals this algorithm does not own are ignored.
            if (!IsExistDesSignal(signal))
            {
                return;
            }

            signal.GetAttri().m_IsAutoGetScale = bAutoGetScale;
            if (bAutoGetScale)
            {
                // With no source, only the flag changes and the range stays as it was.
                if (SourceSignals.Count != 0)
                {
                    signal.ChangeMaxMinValue(SourceSignals[0].GetMaxCoordValue(), 0);
                }
            }
        }

        // 2010/11/9
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            // Every matching destination triggers the same action on the single data operator, so
            // several matches create or delete the same file again.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (lstSignalSerialNumber.Contains(DesSignals[i].GetSerialNumber()))
                {
                    if (bSaveFile)
                    {
                        CreateOrOpenFile(m_AlgDir, true);
                    }
                    else
                    {
                        m_DataOperator.DelFile();
                    }
                }
            }
        }

        protected override void InitAttriAndHeader(Signal signal)
        {
            // Other signal types are left untouched. A signal that reports the octave type but is
            // not an OctaveSignal also returns early.
            if (signal.GetSignalType() == Signal.OCTAVE_SIGNAL)
            {
                OctaveSignal octaveSignal = signal as OctaveSignal;
                if (octaveSignal == null)
                {
                    return;
                }

                OctaveHeader header = octaveSignal.GetOctaveHeader();
                OctaveAttri attri = octaveSignal.GetOctaveAttri();

                // Each signal gets its own parameter copy, taken from the current values.
                attri.m_AlgParam = m_AlgParam.Clone();

                header.UpdateHeader(attri);
                signal.SetAnalysisBlockSize(m_AnalysisBlcokSize);
            }
        }

        public override void CloseFile()
        {
            // The base closes first; then the algorithm's own data operator is closed if it
            // exists.
            base.CloseFile();

            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
        }

        public override List<Signal> LinkSignal(params Signal[] sourceSignal)
        {
            // Null or empty input returns null and leaves the existing links alone.
            if (sourceSignal == null || sourceSignal.Length == 0)
            {
                return null;
            }

            // Existing links are cleared first. Only the first source is used, and it produces
            // exactly one destination signal.
            DelAlgorithm();
            AddSourceSignal(sourceSignal[0]);
            CreateOctaveSignal(sourceSignal[0]);

            // Status 1 is set only when not online.
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(1);
            }

            // Runs after the destination exists, so PrepareAlgModule takes the sample frequency
            // from that signal instead of the 1000 Hz default.
            PrepareAlgModule(false, true);

            return m_DesSignals;
        }

        // 单独封装一个函数 2011/6/10
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Falls back to 1000 Hz when there is no destination signal yet.
            float fSampleFreq = 1000.0f;
            if (m_DesSignals.Count != 0)
            {
                fSampleFreq = m_DesSignals[0].GetSampleFreq();
            }
            m_Delta = (float)fSampleFreq / m_AnalysisBlcokSize;

            // With averaging, the wrapper uses the configured overlap. Without it, overlap is
            // forced to 0. The third SetWrapInfo argument depends on online status: 10 or 0 with
            // averaging, 1 or 0 without.
            if (m_AlgParam.m_IsAverage)
            {
                m_CplxAverage.SetAttribute(m_AnalysisBlcokSize, m_AlgParam.m_AverageType, 0);
                m_CplxAverage.ResetAverage();
                if (m_IsOnLineStatus)
                {
                    m_averagefftwrap.SetWrapInfo(m_AnalysisBlcokSize, m_AlgParam.m_Overlap, 10);
                }
                else
                {
                    m_averagefftwrap.SetWrapInfo(m_AnalysisBlcokSize, m_AlgParam.m_Overlap, 0);
                }
            }
            else
            {
                m_CplxAverage.Clear();
                if (m_IsOnLineStatus)
                {
                    m_averagefftwrap.SetWrapInfo(m_AnalysisBlcokSize, 0, 1);
                }
                else
                {
                    m_averagefftwrap.SetWrapInfo(m_AnalysisBlcokSize, 0, 0);
                }
            }
            // The exponent is applied in both branches, even when the averager was cleared.
            m_CplxAverage.SetExpValue(m_AlgParam.m_ExpValue);
            m_AddWindow.SetAttribute(m_AlgParam.m_WindowParam, m_AnalysisBlcokSize, fSampleFreq);
            m_averagefftwrap.ReSet();

            // Band limits are recomputed first because SetOctaveParam reads the indices that this
            // call may adjust.
            CalStartPosAndFreqNum(false);
            m_Octave.SetOctaveParam(m_AlgParam.m_OctaveType, m_AlgParam.m_WeightType, m_AlgParam.m_OctaveHighIndex, m_AlgParam.m_OctaveLowIndex);
            m_Octave.SetWinType(m_AlgParam.m_WindowParam.m_nWinType);

            // The base step runs last, after every module is configured.
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        protected override void signal_CoordinateChanged(object sender, SignalEventArgs e)
        {
            // Events that carry no changed signal are ignored.
            if (e.datachangesignal == null)
            {
                return;
            }

            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                // Only auto-scale destinations follow the source's new maximum, with the minimum
                // kept at 0.
                if (m_DesSignals[i].IsAutoGetScale())
                {
                    m_DesSignals[i].UpdateMaxMinCoordValue(e.datachangesignal.GetMaxCoordValue(), 0);
                }
            }
        }
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            GetSaveDataAlgorithm(false);
            // Clears blocks and averages left from a previous run before new samples arrive.
            m_averagefftwrap.ReSet();
            if (m_AlgParam.m_IsAverage)
            {
                m_CplxAverage.ResetAverage();
            }
            else
            {
                m_CplxAverage.Clear();
            }
        }

        public override int NeedOneBlockBufferSize(ref int nTmpBufferSize)
        {
            // Reserves block size × 4 bytes × 10; for example 1024 points adds 40960 before the
            // base adds its own share.
            nTmpBufferSize += m_AnalysisBlcokSize * 4 * 10;

            int result = base.NeedOneBlockBufferSize(ref nTmpBufferSize);

            return result;
        }
        public override void GetMinContinueDataCount(ref int nBlockSize)
        {
            // Only raises the size; a larger request is left as it is.
            if (nBlockSize < m_AnalysisBlcokSize)
            {
                nBlockSize = m_AnalysisBlcokSize;
            }
        }
        private bool IsSourceSignalBlock()
        {
            bool bResult = false;

            // Only the first source is checked; with no source the result is false.
            if (SourceSignals.Count > 0 && SourceSignals[0].IsBlcokSerial())
            {
                bResult = true;
            }

            return bResult;
        }

        // 重新计算
        public void ResetCal()
        {
            // Needs at least one source. Unlike PrepareAlgModule, the block size comes from
            // Octave.GetAnalysisCount and the online choice comes from the source's IsRealTime,
            // not from m_AnalysisBlcokSize and m_IsOnLineStatus.
            Signal sourceSignal1 = SourceSignals[0];
            int nAnalysisBlockSize = Octave.GetAnalysisCount(sourceSignal1.GetSampleFreq());
            m_Delta = (float)sourceSignal1.GetSampleFreq() / nAnalysisBlockSize;

            // 初始化加窗类
            m_AddWindow.SetAttribute(m_AlgParam.m_WindowParam, nAnalysisBlockSize, sourceSignal1.GetSampleFreq());

            // 在线计算初始化
            if (m_AlgParam.m_IsAverage)
            {
                m_CplxAverage.SetAttribute(nAnalysisBlockSize, m_AlgParam.m_AverageType, 0);
                m_CplxAverage.SetExpValue(m_AlgParam.m_ExpValue);
                m_CplxAverage.ResetAverage();

                if (sourceSignal1.IsRealTime())
                {
                    m_averagefftwrap.SetWrapInfo(nAnalysisBlockSize, m_AlgParam.m_Overlap, 10);
                }
                else
                {
                    m_averagefftwrap.SetWrapInfo(nAnalysisBlockSize, m_AlgParam.m_Overlap, 0);
                }
            }
            else
            {
                m_CplxAverage.Clear();
                if (sourceSignal1.IsRealTime())
                {
                    m_averagefftwrap.SetWrapInfo(nAnalysisBlockSize, 0, 1);
                }
                else
                {
                    m_averagefftwrap.SetWrapInfo(nAnalysisBlockSize, 0, 0);
                }
            }

            m_averagefftwrap.ReSet();
            int nByteSizePCalcSession = nAnalysisBlockSize * 4 * 2;
            int nWrapEntries = 0x100000 / nByteSizePCalcSession;
            if (nWrapEntries < 2)
            {
                nWrapEntries = 2;
            }

            // The indices are read before CalStartPosAndFreqNum, so Octave gets the values as they
            // were before that call could adjust them.
            int nStartFreqNum = m_AlgParam.m_OctaveLowIndex;
            int nEndFreqNum = m_AlgParam.m_OctaveHighIndex;
            CalStartPosAndFreqNum(false);
            m_Octave.SetWinType(m_AlgParam.m_WindowParam.m_nWinType);
            m_Octave.SetOctaveParam(m_AlgParam.m_OctaveType, m_AlgParam.m_WeightType, nEndFreqNum, nStartFreqNum);

            // CalData returns false at once when averaging is on, so in that mode the reset does
            // not end in a calculation.
            CalData();
        }

        // 实时计算
        public void CalRealData(bool m_IsAnalysis)
        {
            Signal sourceSignal1 = SourceSignals[0];
            int nInstantIndex;
            List<DATAPOS> datapses;
            float[] data = null;
            bool nCount;
            bool res = m_ProcessData.GetProcessData(sourceSignal1, ref data, 0, out nInstantIndex, out datapses, out nCount, false);
            // On failure nothing is stored, and m_bCal keeps its previous value.
            if (!res)
            {
                return;
            }
            // By default, consumption is marked at the end of the last run.
            long nPos = datapses[datapses.Count - 1].nTotalDataPos + datapses[datapses.Count - 1].nPerDataCount;

            // With several runs, the search goes backwards for the newest run holding at least one
            // full block and keeps only that run. For example, runs of 300, 1024 and 200 points
            // with a 1024 block keep the middle run: the offset is 300, samples 300 to 1323 are
            // copied, and nPos becomes that run's end. If no run is long enough, all runs are
            // kept.
            if (datapses.Count > 1)
            {
                bool bRes = false;
                int nIndex = 0;
                for (int i = 0; i < datapses.Count; i++)
                {
                    nIndex = datapses.Count - 1 - i;
                    if (datapses[nIndex].nPerDataCount >= m_AnalysisBlcokSize)
                    {
                        bRes = true;
                        break;
                    }
                }
                if (bRes)
                {
                    int nHaveOffset = 0;
                    for (int i = 0; i < nIndex; i++)
                    {
                        nHaveOffset += (int)datapses[i].nPerDataCount;
                    }
                    nPos = datapses[nIndex].nTotalDataPos + datapses[nIndex].nPerDataCount;
                    DATAPOS newPos;
                    newPos.nTotalDataPos = datapses[nIndex].nTotalDataPos;
                    newPos.nPerDataCount = datapses[nIndex].nPerDataCount;
                    datapses.Clear(); datapses.Add(newPos);
                    float[] newdata = new float[newPos.nPerDataCount];
                    // BlockCopy counts bytes, so offset and length are scaled by 4, the size of a
                    // float.
                    Buffer.BlockCopy(data, nHaveOffset * 4, newdata, 0, (int)newPos.nPerDataCount * 4);
                    data = newdata;
                }
            }

            // Records how far the source has been consumed, so the next fetch starts after this
            // point.
            m_ProcessData.SetPosCount(nInstantIndex, nPos);

            CalInfo info = new CalInfo();
            info.Data = data;
            info.DataPoses = datapses;
            info.InstantIndex = nInstantIndex;

            // The whole CalInfo is stored before the flag is raised.
            m_CalInfo = info;
            m_bCal = true;
        }

        public void CalRealDataEx()
        {
            // 20100301 计算调到控件线程中进行
            if (m_CalInfo == null)
            {
                // Does nothing until CalRealData has stored pending data.
                return;
            }
            m_bCal = true;

            try
            {
                List<DATAPOS> datapses = m_CalInfo.DataPoses;
                float[] data = m_CalInfo.Data;
                int InstantIndex = m_CalInfo.InstantIndex;

                int nAnalysisBlockSize = m_AnalysisBlcokSize;
                float fSampleFreq = SourceSignals[0].GetSampleFreq();

                bool bAverage = m_AlgParam.m_IsAverage;
                // Allocated only when averaging. CalFFT copies the complex spectrum only into an
                // array whose length matches the block.
                fcomplex[] aSpec = null;
                if (bAverage)
                {
                    aSpec = new fcomplex[nAnalysisBlockSize];
                }

                int lICurData2 = 0;
                for (int i = 0; i < datapses.Count; i++)
                {
                    // lICurData2 is the offset in data where run i starts.
                    int nwrap = m_averagefftwrap.FillData(datapses[i].nTotalDataPos, data, (int)datapses[i].nPerDataCount, lICurData2);
                    lICurData2 += (int)datapses[i].nPerDataCount;
                    if (nwrap != 0)
                    {
                        int nStartBlockIndex = m_averagefftwrap.GetStartBlockIndex();
                        List<float[]> allprocessdata = m_averagefftwrap.GetProcessBlockData();
                        float[] dd = null;
                        // Each block is transformed in place, and dd is overwritten with its
                        // amplitudes. Only the last block of the batch is converted to bands; with
                        // averaging, that block holds the running average.
                        for (int k = 0; k < nwrap; k++)
                        {
                            dd = allprocessdata[k];
                            bool bReturn = CalFFT(m_FFT, m_AddWindow, dd, aSpec);
                            if (!bReturn)
                            {
                                // One failed transform drops the pending data and ends the call
                                // without publishing.
                                m_CalInfo = null;
                                m_bCal = false;
                                return;
                            }
                            if (!bAverage)
                            {
                                m_FFT.GetAmple(dd);
                            }
                            else
                            {
                                m_CplxAverage.SetOrginalData(aSpec);
                                m_CplxAverage.GetAmp(dd);
                                FireAverageChanged();
                            }
                            nStartBlockIndex++;
                        }
                        // If a later run in the same call also yields blocks, its bands replace
                        // these.
                        if (dd != null)
                        {
                            int nCount = m_Octave.GetFreqCount();
                            float[] spec_y = new float[nCount];
                            m_Octave.GetOctaveDataFromFFT(dd, fSampleFreq, m_Delta, spec_y, false);
                            float[] spec_x = new float[nCount];
                            Octave.GetOctaveXValue((int)m_AlgParam.m_OctaveType, m_AlgParam.m_StartPos, nCount, spec_x);

                            // nStartBlockIndex has advanced by the number of blocks, so it is the
                            // start index plus that count.
                            int nIndex = GetCurrentIndexBaseBlockIndex(SourceSignals[0], nAnalysisBlockSize, InstantIndex, nStartBlockIndex);
                            lstXData = spec_x;
                            lstResultData = spec_y;
                            nCalResultBlockIndex = nIndex;
                        }
                    }
                }
                aSpec = null;
                m_CalInfo = null;
                m_bCal = false;
            }
            catch
            {
                m_CalInfo = null;
                m_bCal = false;
            }
        }

        private void FireAverageChanged()
        {
            if (EventAverageCountChanged != null)
            {
                EventAverageCountChanged(this, new EventArgs());
            }
        }

        // 根据实时的块数得到当前的BlockIndex
        private int GetCurrentIndexBaseBlockIndex(Signal signal, int nAnalysisBlockSize, int nInstantIndex, int nBlockIndex)
        {
            // Overlap counts only when averaging is on.
            int nOverlap = 0;
            if (m_AlgParam.m_IsAverage)
            {
                nOverlap = m_AlgParam.m_Overlap;
            }
            int nSrcBlockSize = signal.GetSampleBlockSize();
            int nOffset = nAnalysisBlockSize * (100 - nOverlap) / 100;
            // In continuous mode the block index is already absolute.
            if (signal.IsContinueSampleMode())
            {
                return nBlockIndex;
            }

            // Counts analysis blocks per source block. For example, source 4096, block 1024 and
            // overlap 50: offset 512, 3072/512 = 6, plus 1 gives 7, and the result is nBlockIndex
            // + 7 × nInstantIndex.
            int nBlockCount = (nSrcBlockSize - nAnalysisBlockSize) / nOffset;
            if (nBlockCount < 0)
            {
                nBlockCount = 0;
            }
            nBlockCount++;
            return nBlockIndex + nBlockCount * nInstantIndex;
        }

        /// <summary>
        /// Works in place on aData: DC removal, windowing, then FFT. Null input or any failing step
        /// returns false.
        /// </summary>
        private bool CalFFT(FFT fft, AddWindow window, float[] aData, fcomplex[] aSpec)
        {
            if (aData == null)
            {
                return false;
            }

            if (!CommonFunc.MoveDC(aData, aData.Length))
            {
                return false;
            }

            if (!window.window(aData, aData.Length))
            {
                return false;
            }
            if (!fft.fft(aData.Length, aData))
            {
                return false;
            }

            if (aSpec != null && aSpec.Length == aData.Length)
            {
                fft.GetSpec(aSpec);
            }

            return true;
        }

        // 2009/11/11 根据记录的瞬态文件进行计算频谱
        public bool CalData()
        {
            if (m_AlgParam.m_IsAverage)
            {
                return false;
            }
            Signal sourceSignal1 = SourceSignals[0];
            int nAnalysisBlockSize = Octave.GetAnalysisCount(sourceSignal1.GetSampleFreq());

            // The block size cancels up to rounding, so this is m_dbPoint × sample frequency,
            // truncated; for example 2.5 × 2048 gives 5120.
            long nStartPos = (long)(nAnalysisBlockSize * (m_dbPoint * sourceSignal1.GetSampleFreq() / nAnalysisBlockSize));
            long nTotalCount = sourceSignal1.GetTotalDataCount();
            // Pulls the start back so a full block fits. With 6000 points, start 5120 and a 2048
            // block, the start becomes 3952. A file shorter than one block clamps to 0, the read
            // then comes back short, and the method returns false.
            if (nTotalCount - nStartPos < nAnalysisBlockSize)
            {
                nStartPos = nTotalCount - nAnalysisBlockSize;
            }
            if (nStartPos < 0)
            {
                nStartPos = 0;
            }
            float[] pTemp = null;
            float[] pXValue = null;
            long size = sourceSignal1.ReadSerialDataFromFile(m_nInstantIndex, nStartPos, nAnalysisBlockSize, ref pTemp, ref pXValue, false);
            if (size != nAnalysisBlockSize)
            {
                return false;
            }
            float[] amplitude = new float[nAnalysisBlockSize];
            // pTemp is transformed in place, and the amplitudes are then read into amplitude.
            if (!CalFFT(m_FFT, m_AddWindow, pTemp, null))
            {
                return false;
            }

            m_FFT.GetAmple(amplitude);

            float[] spec_y = new float[m_Octave.GetFreqCount()];
            // Uses the source's analysis frequency and the m_Delta last set by ResetCal or
            // PrepareAlgModule.
            m_Octave.GetOctaveDataFromFFT(amplitude, sourceSignal1.GetAnalysisFreq(), m_Delta, spec_y, false);

            float[] spec_x = new float[m_Octave.GetFreqCount()];
            Octave.GetOctaveXValue((int)m_AlgParam.m_OctaveType, m_AlgParam.m_StartPos, m_Octave.GetFreqCount(), spec_x);

            // The first destination is cleared and then receives a single block of band values.
            DesSignals[0].Reset();

            DesSignals[0].SaveBlockDataToBuffer(0, m_Octave.GetFreqCount(), spec_y, spec_x, false, false);

            return true;
        }
    }
}
