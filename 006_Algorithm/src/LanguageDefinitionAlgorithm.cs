/*
 * Computes one value per analysis block from a pair of source signals, a sound signal and a noise
 * signal, and publishes the values as a single destination signal that can also be stored in a
 * file. LinkSignal connects exactly two sources and builds the destination. PrepareAlg sizes the
 * two OverlapBlockData buffers and configures the calculator. UpdateDataSource, called with
 * DataChangedEventArgs, fills both buffers from the same synchronized positions and hands each
 * block pair to LanguageDefinitionAlg.CalResult. Parameters, file name and suffix round-trip
 * through XML, and PrepareSample and StopSample bracket acquisition around the fast-save file of
 * the save-data algorithm.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeVio;
using System.Xml;
using System.Runtime.InteropServices;

namespace Algorithm
{
    public class LanguageDefinitionAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Number of sources LinkSignal and UpdateDataSource require: index 0 is read as the sound
        /// signal and index 1 as the noise signal.
        /// </summary>
        public const int SourceSignalCount = 2;
        /// <summary>
        /// Calculator that PrepareAlg configures with sample rate, block size, window, averaging
        /// and frequency band; it takes one sound/noise block pair per CalResult call.
        /// </summary>
        private LanguageDefinitionAlg m_Alg;

        //对声音、噪声按计算块大小填充数据块
        private OverlapBlockData m_SoundBlockData;
        /// <summary>
        /// Both buffers get the same wrap info and are written at the same positions, so block k of
        /// the sound buffer pairs with block k of the noise buffer.
        /// </summary>
        private OverlapBlockData m_NoiseBlockData;

        /// <summary>
        /// Public so LanguageDefinitionGroup can replace it with a clone of its template right
        /// after construction.
        /// </summary>
        public LanguageDefinitionParam m_AlgParam;
        public LanguageDefinitionAlgorithm()
        {
            m_AlgParam = new LanguageDefinitionParam();
            m_Alg = new LanguageDefinitionAlg();
            m_SoundBlockData = new OverlapBlockData();
            m_NoiseBlockData = new OverlapBlockData();
            // Type 5 is the value LanguageDefinitionGroup.CreateDHAlgorithm checks for, so the
            // group builds this class only for that type.
            m_AlgorithmType = 5;
            m_ExistSignalTypes.Add(116);

            // A fresh GUID gives each new instance its own data file name; LoadDHAlgorithm and
            // Clone overwrite it.
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".langu";
        }

        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // Reads back the values SaveAlgorithm writes under the same element names.
            ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);
            ExtFun.GetValue(node, "FileName", ref m_FileName);
            // The parameter element is optional; without it m_AlgParam keeps its current values.
            XmlNode eleCNode = node.SelectSingleNode("LanguageDefinitionParam");
            if (eleCNode != null)
            {
                m_AlgParam.LoadParam(eleCNode);
            }
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        public override void SaveAlgorithm(XmlElement node)
        {
            //保存文件名
            ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
            ExtFun.AddChild(node, "FileName", m_FileName);
            // The child element name LanguageDefinitionParam is the one LoadDHAlgorithm and
            // LanguageDefinitionGroup.LoadGroup look for.
            XmlElement eleCNode = node.OwnerDocument.CreateElement("LanguageDefinitionParam");
            m_AlgParam.SaveParam(eleCNode);
            node.AppendChild(eleCNode);
            base.SaveAlgorithm(node);
        }

        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, String strDirectory, bool bNew)
        {
            // base.Clone builds the copy; its parameters, file name and suffix are then taken from
            // this instance, so the clone uses the same file name inside strDirectory.
            LanguageDefinitionAlgorithm psAlg = base.Clone(cloneParentGroup, passparam, strDirectory, bNew) as LanguageDefinitionAlgorithm;
            psAlg.m_AlgParam = this.m_AlgParam.Clone();
            psAlg.m_FileName = this.m_FileName;
            psAlg.m_FileSuffix = this.m_FileSuffix;
            // Preparing after the copy makes buffers and calculator follow the cloned parameters;
            // the file is then created when bNew is true or its header read otherwise.
            psAlg.PrepareAlgModule(false, true);
            psAlg.CreateOrOpenFile(strDirectory, bNew);
            return psAlg;
        }

        public override Signal CreateSignal(int _type)
        {
            Signal result = null;
            // The requested type is not consulted, and with no sources the name falls back to
            // plain "AI".
            result = CreateLanguageDefinitionSignal(null);
            return result;
        }

        private Signal CreateLanguageDefinitionSignal(Signal[] sourcesignals)
        {
            Signal _Signal = new LanguageDefinitionSignal();
            
            String psSignalName = "AI";            
            string strSourceName = string.Empty;
            if (sourcesignals != null && sourcesignals.Length > 0)
            {
                // Each source name is followed by "_" and then "AI" is appended: sources "Mic" and
                // "Bg" give "Mic_Bg_AI".
                foreach (Signal signal in sourcesignals)
                {
                    strSourceName = strSourceName + signal.GetName() + "_";
                }
                strSourceName += psSignalName;
            }
            else
            {
                strSourceName = psSignalName;
            }
            _Signal.ChangeSignalName(strSourceName);
            if (sourcesignals != null && sourcesignals.Length > 0)
            {
                // Only the first source, the sound signal, initializes the destination.
                _Signal.InitSignal(sourcesignals[0]);
            }

            // The InitAttriAndHeader override below also records the analysis block size on the
            // new signal before InitSignal and AddDesSignal run.
            InitAttriAndHeader(_Signal);
            InitSignal(_Signal);
            AddDesSignal(_Signal);
            return _Signal;
        }

        #region 图谱定义算法计算主方法
        public override List<Signal> LinkSignal(params Signal[] sourcesignals)
        {
            //传入数据检查
            if (sourcesignals == null || sourcesignals.Length != SourceSignalCount)
                return m_DesSignals;
            // DelAlgorithm is called before the new sources are added, so each call starts from a
            // fresh link.
            DelAlgorithm();
            foreach (Signal signal in sourcesignals)
            {
                AddSourceSignal(signal);
            }
            //准备目标信号
            CreateLanguageDefinitionSignal(sourcesignals);            
            // Passing false keeps existing file data (no ClearData); true is passed on to the base
            // as the signal reset flag.
            PrepareAlgModule(false, true);
            // 回放或者分析时的处理
            if (!m_IsOnLineStatus)
            {
                // In playback or analysis a new file is created under m_AlgDir right away; online,
                // CreateOrOpenFile would return without doing anything.
                SetAlgSignalStatus(1);
                CreateOrOpenFile(m_AlgDir, true);
            }
            return m_DesSignals;
        }

        /// <summary>
        /// 获取算法运算块大小
        /// </summary>
        /// <returns></returns>
        private int GetAnalysisBlockSize()
        {
            // The block length is the sample rate truncated to int, so each block spans about one
            // second: 51200 Hz gives 51200 samples and 44100.7 Hz gives 44100.
            return (int)GetSampleFreq();
        }

        private void PrepareAlg()
        {
            int nBlockSize = GetAnalysisBlockSize();
            float fSampleFreq = GetSampleFreq();
            //设置数据块填充模块的块大小
            if (m_IsOnLineStatus)
            {
                // Online and offline differ only in the third SetWrapInfo argument, 1 online and 0
                // offline; the second argument is 0 in both.
                m_SoundBlockData.SetWrapInfo(nBlockSize, 0, 1);
                m_NoiseBlockData.SetWrapInfo(nBlockSize, 0, 1);
            }
            else
            {
                m_SoundBlockData.SetWrapInfo(nBlockSize, 0, 0);
                m_NoiseBlockData.SetWrapInfo(nBlockSize, 0, 0);
            }
            // Both buffers are reset so samples from an earlier run or setting never mix into the
            // first new block.
            m_SoundBlockData.ReSet();
            m_NoiseBlockData.ReSet();
            m_Alg.SetParam(fSampleFreq, nBlockSize, m_AlgParam.m_WinType, m_AlgParam.m_AverageType, m_AlgParam.m_StartFreq,
                m_AlgParam.m_EndFreq);
        }

        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Buffers and calculator are reconfigured before any file data is cleared and before
            // the base preparation runs.
            PrepareAlg();
            if (bDelFileData)
                m_DataOperator.ClearData();
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }
        #endregion

        #region 采集状态处理方法
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            // Runs after base.PrepareSample, resetting buffers and calculator for the new
            // acquisition.
            PrepareAlg();
            // The fast-save file belongs to the algorithm GetSaveDataAlgorithm returns, not
            // necessarily this one, and is sized from m_NumberOfBytesToMap.
            LanguageDefinitionAlgorithm savedataAlg = GetSaveDataAlgorithm(false) as LanguageDefinitionAlgorithm;
            if (savedataAlg != null)
            {
                savedataAlg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }

        public override void StopSample()
        {
            LanguageDefinitionAlgorithm savedataAlg = GetSaveDataAlgorithm(false) as LanguageDefinitionAlgorithm;
            if (savedataAlg != null)
            {
                // The file length is fixed up before base.StopSample runs.
                savedataAlg.m_DataOperator.ModifyFileLength();
            }
            base.StopSample();
        }

        protected override void InitAttriAndHeader(Signal signal)
        {
            if (signal == null)
                return;
            base.InitAttriAndHeader(signal);
            // The block size recorded on the signal is the same value PrepareAlg gives the buffers
            // and the calculator.
            signal.SetAnalysisBlockSize(GetAnalysisBlockSize());
        }

        #endregion

        #region 文件操作
        public override int GetFileOperatorCount()
        {
            // One data operator: the single m_DataOperator file.
            return 1;
        }

        private bool IsStoreData()
        {
            // True as soon as any destination stores data; false when there are no destinations.
            bool bResult = false;
            foreach (Signal desSignal in DesSignals)
            {
                if (desSignal.IsStoreData())
                {
                    bResult = true;
                    break;
                }
            }
            return bResult;
        }

        #region 在线算法数据链路处理部分
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Requires existing sources, an active status and equal sample rates, since one block
            // size and one time scale serve both signals.
            if (!IsExistSourceSignal() || !IsExistStatusOn() || !IsAllSourceSignalFreqSame())
                return;
            if (SourceSignals.Count != SourceSignalCount)
                return;
            try
            {
                float[] ldataLeap;
                float[] ldataParts;

                // 获取当前信号的起始指针和数据长度
                int iSerialNumber = 0;
                bool bDataReset;
                // GetSyncPos returns segments that are available for all sources at once, together
                // with the serial number of the data run.
                List<DATAPOS> posInfoList = m_ProcessData.GetSyncPos(SourceSignals, out iSerialNumber, out bDataReset);
                if (posInfoList.Count == 0)
                    return;
                //-----------判断算法数据链路状态，设置可用数据边界
                long lBoundPos = posInfoList[posInfoList.Count - 1].nTotalDataPos + posInfoList[posInfoList.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(iSerialNumber, lBoundPos);

                //根据更新的数据长度，读取声源数据，填充到数据池
                int iLength = 0;
                for (int index = 0; index < posInfoList.Count; index++)
                {
                    DATAPOS dataPosInfo = posInfoList[index];
                    ldataLeap = null;
                    ldataParts = null;
                    // Each segment is read from source 0 into the sound buffer and then from
                    // source 1 into the noise buffer, with the same position and count, so blocks
                    // stay aligned.
                    Signal tSignal = SourceSignals[0];
                    tSignal.ReadSerialDataFromBuffer(iSerialNumber, dataPosInfo.nTotalDataPos, dataPosInfo.nPerDataCount, ref ldataLeap, ref ldataParts, false);
                    iLength = m_SoundBlockData.FillData(dataPosInfo.nTotalDataPos, ldataLeap, dataPosInfo.nPerDataCount, 0);

                    //根据更新的数据长度，读取噪声数据，填充到数据池
                    tSignal = SourceSignals[1];
                    tSignal.ReadSerialDataFromBuffer(iSerialNumber, dataPosInfo.nTotalDataPos, dataPosInfo.nPerDataCount, ref ldataLeap, ref ldataParts, false);
                    // iLength keeps the value from the last FillData call, on the noise buffer,
                    // and the block loop below uses it as the count of ready block pairs.
                    iLength = m_NoiseBlockData.FillData(dataPosInfo.nTotalDataPos, ldataLeap, dataPosInfo.nPerDataCount, 0);
                }

                //声音和噪声信号都至少有一个运算块数据才能进行一次语言清晰度的运算
                if (iLength < 1)
                    return;
                LanguageDefinitionAlgorithm savedataAlg = GetSaveDataAlgorithm(false) as LanguageDefinitionAlgorithm;
                int nBlockSize = GetAnalysisBlockSize();
                float fSampleFreq = GetSampleFreq();
                // Index of the first ready block; it drives both the timestamps and the output
                // slot, and advances by one per block.
                int nStartBlockIndex = m_SoundBlockData.GetStartBlockIndex();
                Signal desSignal = DesSignals[0];
                List<float[]> soundDataBlocks = m_SoundBlockData.GetProcessBlockData();
                List<float[]> noiseDataBlocks = m_NoiseBlockData.GetProcessBlockData();
                //对每个块数据进行计算
                for (int index = 0; index < iLength; index++)
                {
                    float[] sData = soundDataBlocks[index];
                    float[] nData = noiseDataBlocks[index];
                    // Time at the end of the block, (1 + index) * blockSize / rate, multiplied in
                    // long before the division; with block size equal to the rate, index 9 gives
                    // 10 * 51200 / 51200 = 10 s.
                    float blockTime = (1L + nStartBlockIndex) * nBlockSize / fSampleFreq;
                    float fDataSA = m_Alg.CalResult(sData, nData);
                    int iCurrentIndex = 0;
                    // 从数据池获取数据的时标，计算得应该保存的数据索引 
                    iCurrentIndex = desSignal.GetCurrentIndexBaseBlockIndex(iSerialNumber, nStartBlockIndex);
                    //保存显示数据到数据池
                    desSignal.SaveStatDataToBuffer(iSerialNumber, iCurrentIndex, fDataSA, blockTime, null, false);
                    // 根据实例标志判断是否需要保存文件
                    if (savedataAlg != null && IsStoreData())
                    {
                        // One float becomes 4 bytes, matching the record size 4 that
                        // CreateOrOpenFile sets.
                        byte[] data = BitConverter.GetBytes(fDataSA);
                        savedataAlg.m_DataOperator.SaveStatData(iCurrentIndex, 1, data);
                    }
                    nStartBlockIndex++;
                    // Listeners are notified once per computed block.
                    desSignal.FireDataChangedEvent(false);
                }
            }
            catch
            {

            }
        }

        #endregion

        protected void DelFile(int nSignalType)
        {
            // Online the file is left in place.
            if (m_IsOnLineStatus)
                return;
            m_DataOperator.DelFile();
        }

        private void ReadFileHeader()
        {
            SourceDataOperator sourceFile = m_DataOperator;
            if (sourceFile == null || DesSignals.Count == 0)
                return;
            Signal desSignal = DesSignals[0];
            if (desSignal == null || !desSignal.IsStoreData())
                return;
            FileHeadInfo SourceHeadDataNew = new FileHeadInfo();

            // The header info size comes from the marshalled FileHeadInfo layout, the same layout
            // SaveFileHeader writes at offset 0.
            int nStructSize = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] buf1 = new byte[nStructSize];
            sourceFile.ReadHeadData(buf1, 0, buf1.Length);

            SourceHeadDataNew = ObjectBytesMutualConvert.BytesToObject(buf1, 0, buf1.Length,
                SourceHeadDataNew.GetType()) as FileHeadInfo;

            // Only a header whose flag checks out is applied; otherwise the signal keeps its
            // current header.
            if (SourceHeadDataNew != null && SourceHeadDataNew.IsFlagCorrect())
            {
                byte[] buf2 = new byte[SourceHeadDataNew.GetSignalHeaderSize()];
                // The signal header starts at GetHeadInfoSize(), and its length is taken from the
                // stored header info.
                sourceFile.ReadHeadData(buf2, SourceHeadDataNew.GetHeadInfoSize(), buf2.Length);

                SignalHeader nSignalHeaderDataNew = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(buf2, 0, buf2.Length,
                    desSignal.GetHeaderType());
                desSignal.SetHeader(nSignalHeaderDataNew);
            }
        }

        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            if (m_IsOnLineStatus || DesSignals.Count == 0)
            {
                //如果是在线状态直接返回
                return;
            }
            Signal desSignal = DesSignals[0];
            if (desSignal == null || !desSignal.IsStoreData())
            {
                return;
            }
            desSignal.SetDataOperator(m_DataOperator);
            // Record size 4 holds one float per block, as written by UpdateDataSource.
            m_DataOperator.SetParam(m_SampleDataCollect, 4, GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, true, true);
            // A new file gets its headers written with flag 0; an existing file restores the
            // signal header from disk.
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
            SourceDataOperator sourceFile = m_DataOperator;
            if (sourceFile == null || DesSignals.Count == 0)
                return;
            Signal desSignal = DesSignals[0];
            if (desSignal == null || !desSignal.IsStoreData())
                return;
            FileHeadInfo SourceHeadDataNew = new FileHeadInfo();
            // Records one signal header of the marshalled size of the signal's header type, along
            // with the flag passed in.
            SourceHeadDataNew.SetSignalHeaderSize(1, Marshal.SizeOf(desSignal.GetHeaderType()),
                bCorectSaveFlag);
            byte[] buf1 = ObjectBytesMutualConvert.ObjectToBytes(SourceHeadDataNew);
            sourceFile.WriteHeadData(0, buf1, 0, buf1.Length);

            byte[] buf2 = ObjectBytesMutualConvert.ObjectToBytes(desSignal.GetHeader());
            // The signal header directly follows the header info; ReadFileHeader looks for it at
            // GetHeadInfoSize(), so both offsets have to agree.
            sourceFile.WriteHeadData(buf1.Length, buf2, 0, buf2.Length);
        }

        public override void CloseFile()
        {
            // The base closes first, then this algorithm's own data operator.
            base.CloseFile();

            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
        }

        public override void DelAllFile()
        {
            // This algorithm's own file is deleted before the base deletes its files.
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
            base.DelAllFile();
        }
        /// <summary>
        /// 改变保存数据文件状态，保存文件
        /// </summary>
        /// <param name="lstSignalSerialNumber"></param>
        /// <param name="bSaveFile"></param>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            // Turning saving on goes through CreateOrOpenFile, which still does nothing online or
            // when the destination does not store data; turning it off deletes the file directly.
            if (bSaveFile)
            {
                CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {
                m_DataOperator.DelFile();
            }
        }
        #endregion

        #region 算法参数管理
        public void SetSoundFieldType(int soundFieldType)
        {
            // Each setter changes one parameter and then calls AllParamSignalFileReset so signals
            // and files follow the new value.
            m_AlgParam.m_SoundFieldType = soundFieldType;
            AllParamSignalFileReset();
        }

        public void SetStartFreq(float startFreq)
        {
            m_AlgParam.m_StartFreq = startFreq;
            AllParamSignalFileReset();
        }

        public void SetEndFreq(float endFreq)
        {
            m_AlgParam.m_EndFreq = endFreq;
            AllParamSignalFileReset();
        }
        #endregion
    }
}
