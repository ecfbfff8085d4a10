/*
 * Computes the maximum and minimum of each fixed-size block of one source signal and publishes
 * them through derived Max and Min signals, optionally also writing them to a data file.
 * LinkSourceSignal builds the derived signals and prepares the block buffer. After that, each
 * UpdateDataSource call pulls new source points, groups them into blocks and computes both
 * statistics for every completed block. Both values are pushed to every derived signal and, when
 * any signal stores data, written to the file owned by the save-data algorithm. The file header is
 * written when the file is created and again at StopSample, and read back when an existing file is
 * opened. File name, suffix and parameters are persisted to XML so a reopened or cloned algorithm
 * finds the same file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using System.Windows;
using AnalysisInterface;


namespace Algorithm
{    
    public class StatAlgorithm:DHAlgorithm
    {
        private CalStatInfo m_CalStatInfo;//计算min和max值所专用的结构体
        /// <summary>
        /// Collects incoming points into blocks of m_StatParam.m_BlockSize; PrepareAlgModule sets
        /// its wrap info and resets it, so that must happen before data is fed in.
        /// </summary>
        private OverlapBlockData m_OverlapBlockData;
        public StatDemoAlgParam m_StatParam;
        /// <summary>
        /// Two-slot scratch array reused for every block: slot 0 holds the max and slot 1 the min,
        /// and the same pair goes to the signals and to the file.
        /// </summary>
        private float[] m_Buffer;

        public StatAlgorithm()
        {
            m_CalStatInfo = new CalStatInfo();
            m_OverlapBlockData = new OverlapBlockData();
            m_StatParam = new StatDemoAlgParam();
            m_Buffer = new float[2];

            // Called before the type settings so a new instance starts without source or derived
            // signals.
            DelAlgorithm();

            m_AlgorithmType = 1;
            m_ExistSignalTypes.Add(1002);//算法能够产生什么样的信号，要添加到这里面
            // A fresh GUID string gives each new instance its own data file name; LoadDHAlgorithm
            // and Clone overwrite it to reuse an existing file.
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".sta";
            m_DataOperator.SetFileHeadSize(4096);
        }

       
        //连接源信号
        public List<Signal> LinkSourceSignal(Signal sourceSignal)
        {
            // A null source returns the current list without clearing anything, unlike a real
            // source, which first removes the previous one.
            if (sourceSignal == null)
            {
                return m_DesSignals;
            }
            DelAlgorithm();//清除之前的源信号

            AddSourceSignal(sourceSignal);
            // Max is created before Min, so with both flags set DesSignals[0] is Max and
            // DesSignals[1] is Min; with neither flag set no derived signal exists.
            if (m_StatParam.m_StatMax == true)
            {
                CreateStatSignal(sourceSignal , 0);//创建Max信号并添加到算法的AlgSignal中。
            }
            if (m_StatParam.m_StatMin == true)
            {
                CreateStatSignal(sourceSignal, 1);//创建Min信号并添加到算法的AlgSignal中。
            }

            // Runs after the derived signals exist, so the block buffer and signals are reset for
            // the current block size.
            PrepareAlgModule(false , true);//初始化算法的fifo和回卷
            if (m_IsOnLineStatus == false)
            {
                //有时候设置文件名称会直接开启备份，但是源信号可能会在其后连接，所以再次创建备份文件
                CreateOrOpenFile(m_AlgDir, true);
                SetAlgSignalStatus(1);
            }
            return m_DesSignals;
        }

        #region Create Signal
        //创建信号,indexMaxOrMin==0时Max，==1时时Min
        private Signal CreateStatSignal(Signal inputSignal, int index = 0)
        {
            // The index becomes m_nDataType, which UpdateDataSource uses to pick a slot of the
            // two-element m_Buffer; callers here pass only 0 or 1.
            StatDemoSignal StatDemoMaxSignal = new StatDemoSignal();
            StatDemoMaxSignal.GetStatAttri().m_nDataType = index;

            // With a null input, as from CreateSignal, the signal keeps its default name and is
            // not initialised from any source.
            if (inputSignal != null)
            {
                if (index == 0)
                {
                    StatDemoMaxSignal.ChangeSignalName(inputSignal.GetName() + "_Max");                 
                }
                else if (index == 1)
                {
                    StatDemoMaxSignal.ChangeSignalName(inputSignal.GetName() + "_Min");              
                }

                StatDemoMaxSignal.InitSignal(inputSignal);
            }

            // Attributes and block size are set before InitSignal and before the signal joins
            // DesSignals.
            InitAttriAndHeader(StatDemoMaxSignal);
            InitSignal(StatDemoMaxSignal);
            //为DHAlgorithm添加生成的信号
            AddDesSignal(StatDemoMaxSignal);
            return StatDemoMaxSignal;
        }

        /// <summary>
        /// Only type 1002 is recognised, and it always yields a Max-type signal with no source; any
        /// other type returns null.
        /// </summary>
        public override Signal CreateSignal(int signalType)
        {
            Signal statSignal = null;
            switch (signalType)
            {
                case 1002: statSignal = CreateStatSignal(null, 0);
                    break;
                default: statSignal = null;
                    break;
            }
            return statSignal;
        }
        protected override void InitAttriAndHeader(Signal signal)
        {
            base.InitAttriAndHeader(signal);

            StatDemoSignal StatDemoSignal;
            StatDemoSignal = signal as StatDemoSignal;
            if (StatDemoSignal != null)
            {
                StatDemoSignal.GetStatAttri();
                // The signal needs the same block size as the algorithm to map block indices to
                // positions.
                StatDemoSignal.SetAnalysisBlockSize(m_StatParam.m_BlockSize);
            }
        }

        public int GetAnalysisBlockSize()
        {
            return m_StatParam.m_BlockSize;
        }

        public void SetAnalysisBlockSize(int nBlockSize)
        {
            m_StatParam.m_BlockSize = nBlockSize;
            // Changing the block size invalidates existing parameters, signal data and files, so
            // all of them are reset at once.
            AllParamSignalFileReset();
        }

        public void SetCalMin(bool bMin)
        {
        }

        public void SetCalMax(bool bMax)
        {
        }

        //这个函数用在Close备份下次重新打开算法的时候
        public override void SaveAlgorithm(System.Xml.XmlElement node)
        {
            // Element names written here must match those LoadDHAlgorithm selects, or a reloaded
            // algorithm falls back to defaults.
            XmlElement filename_ele = node.OwnerDocument.CreateElement("FileName");
            filename_ele.InnerText = m_FileName;
            node.AppendChild(filename_ele);

            XmlElement filesuffix_ele = node.OwnerDocument.CreateElement("FileSuffix");
            filesuffix_ele.InnerText = m_FileSuffix;
            node.AppendChild(filesuffix_ele);

            XmlElement dhallparam_ele = node.OwnerDocument.CreateElement("StatAlgParam");
            m_StatParam.SaveAlgParam(dhallparam_ele);
            node.AppendChild(dhallparam_ele);

            base.SaveAlgorithm(node);
            return;
        }

        //这个函数用在重新打开的时候
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            XmlNode nodeValue;

            // Any missing element leaves the current value, such as the constructor's GUID name or
            // the ".sta" suffix.
            nodeValue = node.SelectSingleNode("FileName");
            if (nodeValue != null)
            {
                m_FileName = nodeValue.InnerText;
            } 
            nodeValue = node.SelectSingleNode("FileSuffix");
            if (nodeValue != null)
            {
                m_FileSuffix = nodeValue.InnerText;
            }
            nodeValue = node.SelectSingleNode("StatAlgParam");
            if (nodeValue != null)
            {
                m_StatParam.LoadAlgParam(nodeValue);            
            }

            // The base load runs last, after the file name and parameters it may rely on have been
            // restored.
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The cast relies on base.Clone producing a StatAlgorithm; the clone gets its own
            // parameter object but the same file name and suffix.
            StatAlgorithm newalg = (StatAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            newalg.m_StatParam = m_StatParam.Clone();
            newalg.m_FileName = m_FileName;
            newalg.m_FileSuffix = m_FileSuffix;
            // Preparation comes before CreateOrOpenFile, which needs the cloned derived signals in
            // order to open anything.
            newalg.PrepareAlgModule(false, true);
            newalg.CreateOrOpenFile(strDirectory, bNew);
            return newalg;
        }

        #endregion

        #region Deal SampleData
        public override void PrepareSample(Sample_Info sampleInfo)
        {
            base.PrepareSample(sampleInfo);

            // Only the algorithm returned by GetSaveDataAlgorithm(false) owns the data file, so
            // mapping is done on it; if it is not a StatAlgorithm nothing is mapped.
            StatAlgorithm cloneStatAlgorithm = GetSaveDataAlgorithm(false) as StatAlgorithm;
            if (cloneStatAlgorithm != null)
            {
                cloneStatAlgorithm.m_DataOperator.OpenFastSaveData(sampleInfo.m_NumberOfBytesToMap);
            }
            return;
        }

        public override void StopSample()
        {
            StatAlgorithm cloneStatAlgorithm = GetSaveDataAlgorithm(false) as StatAlgorithm;
            if (cloneStatAlgorithm != null)
            {
                // The header is rewritten with flag 1 here, versus 0 at creation, before the file
                // length is adjusted to the data actually written.
                cloneStatAlgorithm.SaveFileHeader(1);
                cloneStatAlgorithm.m_DataOperator.ModifyFileLength();
            }

            base.StopSample();
            return;
        }

        //每次数据源发出数据事件都运行，存储计算的结果、计算的数据点数指针。
        //用于将父算法中的处理过的数据转换到本算法中时执行
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Without a source signal, or with no signal switched on, the update returns without
            // reading data.
            if (IsExistSourceSignal() == false)
            {
                return;
            }

            if (IsExistStatusOn() == false)
            {
                return;
            }

            try
            {
                Signal sourceSingal = SourceSignals[0]; //原始信号，编辑界面，联系前端--左边的框框
                Signal firstDesSignal = DesSignals[0];
                sourceSingal.GetSampleFreq();
                bool updataSuccessed;
                float[] dataReadFromSourceSignal = null;       //原始数据
                List<DATAPOS> posInfolst;               //拷贝之前检测过的数据的位置信息
                int numReadFromSourceSignal = 0;            //从原始信号中读取的单位数据量
                long intDataPosOfSourceSignal = 0;      //从原始信号中读取的单位数据在原始数据文件中的位置（以单个点为单位，还需要换算成以BYTE为单位）

                int startBlockIndex;
                int numOfPointsStorageInABlock = 0;
                bool bDelay;
                bool isReachNewBlock = false;
                // Pulls the newly available points; posInfolst describes consecutive segments of
                // dataReadFromSourceSignal, each with a start position nTotalDataPos and a count
                // nPerDataCount.
                updataSuccessed = m_ProcessData.GetProcessData(sourceSingal, ref dataReadFromSourceSignal, 0, out numReadFromSourceSignal, out posInfolst, out bDelay, false);
                if (updataSuccessed == false)
                {
                    return;
                }

                // The end position is the last segment's start plus its count; for example a last
                // segment at 1000 with 200 points records 1200.
                intDataPosOfSourceSignal = posInfolst[posInfolst.Count - 1].nTotalDataPos + posInfolst[posInfolst.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(numReadFromSourceSignal, intDataPosOfSourceSignal);
                for (int i = 0; i < posInfolst.Count; i++)
                {
                    // numOfPointsStorageInABlock is the offset in dataReadFromSourceSignal where
                    // this segment begins; segments of 100 and 50 points start at offsets 0 and
                    // 100. FillData returns how many blocks this segment completed, and 0 means
                    // none yet.
                    int noExceedBlockCount = m_OverlapBlockData.FillData(posInfolst[i].nTotalDataPos, dataReadFromSourceSignal, (int)posInfolst[i].nPerDataCount, numOfPointsStorageInABlock);
                    numOfPointsStorageInABlock += (int)posInfolst[i].nPerDataCount;
                    if (noExceedBlockCount == 0)
                    {
                        continue;
                    }

                    // startBlockIndex is the index of the first completed block and is incremented
                    // once per block, so consecutive blocks get consecutive indices.
                    startBlockIndex = m_OverlapBlockData.GetStartBlockIndex();
                    List<float[]> processBlockData = m_OverlapBlockData.GetProcessBlockData();
                    isReachNewBlock = true;
                    for (int j = 0; j < noExceedBlockCount; j++)
                    {
                        float[] pProcessedData = processBlockData[j];
                        // The range is inclusive, from 0 to Length-1, so every point of the block
                        // takes part.
                        m_CalStatInfo.CalStat(0, pProcessedData.Length - 1, pProcessedData);
                        m_Buffer[0] = m_CalStatInfo.m_fltValueMax;
                        m_Buffer[1] = m_CalStatInfo.m_fltValueMin;

                        int nCurrentIndex = startBlockIndex;
                        StatDemoSignal statDemoSignal;
                        // Every derived signal receives values for the same block; its x value
                        // comes from GetXData at the block index.
                        for (int k = 0; k < base.DesSignals.Count; k++)
                        {
                            statDemoSignal = (StatDemoSignal)base.DesSignals[k];

                            StatAttri attri = statDemoSignal.GetStatAttri();
                            float[] time = null;
                            statDemoSignal.GetXData(startBlockIndex, 1, ref time);
                            // The index from the last signal in this loop is also the one used by
                            // SaveData; with no derived signals it stays startBlockIndex.
                            nCurrentIndex = statDemoSignal.GetCurrentIndexBaseBlockIndex(numReadFromSourceSignal, startBlockIndex);

                            // m_nDataType is 0 for a Max signal and 1 for a Min signal, so it picks
                            // m_Buffer[0] (max) or m_Buffer[1] (min) for each derived signal.
                            base.DesSignals[k].SaveStatDataToBuffer(numReadFromSourceSignal, nCurrentIndex, m_Buffer[attri.m_nDataType], time[0], null, false);
                        }
                        if (IsStore())//有存储状态的信号才把数据写到文件里面
                        {
                            // Both slots are written as one record per block, max then min,
                            // whichever derived signals exist.
                            byte[] writebuffer = ConvertfloatTobyte(m_Buffer, m_Buffer.Length, 0);
                            SaveData(nCurrentIndex, 1, writebuffer);
                        }
                        startBlockIndex++;
                    }
                }

                //通知所有Signal有新的数据到达
                if (isReachNewBlock)
                {
                    foreach (Signal signal in DesSignals)
                    {
                        signal.FireDataChangedEvent(false);
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        //备份算法统计时，原始数据处理一个min或者max值输出一个统计值，算法的缓冲区都是统计值的数据个数
        protected override void PrepareAlgModule(Boolean iSDelFileData, bool isResetSignal)
        {
            // Both modes use the configured block size; only the third wrap argument differs, 0
            // offline and 10 online.
            if (m_IsOnLineStatus == false)
            {
                m_OverlapBlockData.SetWrapInfo(m_StatParam.m_BlockSize, 0, 0);
            }
            else
            {
                m_OverlapBlockData.SetWrapInfo(m_StatParam.m_BlockSize, 0, 10);
            }
            // Resetting drops any partly filled block, so accumulation restarts from an empty
            // block.
            m_OverlapBlockData.ReSet();

            if (iSDelFileData == true)
            {
                m_DataOperator.ClearData();
            }

            base.PrepareAlgModule(iSDelFileData, isResetSignal);
            return;
        }
        #endregion


        #region Save StatData
        //判断DesSignal中是否有标记了要存储的信号，如果有则运行存储文件操作。
        private Boolean IsStore()
        {
            bool bStore;
            // Returns true as soon as any derived signal stores data; with no derived signals
            // nothing is stored.
            for (int i = 0; i < base.DesSignals.Count; i++)
            {
                bStore = DesSignals[i].IsStoreData();
                if (bStore == true)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 数据文件存储和回卷

        //存储统计处理的值
        public long SaveData(int blockIndex, int statCount, byte[] buffer)
        {
            // Data always goes through the save-data algorithm's operator; when there is none,
            // nothing is written and 0 is returned.
            StatAlgorithm cloneAlg = GetSaveDataAlgorithm(false) as StatAlgorithm;
            if (cloneAlg == null)
            {
                return 0;
            }
            return cloneAlg.m_DataOperator.SaveStatData(blockIndex, statCount, buffer);
        }

        public override void CloseFile()
        {
            // The base file is closed first and this operator second; DelAllFile deletes in the
            // reverse order.
            base.CloseFile();
            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
        }

        public override void DelAllFile()
        {
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
            base.DelAllFile();
        }

        protected override void CreateOrOpenFile(string dir, Boolean isCreate)
        {
            // Online operation never creates a file, and nothing is done without derived signals.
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

            int i = 0;

            // The operator is attached to each signal before the storage check, so signals get it
            // even when no file is opened.
            for (i = 0; i < DesSignals.Count; i++)
            {
                DesSignals[i].SetDataOperator(m_DataOperator);
            }

            if (IsStore() == false)
            {
                return;
            }

            m_DataOperator.SetParam(m_SampleDataCollect, 4, GetInstantBlockSize(), GetSampleFreq(), 2, 0);
            m_DataOperator.OpenFile(dir, m_FileName, m_FileSuffix, isCreate, false, true);

            // Creation writes a fresh header with flag 0; opening instead reads the stored header
            // back into the signals.
            if (isCreate)//删文件创建
            {
                SaveFileHeader(0);//保存Head信息
            }
            else//Load读文件
            {
                ReadFileHeader();//从存储文件中读取参数
            }
        }

        //在CreateorOpenFile后运行
        protected override void SaveFileHeader(int isCorectSaveFlag)
        {
            if (m_DataOperator == null)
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

            int i = 0;
            StatDemoSignal SSMSignal = null;

            // The header describes the first StatDemoSignal found in DesSignals.
            for (i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i] is StatDemoSignal)
                {
                    SSMSignal = DesSignals[i] as StatDemoSignal;
                    if (SSMSignal != null)
                    {
                        break;
                    }
                }
            }

            FileHeadInfo head = new FileHeadInfo();
            if (SSMSignal.IsStoreData() == false)
            {
                return;
            }

            //写去掉信号后的头
            byte[] buffer;
            // Layout: a FileHeadInfo at offset 0 recording one signal header, then that signal
            // header immediately after it; ReadFileHeader reads back the same layout.
            head.SetSignalHeaderSize(1, Marshal.SizeOf(SSMSignal.GetHeaderType()), isCorectSaveFlag);
            buffer = ObjectBytesMutualConvert.ObjectToBytes(head);
            m_DataOperator.WriteHeadData(0, buffer, 0, buffer.Length);

            //写信号的头
            byte[] sig_head_buffer = ObjectBytesMutualConvert.ObjectToBytes(SSMSignal.GetHeader());
            m_DataOperator.WriteHeadData(buffer.Length, sig_head_buffer, 0, sig_head_buffer.Length);
        }

        /// <summary>
        /// Any short read, a failed conversion or an incorrect flag ends the read and leaves signal
        /// headers unchanged; on success the single stored header is applied to every derived
        /// signal, using DesSignals[0]'s header type.
        /// </summary>
        private void ReadFileHeader()
        {
            if (DesSignals == null)
            {
                return;
            }
            int i = 0;
            Signal SSMsignal;
            if (DesSignals.Count == 0)
            {
                return;
            }
            SSMsignal = DesSignals[0];
            FileHeadInfo head = new FileHeadInfo();
            int size = 0, readsize;
            byte[] buffer;
            size = Marshal.SizeOf(typeof(FileHeadInfo));
            buffer = new Byte[size];

            readsize = m_DataOperator.ReadHeadData(buffer, 0, buffer.Length);
            if (readsize != size)
            {
                return;
            }

            head = ObjectBytesMutualConvert.BytesToObject(buffer, 0, buffer.Length, head.GetType()) as FileHeadInfo;
            if (head == null)
            {
                return;
            }
            if (head.IsFlagCorrect() == false)
            {
                return;
            }

            //信号头
            buffer = new Byte[head.GetSignalHeaderSize()];
            readsize = m_DataOperator.ReadHeadData(buffer, head.GetHeadInfoSize(), buffer.Length);
            if (readsize != buffer.Length)
            {
                return;
            }

            SignalHeader sigheader = (SignalHeader)(ObjectBytesMutualConvert.BytesToObject(buffer, 0, buffer.Length, SSMsignal.GetHeaderType()));
            while (i < DesSignals.Count)
            {
                DesSignals[i].SetHeader(sigheader);
                i++;
            }
        }
        #endregion
    }
}
