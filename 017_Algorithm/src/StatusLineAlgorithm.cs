/*
 * Derives one spectral status line from four linked input channels tagged X, Y, Z and F, and
 * manages its result signal and data file. LinkSourceSignal fills the four direction slots,
 * creates the single result signal and prepares block buffers, the window and the file; load,
 * clone and run-replacement paths rebuild the same slots from XML or lookups. During acquisition
 * UpdateDataSource reads synchronized samples from every slot into its overlap buffer and takes an
 * FFT amplitude spectrum of each block. It then combines the X, Y and Z spectra with the F
 * spectrum bin by bin and writes the result to the signal buffer and, when storage is on, to the
 * file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;
using System.Xml;
using TalveDor;

namespace Algorithm
{
    class StatusLineAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Number of direction slots; linking, loading and file handling all require exactly this
        /// many source signals.
        /// </summary>
        public const int InputSignalCount = 4;
        private const string XML_GROUPCOUNT = "GroupCount";

        public static int[] SupportSignalType = new int[] { ParamGlobal.SIGNALTYPE_SIGNALBASE };

        
        public StatusLineParam m_Param = null;
        public FFTAlgParam m_FFTAlgParam = null;

        FFT m_FFT = null;
        private AddWindow m_AddWindow = null;

        /// <summary>
        /// Static, so every instance shares it; it goes into result signal names and is saved per
        /// algorithm, and loading only ever raises it.
        /// </summary>
        static int m_GroupCount = 0;

        /// <summary>
        /// Fixed four slots, each pairing a source signal, its direction and its overlap block
        /// buffer; slot order is the order used for saving, loading and the per-block spectrum
        /// buffer.
        /// </summary>
        StatusLineSignalDeal[] m_lstSourceSignalDeal = null;

        /// <summary>
        /// Scratch spectrum array reused across calls to CalFFT and grown to the analysis block
        /// size when it is too small.
        /// </summary>
        fcomplex[] m_aSpec = null;

        /// <summary>
        /// Builds the four empty slots up front so later code can index them without null checks; a
        /// fresh GUID names the data file.
        /// </summary>
        public StatusLineAlgorithm()
        {
            m_AlgorithmType = ALGORITHM_TYPE.STATUSLINE_ALGORITHM;
            m_ExistSignalTypes.AddRange(SupportSignalType);
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".statusline";
            m_FFTAlgParam = new FFTAlgParam();
            m_FFT = new FFT();
            m_AddWindow = new AddWindow();
            m_lstSourceSignalDeal = new StatusLineSignalDeal[InputSignalCount];
            for (int i = 0; i < InputSignalCount; i++)
            {
                m_lstSourceSignalDeal[i] = new StatusLineSignalDeal();
            }
        }
        #region 创建信号

        /// <summary>
        /// The type argument is ignored; the result signal is created without a source, so it gets
        /// no name, source-based init or value range.
        /// </summary>
        public override Signal CreateSignal(int _type)
        {
            Signal sig = CreateStatusLineStatSignal(null);           
            return sig;
            

        }
        /// <summary>
        /// Status 2 means fewer than four sources are linked and 3 means at least one is invalid;
        /// otherwise 0 is pushed to every result signal.
        /// </summary>
        private void SetSignalValid()
        {
            int nSignalStatus = 0;

            //源信号都不存在
            if (SourceSignals.Count < InputSignalCount)
            {
                nSignalStatus = 2;
            }
            else
            {
                for (int i = 0; i < SourceSignals.Count; i++)
                {
                    if (!SourceSignals[i].IsSignalValid())
                    {
                        nSignalStatus = 3;
                        break;
                    }
                }
            }
            


            for (int i = 0; i < DesSignals.Count; i++)
            {
                DesSignals[i].SetValid(nSignalStatus);
            }



        }

        #endregion

        #region 路径显示
        private string GetSignalName()
        {

            return "StatusLine";
         }

        #endregion

        #region 链接源信号的操作


        /// <summary>
        /// Always returns four entries in X, Y, Z, F order, taking the first slot tagged with each
        /// direction, or null when no slot carries it, so callers can rely on position rather than
        /// slot order.
        /// </summary>
        public List<Signal> GetSourceSignals()
        {
            List<Signal> lstret = new List<Signal>();
             
            List<StatusLineDirectionEnum> lstDir = new List<StatusLineDirectionEnum>();

            lstDir.Add(StatusLineDirectionEnum.X);
            lstDir.Add(StatusLineDirectionEnum.Y);
            lstDir.Add(StatusLineDirectionEnum.Z);
            lstDir.Add(StatusLineDirectionEnum.F);
                
            
            Signal OutputSignal = null;
            foreach (StatusLineDirectionEnum dir in lstDir)
            {
                OutputSignal = null;
                foreach (StatusLineSignalDeal signalDeal in m_lstSourceSignalDeal)
                {
                    if (signalDeal.m_Direction == dir)
                    {
                        OutputSignal = signalDeal.m_SourceSignal;
                        break;
                    }

                }
                lstret.Add(OutputSignal);

                
            }
            return lstret;
        }


        private void ResetSignalDeal()
        {

            foreach (StatusLineSignalDeal signalDeal in m_lstSourceSignalDeal)
            {
                signalDeal.Reset();
            }
        }

        /// <summary>
        /// Slot i receives lstSourcesignal[i] and lstDirection[i], so lstDirection must be at least
        /// as long and at most four sources fit. Previous slots and results are cleared first; with
        /// fewer or more than four sources the call returns before any result signal exists.
        /// </summary>
        public List<Signal> LinkSourceSignal(List<Signal> lstSourcesignal, List<StatusLineDirectionEnum> lstDirection)
        {
            ResetSignalDeal();
            DelAlgorithm();


            if (lstSourcesignal == null || lstSourcesignal.Count == 0)
            {
                return DesSignals;
            }
            for (int i = 0; i < lstSourcesignal.Count; i++)
            {
                Signal sig = lstSourcesignal[i];
                AddSourceSignal(sig);

                m_lstSourceSignalDeal[i].m_SourceSignal = sig;

                m_lstSourceSignalDeal[i].m_Direction = lstDirection[i];

            }
            if (lstSourcesignal.Count != InputSignalCount)
            {
                return DesSignals;
            }
            // The result signal is named and scaled after the first source in the list, whatever
            // direction it carries.
            CreateStatusLineStatSignal(lstSourcesignal[0]);

           
            PrepareAlgModule(true, true);

           
            // Offline only: creates a new data file and marks the algorithm signal status as 1.
            if (!m_IsOnLineStatus)
            {
                
                CreateOrOpenFile(m_AlgDir, true);
                //设置算法信号状态
                SetAlgSignalStatus(1);
            }       
            

          

            return m_DesSignals;

        }
        #endregion

        #region clone
        /// <summary>
        /// With a source, the name is the localized text, the shared group count, the source name
        /// and "StatusLine"; the range runs from 0 to the source's maximum coordinate value. The
        /// unit is always cleared, and the signal is added to the result list in both cases.
        /// </summary>
        private StatusLineStatSignal CreateStatusLineStatSignal(Signal inputSignal)
        {


            StatusLineStatSignal sig = new StatusLineStatSignal();


            if (inputSignal != null)
            {
                string signalname = ObdeVio.MultiLanguage.GetText(30115) + m_GroupCount + "_" + inputSignal.GetName() + "_" + GetSignalName();

                sig.ChangeSignalName(signalname);

                sig.InitSignal(inputSignal);

                sig.ChangeMaxMinValue(inputSignal.GetMaxCoordValue(), 0);
            }


            this.InitAttriAndHeader(sig);

            base.InitSignal(sig);

            sig.SetUnit("");
            AddDesSignal(sig);

            return sig;
        }

        /// <summary>
        /// Matches by reference, not by serial number; returns null for a null argument or when no
        /// slot holds that signal.
        /// </summary>
        private StatusLineSignalDeal GetSiganlDeal(Signal sourceSignal)
        {
            StatusLineSignalDeal ret = null;
            if (sourceSignal == null)
            {
                return ret;
            }
            foreach (StatusLineSignalDeal signalDeal in m_lstSourceSignalDeal)
            {
                if (signalDeal.m_SourceSignal == sourceSignal)
                {
                    return signalDeal;
                }
            }

            return ret;

        }



        /// <summary>
        /// Returns the first slot index tagged with dir, or -1 when none is; the combination step
        /// indexes its buffer with these values.
        /// </summary>
        private int GetDirectionIndex(StatusLineDirectionEnum dir)
        {
            for (int i = 0; i < m_lstSourceSignalDeal.Length; i++)
            {
                if (m_lstSourceSignalDeal[i].m_Direction == dir)
                {
                    return i;
                }
            }
            return -1;
        }

        private int GetAnalysisBlockSize()
        {
            return m_Param.m_AnalysisBlockSize;

        }




        /// <summary>
        /// Changing the block size invalidates stored results, so all parameter-dependent signal
        /// files are reset right after.
        /// </summary>
        public void SetAnalysisBlockSize(int blockSize)
        {
            m_Param.m_AnalysisBlockSize = blockSize;

            this.AllParamSignalFileReset();

        }
        /// <summary>
        /// The attribute receives m_Param.Clone() rather than the shared parameter object, and the
        /// signal gets the same analysis block size.
        /// </summary>
        protected override void InitAttriAndHeader(Signal signal)
        {
            base.InitAttriAndHeader(signal);

            StatusLineStatSignal freqSig = signal as StatusLineStatSignal;

            StatusLineAttri attri = freqSig.GetStatusLineStatAttri();
            if (attri == null)
            {
                return;
            }

            attri.m_Param = m_Param.Clone();

            signal.SetAnalysisBlockSize(m_Param.m_AnalysisBlockSize);
        }

        #endregion

        #region 加载保存



        /// <summary>
        /// Child order is FileName, FileSuffix, GroupCount, one StatusLineParam node, then one
        /// SignalDeal node per slot in slot order; LoadDHAlgorithm relies on that order to rebuild
        /// the slots.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {

            //消息头文件
            ExtFun.AddChild(node, "FileName", m_FileName);

            ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);

            ExtFun.AddChild(node, XML_GROUPCOUNT, m_GroupCount);

            XmlElement subNode;

            subNode = node.OwnerDocument.CreateElement("StatusLineParam");
            m_Param.SaveParam(subNode);
            node.AppendChild(subNode);

            for (int i=0;i<m_lstSourceSignalDeal.Length;i++)
            {
                StatusLineSignalDeal signalDeal = m_lstSourceSignalDeal[i];
                subNode = node.OwnerDocument.CreateElement("SignalDeal");
                signalDeal.SaveParam(subNode);
                node.AppendChild(subNode);
                
            }

            base.SaveAlgorithm(node);

        }

        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {

            ObdeVio.ExtFun.GetValue(node, "FileName", ref m_FileName);
            ObdeVio.ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);

            int tmpGroup = 0;

            ObdeVio.ExtFun.GetValue(node,XML_GROUPCOUNT, ref tmpGroup);

            // Keeps the largest group count seen across loaded algorithms, since the counter is
            // static and shared.
            if (tmpGroup > m_GroupCount)
            {
                m_GroupCount = tmpGroup;
            }

            //算法模块参数
            XmlNode paramNode = node.SelectSingleNode("StatusLineParam");

            if (paramNode != null)
            {
                m_Param.LoadParam(paramNode);
            }

            XmlNodeList lstNode = node.SelectNodes("SignalDeal");
            // Slot nodes are applied only when exactly four are present; each is mapped to the
            // slot at the same position, otherwise the current slots stay as they are.
            if (lstNode != null && lstNode.Count == InputSignalCount)
            {
                for (int i=0;i<InputSignalCount;i++)
                {
                    m_lstSourceSignalDeal[i].SetNode(lstNode[i]);
                }
            }

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        #endregion

        #region 切换源信号
        /// <summary>
        /// Each non-empty slot is redirected to the signal whose serial number matches in the
        /// dictionary; unmatched slots keep their old signal.
        /// </summary>
        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {
            base.ReplaceSourceSignalAfterClone(dictionary);

            string serialNumber;
            foreach (StatusLineSignalDeal signalDeal in m_lstSourceSignalDeal)
            {
                if (signalDeal.m_SourceSignal == null)
                {
                    continue;
                }
                serialNumber = signalDeal.m_SourceSignal.GetSerialNumber();
                if (dictionary.ContainsKey(serialNumber))
                {
                    signalDeal.m_SourceSignal = dictionary[serialNumber];
                }

            }


        }


        public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials, List<Signal> signals, ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look, sourceTimeAnalysis, desTimeAnalysis);
        }

        /// <summary>
        /// Slots are cleared and each reloads its signal through the lookup; the existing data file
        /// is then opened rather than created, and the base result is returned.
        /// </summary>
        public override bool RepalceSourceSignalAfterOpenRun(ILookupSignal ifind)
        {
            bool ret = base.RepalceSourceSignalAfterOpenRun(ifind);

            ResetSignalDeal();
            for (int i=0;i<m_lstSourceSignalDeal.Length;i++)
            {
                m_lstSourceSignalDeal[i].LoadSignal(ifind);
            }


            CreateOrOpenFile(m_AlgDir, false);


            return ret;


        }

        /// <summary>
        /// Same rebuild as after opening a run, but slots resolve signals with the time-analysis
        /// queries, and the method returns true whatever the base call did.
        /// </summary>
        public override bool RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);

            ResetSignalDeal();
            for (int i = 0; i < m_lstSourceSignalDeal.Length; i++)
            {
                m_lstSourceSignalDeal[i].LoadSignal(iFind, sourceTimeAnalysis, desTimeAnalysis);
            }

                       
            CreateOrOpenFile(m_AlgDir, false);

            return true;
            
             
        }


        #endregion

        #region clone

        /// <summary>
        /// Slots and parameters are cloned one by one into the new object, which keeps the same
        /// file name and suffix and then opens or creates its file in strDirectory according to
        /// bNew.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam,string strDirectory,bool bNew)
        {
            StatusLineAlgorithm obj = base.Clone(cloneParentGroup, passparam,strDirectory,bNew) as StatusLineAlgorithm;

            for (int i = 0; i < m_lstSourceSignalDeal.Length; i++)
            {
                obj.m_lstSourceSignalDeal[i] = this.m_lstSourceSignalDeal[i].Clone();
            }

            obj.m_Param = this.m_Param.Clone();

            obj.m_FileName = this.m_FileName;
            obj.m_FileSuffix = this.m_FileSuffix;
            // Passing false keeps existing file data while the clone's buffers and window are
            // reset.
            obj.PrepareAlgModule(false, true);
            obj.CreateOrOpenFile(strDirectory, bNew);

            return obj;
        }
        #endregion

        #region 处理模块


        /// <summary>
        /// Every slot gets wrap info with the current block size; online mode passes 10 as the
        /// third value and offline mode 0, and the buffers are emptied.
        /// </summary>
        private void ResetOverlapBlockData()
        {

            int bLkSize = GetAnalysisBlockSize();
            OverlapBlockData blocakData;
            foreach (StatusLineSignalDeal signaldeal in m_lstSourceSignalDeal)
            {
                blocakData = signaldeal.m_BlockData;
                if (m_IsOnLineStatus)
                {
                    blocakData.SetWrapInfo(bLkSize, 0, 10);
                    
                }
                else
                {
                    blocakData.SetWrapInfo(bLkSize, 0, 0);
                    
                }
               
                blocakData.ReSet();


            }

            
        }

        /// <summary>
        /// Sample frequency comes from the first result signal, or defaults to 1000 when none
        /// exists; block buffers and the window are reset before the base preparation runs.
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            float sampleFreq = 1000;
            if (m_DesSignals.Count > 0)
            {
                sampleFreq = m_DesSignals[0].GetSampleFreq();
            }

            ResetOverlapBlockData();
            m_AddWindow.SetAttribute(m_FFTAlgParam.m_WindowParam, GetAnalysisBlockSize(), sampleFreq);

            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);

            ResetOverlapBlockData();

        }

        /// <summary>
        /// The header is written with flag 1 through the algorithm that owns saved data, before the
        /// base class stops sampling.
        /// </summary>
        public override void StopSample()
        {
            StatusLineAlgorithm algClone = GetSaveDataAlgorithm(false) as StatusLineAlgorithm;

            if (algClone != null)
            {

                
                algClone.SaveFileHeader(1);

            }
           

            base.StopSample();


        }
        /// <summary>
        /// Only result signals of the base signal type count; returns true as soon as one of them
        /// stores data.
        /// </summary>
        private bool IsCompositionSignalStoreData()
        {
            bool ret = false;

            foreach (Signal sig in DesSignals)
            {

                if (sig.GetSignalType() != ParamGlobal.SIGNALTYPE_SIGNALBASE)
                {
                    continue;
                }

                if (sig.IsStoreData())
                {
                    ret = true;
                    break;
                }

            }


            return ret;



        }
        /// <summary>
        /// Skipped online, without result signals or without exactly four sources. Base-type result
        /// signals get the data operator attached even when nothing is stored; the file itself is
        /// opened only if one of them stores data.
        /// </summary>
        protected override void CreateOrOpenFile(string strDir,bool bCreate)
        {

            if (m_IsOnLineStatus)
            {
                return;
            }


            if (DesSignals == null)
            {
                return;
            }
            if (DesSignals.Count == 0)
            {
                return;
            }                
            if (SourceSignals.Count != InputSignalCount)
            {
                return;
            }
            for (int i=0;i<DesSignals.Count;i++)
            {
                if (DesSignals[i].GetSignalType() == ParamGlobal.SIGNALTYPE_SIGNALBASE)
                {
                    DesSignals[i].SetDataOperator(m_DataOperator);
                }
                

            }


            if (!IsCompositionSignalStoreData())
            {
                return;
            }
            
            m_DataOperator.OpenFile(strDir, m_FileName, m_FileSuffix, bCreate, true, true);

            // The operator's block size is four times the analysis block size.
            m_DataOperator.SetParam(m_SampleDataCollect, 4 * GetAnalysisBlockSize(), GetInstantBlockSize(), GetSampleFreq(), 1, 0);
          

            // A new file gets a header written with flag 0; an existing file has its header read
            // back.
            if (bCreate)
            {
                SaveFileHeader(0);
            }
            else
            {
                ReadFileHeader();
            }




        }
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }

            if (SourceSignals.Count != InputSignalCount)
            {
                return;
            }
        }


        private void ReadFileHeader()
        {

            if (m_IsOnLineStatus)
            {
                return;
            }
            if (SourceSignals.Count != InputSignalCount)
            {
                return;
            }

        }

        /// <summary>
        /// The base close runs first, then this algorithm's own data operator is closed when
        /// present.
        /// </summary>
        public override void CloseFile()
        {

            base.CloseFile();

            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
            
        }


        /// <summary>
        /// The own data file is deleted before the base class removes its files.
        /// </summary>
        public override void DelAllFile()
        {
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }

            base.DelAllFile();

        }

        /// <summary>
        /// The arguments are ignored; the decision rests only on whether any base-type result
        /// signal stores data, creating a fresh file if so and deleting the file otherwise.
        /// </summary>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            if (IsCompositionSignalStoreData())
            {
                CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {
                m_DataOperator.DelFile();
            }
        }

        public override int GetFileOperatorCount()
        {
            int nOperatorCount = 5;

            return nOperatorCount;
        }

        /// <summary>
        /// Works in place on _aData: optional DC removal when Gezhi is nonzero, then windowing,
        /// then the FFT. Returns false if either array is null, the spectrum array is shorter than
        /// the data, or any step fails. The spectrum is then copied into aSpec using the points per
        /// Gezhi derived from sample frequency and block size.
        /// </summary>
        private bool CalFFT(float fltSampleFreq, float[] _aData, fcomplex[] aSpec)
        {
            if (_aData == null)
                return false;

            if (aSpec == null)
                return false;
            if (aSpec.Length < _aData.Length)
                return false;

            if (ObdeVio.ExtFun.ToInt(m_Param.Gezhi) != 0)
            {
                if (CommonFunc.MoveDC(_aData, _aData.Length) == false)
                {
                    return false;
                }
            }

            if (m_AddWindow.window(_aData, _aData.Length) == false)
                return false;//添加窗函数

            if (m_FFT.fft(_aData.Length, _aData) == false)
                return false;

            int _nPointsPerGeZhi = 0;
            _nPointsPerGeZhi = FFT.GetSeparateCount(fltSampleFreq, GetAnalysisBlockSize(), ObdeVio.ExtFun.ToInt(m_Param.Gezhi));
            m_FFT.SetGeZhiCount(_nPointsPerGeZhi, ObdeVio.ExtFun.ToInt(m_Param.Gezhi) != 0);

            m_FFT.GetSpec(aSpec);

            return true;
        }

        /// <summary>
        /// Unlike IsCompositionSignalStoreData, any result signal counts here regardless of its
        /// type.
        /// </summary>
        protected bool IsStore()
        {
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].IsStoreData())
                {
                    return true;
                }
            }

            return false;
        }



        /// <summary>
        /// Blocks are written through the algorithm that owns saved data; nothing is written when
        /// there is none.
        /// </summary>
        public void SaveData(int nBlockIndex, float[] buffer, int count)
        {

            StatusLineAlgorithm algClone = GetSaveDataAlgorithm(false) as StatusLineAlgorithm;

            if (algClone != null)
            {

                algClone.m_DataOperator.SaveBlockData(nBlockIndex, buffer, count, 0);

            }
        }

        /// <summary>
        /// Processing runs only when a result signal exists, all sources exist and share one sample
        /// frequency, a status is on, and exactly four sources are linked.
        /// </summary>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {

            if (DesSignals.Count == 0)
            {
                return;
            }

            if (!IsExistSourceSignal())
            {
                return;
            }

            if (!IsExistStatusOn())
            {
                return;
            }

            if (!IsAllSourceSignalFreqSame())
            {
                return;
            }

            if (SourceSignals.Count != InputSignalCount)
            {
                return;
            }


            try
            {
                bool bRet = false;

                bool bCheck = false;
                int Numeration;

                // Returns the synchronized read segments of all sources and the numeration that is
                // used for reading and for block indexing.
                List<DATAPOS> lstDataPos = m_ProcessData.GetSyncPos(SourceSignals, out Numeration, out bCheck);

                int nSampleNum = GetAnalysisBlockSize();

                if (lstDataPos.Count == 0)
                {
                    return;
                }

                // The end position is the start of the last segment plus its length; for example,
                // a last segment at 2048 with 512 points gives 2560.
                long nEndPos = lstDataPos[lstDataPos.Count - 1].nTotalDataPos + lstDataPos[lstDataPos.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(Numeration, nEndPos);

                if (m_aSpec.Length < nSampleNum)
                {
                    m_aSpec = new fcomplex[nSampleNum];
                }

                int readCount = 0;
                for (int num = 0; num < lstDataPos.Count; num++)
                {
                    DATAPOS datapos = lstDataPos[num];

                    // Every slot's overlap buffer receives the same segment range; readCount keeps
                    // the value from the last slot, which is taken as the number of complete
                    // blocks ready in every slot.
                    for (int i = 0; i < m_lstSourceSignalDeal.Length; i++)
                    {
                        Signal realSigal = m_lstSourceSignalDeal[i].m_SourceSignal;

                        OverlapBlockData blockData = m_lstSourceSignalDeal[i].m_BlockData;

                        float[] orgData = null;
                        float[] sigData = null;
                        realSigal.ReadSerialDataFromBuffer(Numeration, datapos.nTotalDataPos, datapos.nPerDataCount, ref orgData, ref sigData, false);

                        readCount = blockData.FillData(datapos.nTotalDataPos, orgData, datapos.nPerDataCount, 0);
                    }
                }

                if (readCount < 1)
                {
                    return;
                }

                int nBlockSize = GetAnalysisBlockSize();
                // Block indices start from the first slot's buffer and advance by one per
                // processed block.
                int nStartBlockIndex = m_lstSourceSignalDeal[0].m_BlockData.GetStartBlockIndex();

                int nIdxX = GetDirectionIndex(StatusLineDirectionEnum.X);
                int nIdxY = GetDirectionIndex(StatusLineDirectionEnum.Y);
                int nIdxZ = GetDirectionIndex(StatusLineDirectionEnum.Z);
                int nIdxF = GetDirectionIndex(StatusLineDirectionEnum.F);

                for (int j = 0; j < readCount; j++)
                {
                    // The buffer index follows the order of m_lstSourceSignalDeal. The formula
                    // below picks the X, Y, Z and F slots by their linked direction.
                    float[][] buffer = new float[m_lstSourceSignalDeal.Length][];

                    for (int i = 0; i < m_lstSourceSignalDeal.Length; i++)
                    {
                        StatusLineSignalDeal signalDeal = m_lstSourceSignalDeal[i];

                        List<float[]> lstInterData = signalDeal.m_BlockData.GetProcessBlockData();

                        // fft_Data is the block array itself; CalFFT, GetAmple and CalSpectrum
                        // overwrite it in place, so it ends up holding the amplitude spectrum.
                        float[] fft_Data = lstInterData[j];

                        //计算FFT
                        if (!CalFFT(signalDeal.m_SourceSignal.GetSampleFreq(), fft_Data, m_aSpec))
                        {
                            // A slot whose FFT fails is skipped and its buffer entry stays null.
                            continue;
                        }

                        m_FFT.GetAmple(fft_Data);

                        Spectrum.CalSpectrum(0, fft_Data, nSampleNum, 0, signalDeal.m_SourceSignal.GetSampleFreq(), (int)m_Param.WindowParam);

                        buffer[i] = fft_Data;
                    }

                    float[] orgData_1 = new float[nBlockSize];

                    for (int n = 0; n < nBlockSize; n++)
                    {
                        // Per point, the spectral magnitudes of the X, Y and Z channels
                        // are squared and summed, then the square root is divided by the F
                        // channel's value at the same bin. Example: X=3, Y=4, Z=0, F=2 gives
                        // sqrt(25)/2 = 2.5. A zero force bin yields infinity or NaN, which is
                        // passed on unchanged.
                        float orgdata = buffer[nIdxX][n] * buffer[nIdxX][n] + buffer[nIdxY][n] * buffer[nIdxY][n] + buffer[nIdxZ][n] * buffer[nIdxZ][n];
                        double source = System.Math.Sqrt(orgdata) / buffer[nIdxF][n];
                        // The double result is turned into a float by going through its string
                        // form.
                        orgData_1[n] = ExtFun.ToFloat(source.ToString());
                    }

                    bRet = true;

                    Signal desSignal = DesSignals[0];
                    float[] xData = null;
                    // X values for the block come from the result signal's own axis over
                    // nBlockSize points.
                    desSignal.CalXData(0, nBlockSize, ref xData);
                    int nBlockIndex = desSignal.GetCurrentIndexBaseBlockIndex(Numeration, nStartBlockIndex);
                    desSignal.SaveBlockDataToBuffer(nBlockIndex, nSampleNum, orgData_1, xData, false, false);

                    // The block goes to the file only when some result signal stores data, after
                    // it has already been written to the signal buffer.
                    if (IsStore())
                    {
                        SaveData(nBlockIndex, orgData_1, nSampleNum);
                    }

                    nStartBlockIndex++;
                }

                if (!bRet)
                {
                    return;
                }

                // Data-changed events fire only when at least one block was combined; an exception
                // anywhere above ends the call without firing them.
                for (int i = 0; i < m_DesSignals.Count; i++)
                {
                    m_DesSignals[i].FireDataChangedEvent(false);

                }
            }
            catch (System.Exception ex)
            {

            }



            return;
        }


        #endregion
    }
}
