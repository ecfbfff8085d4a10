/*
 * Derives one differential signal from the first source signal and can also keep it in a file.
 * When source data changes, UpdateDataSource reads the changed blocks and runs each one through
 * one filter stage, or two in series for the TWO type. It can then save the result through the
 * save-data algorithm's data operator, scale it by the coefficient, buffer it, extract jump data,
 * and fire change events. Parameters live in m_DifferentialAlgParam, and the type and coefficient
 * are mirrored onto each destination signal's attribute and header. LinkSignal and Clone call
 * PrepareAlgModule to configure both filters before CreateOrOpenFile creates a file or reads back
 * its header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using FlowDesigner;
using System.Runtime.InteropServices;
using ObdeVio;

namespace Algorithm
{
    public class DifferentialAlgorithm : DHAlgorithm
    {
        //支持的信号类型
        public static int[] SupportSignalType = new int[1] { 7 };

        //算法参数
        public DifferentialAlgParam m_DifferentialAlgParam = null;

        /// <summary>
        /// First filter stage, applied to every changed block.
        /// </summary>
        private IntegralDiffFilter m_aFilter = new IntegralDiffFilter();

        /// <summary>
        /// Second filter stage, used only for the TWO type; it takes the first stage's output as
        /// its input.
        /// </summary>
        private IntegralDiffFilter m_aFilter2 = new IntegralDiffFilter();

        /// <summary>
        /// Reused output buffer for one block. It is reallocated only when a block is larger than
        /// its current length, and StopSample empties it.
        /// </summary>
        private float[] m_lstTmpData = new float[0];
        /// <summary>
        /// Each new instance gets a random GUID as its file name; LoadDHAlgorithm or Clone may
        /// later overwrite it.
        /// </summary>
        public DifferentialAlgorithm()
            : base()
        {
            m_AlgorithmType = (int)E_AlgorithmType.Special;
            m_ExistSignalTypes.AddRange(SupportSignalType);
            //文件名
            m_FileName = Guid.NewGuid().ToString();

            m_FileSuffix = ".diff";
            m_DifferentialAlgParam = new DifferentialAlgParam();
        }

        public override bool InitAlgorithm()
        {
            return base.InitAlgorithm();
        }

        public override void DelAllFile()
        {
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
            base.DelAllFile();
        }

        /// <summary>
        /// Writes the type into the algorithm parameters and into the attribute parameters and
        /// header of every destination signal, so all three copies agree before
        /// AllParamSignalFileReset runs.
        /// </summary>
        public void SetDifferentialType(int nDifferentialType)
        {
            this.m_DifferentialAlgParam.m_nDifferentialType = nDifferentialType;
            for (int i = 0; i < this.m_DesSignals.Count; i++)
            {
                DifferentialSignal signal = this.m_DesSignals[i] as DifferentialSignal;
                signal.GetDifferentialAttri().m_DiffAlgParam.m_nDifferentialType = nDifferentialType;
                signal.GetDifferentialHeader().m_nDifferentialType = nDifferentialType;
            }
            this.AllParamSignalFileReset();
        }
        /// <summary>
        /// Keeps the coefficient consistent in the same three places as SetDifferentialType.
        /// </summary>
        public void SetCoief(float fltCoief)
        {
            this.m_DifferentialAlgParam.m_fltCoief = fltCoief;
            for (int i = 0; i < this.m_DesSignals.Count; i++)
            {
                DifferentialSignal signal = this.m_DesSignals[i] as DifferentialSignal;
                signal.GetDifferentialAttri().m_DiffAlgParam.m_fltCoief = fltCoief;
                signal.GetDifferentialHeader().m_fltCoief = fltCoief;
            }
            this.AllParamSignalFileReset();
        }
        /// <summary>
        /// The rank count is stored only in the algorithm parameters; PrepareAlgModule passes it to
        /// CalCoef on both filters.
        /// </summary>
        public void SetRankCount(int nRankCount)
        {
            this.m_DifferentialAlgParam.m_nRankCount = nRankCount;
            this.AllParamSignalFileReset();
        }
        /// <summary>
        /// The upper frequency is stored only in the algorithm parameters; PrepareAlgModule passes
        /// it to SetFreq1 on both filters.
        /// </summary>
        public void SetUpFreq(float fltUpFreq)
        {
            this.m_DifferentialAlgParam.m_fltUpFreq = fltUpFreq;
            this.AllParamSignalFileReset();
        }

        public void SetIsFilter(bool _bFilter)
        {
            m_DifferentialAlgParam.m_bFilter = _bFilter;
            this.AllParamSignalFileReset();
        }

        /// <summary>
        /// Finalizes the save-data algorithm's file by rewriting its header with save flag 1 (file
        /// creation writes 0) and then adjusting the file length.
        /// </summary>
        public override void StopSample()
        {
            DifferentialAlgorithm algorithm = GetSaveDataAlgorithm(false) as DifferentialAlgorithm;
            if (algorithm != null)
            {
                algorithm.SaveFileHeader(1);
                algorithm.m_DataOperator.ModifyFileLength();
            }            
            m_lstTmpData = new float[0];
            base.StopSample();
        }

        /// <summary>
        /// Every file goes through the one m_DataOperator.
        /// </summary>
        public override int GetFileOperatorCount()
        {
            return 1;
        }

        /// <summary>
        /// File layout is a FileHeadInfo block at offset 0, followed directly by the signal header
        /// at the offset equal to the FileHeadInfo byte length. Nothing is written when online,
        /// when there is no operator, or when the first destination signal does not store data.
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            //不需要保存
            if (m_IsOnLineStatus)
            {
                return;
            } 
            if (null == m_DataOperator)
            {
                return;
            }
            DifferentialSignal diffSignal = m_DesSignals[0] as DifferentialSignal;
            if (!diffSignal.IsStoreData())
            {
                return;
            }
            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            // Records one signal header, whose size is the marshalled size of the signal's header
            // type, together with the save flag.
            fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(diffSignal.GetHeaderType()), bCorectSaveFlag);
            byte[] bkalHeadInfo = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
            byte[] bkalHeader = ObjectBytesMutualConvert.ObjectToBytes(diffSignal.GetHeader()); 
            m_DataOperator.WriteHeadData(0, bkalHeadInfo, 0, bkalHeadInfo.Length);
            m_DataOperator.WriteHeadData(bkalHeadInfo.Length, bkalHeader, 0, bkalHeader.Length);
        }

        /// <summary>
        /// Reverses SaveFileHeader: it reads a fixed-size FileHeadInfo from the start of the file,
        /// then reads the signal header at GetHeadInfoSize. If the flag check fails, the signal
        /// keeps the header it already has.
        /// </summary>
        private void ReadFileHeader()
        {
            DifferentialSignal diffSignal = null;
            if (null == m_DataOperator)
            {
                return;
            }
            diffSignal = m_DesSignals[0] as DifferentialSignal;
            if (!diffSignal.IsStoreData())
            {
                return;
            }
            byte[] bkalHeadInfo = null;
            byte[] bkalHeader = null;
            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            int fileHeadSize = Marshal.SizeOf(typeof(FileHeadInfo));
            bkalHeadInfo = new byte[fileHeadSize];
            m_DataOperator.ReadHeadData(bkalHeadInfo, 0, bkalHeadInfo.Length);
            fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(bkalHeadInfo, 0, bkalHeadInfo.Length, fileHeadInfo.GetType()) as FileHeadInfo;
            if(null != fileHeadInfo)
            {
                if(fileHeadInfo.IsFlagCorrect())
                {
                    bkalHeader = new byte[fileHeadInfo.GetSignalHeaderSize()];
                    m_DataOperator.ReadHeadData(bkalHeader, fileHeadInfo.GetHeadInfoSize(), bkalHeader.Length);
                    SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(bkalHeader, 0, bkalHeader.Length, diffSignal.GetHeaderType());
                    diffSignal.SetHeader(header);
                }
            }
        }
        /// <summary>
        /// Source events are detached while both filters are given identical settings and
        /// reattached afterwards. The settings are band 1, the upper frequency, the first
        /// destination signal's sample rate when one exists, coefficients computed from the rank
        /// count, and the user-filter flag. Both filters are then reset.
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            base.PrepareAlgModule(bDelFileData, bResetSignal);
            DelEvents();
            m_aFilter.SetBand(1);
            m_aFilter.SetFreq1(this.m_DifferentialAlgParam.m_fltUpFreq);
            if (m_DesSignals.Count > 0)
            {
                m_aFilter.SetRate(this.m_DesSignals[0].GetSampleFreq());
            }
            m_aFilter.CalCoef(this.m_DifferentialAlgParam.m_nRankCount);
            m_aFilter.SetIsUserFilter(this.m_DifferentialAlgParam.m_bFilter);
            m_aFilter.Reset();
            m_aFilter2.SetBand(1);
            m_aFilter2.SetFreq1(this.m_DifferentialAlgParam.m_fltUpFreq);
            if (m_DesSignals.Count > 0)
            {
                m_aFilter2.SetRate(this.m_DesSignals[0].GetSampleFreq());
            }
            m_aFilter2.CalCoef(this.m_DifferentialAlgParam.m_nRankCount);
            m_aFilter2.SetIsUserFilter(this.m_DifferentialAlgParam.m_bFilter);
            m_aFilter2.Reset();
            AddEvents();

            // Stored data is cleared only on request; this step expects m_DataOperator to exist.
            if (bDelFileData)
            {
                m_DataOperator.ClearData();
            }
        }

        /// <summary>
        /// Opens fast saving on the save-data algorithm's operator with the mapping size from the
        /// sample info. It also resets both filters so a new run does not continue from the
        /// previous run's filter state.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            DifferentialAlgorithm algorithm = GetSaveDataAlgorithm(false) as DifferentialAlgorithm;
            if (algorithm != null)
            {
                algorithm.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
            m_aFilter.Reset();
            m_aFilter2.Reset();
        }

        /// <summary>
        /// No file is created or opened when online, when there are no destination signals, when
        /// the first one is not a DifferentialSignal, or when it does not store data.
        /// </summary>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }

            if (0 == this.m_DesSignals.Count)
            {
                return;
            }
            DifferentialSignal diffSignal = m_DesSignals[0] as DifferentialSignal;
            if (null == diffSignal)
            {
                return;
            }
            if (!diffSignal.IsStoreData())
            {
                return;
            }
            // The signal is bound to the same operator, which then receives the collection, block
            // size and sample frequency before the file is opened.
            diffSignal.SetDataOperator(m_DataOperator);
            m_DataOperator.SetParam(m_SampleDataCollect, 4,GetInstantBlockSize(), GetSampleFreq(),1,0);

            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix,bCreate,true, true);
            
            // An existing file has its header read back; a new file gets a header with save flag
            // 0.
            if (!bCreate)
            {
                ReadFileHeader();
            }
            else
            {
                SaveFileHeader(0);
            }
        }

        /// <summary>
        /// Child elements are applied through SetValue before the base load runs. Names that
        /// SetValue does not recognise are ignored.
        /// </summary>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// Handles the element names that SaveAlgorithm writes; DiffAlgParam is parsed from the
        /// element node itself rather than from its text.
        /// </summary>
        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            switch (strName)
            {
                case "FileName":
                    {
                        m_FileName = strValue;
                    }
                    break;
                case "FileSuffix":
                    {
                        m_FileSuffix = strValue;
                    }
                    break;
                case "DiffAlgParam":
                    {
                        this.m_DifferentialAlgParam.ReadAlgParamEx(node);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Writes DiffAlgParam, FileName and FileSuffix, the names that SetValue reads back, and
        /// then lets the base class add its own content.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
            XmlElement item = node.OwnerDocument.CreateElement("DiffAlgParam");
            this.m_DifferentialAlgParam.SaveAlgParamEx(item);
            node.AppendChild(item);
            item = node.OwnerDocument.CreateElement("FileName");
            item.InnerText = m_FileName;
            node.AppendChild(item);
            item = node.OwnerDocument.CreateElement("FileSuffix");
            item.InnerText = m_FileSuffix;
            node.AppendChild(item);
            base.SaveAlgorithm(node);
        }
        /// <summary>
        /// The clone gets its own copy of the parameters but the same file name and suffix. Its
        /// filters are prepared, and it then creates or opens that file in strDirectory depending
        /// on bNew.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            DifferentialAlgorithm dataAlgorithm = base.Clone(cloneParentGroup, passparam, strDirectory, bNew) as DifferentialAlgorithm;
            dataAlgorithm.m_DifferentialAlgParam = m_DifferentialAlgParam.Clone();
            dataAlgorithm.m_FileName = m_FileName;
            dataAlgorithm.m_FileSuffix = m_FileSuffix;
            dataAlgorithm.PrepareAlgModule(false, true);
            dataAlgorithm.CreateOrOpenFile(strDirectory, bNew);
            return dataAlgorithm;
        }

        /// <summary>
        /// Called with no sources, it returns the current destination signals unchanged. Otherwise
        /// it tears down the old setup, uses only the first source, and builds one differential
        /// signal. When offline, it also creates a new file in m_AlgDir and marks the algorithm as
        /// running.
        /// </summary>
        public override List<Signal> LinkSignal(params Signal[] sourcesignals)
        {
            if (null == sourcesignals || 0 == sourcesignals.Length)
            {
                return m_DesSignals;
            }
            DelAlgorithm();
            AddSourceSignal(sourcesignals[0]);
            CreateDifferentialSignal(sourcesignals[0]);

            PrepareAlgModule(false, true);
            if (!m_IsOnLineStatus)
            {
                CreateOrOpenFile(m_AlgDir, true);
                SetAlgSignalStatus(E_AlgStatus.Run);
            }
            return m_DesSignals;
        }
        /// <summary>
        /// The attribute receives a full copy of the parameters, while the header carries only the
        /// coefficient and the type.
        /// </summary>
        protected override void InitAttriAndHeader(Signal basesignal)
        {
            DifferentialSignal diffsignal = basesignal as DifferentialSignal;
            base.InitAttriAndHeader(basesignal);
            if (null != diffsignal)
            {
                diffsignal.GetDifferentialAttri().m_DiffAlgParam = m_DifferentialAlgParam.Clone();
                diffsignal.GetDifferentialHeader().m_fltCoief = this.m_DifferentialAlgParam.m_fltCoief;
                diffsignal.GetDifferentialHeader().m_nDifferentialType = this.m_DifferentialAlgParam.m_nDifferentialType;
            }
        }

        /// <summary>
        /// Builds the destination signal. When the input is null (from CreateSignal), naming and
        /// initialising from a source are skipped, but the signal is still initialised and added as
        /// a destination.
        /// </summary>
        private DifferentialSignal CreateDifferentialSignal(Signal inputSignal)
        {
            DifferentialSignal differentialSignal = new DifferentialSignal();
            differentialSignal.GetDifferentialAttri().m_DiffAlgParam.m_nDifferentialType = this.m_DifferentialAlgParam.m_nDifferentialType;
            differentialSignal.GetDifferentialHeader().m_nDifferentialType = this.m_DifferentialAlgParam.m_nDifferentialType;
            if (null != inputSignal)
            {
                String strName = GetSignalName(differentialSignal.GetSignalType(), inputSignal.GetName(), differentialSignal.GetDifferentialAttri().m_DiffAlgParam.m_nDifferentialType);
                differentialSignal.ChangeSignalName(strName);
                differentialSignal.InitSignal(inputSignal);
            }
            InitAttriAndHeader(differentialSignal);
            InitSignal(differentialSignal);
            AddDesSignal(differentialSignal);
            return differentialSignal;
        }

        /// <summary>
        /// Returns null for any type other than the supported one.
        /// </summary>
        public override Signal CreateSignal(int _type)
        {
            Signal stander = null;
            int signalType = _type;
            if (SupportSignalType[0] == signalType)
            {
                stander = CreateDifferentialSignal(null);
            }
            return stander;
        }

        /// <summary>
        /// Returns 0 when there is no save-data algorithm; otherwise it returns whatever
        /// SaveSerialData reports, which the caller uses as the data count.
        /// </summary>
        public long SaveData(int nTrigBlockIndex, long nDataPos, int nPerChnCount, float[] buffer)
        {
            DifferentialAlgorithm saveAlgorithm = GetSaveDataAlgorithm(false) as DifferentialAlgorithm;
            if (saveAlgorithm == null)
            {
                return 0L;
            }
            return saveAlgorithm.m_DataOperator.SaveSerialData(nTrigBlockIndex, nDataPos, nPerChnCount, buffer, 0);
        }

        /// <summary>
        /// Each listed destination signal either creates a new file or deletes the file. Every
        /// match acts on the same single data operator.
        /// </summary>
        public override void ChangeSaveFileStatus(List<String> lstSignalSerialNumber, bool bSaveFile)
        {
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (!lstSignalSerialNumber.Contains(DesSignals[i].GetSerialNumber()))
                {
                    continue;
                }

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
        public override void CloseFile()
        {
            base.CloseFile();
            if (null != this.m_DataOperator)
            {
                m_DataOperator.CloseFile();
            }            
        }

        /// <summary>
        /// pData holds all changed blocks back to back, and lstChanged gives each block's total
        /// position and count. Only the first destination signal is written, and any exception is
        /// logged rather than rethrown.
        /// </summary>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            if (!IsExistSourceSignal() || !IsExistStatusOn())
            {
                return;
            }
            try
            {
                DifferentialSignal signal = m_DesSignals[0] as DifferentialSignal; 

                Signal srcSignal = m_SourceSignals[0];
                int nInstantIndex = 0;
                float[] pData = null;
                List<DATAPOS> lstChanged = null;
                bool bIsContinuous = false;

                bool bChanged = m_ProcessData.GetProcessData(srcSignal, ref pData, 0, out nInstantIndex, out lstChanged, out bIsContinuous, false);
                if (!bChanged)
                {
                    return;
                }

                // The end of the last changed block is recorded as the processed position. For
                // example, blocks (0,100) and (100,50) give 150.
                long nLastPos = lstChanged[lstChanged.Count - 1].nTotalDataPos + lstChanged[lstChanged.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(nInstantIndex, nLastPos);
                // Data that is not continuous with earlier data must not inherit filter state, so
                // both filters restart.
                if (!bIsContinuous)
                {
                    m_aFilter.Reset();
                    m_aFilter2.Reset();
                }

                int nOffset = 0;
                for (int i = 0; i < lstChanged.Count; i++)
                {
                    long nPos = lstChanged[i].nTotalDataPos;
                    int nDataCount = (int)lstChanged[i].nPerDataCount;
                    // A block that does not start where the previous one ended is a gap, so the
                    // filters restart. With blocks (0,100) and (100,50) no reset happens; if the
                    // second block started at 200, both filters would be reset.
                    if (i != 0 && nLastPos != nPos)
                    {
                        m_aFilter.Reset();
                        m_aFilter2.Reset();
                    }
                    // nLastPos now holds this block's end for the gap check on the next block.
                    nLastPos = nPos + nDataCount;
                    bool bTwice = signal.GetDifferentialAttri().m_DiffAlgParam.m_nDifferentialType == E_DifferentialType.TWO;
                    if (null == m_lstTmpData || m_lstTmpData.Length < nDataCount)
                    {
                        m_lstTmpData = new float[nDataCount];
                    }
                    // The filtered output goes into the first nDataCount entries of m_lstTmpData.
                    m_aFilter.ContinueDifferential(pData, nDataCount, nOffset, ref m_lstTmpData);
                    if (bTwice)
                    {
                        // For TWO, the first stage's output is copied over pData at the same
                        // offset, so the second stage differentiates it again.
                        Array.Copy(m_lstTmpData, 0, pData, nOffset, nDataCount);
                        m_aFilter2.ContinueDifferential(pData, nDataCount, nOffset, ref m_lstTmpData);
                    }
                    // nCount defaults to the block's end position and is replaced by the save
                    // result when data is stored. It is reported through SetCount only when
                    // online.
                    long nCount = nPos + nDataCount;
                    if (signal.IsStoreData())
                    {
                        nCount = SaveData(nInstantIndex, nPos, nDataCount, m_lstTmpData);
                    }
                    if (m_IsOnLineStatus)
                    {
                        SetCount(nCount);
                    }
                    // The coefficient is applied after saving, so the file keeps unscaled values
                    // while the buffer and jump data are scaled. With a coefficient of 2, a
                    // filtered value of 0.5 is saved as 0.5 and buffered as 1.0.
                    for (int j = 0; j < nDataCount; j++)
                    {
                        m_lstTmpData[j] *= this.m_DifferentialAlgParam.m_fltCoief;
                    }
                    signal.SaveSerialDataToBuffer(nInstantIndex, nPos, nDataCount, m_lstTmpData, 0, false);
                    DealJumpData(signal, nInstantIndex, nPos, nDataCount, m_lstTmpData);
                    // nOffset moves to the start of the next block in pData, for example 0 and
                    // then 100.
                    nOffset += nDataCount;
                }

                // Change events fire once, after all blocks are processed.
                foreach (Signal sigTmp in m_DesSignals)
                {
                    sigTmp.FireDataChangedEvent(false);
                }
            }
            catch (System.Exception ex)
            {
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }

        public override int NeedOneBlockBufferSize(ref int nTmpBufferSize)
        {
            return base.NeedOneBlockBufferSize(ref nTmpBufferSize);
        }

        /// <summary>
        /// Jump points are picked from the scaled block. A null or empty result does nothing;
        /// otherwise the points are always buffered and are also written to file when the signal
        /// stores data.
        /// </summary>
        protected void DealJumpData(Signal signal, int nInstantIndex, long nPos, int nDataCount, float[] lstBuffer)
        {
            JUMPDATA[] lstOrigin = signal.GetJumpData().PickJumpData(nInstantIndex, nPos, nDataCount, lstBuffer, 0, signal.GetSampleFreq());
            if (null == lstOrigin || 0 == lstOrigin.Length)
            {
                return;
            }
            signal.SaveJumpDataToBuffer(lstOrigin);
            if (signal.IsStoreData())
            {
                SaveJumpData(lstOrigin);
            }
        }
        /// <summary>
        /// Writes through the save-data algorithm's operator and does nothing when there is no such
        /// algorithm.
        /// </summary>
        protected void SaveJumpData(JUMPDATA[] lstJumpData)
        {
            DifferentialAlgorithm saveAlgorithm = GetSaveDataAlgorithm(false) as DifferentialAlgorithm;
            if (saveAlgorithm != null)
            {
                saveAlgorithm.m_DataOperator.SaveJumpData(lstJumpData, 0);
            }
        }

        /// <summary>
        /// Appends "_An" for MEAN, "_Two" for TWO, and nothing for other types, followed by the
        /// signal type name. For example, source "Ch1" with TWO gives "Ch1_Two" plus the type name.
        /// </summary>
        private string GetSignalName(int signaltype, String strSourceName, int nType)
        {
            String strTypeName = "";
            switch (nType)
            {
                case E_DifferentialType.MEAN:
                    {
                        strTypeName = "_An";
                    }
                    break;
                case E_DifferentialType.TWO:
                    {
                        strTypeName = "_Two";
                    }
                    break;
            }
            string strSignalName = strSourceName + strTypeName + m_AlgorithmQuery.GetSignalTypeName(signaltype);
            return strSignalName;
        }

        /// <summary>
        /// PrepareAlgModule uses this to detach every source signal's events before reconfiguring
        /// the filters.
        /// </summary>
        private void DelEvents()
        {
            for (int i = 0; i < this.m_SourceSignals.Count; i++)
            {
                this.ClearSourceSignalEvent(m_SourceSignals[i]);
            }
        }

        /// <summary>
        /// Reattaches the events for every source signal once the filters are ready.
        /// </summary>
        private void AddEvents()
        {
            for (int i = 0; i < this.m_SourceSignals.Count; i++)
            {
                this.AddSourceSignalEvent(m_SourceSignals[i]);
            }
        }
    }
}
