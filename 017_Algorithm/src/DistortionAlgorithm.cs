/*
 * Computes a distortion percentage, one value per analysis block, from a single source signal, and
 * stores it in one destination distortion signal and optionally in a data file. LinkSignal builds
 * the algorithm around the source, and PrepareAlgModule configures the block wrapper, the window
 * and the total calculator from the shared DistortionParam. UpdateDataSource sends time-series
 * input through overlapping blocks, DC removal, windowing and an FFT; block-serial input is read
 * from the source buffer as it stands. Each block's spectrum is cut to its leading part and
 * reduced to one y and one x value, which SaveData buffers and, when any destination stores data,
 * writes to file. PrepareSample must run before sampling to reset block tracking and open fast
 * storage, and StopSample finalises the file header and length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Runtime.InteropServices;
using ObdeVio;
using TalveDor;
using AnalysisInterface;

namespace Algorithm
{
    /// <summary>
    /// 失真度算法
    /// </summary>
    class DistortionAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// 支持的信号类型
        /// </summary>
        public static int[] SupportSignalType = new int[] { SIGNALTYPE.SIGNAL_DISTORTION };
        /// <summary>
        /// Gathers time samples into blocks of DataCount points with m_nOverlap overlap; configured
        /// in PrepareAlgModule and filled in ProcessTimeSerial.
        /// </summary>
        private OverlapBlockData m_averagefftwrap;
        /// <summary>
        /// Master parameter set. Each destination signal's attribute holds its own clone, so
        /// setters that change a value here must also update the attribute and header copies, as
        /// SetOverlap does.
        /// </summary>
        public DistortionParam m_DistortionParam;
        /// <summary>
        /// 算法相关参数
        /// </summary>
        private FFT m_FFT;
        /// <summary>
        /// 加窗
        /// </summary>
        private AddWindow m_AddWindow;
        /// <summary>
        /// Reduces a spectrum slice to the total that GetYData uses. It is initialised per source
        /// type in InitCalTotalAlg before any block is computed.
        /// </summary>
        private CalTotalValue m_CalTotal;
        #region Function

        /// <summary>
        /// 构造函数
        /// </summary>
        public DistortionAlgorithm()
        {
            m_FFT = new FFT();
            m_CalTotal = new CalTotalValue();
            //失真度算法 类型定义为17
            m_AlgorithmType = ALGTYPE.ALGTYPE_DISTORTION;
            //设置算法源信号类型
            m_ExistSignalTypes.AddRange(SupportSignalType);
            m_DistortionParam = new DistortionParam();
            m_FileSuffix = ".distortion";
            // A new GUID per instance gives each algorithm its own data file name until
            // LoadDHAlgorithm or Clone replaces it.
            m_FileName = Guid.NewGuid().ToString();
            m_averagefftwrap = new OverlapBlockData();
            m_AddWindow = new AddWindow();
    
        }
        /// <summary>
        /// 重写 初始化算法
        /// </summary>
        /// <returns></returns>
        public override bool InitAlgorithm()
        {
            return base.InitAlgorithm();
        }
        /// <summary>
        /// 重写 删除算法中所有文件
        /// </summary>
        public override void DelAllFile()
        {
            // Removes this algorithm's data file first, then lets the base class clean up the
            // rest.
            if (null != m_DataOperator)
            {
                m_DataOperator.DelFile();
            }
            base.DelAllFile();
        }
        /// <summary>
        /// 得到计算数据的方式
        /// </summary>
        /// <returns>0-均值 1-最大值 2-最小值 3-RMS</returns>
        public int GetCalType()
        {
            return m_DistortionParam.m_CalType;
        }
        /// <summary>
        /// 设置计算数据的方式
        /// </summary>
        /// <param name="_CalType">0-均值 1-最大值 2-最小值 3-RMS</param>
        public void SetCalType(int _CalType)
        {
            // The block size is read back after SetCalType, so whatever DataCount holds then is
            // pushed to every destination signal and the signal files are reset.
            m_DistortionParam.SetCalType(_CalType);
            SetAnalysisBlockSize(m_DistortionParam.DataCount);
        }
        /// <summary>
        /// 设置时间计算块 和重叠
        /// </summary>
        /// <param name="nBlockSize"></param>
        private void SetAnalysisBlockSize(int nBlockSize)
        {

            int i;

            // DataCount is updated before the signals, so later PrepareAlgModule calls build
            // blocks and windows of the same size the signals report.
            m_DistortionParam.DataCount = nBlockSize;
            for (i = 0; i < DesSignals.Count; i++)
            {

                DesSignals[i].SetAnalysisBlockSize(nBlockSize);
            }
            AllParamSignalFileReset();

        }

        private void SetOverlap(int nLap)
        {

            m_DistortionParam.m_nOverlap = nLap;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                // Each signal's attribute holds a cloned parameter set and its header a separate
                // copy, so both must be patched to keep them in line with m_DistortionParam.
                DistortionAttri attri = DesSignals[i].GetAttri() as DistortionAttri;
                DistortionHeader pHeader = DesSignals[i].GetHeader() as DistortionHeader;
                if (null != attri)
                {
                    attri.m_param.m_nOverlap = nLap;
                }
                if (null != pHeader)
                {
                    pHeader.m_nOverlap = nLap;
                }
            }
            AllParamSignalFileReset();
        }
        /// <summary>
        /// 重写 改变文件存储换能器 如果存储则进行存储初始化
        /// 如果不存储则删除文件
        /// 由上层UI界面调用
        /// </summary>
        /// <param name="lstSignalSerialNumber">更改状态的信号SerialNumber</param>
        /// <param name="bSaveFile">改变的储存直</param>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {

            // The arguments are not read here; the decision comes from the store flags of all
            // destination signals at the moment of the call.
            if (IsStore())
            {
                CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {
                m_DataOperator.DelFile();
            }
        }
        /// <summary>
        /// 保存算法串
        /// </summary>
        /// <param name="node"></param>
        public override void SaveAlgorithm(XmlElement node)
        {
            // Keys written here are the ones LoadDHAlgorithm reads back, so the file name and
            // suffix survive a save and load and the same data file is reopened.
            ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
            ExtFun.AddChild(node, "FileName", m_FileName);
            m_DistortionParam.SaveParamNode(node);
            base.SaveAlgorithm(node);
        }
        /// <summary>
        /// 装载算法串
        /// </summary>
        /// <param name="node"></param>
        /// <param name="strDirectory"></param>
        /// <param name="bNew"></param>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            ExtFun.GetValue(node, "FileName", ref m_FileName);
            ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);
            m_DistortionParam.LoadParamNode(node);
            // Own fields are restored before the base load runs, so anything the base load
            // triggers already sees the stored file name and parameters.
            base.LoadDHAlgorithm(node, strDirectory, bNew,bOnLine);
        }

        /// <summary>
        /// 重写为了子类相应的克隆方法
        /// </summary>
        /// <param name="parentGroup"></param>
        /// <param name="passparam"></param>
        /// <param name="strDirectory"></param>
        /// <param name="bNew"></param>
        /// <returns></returns>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            DistortionAlgorithm newDistortionAlg = (DistortionAlgorithm)(base.Clone(cloneParentGroup, passparam, strDirectory, bNew));
            // The parameters are cloned so the copy and the original can be changed independently.
            // The file name is shared, and the copy then opens or creates that file in
            // strDirectory.
            newDistortionAlg.m_DistortionParam = this.m_DistortionParam.Clone();
            newDistortionAlg.m_FileName = this.m_FileName;
            newDistortionAlg.m_FileSuffix = this.m_FileSuffix;
            newDistortionAlg.PrepareAlgModule(false, true);
            newDistortionAlg.CreateOrOpenFile(strDirectory, bNew);
            return newDistortionAlg;
        }

        /// <summary>
        /// 初始化算法信号特征参数数据结构和头部数据结构
        /// </summary>
        /// <param name="signal"></param>
        protected override void InitAttriAndHeader(Signal signal)
        {
            base.InitAttriAndHeader(signal);
            DistortionSignal AvgSignal = signal as DistortionSignal;
            if (null == AvgSignal)
            {
                return;
            }
            DistortionAttri attri = AvgSignal.GetDistortionAttri();
            DistortionHeader pHeader = AvgSignal.GetDistortionHeader();

            // A block-serial source dictates block size and overlap, and the flag is set to 0.
            // With no source or any other source type, the flag is 1 and the current DataCount is
            // kept.
            if (SourceSignals.Count > 0 && SourceSignals[0].IsBlcokSerial())
            {
                m_DistortionParam.DataCount = SourceSignals[0].GetAnalysisBlockSize();
                m_DistortionParam.m_nOverlap = SourceSignals[0].GetOverlap();
                m_DistortionParam.isSourceSignalTimeSerial = 0;
            }
            else
            {
                m_DistortionParam.isSourceSignalTimeSerial = 1;
            }

            // The attribute gets its own clone, and the header gets plain copies of block size,
            // calculation type and overlap. The signal's analysis block size is set to match.
            attri.m_param = this.m_DistortionParam.Clone();
            pHeader.DataCount = m_DistortionParam.DataCount;
            pHeader.m_CalType = m_DistortionParam.m_CalType;
            pHeader.m_nOverlap = m_DistortionParam.m_nOverlap;
            AvgSignal.SetAnalysisBlockSize(m_DistortionParam.DataCount);

        }
        /// <summary>
        /// 创建一个信号
        /// </summary>
        /// <param name="_type"></param>
        /// <returns></returns>
        public override Signal CreateSignal(int _type)
        {
            Signal sig = null;
            switch (_type)
            {
                case SIGNALTYPE.SIGNAL_DISTORTION:
                    {
                        // Only the distortion signal type is created; any other type code yields
                        // null.
                        sig = CreateDistortionSignal(null);
                        break;
                    }
            }
            return sig;
        }

        /// <summary>
        /// 创建一个失真度信号
        /// </summary>
        /// <param name="inputSignal"></param>
        /// <returns></returns>
        private DistortionSignal CreateDistortionSignal(Signal inputSignal)
        {
            DistortionSignal avgSignal;
            avgSignal = new DistortionSignal();
            if (null != inputSignal)
            {
                // With an input signal the destination is named after it with the suffix
                // "_Distortion", e.g. "Acc1" becomes "Acc1_Distortion". InitAttriAndHeader runs
                // after InitSignal(inputSignal), so the source's settings are in place first.
                avgSignal.ChangeSignalName(inputSignal.GetName() + "_Distortion");
                avgSignal.InitSignal(inputSignal);
            }
            InitAttriAndHeader(avgSignal);
            base.InitSignal(avgSignal);
            base.AddDesSignal(avgSignal);
            return avgSignal;
        }
        /// <summary>
        /// 根据 给出源信号列表 链接形成目的信号列表
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        public override List<Signal> LinkSignal(params Signal[] sourcesignals)
        {
            // With no sources, the current destination list is returned unchanged and nothing is
            // rebuilt.
            if (null == sourcesignals || sourcesignals.Length == 0)
            {
                return DesSignals;
            }
            // Existing links are cleared first; only the first source is used, and exactly one
            // destination signal is created for it.
            DelAlgorithm();
            AddSourceSignal(sourcesignals[0]);
            CreateDistortionSignal(sourcesignals[0]);
            PrepareAlgModule(false, true);
            // Offline, the signal status is set to 1 and the data file is created; online, no file
            // is opened.
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(1);
                CreateOrOpenFile(m_AlgDir, true);
            }
            return DesSignals;
        }



        /// <summary>
        /// 一次停止过程结束
        /// </summary>
        public override void StopSample()
        {
            // Header and length are finalised through the algorithm that owns the saved data. The
            // header is written with flag 1, where CreateOrOpenFile writes 0 at creation.
            DistortionAlgorithm pDataSaverAlg = GetSaveDataAlgorithm(false) as DistortionAlgorithm;
            if (null != pDataSaverAlg)
            {
                pDataSaverAlg.SaveFileHeader(1);
                pDataSaverAlg.m_DataOperator.ModifyFileLength();
            }

            base.StopSample();
         
        }

       
        /// <summary>
        /// One data file per algorithm, matching the single m_DataOperator.
        /// </summary>
        public override int GetFileOperatorCount()
        {
            return 1;
        }


        /// <summary>
        /// 保存头文件信息
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (null == m_DataOperator)
            {
                return;
            }
            if (null == base.DesSignals)
            {
                return;
            }
            if (DesSignals.Count == 0)
            {
                return;
            }

            // Picks the first destination that is a DistortionSignal; its header type and contents
            // describe the file.
            DistortionSignal source = null;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i] is DistortionSignal)
                {
                    source = DesSignals[i] as DistortionSignal;
                    if (null != source)
                        break;
                }
            }

            FileHeadInfo info = new FileHeadInfo();
            if (!source.IsStoreData())
            {
                return;
            }
            // The file layout is a FileHeadInfo block at offset 0 followed directly by the signal
            // header. ReadFileHeader reads it back in the same order.
            info.SetSignalHeaderSize(1, Marshal.SizeOf(source.GetHeaderType()), bCorectSaveFlag);

            //写文件头
            byte[] buf = ObjectBytesMutualConvert.ObjectToBytes(info);
            m_DataOperator.WriteHeadData(0, buf, 0, buf.Length);

            //信号文件头长度
            byte[] header = ObjectBytesMutualConvert.ObjectToBytes(source.GetHeader());
            m_DataOperator.WriteHeadData(buf.Length, header, 0, header.Length);
        }
        /// <summary>
        /// 读取文件头
        /// </summary>
        private void ReadFileHeader()
        {
            Signal sig;
            byte[] buffer;
            FileHeadInfo inFo;
            int nHeaderSize;
            int nReadSize;
            //信号文件头解析
            SignalHeader header;
            int i;
            if (null == DesSignals)
            {
                return;
            }
            if (DesSignals.Count == 0)
            {
                return;
            }
            sig = DesSignals[0];
            inFo = new FileHeadInfo();
            // Reads a FileHeadInfo-sized block from the start of the file and stops silently if
            // the read is short or the flag check fails, leaving the signal headers unchanged.
            nHeaderSize = Marshal.SizeOf(typeof(FileHeadInfo));
            buffer = new byte[nHeaderSize];
            nReadSize = m_DataOperator.ReadHeadData(buffer, 0, buffer.Length);

            if (nReadSize != nHeaderSize)
            {
                return;
            }
            inFo = ObjectBytesMutualConvert.BytesToObject(buffer, 0, buffer.Length, inFo.GetType()) as FileHeadInfo;
            if (null == inFo || !inFo.IsFlagCorrect())
            {
                return;
            }

            int nSigHeadSize = inFo.GetSignalHeaderSize();
            byte[] buff = new byte[nSigHeadSize];
            // The signal header starts at the offset given by the head info, and its length comes
            // from the size recorded when it was saved.
            nReadSize = m_DataOperator.ReadHeadData(buff, inFo.GetHeadInfoSize(), buff.Length);
            if (nReadSize != buff.Length)
            {
                return;
            }
            header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(buff, 0, buff.Length, sig.GetHeaderType());

            //设置信号头
            for (i = 0; i < DesSignals.Count; i++)
            {
                // The one header read from file is applied to every destination signal.
                DesSignals[i].SetHeader(header);
            }

        }
        /// <summary>
        /// 创建或打开文件
        /// </summary>
        /// <param name="strDir"></param>
        /// <param name="bCreate"></param>
        protected override void CreateOrOpenFile(string strDir, bool bCreate)
        {
            // Files are only used offline, with at least one destination and at least one
            // destination storing data.
            if (m_IsOnLineStatus) return;
            if (DesSignals == null)
                return;
            if (DesSignals.Count == 0)
                return;
            if (!IsStore())
                return;

            this.m_DataOperator.SetParam(m_SampleDataCollect, 4, GetInstantBlockSize(), this.GetSampleFreq(), 1, 0);
            m_DataOperator.OpenFile(strDir, m_FileName, m_FileSuffix, bCreate, false, true);
            // An existing file has its header read back into the signals, and a new file gets a
            // fresh header with flag 0.
            if (!bCreate) ReadFileHeader();
            else SaveFileHeader(0);

            for (int i = 0; i < DesSignals.Count; i++)
            {
                Signal st = DesSignals[i];
                if (null == st)
                    continue;
                // Each destination writes and reads through the same operator, so closing or
                // deleting it affects all of them.
                st.SetDataOperator(m_DataOperator);
            }
        }


        /// <summary>
        /// 如果所有算法串中的信号状态都是OFF，则不存储数据
        /// </summary>
        /// <returns></returns>
        private bool IsStore()
        {
            int i;
            // Returns true as soon as any destination stores data, and false for an empty list.
            for (i = 0; i < base.DesSignals.Count; i++)
            {
                if (base.DesSignals[i].IsStoreData())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 采样前的准备工作 sampleinfo 是上一个停止过程里的参数
        /// </summary>
        /// <param name="sampleinfo">上一个停止过程里的参数</param>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);

            DistortionAlgorithm pDataSaverAlg = GetSaveDataAlgorithm(false) as DistortionAlgorithm;

            //设置快速存储的存储区间
            if (null != pDataSaverAlg)
            {

                // Fast storage is opened on the saver algorithm, sized by the byte count taken
                // from the previous stop's sample info.
                pDataSaverAlg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
            // -1 means no block is processed yet, so ProcessBlockData starts from block 0 in the
            // new run.
            m_nStartBlockIndex = -1;
        }
        /// <summary>
        /// 准备算法计算前的参数，步骤为：
        /// 1，加窗参数准备  2，重叠参数准备 即：创建块数据和创建窗
        /// </summary>
        /// <param name="bDelFileData"></param>
        /// <param name="bResetSignal"></param>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // The last argument is 1 online and 0 offline, so the wrapper knows the mode.
            m_averagefftwrap.SetWrapInfo(m_DistortionParam.DataCount, m_DistortionParam.m_nOverlap, m_IsOnLineStatus == true ? 1 : 0);

            // 1000 is used as sample rate only when there is no destination signal to read it
            // from.
            float SampleFreq = 1000;
            if (DesSignals.Count != 0)
                SampleFreq = DesSignals[0].GetSampleFreq();
            // The window length equals DataCount, the same length as the blocks coming from
            // m_averagefftwrap.
            m_AddWindow.SetAttribute(m_DistortionParam.m_WindowParam, m_DistortionParam.DataCount, SampleFreq);

            if (bDelFileData)
            {
                m_DataOperator.ClearData();
            }
            // The total calculator is set up after the window and wrapper, and before the base
            // preparation.
            InitCalTotalAlg();
            base.PrepareAlgModule(bDelFileData, bResetSignal);

        }

        private void InitCalTotalAlg()
        {
            if (base.SourceSignals.Count <= 0)
            {
                return;
            }
            object objSPType;
            object objWindTye;
            int nSpType, nWindType;
            nSpType = nWindType = 0;
            objWindTye = null;
            objSPType = null;
            // A time-series source uses fixed settings (0, 3). A block source passes its own
            // "SpectrumType" and "WinType" parameters, each falling back to 0 when the source does
            // not supply it. Other source types leave m_CalTotal unchanged.
            if (base.SourceSignals[0].IsTimeSerial())
            {
                m_CalTotal.Init(true, 0, 3);
            }
            else if (base.SourceSignals[0].IsBlcokSerial())
            {
                if (base.SourceSignals[0].GetParamValue("SpectrumType", null, out objSPType))
                {
                    nSpType = (int)objSPType;
                }
                if (base.SourceSignals[0].GetParamValue("WinType", null, out objWindTye))
                {
                    nWindType = (int)objWindTye;
                }
                m_CalTotal.Init(true, nSpType, nWindType);
            }
        }
        /// <summary>
        /// 保存计算数据
        /// </summary>
        /// <param name="nBlockIndex"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public long SaveFileData(int nBlockIndex, int nPerChnCount, byte[] buffer)
        {
            // Writes go through the saver algorithm's operator. The result is 0 when there is no
            // saver, otherwise what SaveStatData returns.
            DistortionAlgorithm pDataAlg = GetSaveDataAlgorithm(false) as DistortionAlgorithm;
            if (null == pDataAlg)
            {
                return 0;
            }

            return pDataAlg.m_DataOperator.SaveStatData(nBlockIndex, nPerChnCount, buffer);
        }

        /// <summary>
        /// 更改数据源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {

            // Nothing is done unless a source is linked and at least one signal status is on.
            if (!IsExistSourceSignal() || !IsExistStatusOn())
            {
                return;
            }
            try
            {
                bool bSend=false;
                // The branch is chosen by the type of the signal that raised the event, not by the
                // linked source.
                if (args.datachangesignal.IsTimeSerial())
                {
                    bSend = ProcessTimeSerial();
                }
                else if (args.datachangesignal.IsBlcokSerial())//块信号
                {
                    bSend = ProcessBlockData();
                }
                // Listeners are notified only when at least one new value was produced.
                if (bSend)
                {
                    for (int i = 0, nCount = DesSignals.Count; i < nCount; i++)
                    {
                        DesSignals[i].FireDataChangedEvent(false);
                    }
                }

            }
            catch (Exception ex)
            {
                // Exceptions are logged at Warn level and not rethrown, so a failed block does not
                // propagate to the signal that raised the event.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Warn);
            }
        }
        /// <summary>
        /// 处理时间序列
        /// </summary>
        /// <returns></returns>
        private bool ProcessTimeSerial()
        {
            Signal processSignal = base.SourceSignals[0];
            float[] buf = null;
            int nInstantIndex;
            List<DATAPOS> posList;
            bool bGetSignalData, bTimeFull;
            int nFillLen = 0;
            bTimeFull = false;
            bool bCal = false;
            bool bHaveBlock = false;
            float yData;
            int nBlockCount, nStartIndex;
            List<float[]> procList;
            float[] procbuff = null;
            float xData;
            // Fetches the source data not yet processed, with position records for each segment in
            // buf.
            bGetSignalData = m_ProcessData.GetProcessData(processSignal, ref buf, 0, out nInstantIndex, out posList, out bTimeFull, false);
            if (!bGetSignalData)
                return false;
            // The end position is the last segment's start plus its length. For example, start
            // 4096 with 1024 points gives 5120, which is handed to SetPosCount.
            long nEnd = posList[posList.Count - 1].nTotalDataPos + posList[posList.Count - 1].nPerDataCount;
            m_ProcessData.SetPosCount(nInstantIndex, nEnd);
            nFillLen = 0;
            //将buf里数据加到overlapwrap
            for (int i = 0; i < posList.Count; i++)
            {
                // Each segment is appended at its absolute position. nFillLen is its offset inside
                // buf, so segments of 1024 and 512 points start at 0 and 1024.
                nBlockCount = m_averagefftwrap.FillData(posList[i].nTotalDataPos, buf, posList[i].nPerDataCount, nFillLen);
                nFillLen += (int)posList[i].nPerDataCount;
                if (0 == nBlockCount)
                    continue;
                bHaveBlock = true;
                nStartIndex = m_averagefftwrap.GetStartBlockIndex();
                procList = m_averagefftwrap.GetProcessBlockData();
                // Block indices run consecutively from the wrapper's start index, so each
                // completed block is computed and saved under its own index. A block whose
                // calculation fails is skipped without stopping the rest.
                for (int j = 0; j < nBlockCount; j++, nStartIndex++)
                {
                    procbuff = procList[j];
                    yData = 0.0f;

                    xData = 0;
                    bCal = CalDistortion(processSignal.GetSampleFreq(), procbuff, nInstantIndex, nStartIndex, m_DistortionParam.DataCount, out yData, out xData);
                    if (!bCal)
                        continue;
                    SaveData(nInstantIndex, nStartIndex, yData, xData);

                }
            }

            return bHaveBlock;
        }

        /// <summary>
        /// 计算失真度
        /// </summary>
        /// <param name="fltSampleFreq">采样率</param>
        /// <param name="_yData">时间信号扩大后振动加速度时域信号</param>
        /// <returns></returns>
        private bool CalDistortion(float fltSampleFreq, float[] _yData, int nInstantIndex, int nBlockIndex, int nAnalysisFFTBlockSize, out float yData, out float xData)
        {

            int nStart;
            DistortionSignal signal;
            float[] yTemp;
            xData = 0;
            yData = 0;
            if (null == _yData)
            {

                return false;
            }
            // Each step works on the block in place: DC removal, windowing, FFT, then amplitude.
            // Any step that returns false drops the block.
            if (false == CommonFunc.MoveDC(_yData, _yData.Length))
            {
                return false;
            }

            if (false == m_AddWindow.window(_yData, _yData.Length))
            {
                
                return false;
            }
              
            if (m_FFT.fft(_yData.Length, _yData) == false)
            {
                
                return false;
            }
            // The count passed to m_FFT before GetAmple is derived from the sample rate and
            // DataCount.
            nStart = FFT.GetSeparateCount(fltSampleFreq, m_DistortionParam.DataCount, 0.1f);
            m_FFT.SetGeZhiCount(nStart, true);
            m_FFT.GetAmple(_yData);
            signal = DesSignals[0] as DistortionSignal;
            Spectrum.CalSpectrum(0, _yData, nAnalysisFFTBlockSize, 0, signal.GetSampleFreq(), (int)m_DistortionParam.m_WindowParam.m_nWinType);
            if (null == signal)
            {
                return true;
            }
           
            // Only the leading part of the amplitude spectrum is kept (see GetNeedData) before it
            // is reduced to a single y value and the block's x value.
            GetNeedData(_yData, out yTemp);
            yData = GetYData(yTemp);
            xData = GetXData(nBlockIndex);
            return true;
        }

        private float GetYData(float[] yTemp)
        {
            float value1 = 0;
            if (null == yTemp)
            {
                return value1;
            }
            // The result is the square root of the total squared minus the peak squared, divided
            // by the peak, times 100. For example, total 5 and peak 4 give sqrt(25 - 16) / 4 * 100
            // = 75.
            float value2 = m_CalTotal.Cal(0, yTemp.Length - 1, yTemp, false, 2e-05, 1);
            float value3 = yTemp.Max();
            value1 = (float)(System.Math.Sqrt(System.Math.Abs(System.Math.Pow(value2, 2) - System.Math.Pow(value3, 2))) / value3) * 100;
            return value1;
        }

        /// <summary>
        /// 由于压缩需要确定时间块大小与显示块大小的比例关系,由于要保证数据不越界，所以做了试验，以确定这个比例
        /// </summary>
        /// <param name="yData"></param>
        /// <param name="yTemp"></param>
        private void GetNeedData(float[] yData, out float[] yTemp)
        {
            if (null == yData)
            {
                yTemp = new float[0];
                return;
            }

            int nCount;
            // Keeps Length / 2.56 + 1 points, truncated. For example, 1024 points give 400 + 1 =
            // 401 copied from index 0.
            nCount = (int)(yData.Length / 2.56) + 1;
            yTemp = new float[nCount];
             
            Array.Copy(yData, 0, yTemp, 0, yTemp.Length);
            
            
            return;
        }

        private float GetXData(int nBlockIndex)
        {
            DistortionSignal signal = DesSignals[0] as DistortionSignal;
            float[] value = null;
            if (signal == null)
            {
                return 0;
            }
            // CalXData fills value for one block starting at nBlockIndex, and its first element is
            // that block's x value.
            signal.CalXData(nBlockIndex, 1, ref value);

            return value[0];
        }

        /// <summary>
        /// 保存计算数据
        /// </summary>
        /// <param name="nBlockIndex"></param>
        /// <param name="fltValue"></param>
        private void SaveData(int nInstantIndex, int nBlockIndex, float yData, float xData)
        {
            DistortionSignal signal = DesSignals[0] as DistortionSignal;
            // The block index is mapped to a position in the signal. The same position is used for
            // the in-memory buffer and for the file record, so the two stay aligned.
            int nPos = signal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);

            signal.SaveStatDataToBuffer(nInstantIndex, nPos, yData, xData, null, false);
            if (IsStore())
            {
                float[] fltBuffer = new float[1];

                fltBuffer[0] = yData;
                // When storing, only the y value is written to file, as one float converted to
                // bytes.
                byte[] btTemp = ConvertfloatTobyte(fltBuffer, fltBuffer.Length, 0);
                SaveFileData(nPos, 1, btTemp);
            }
        }
        /// <summary>
        /// Index of the last source block already processed, carried between calls; -1 before the
        /// first block.
        /// </summary>
        private int m_nStartBlockIndex;
        /// <summary>
        /// 处理块数据
        /// </summary>
        /// <returns></returns>
        private bool ProcessBlockData()
        {
            Signal sourceSignal;
            float[] yData = null;
            float[] xData = null;
            float[] yTemp;
            float yValue, xValue;
            int nMaxBlockSize, nMaxBufBlockIndex;
            int nBlockIndex;
            int nProcessCount;
            sourceSignal = SourceSignals[0];
            nMaxBufBlockIndex = sourceSignal.GetBufferMaxBlockIndex();
            nMaxBlockSize = sourceSignal.GetBlockBufferBlockSize();
            if (m_IsOnLineStatus)
            {
                // Online, only the newest buffered block is processed. Offline, every block after
                // the last handled one is processed, e.g. last 3 and buffer max 5 give blocks 4
                // and 5.
                m_nStartBlockIndex = nMaxBufBlockIndex - 1;
            }
            nProcessCount = 0;
            for (nBlockIndex = m_nStartBlockIndex + 1; nBlockIndex <= nMaxBufBlockIndex; nBlockIndex++)
            {
                // Negative indices, which occur when the buffer holds no block yet, are skipped.
                if (nBlockIndex < 0)
                {
                    continue;
                }
                sourceSignal.ReadBlockDataFromBuffer(nBlockIndex, 0, nMaxBlockSize, ref yData, ref xData);

                // A read that returns no x or no y points is skipped and does not count as
                // processed.
                if (xData.Length == 0)
                {
                    continue;
                }
                if (yData.Length == 0)
                {
                    continue;
                }
                nProcessCount++;

                // Block data is reduced as read, with no DC removal, window or FFT in this path.
                // The block is also saved with instant index 0.
                GetNeedData(yData, out yTemp);
                yValue = GetYData(yTemp);
                // Cleared so the next ReadBlockDataFromBuffer fills the array by ref from scratch.
                yData = null;
                // The x value comes from nBlockIndex, so every block processed in one call gets
                // its own x.
                xValue = GetXData(nBlockIndex);
                SaveData(0, nBlockIndex, yValue, xValue);
            }
            // The marker advances to the buffer maximum even when blocks were skipped, so they are
            // not retried.
            m_nStartBlockIndex = nMaxBufBlockIndex;
            return nProcessCount > 0;
        }

        /// <summary>
        /// 关于文件操作
        /// </summary>
        public override void CloseFile()
        {
            // The base class closes its files before this algorithm's data operator is closed.
            base.CloseFile();
            if (null != m_DataOperator)
            {
                m_DataOperator.CloseFile();
            }
        }
    
        /// <summary>
        /// 信号时间量改变处理函数
        /// 存储需要重新
        /// </summary>
        /// <param name="signal"></param>
        protected override void signal_EventAnalysisBlockSizeChanged(object sender, SignalEventArgs e)
        {
            // Only changes on the linked source matter. Time-series and block sources both copy
            // the source's block size and overlap, and other types return without reset.
            if (IsExistSourceSignal(e.datachangesignal))
            {
                if (SourceSignals[0].GetSignalType() == SIGNALTYPE.SIGNAL_TIMESERIAL)
                {
                    SetAnalysisBlockSize(SourceSignals[0].GetAnalysisBlockSize());
                    SetOverlap(SourceSignals[0].GetOverlap());
                }
                else if (SourceSignals[0].GetSignalType() == SIGNALTYPE.SIGNAL_BLOCK)
                {
                    SetAnalysisBlockSize(SourceSignals[0].GetAnalysisBlockSize());
                    SetOverlap(SourceSignals[0].GetOverlap());

                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
            AllParamSignalFileReset();
        }
        #endregion
    }
}
