/*
 * Integrates one source signal, once or twice, into a single IntegralSignal output, and can store
 * the result in a data file. LinkSignal and CreateSignal build the output and copy the shared
 * parameter object into its attributes and header. PrepareAlgModule sets up two IntegralDiffFilter
 * instances from the same parameters. UpdateDataSource pulls processed blocks, integrates them in
 * place, stores the unscaled samples, then scales them by the coefficient before buffering them
 * and checking for jump data. The file header is written when a file is created, read back when an
 * existing file is opened, and rewritten with flag 1 in StopSample.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 积分符合标准SiganlAlgorithm的算法
    /// </summary>
    public class IntegralAlgorithm : DHAlgorithm
    {
        private const string Xml_IntegralName = "IntegralName";
        /// <summary>
        /// Signal type codes this algorithm accepts; the constructor registers them, and
        /// CreateSignal builds an output only for the same code 6.
        /// </summary>
        public static int[] SupportSignalType = new int[1] { 6 };

        /// <summary>
        /// First integration stage; m_aFilter2 is a second stage fed with this one's output, used
        /// only when the integral type is 2. Both are configured identically in PrepareAlgModule
        /// and are always reset together.
        /// </summary>
        private IntegralDiffFilter m_aFilter;
        private IntegralDiffFilter m_aFilter2;
        /// <summary>
        /// Shared parameter object read by PrepareAlgModule, InitAttriAndHeader,
        /// CreateIntegralSignal and the coefficient scaling in UpdateDataSource.
        /// </summary>
        public IntergralAlgParam m_IntergralAlgParam;
        private string m_IntegralName;
        /// <summary>
        /// Scratch buffer reused across blocks and calls; StopSample replaces it with an empty
        /// array so the next run reallocates it.
        /// </summary>
        private float[] m_lstTmpData;
        public IntegralAlgorithm()
        {
            m_AlgorithmType = ALGORITHM_TYPE.INTEGRAL_ALGORITHM;
            m_ExistSignalTypes.AddRange(SupportSignalType);
            // A fresh GUID gives each new instance its own data file name unless LoadDHAlgorithm
            // or Clone overwrites it.
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".intm";
            m_IntergralAlgParam = new IntergralAlgParam();
            m_aFilter = new IntegralDiffFilter();
            m_aFilter2 = new IntegralDiffFilter();
        }

        /// <summary>
        /// 初始化算法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool InitAlgorithm()
        {
            return base.InitAlgorithm();
        }
        /// <summary>
        /// 设置平滑
        /// </summary>
        /// <param name="bSmooth"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSmooth(bool bSmooth)
        {
            m_IntergralAlgParam.m_bSmooth = bSmooth;
            // The filters take their settings only in PrepareAlgModule, so this new value changes
            // filtering only after PrepareAlgModule runs again.
            base.AllParamSignalFileReset();
        }
        /// <summary>
        /// 设置阶数
        /// </summary>
        /// <param name="nRankCount"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetRankCount(int nRankCount)
        {
            m_IntergralAlgParam.m_nRankCount = nRankCount;
            base.AllParamSignalFileReset();
        }
        /// <summary>
        /// 设置低频
        /// </summary>
        /// <param name="fltFreq"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLowFreq(float fltFreq)
        {
            m_IntergralAlgParam.m_fltDownFreq = fltFreq;
            base.AllParamSignalFileReset();
        }
        /// <summary>
        /// 设置系数
        /// </summary>
        /// <param name="fltCoief"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCoief(float fltCoief)
        {
            m_IntergralAlgParam.m_fltCoief = fltCoief;
            // Unlike the smoothing, rank and low-frequency setters, the coefficient is also pushed
            // into every IntegralSignal output's attributes and header; outputs of other types are
            // skipped by the as-cast.
            for (int i = 0; i < base.DesSignals.Count; i++)
            {
                IntegralSignal integralSignal = base.DesSignals[i] as IntegralSignal;
                if (integralSignal != null)
                {
                    integralSignal.GetIntergralAttri().m_AlgParam.m_fltCoief = fltCoief;
                    integralSignal.GetIntergralHeader().m_fltCoief = fltCoief;
                }
            }
            base.AllParamSignalFileReset();
        }
        /// <summary>
        /// 设置积分类型
        /// </summary>
        /// <param name="nIntegralType">1,单次积分,2,两次积分</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetIntegralType(int nIntegralType)
        {
            // UpdateDataSource reads the integral type from the output signal's attributes rather
            // than from m_IntergralAlgParam, so this loop is what actually switches existing
            // outputs between single and double integration.
            for (int i = 0; i < base.DesSignals.Count; i++)
            {
                IntegralSignal integralSignal = base.DesSignals[i] as IntegralSignal;
                if (integralSignal != null)
                {
                    integralSignal.GetIntergralAttri().m_AlgParam.m_nIntergralType = nIntegralType;
                    integralSignal.GetIntergralHeader().m_nIntegralType = nIntegralType;
                }
            }
            m_IntergralAlgParam.m_nIntergralType = nIntegralType;
            base.AllParamSignalFileReset();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            int nChild;
            // Own fields are read before the base load; any child element other than FileSuffix,
            // FileName and IntergralAlgParam matches no branch in SetValue and is left for the
            // base class.
            ObdeVio.ExtFun.GetValue(node, "IntegralName", ref m_IntegralName);
            for (nChild = 0; nChild < node.ChildNodes.Count; nChild++)
            {
                SetValue(node.ChildNodes[nChild], node.ChildNodes[nChild].Name, node.ChildNodes[nChild].InnerText);
            }
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            string strChildName;
            // Matching is exact and case-sensitive; a null name or an unknown name returns without
            // changing anything.
            if ((strChildName = strName) != null)
            {
                if(strChildName == "FileSuffix")
                {
                    m_FileSuffix = strValue;
                    return;
                }

                if( strChildName== "FileName")
                {
                    m_FileName = strValue;
                    return;
                }

                if( strChildName == "IntergralAlgParam")
                {
                    // The parameters are read into the existing parameter object.
                    m_IntergralAlgParam.ReadAlgParamEx(node);
                    return;
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveAlgorithm(XmlElement node)
        {
            // Element names here match those SetValue looks for, so a save followed by a load
            // restores the parameters, file name and suffix; IntegralName is written as its own
            // child.
            XmlElement element = node.OwnerDocument.CreateElement("IntergralAlgParam");
            m_IntergralAlgParam.SaveAlgParamEx(element);
            node.AppendChild(element);
            XmlElement xmlElement = node.OwnerDocument.CreateElement("FileName");
            xmlElement.InnerText = m_FileName;
            node.AppendChild(xmlElement);
            xmlElement = node.OwnerDocument.CreateElement("FileSuffix");
            xmlElement.InnerText = m_FileSuffix;
            node.AppendChild(xmlElement);
            ObdeVio.ExtFun.AddChild(node, "IntegralName", m_IntegralName);
            base.SaveAlgorithm(node);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The base clone is cast to this type, so the base Clone must return an
            // IntegralAlgorithm for this line to succeed.
            IntegralAlgorithm integralAlgorithm = (IntegralAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            integralAlgorithm.m_IntegralName = m_IntegralName;
            // The clone takes the same file name and suffix, so CreateOrOpenFile below opens or
            // creates a file of that name in strDirectory.
            integralAlgorithm.m_FileName= m_FileName;
            integralAlgorithm.m_FileSuffix= m_FileSuffix;
            integralAlgorithm.m_IntergralAlgParam = m_IntergralAlgParam.Clone();
            // PrepareAlgModule reads its filter settings from m_IntergralAlgParam, so it has to
            // run after the parameter object is assigned above.
            integralAlgorithm.PrepareAlgModule(bDelFileData: false, bResetSignal: true);
            integralAlgorithm.CreateOrOpenFile(strDirectory, bNew);
            return integralAlgorithm;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void StopSample()
        {
            // Data is written through whichever IntegralAlgorithm GetSaveDataAlgorithm returns;
            // when it returns null or another algorithm type, no header or length update happens.
            IntegralAlgorithm integralAlgorithm = base.GetSaveDataAlgorithm(false) as IntegralAlgorithm;
            if (integralAlgorithm != null)
            {
                // The header is rewritten with flag 1 here, while CreateOrOpenFile writes it with
                // flag 0 when a file is first created.
                integralAlgorithm.SaveFileHeader(1);
                integralAlgorithm.m_DataOperator.ModifyFileLength();
            }
            m_lstTmpData = new float[0];
            base.StopSample();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetFileOperatorCount()
        {
            // Only one data file is kept, for the first output signal.
            return 1;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<Signal> LinkSignal(params Signal[] sourceSignals)
        {
            // A null or empty argument leaves the algorithm unchanged and returns the current
            // outputs.
            if (sourceSignals == null || sourceSignals.Length == 0)
            {
                return base.DesSignals;
            }

            // Existing outputs are removed first; only the first source signal is used and any
            // others are ignored.
            DelAlgorithm();
            AddSourceSignal(sourceSignals[0]);
            CreateIntegralSignal(sourceSignals[0]);
            PrepareAlgModule(bDelFileData: false, bResetSignal: true);
            // In online status no file is created; offline, the file is created and the algorithm
            // signal status set to 1.
            if (!m_IsOnLineStatus)
            {
                CreateOrOpenFile(m_AlgDir, bCreate: true);
                SetAlgSignalStatus(1);
            }
            return m_DesSignals;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Signal CreateSignal(int _type)
        {
            Signal result = null;
            int nType = _type;
            // Any other type returns null. The output is created with no source, so it is not
            // renamed from a source name.
            if (nType == 6)
            {
                result = CreateIntegralSignal(null);
            }

            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long SaveData(int nTrigBlockIndex, long nDataPos, int nPerChnCount, float[] buffer)
        {
            // Returns 0 when there is no IntegralAlgorithm to save through; otherwise the saver's
            // result is used by UpdateDataSource as the new count.
            IntegralAlgorithm integralAlgorithm = base.GetSaveDataAlgorithm(false) as IntegralAlgorithm;
            if (integralAlgorithm == null)
            {
                return 0L;
            }

            return integralAlgorithm.m_DataOperator.SaveSerialData(nTrigBlockIndex, nDataPos, nPerChnCount, buffer, 0);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DelAllFile()
        {
            // The data file is deleted before the base class removes its own files.
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
            base.DelAllFile();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CloseFile()
        {
            // The base class closes its files first, then this algorithm's data file.
            base.CloseFile();
            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            // Each output whose serial number is listed triggers a create or a delete, but all of
            // them act on the same single data file.
            for (int i = 0; i < base.DesSignals.Count; i++)
            {
                if (lstSignalSerialNumber.Contains(base.DesSignals[i].GetSerialNumber()))
                {
                    if (bSaveFile)
                    {
                        CreateOrOpenFile(m_AlgDir, bCreate: true);
                    }
                    else
                    {
                        // The file is deleted here without the null check that DelAllFile and
                        // CloseFile make on m_DataOperator.
                        m_DataOperator.DelFile();
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Without a linked source, or when IsExistStatusOn returns false, the call returns
            // quietly and no data changed events are fired.
            if (!IsExistSourceSignal())
            {
                return;
            }

            if (!IsExistStatusOn())
            {
                return;
            }

            try
            {
                IntegralSignal integralSignal = base.DesSignals[0] as IntegralSignal;
                Signal sourceSignal = m_SourceSignals[0];
                float[] buffers = null;
                long nDataPos = 0L;
                int nBlockCount = 0;
                int nInstantIndex = 0;
                List<DATAPOS> proceDatapos;
                bool isWiring;
                // On success buffers holds the source samples of all pending blocks, and
                // proceDatapos gives each block's position and count; the loop below reads block n
                // at the sum of the earlier blocks' counts.
                if (!m_ProcessData.GetProcessData(sourceSignal, ref buffers, 0, out nInstantIndex, out proceDatapos, out isWiring, false))
                {
                    return;
                }
                // End of the last pending block, e.g. a last block at position 1000 with 200
                // points gives 1200; this is passed to SetPosCount before any block is processed.
                long nLastEndPos = proceDatapos[proceDatapos.Count - 1].nTotalDataPos + proceDatapos[proceDatapos.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(nInstantIndex, nLastEndPos);
                // When isWiring is false both filters start from a reset state instead of
                // continuing from the previous call.
                if (!isWiring)
                {
                    m_aFilter.Reset();
                    m_aFilter2.Reset();
                }

                IntergralAttri intergralAttri = integralSignal.GetIntergralAttri();
                //判断是否选择两次积分
                var bSelectSecond = false;
                // Any type other than 2 runs only the first filter, which is single integration.
                if (intergralAttri.m_AlgParam.m_nIntergralType == 2)
                {
                    bSelectSecond = true;
                }

                int nOffset = 0;
                for (int nBlock = 0; nBlock < proceDatapos.Count; nBlock++)
                {
                    nDataPos = proceDatapos[nBlock].nTotalDataPos;
                    nBlockCount = (int)proceDatapos[nBlock].nPerDataCount;

                    // Block 0 is skipped because nLastEndPos still holds the end of the last
                    // block. For later blocks, e.g. block 0 at 0 with 100 points sets the end to
                    // 100; a next block at 100 continues the integral, while one at 150 resets
                    // both filters so no state carries over the gap.
                    if (nBlock != 0 && nLastEndPos != nDataPos)
                    {
                        m_aFilter.Reset();
                        m_aFilter2.Reset();
                    }
                    nLastEndPos = nDataPos + nBlockCount;

                    // The scratch buffer only grows; it is reused across blocks and calls, so it
                    // may be longer than the current block, and only the first nBlockCount entries are
                    // valid.
                    if (m_lstTmpData == null || m_lstTmpData.Length < nBlockCount)
                    {
                        m_lstTmpData = new float[nBlockCount];
                    }

                    // Integration runs in place on buffers at offset nOffset. For a double integral
                    // the second filter integrates the output of the first, so the order of these
                    // two calls matters.
                    m_aFilter.ContinueIntegral(buffers, nBlockCount, nOffset);
                    if (bSelectSecond)
                    {
                        m_aFilter2.ContinueIntegral(buffers, nBlockCount, nOffset);
                    }
                    // The integrated samples are copied out of buffers so the coefficient scaling
                    // below does not alter them in place.
                    Array.Copy(buffers, nOffset, m_lstTmpData, 0, nBlockCount);
                    // When nothing is stored the new count is simply the end position of this
                    // block.
                    long nCount = nDataPos + nBlockCount;
                    if (integralSignal.IsStoreData())
                    {
                        // The stored samples are unscaled integrals, since the coefficient is
                        // applied only after this call; the header written by SaveFileHeader
                        // carries m_fltCoief.
                        nCount = SaveData(nInstantIndex, nDataPos, nBlockCount, m_lstTmpData);
                    }
                    if (m_IsOnLineStatus)
                    {
                        // The count is updated only in online status.
                        SetCount(nCount);
                    }
                    for (int nPoint = 0; nPoint < nBlockCount; nPoint++)
                    {
                        // Scaling by the coefficient affects only the memory buffer and the
                        // jump-data check below, not the stored file data.
                        m_lstTmpData[nPoint] *= m_IntergralAlgParam.m_fltCoief;
                    }
                    integralSignal.SaveSerialDataToBuffer(nInstantIndex, nDataPos, nBlockCount, m_lstTmpData, 0, false);
                    // Jump data is picked from the scaled samples, the same values that were just
                    // buffered.
                    DealJumpData(integralSignal, nInstantIndex, nDataPos, nBlockCount, m_lstTmpData);
                    // Moves to the start of the next block's samples in buffers.
                    nOffset += nBlockCount;
                }

                // Events are fired once after all blocks are processed, not per block.
                for (int nSignal = 0; nSignal < m_DesSignals.Count; nSignal++)
                {
                    m_DesSignals[nSignal].FireDataChangedEvent(false);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed; the data changed events are then not
                // fired for this call.
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DealJumpData(Signal signal, int nInstantIndex, long nPos, int nDataCount, float[] lstBuffer)
        {
            // A null or empty result means no jump data was found in this block, and nothing is
            // buffered or saved.
            JUMPDATA[] lstJumpData = signal.GetJumpData().PickJumpData(nInstantIndex, nPos, nDataCount, lstBuffer, 0, signal.GetSampleFreq());
            if (lstJumpData == null)
            {
                return;
            }
            if (lstJumpData.Length == 0)
            {
                return;
            }
            signal.SaveJumpDataToBuffer(lstJumpData);
            // Jump data is always buffered on the signal but written to the file only when the
            // signal stores data.
            if (signal.IsStoreData())
            {
                SaveJumpData(lstJumpData);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SaveJumpData(JUMPDATA[] lstJumpData)
        {
            // Jump data goes to the file of the algorithm GetSaveDataAlgorithm returns; nothing is
            // written if that is not an IntegralAlgorithm.
            if (!(GetSaveDataAlgorithm(false) is IntegralAlgorithm integralAlgorithm))
            {
                return;
            }

            integralAlgorithm.m_DataOperator.SaveJumpData(lstJumpData, 0);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitAttriAndHeader(Signal basesignal)
        {
            // Base initialisation runs for every signal; only IntegralSignal outputs also receive
            // the integral parameters, type and coefficient.
            base.InitAttriAndHeader(basesignal);
            if (!(basesignal is IntegralSignal integralSignal))
            {
                return;
            }

            integralSignal.GetIntergralAttri().m_AlgParam = m_IntergralAlgParam.Clone();
            integralSignal.GetIntergralHeader().m_nIntegralType = m_IntergralAlgParam.m_nIntergralType;
            integralSignal.GetIntergralHeader().m_fltCoief = m_IntergralAlgParam.m_fltCoief;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IntegralSignal CreateIntegralSignal(Signal inputSignal)
        {
            IntegralSignal integralSignal = new IntegralSignal();
            // The type is set before naming because GetSignalName reads it from the signal's
            // attributes to choose the suffix.
            integralSignal.GetIntergralAttri().m_AlgParam.m_nIntergralType = m_IntergralAlgParam.m_nIntergralType;
            integralSignal.GetIntergralHeader().m_nIntegralType = m_IntergralAlgParam.m_nIntergralType;
            if (inputSignal != null)
            {
                string signalName = GetSignalName(integralSignal.GetSignalType(), inputSignal.GetName(), integralSignal.GetIntergralAttri().m_AlgParam.m_nIntergralType);
                integralSignal.ChangeSignalName(signalName);
                integralSignal.InitSignal(inputSignal);
            }
            // Attributes and header are set, then InitSignal runs, and only then is the signal
            // added to the outputs.
            InitAttriAndHeader(integralSignal);
            InitSignal(integralSignal);
            AddDesSignal(integralSignal);
            return integralSignal;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetSignalName(int signaltype, string strSourceName, int nType)
        {
            // For example, a source named "Acc1" with type 2 gives "Acc1_Two" followed by the type
            // name; types other than 1 and 2 add no suffix.
            string signalTypeName = m_AlgorithmQuery.GetSignalTypeName(signaltype);
            string strSuffix = "";
            switch (nType)
            {
                case 1:
                    strSuffix = "_An";
                    break;
                case 2:
                    strSuffix = "_Two";
                    break;
            }
            string strSignalName = strSourceName + strSuffix + signalTypeName;
            return strSignalName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            // No header is written in online status, with no data operator, or with no outputs.
            if (m_IsOnLineStatus)
            {
                return;
            }
            if (m_DataOperator != null)
            {
                if (base.DesSignals != null)
                {
                    if (base.DesSignals.Count == 0)
                    {
                        return;
                    }
                    // Only the first output is written, matching the single file. The layout is
                    // the FileHeadInfo bytes at offset 0, then the signal header immediately after
                    // them.
                    IntegralSignal integralSignal = base.DesSignals[0] as IntegralSignal;
                    byte[] buffer;
                    byte[] buffer2;
                    if (integralSignal.GetIntergralAttri().m_IsStoreData)
                    {
                        FileHeadInfo fileHeadInfo = new FileHeadInfo();
                        fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(integralSignal.GetHeaderType()), bCorectSaveFlag);
                        buffer = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
                        m_DataOperator.WriteHeadData(0, buffer, 0, buffer.Length);
                        buffer2 = ObjectBytesMutualConvert.ObjectToBytes(integralSignal.GetHeader());
                        m_DataOperator.WriteHeadData(buffer.Length, buffer2, 0, buffer2.Length);
                    }
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadFileHeader()
        {
            // The caller must ensure there is at least one output, since DesSignals[0] is read
            // without a count check; CreateOrOpenFile checks the count before calling here.
            if (m_DataOperator != null)
            {
                IntegralSignal integralSignal = base.DesSignals[0] as IntegralSignal;
                if (integralSignal.GetIntergralAttri().m_IsStoreData)
                {
                    byte[] fileHeadData;
                    byte[] signalHeaderData;
                    FileHeadInfo fileHeadInfo = new FileHeadInfo();

                    int nFileHeadSize = Marshal.SizeOf(typeof(FileHeadInfo));
                    fileHeadData = new byte[nFileHeadSize];
                    m_DataOperator.ReadHeadData(fileHeadData, 0, fileHeadData.Length);
                    fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(fileHeadData, 0, fileHeadData.Length, fileHeadInfo.GetType()) as FileHeadInfo;
                    // With an unreadable block or a wrong flag the signal keeps its current
                    // header.
                    if (fileHeadInfo == null || !fileHeadInfo.IsFlagCorrect())
                    {
                        return;
                    }
                    else
                    {
                        signalHeaderData = new byte[fileHeadInfo.GetSignalHeaderSize()];
                        // The signal header is read at the offset FileHeadInfo reports, with the
                        // size it reports.
                        m_DataOperator.ReadHeadData(signalHeaderData, fileHeadInfo.GetHeadInfoSize(), signalHeaderData.Length);
                        SignalHeader signalHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(signalHeaderData, 0, signalHeaderData.Length, integralSignal.GetHeaderType());
                        integralSignal.SetHeader(signalHeader);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Both filters get the same settings: band 2, the first output's sample rate when
            // there is one, the low frequency, the smoothing flag and coefficients from the rank
            // count, then a reset. With no outputs the rate is left as it was.
            base.PrepareAlgModule(bDelFileData, bResetSignal);
            m_aFilter.SetBand(2);
            if (base.DesSignals.Count > 0)
            {
                m_aFilter.SetRate(base.DesSignals[0].GetSampleFreq());
            }
            m_aFilter.SetFreq2(m_IntergralAlgParam.m_fltDownFreq);
            m_aFilter.SetIsUserFilter(m_IntergralAlgParam.m_bSmooth);
            m_aFilter.CalCoef(m_IntergralAlgParam.m_nRankCount);
            m_aFilter.Reset();
            m_aFilter2.SetBand(2);
            if (base.DesSignals.Count > 0)
            {
                m_aFilter2.SetRate(base.DesSignals[0].GetSampleFreq());
            }
            m_aFilter2.SetFreq2(m_IntergralAlgParam.m_fltDownFreq);
            m_aFilter2.SetIsUserFilter(m_IntergralAlgParam.m_bSmooth);
            m_aFilter2.CalCoef(m_IntergralAlgParam.m_nRankCount);
            m_aFilter2.Reset();
            // The data file is cleared only when asked, after the filters are set up.
            if (bDelFileData)
            {
                m_DataOperator.ClearData();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            // Fast saving is opened on the algorithm GetSaveDataAlgorithm returns, with the
            // mapping size from the sample info.
            base.PrepareSample(sampleinfo);
            IntegralAlgorithm integralAlgorithm = base.GetSaveDataAlgorithm(false) as IntegralAlgorithm;
            if (integralAlgorithm != null)
            {
                integralAlgorithm.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
            // Resetting here makes each sampling run start its integrals from a clean state.
            if (m_aFilter != null)
            {
                m_aFilter.Reset();
            }
            if (m_aFilter2 != null)
            {
                m_aFilter2.Reset();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // No file in online status or with no output; otherwise the data operator is attached
            // to the first output even when it does not store data.
            if (m_IsOnLineStatus)
            {
                return;
            }
            if (base.DesSignals.Count == 0)
            {
                return;
            }
            IntegralSignal integralSignal = base.DesSignals[0] as IntegralSignal;
            integralSignal.SetDataOperator(m_DataOperator);
            if (!integralSignal.IsStoreData())
            {
                return;
            }
            m_DataOperator.SetParam(m_SampleDataCollect, 4, GetInstantBlockSize(), base.GetSampleFreq(), 1, 0);
            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, false, true);
            // Opening an existing file reads its header back into the signal; creating a file
            // writes a new header with flag 0 instead.
            if (!bCreate)
            {
                ReadFileHeader();
                return;
            }
            SaveFileHeader(0);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAlgorithmName(string name)
        {
            // A null name is stored as an empty string.
            if (string.IsNullOrEmpty(name))
            {
                name = "";
            }
            m_IntegralName = name;
            // Every output takes the name exactly as given, without the suffix GetSignalName adds.
            foreach (IntegralSignal desSignal in base.DesSignals)
            {
                desSignal.ChangeSignalName(name);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetIntegralName()
        {
            return m_IntegralName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeSourceSignal(Signal signal)
        {
            // The first source is removed; a null signal leaves the algorithm without a source,
            // while a non-null one is linked through LinkSignal, which rebuilds the output.
            if (base.SourceSignals.Count > 0)
            {
                base.DeleteSourceSignal(base.SourceSignals[0]);
            }
            if (signal != null)
            {
                LinkSignal(signal);
            }
        }
    }
}
