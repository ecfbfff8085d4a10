/*
 * Manages the counter signals of a hardware algorithm and the single file their pulse data is
 * stored in. LinkSourceSignal creates one counter signal per chosen type and wires each to the
 * shared StaticPosProcess index and data operator. When offline it then opens a new file and ranks
 * the signals; each file record holds one PulsData per signal of the most common type. The file
 * starts with a FileHeadInfo followed by the first signal's header, which is copied to every
 * signal when the file is reopened. During sampling, PrepareSample opens fast saving,
 * SaveCountData writes blocks through the save-target algorithm, OneInstantSampleEnd and
 * StopSample reset the index, and StopSample also trims the file.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Channel;
using ObdeVio;
using System.Xml;

namespace Algorithm
{
    public class CounterAlgorithm : DHHardwareAlgorithm
    {
        /// <summary>
        /// Shared by every signal created here, and by a clone's signals after InitAllCounterAlg.
        /// It is reset at the end of each instant and on stop, and PrepareSample reads the last
        /// stored position from it.
        /// </summary>
        protected StaticPosProcess m_DataIndexProcess = new StaticPosProcess();
        /// <summary>
        /// Signal types that LinkSourceSignal creates, rebuilt on every call. Which types are
        /// chosen depends on whether a source signal is given and on the instrument type.
        /// </summary>
        private List<int> lstSignalType = new List<int>();

        /// <summary>
        /// Set only by PrepareSample, when a kept sample has a stored maximum position. While it is
        /// set, SaveCountData rejects any block at or before m_nPos.
        /// </summary>
        protected bool m_bCheckPos = false;
        protected long m_nPos = 0;
        /// <summary>
        /// Running save index for computed values. PrepareSample resets it to 0, and
        /// ExtraCounterAlg.CalCountData advances it by the number of buffered blocks it processed.
        /// </summary>
        protected int m_SaveIndex = 0;

        /// <summary>
        /// Each new instance gets a unique file name with the .counter suffix; LoadDHAlgorithm and
        /// Clone replace it with a saved or copied name.
        /// </summary>
        public CounterAlgorithm()
        {
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".counter";
        }

        /// <summary>
        /// Closes the base files first, then this algorithm's own data operator.
        /// </summary>
        public override void CloseFile()
        {
            base.CloseFile();

            m_DataOperator.CloseFile();
        }

        public string GetFilePath()
        {
            return m_DataOperator.DataFilePath;
        }

        public int GetFileHeadSize()
        {
            return m_DataOperator.GetFileHeadSize();
        }

        /// <summary>
        /// Gives each counter signal of data type 2 its rank among signals of the same type,
        /// ordered by (channel ID + 1) * (cell ID + 1). Example: channel 0 cell 1 gives 2, channel
        /// 2 cell 0 gives 3, so they get ranks 0 and 1 of 2. Signals with equal products take
        /// their ranks in list order.
        /// </summary>
        protected void InitSignalNumberDataIndex()
        {
            List<int> lstMachineCell = new List<int>();
            // Groups signals by signal type so that ranks are counted within each type.
            Dictionary<int, List<CounterSignal>> dicSignalList = new Dictionary<int, List<CounterSignal>>();
            foreach (CounterSignal counter in DesSignals)
            {
                int nSignalType = counter.GetSignalType();
                if (dicSignalList.Keys.Contains(nSignalType))
                {
                    dicSignalList[nSignalType].Add(counter);
                }
                else
                {
                    dicSignalList.Add(nSignalType, new List<CounterSignal>() { counter });
                }
            }

            foreach (int nType in dicSignalList.Keys)
            {
                List<CounterSignal> counterList = dicSignalList[nType];

                lstMachineCell.Clear();
                // The total passed to SetNumberIndex is the whole group size, which includes
                // signals whose data type is not 2 and which get no rank.
                int nTotal = counterList.Count;
                for (int i = 0; i < counterList.Count; i++)
                {
                    CounterSignal counter = counterList[i];
                    int nChnID = counter.GetCounterAttri().m_nChnID + 1;
                    int nMacCellID = counter.GetCounterAttri().m_MacCellID + 1;
                    int nID = nChnID * nMacCellID;

                    lstMachineCell.Add(nID);
                }
                // Sorting the products gives the rank order. Each sorted entry then goes to the
                // first unassigned matching signal in list order.
                lstMachineCell.Sort();
                // Marks signals that are already ranked, so two signals with the same product get
                // consecutive ranks instead of both taking the first.
                HashSet<CounterSignal> assigned = new HashSet<CounterSignal>();
                for (int i = 0; i < lstMachineCell.Count; i++)
                {
                    int nID = lstMachineCell[i];

                    for (int j = 0; j < counterList.Count; j++)
                    {
                        CounterSignal counter = counterList[j];
                        int nChnID = counter.GetCounterAttri().m_nChnID + 1;
                        int nMacCellID = counter.GetCounterAttri().m_MacCellID + 1;

                        if (nID == nMacCellID * nChnID && counter.GetDataType() == 2 && !assigned.Contains(counter))
                        {
                            assigned.Add(counter);
                            counter.SetNumberIndex(i, nTotal);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True as soon as any signal stores data. It is false for an empty list, which makes
        /// SaveFileHeader and ReadFileHeader do nothing.
        /// </summary>
        public bool IsStoreData()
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
        /// Returns the largest count among pulse-direction, counter-speed and position signals; for
        /// example, 2, 3 and 1 give 3. With no such signals it returns 0. CreateOrOpenFile and
        /// DeleteOwnData multiply the result by the PulsData size to get the record size.
        /// </summary>
        public int GetCountOfSameSignalType()
        {
            int nCount = 1;

            List<CounterSignal> dirList = new List<CounterSignal>();
            List<CounterSignal> speedList = new List<CounterSignal>();
            List<CounterSignal> posList = new List<CounterSignal>();
            if (DesSignals.Count > 0)
            {
                foreach (CounterSignal signal in DesSignals)
                {
                    if (signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_PULSE_DIRECTION)   //脉冲方向
                    {
                        dirList.Add(signal);
                    }

                    if (signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_PULSE_COUNTER)   //计数器速度
                    {
                        speedList.Add(signal);
                    }

                    if (signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_PULSE_POS)   //位移
                    {
                        posList.Add(signal);
                    }
                }
            }
            nCount = dirList.Count;
            if (speedList.Count > nCount)
            {
                nCount = speedList.Count;
            }
            if (posList.Count > nCount)
            {
                nCount = posList.Count;
            }
            return nCount;
        }

        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // Online algorithms keep no file, so no operator parameters are set either.
            if (m_IsOnLineStatus)
            {
                return;
            }

            int nCount = GetCountOfSameSignalType();
            // Each data unit holds one PulsData per signal of the most common type; for example,
            // three position signals give three PulsData per unit.
            m_DataOperator.SetParam(m_SampleDataCollect, Marshal.SizeOf(typeof(PulsData)) * nCount, GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, IsNeedJumpFile(), true);

            // A new file gets a header written with flag 0. An existing file has its stored signal
            // header read back into the signals.
            if (bCreate)
            {
                SaveFileHeader(0);
            }
            else
            {
                ReadFileHeader();
            }
        }

        protected virtual void CheckChangeSerialDataBuffer()
        {
        }

        protected virtual bool IsNeedJumpFile()
        {
            return false;
        }

        /// <summary>
        /// Writes FileHeadInfo at offset 0 and the first signal's header right after it. Only
        /// DesSignals[0]'s header is stored, because every signal is given that same header on
        /// reading. Nothing is written when no signal stores data.
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (m_DataOperator == null || DesSignals.Count == 0)
            {
                return;
            }

            if (!IsStoreData())
            {
                return;
            }

            //保存文件头
            FileHeadInfo headinfo = new FileHeadInfo();
            headinfo.SetSignalHeaderSize(1, Marshal.SizeOf(DesSignals[0].GetHeaderType()), bCorectSaveFlag);

            byte[] bysHeadInfo = ObjectBytesMutualConvert.ObjectToBytes(headinfo);
            m_DataOperator.WriteHeadData(0, bysHeadInfo, 0, bysHeadInfo.Length);
            //保存信息头
            byte[] bysSignalHeader = ObjectBytesMutualConvert.ObjectToBytes(DesSignals[0].GetHeader());
            m_DataOperator.WriteHeadData(bysHeadInfo.Length, bysSignalHeader, 0, bysSignalHeader.Length);
        }

        private void ReadFileHeader()
        {
            if (m_DataOperator == null || DesSignals.Count == 0)
            {
                return;
            }

            if (!IsStoreData())
            {
                return;
            }

            byte[] bysHeadInfo;
            FileHeadInfo headinfo = new FileHeadInfo();
            // The FileHeadInfo size comes from its marshaled layout, matching what SaveFileHeader
            // wrote at offset 0.
            int nFileHeadInfoSize = Marshal.SizeOf(headinfo.GetType());
            bysHeadInfo = new byte[nFileHeadInfoSize];
            m_DataOperator.ReadHeadData(bysHeadInfo, 0, bysHeadInfo.Length);
            headinfo = ObjectBytesMutualConvert.BytesToObject(bysHeadInfo, 0, bysHeadInfo.Length, headinfo.GetType()) as FileHeadInfo;
            //读取已有信息头
            if (headinfo != null && headinfo.IsFlagCorrect())
            {
                // If the flag check fails, the signals keep their current headers. The signal
                // header is read from just past the head info, and its size is taken from the head
                // info.
                byte[] bysSignalHeader = new byte[headinfo.GetSignalHeaderSize()];
                m_DataOperator.ReadHeadData(bysSignalHeader, headinfo.GetHeadInfoSize(), bysSignalHeader.Length);
                SignalHeader signalheader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(bysSignalHeader, 0, bysSignalHeader.Length, DesSignals[0].GetHeaderType());
                for (int n = 0; n < DesSignals.Count; n++)
                {
                    DesSignals[n].SetHeader(signalheader);
                }
            }
        }

        /// <summary>
        /// Uses the same layout as SaveFileHeader, but writes to the given operator and skips the
        /// IsStoreData check. DeleteOwnData uses it to start a temporary file with flag 1.
        /// </summary>
        protected void WriteFileHeader(SourceDataOperator dataOperator, int bCorectSaveFlag)
        {
            if (dataOperator == null || DesSignals.Count == 0)
            {
                return;
            }

            //保存文件头
            FileHeadInfo headinfo = new FileHeadInfo();
            headinfo.SetSignalHeaderSize(1, Marshal.SizeOf(DesSignals[0].GetHeaderType()), bCorectSaveFlag);

            byte[] bysHeadInfo = ObjectBytesMutualConvert.ObjectToBytes(headinfo);
            dataOperator.WriteHeadData(0, bysHeadInfo, 0, bysHeadInfo.Length);
            //保存信息头
            byte[] bysSignalHeader = ObjectBytesMutualConvert.ObjectToBytes(DesSignals[0].GetHeader());
            dataOperator.WriteHeadData(bysHeadInfo.Length, bysSignalHeader, 0, bysSignalHeader.Length);
        }

        /// <summary>
        /// Rebuilds the type list and creates and wires one counter signal per type. For offline
        /// use it then sets status 1 and creates the file in m_AlgDir, and it ranks the signals
        /// last. The file is created only after the signals exist, because its record size is
        /// counted from them.
        /// </summary>
        public void LinkSourceSignal(Signal signal, ChannelGroup groupchannel, HardChannel channel, List<string> lstSerialNumber)
        {
            m_nInstrumentType = groupchannel.GetInstrumentType();
            m_nInterfaceType = groupchannel.GetInterfaceType();

            lstSignalType.Clear();
            if (signal == null)
            {
                // Without a source signal, instrument type 152 still gets all three types 52, 53
                // and 54, while any other instrument type gets only type 54.
                if (m_nInstrumentType == 152)
                {
                    lstSignalType.Add(52);
                    lstSignalType.Add(53);
                    lstSignalType.Add(54);
                }
                else
                {
                    lstSignalType.Add(54);
                }
            }
            else
            {
                lstSignalType.Add(52);
                lstSignalType.Add(53);
                lstSignalType.Add(54);
            }

            AddSourceSignal(signal);

            int nIndex = 0;
            CounterSignal counterSignal;
            foreach (int nType in lstSignalType)
            {
                counterSignal = CreateCounterSignal(nType);
                counterSignal.GetCounterAttri().m_IsRealTime = m_IsOnLineStatus;   //实时数据
                if (m_IsOnLineStatus)
                {
                    // Online serial numbers are taken by position, so lstSerialNumber needs at
                    // least one entry per created type: three, or one.
                    counterSignal.SetSerialNumber(lstSerialNumber[nIndex]);   //在线数据
                }
                else
                {
                    counterSignal.SetSerialNumber(Guid.NewGuid().ToString());  //离线数据
                }
                nIndex++;
                counterSignal.UpdateSignalAttri(channel, groupchannel, false);
                // Set to false after UpdateSignalAttri, overriding whatever value that call left.
                counterSignal.GetCounterAttri().m_IsInside = false;
            }

            CheckChangeSerialDataBuffer();
            PrepareAlgModule(false, true);

            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(1);
                CreateOrOpenFile(m_AlgDir, true);
            }

            // Ranks are computed only once all counter signals have been created.
            InitSignalNumberDataIndex();
        }

        public override Signal CreateSignal(int _type)
        {
            Signal signal = null;
            signal = CreateCounterSignal(_type);

            return signal;
        }

        /// <summary>
        /// Wires every counter signal to this algorithm's shared index process and data operator
        /// before adding it to DesSignals. CreateInstance returns null for any type other than 52,
        /// 53 or 54.
        /// </summary>
        protected CounterSignal CreateCounterSignal(int _Type)
        {
            CounterSignal counter = CreateInstance(_Type);
            InitSignal(counter);
            counter.SetDataIndex(m_DataIndexProcess);
            counter.SetDataOperator(m_DataOperator);

            AddDesSignal(counter);

            return counter;
        }

        //创建计数器实例
        public CounterSignal CreateInstance(int _SignalType)
        {
            switch (_SignalType)
            {
                case 52:
                    return new PulseDirectionSignal();
                case 53:
                    return new CounterSpeedSignal();
                case 54:
                    return new PulsePosSignal();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Points every counter signal at this instance's index process and data operator, so that
        /// after Clone the signals use the clone's own operator and index. Signals that are not
        /// counter signals are skipped.
        /// </summary>
        protected void InitAllCounterAlg()
        {
            for (int n = 0; n < DesSignals.Count; n++)
            {
                CounterSignal signal = DesSignals[n] as CounterSignal;
                if (signal != null)
                {
                    signal.SetDataIndex(m_DataIndexProcess);
                    signal.SetDataOperator(m_DataOperator);
                }
            }
        }

        /// <summary>
        /// Stores the file name and suffix so that LoadDHAlgorithm can restore them.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
            base.SaveAlgorithm(node);

            ExtFun.AddChild(node, "FileName", m_FileName);
            ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
        }

        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // The name and suffix are restored before base.LoadDHAlgorithm runs, so the base load
            // already sees the saved name.
            ExtFun.GetValue(node, "FileName", ref m_FileName);
            ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }        
        
        /// <summary>
        /// The clone keeps the same file name but creates a new file in strDirectory, since bCreate
        /// is true. It then rewires its signals to its own operator.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            CounterAlgorithm newAlgorithm = (CounterAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);

            newAlgorithm.m_FileName = m_FileName;
            newAlgorithm.m_FileSuffix = m_FileSuffix;
            newAlgorithm.CreateOrOpenFile(strDirectory, true);
            newAlgorithm.InitAllCounterAlg();

            return newAlgorithm;
        }

        //查找计数器信号
        public List<Signal> FindCounterSignal(int nChannelID, int nCellID)
        {
            List<Signal> lstSignal = new List<Signal>();
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                CounterSignal signal = m_DesSignals[i] as CounterSignal;
                if (signal != null && signal.GetCounterAttri().m_nChnID == nChannelID && signal.GetCounterAttri().m_MacCellID == nCellID)
                {
                    lstSignal.Add(signal);
                }
            }
            return lstSignal;
        }

        //删除计数器信号
        public bool DelCounterSignal(int nChannelID, int nCellID)
        {
            List<Signal> lstSignal = FindCounterSignal(nChannelID, nCellID);
            for (int i = 0; i < lstSignal.Count; i++)
            {
                DelDesSignal(lstSignal[i]);
            }

            if (m_DesSignals.Count == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Skips blocks that are already stored: with m_bCheckPos set and m_nPos 500, a block at
        /// position 500 returns false and one at 501 is written. The write goes through the data
        /// operator of the algorithm that GetSaveDataAlgorithm(true) returns, while the position
        /// check uses this instance's fields.
        /// </summary>
        public bool SaveCountData(int nBlockIndex, long nDataPos, byte[] buffer, int nBytesCount)
        {
            if (m_bCheckPos && m_nPos >= nDataPos)
            {
                return false;
            }

            CounterAlgorithm tlma = GetSaveDataAlgorithm(true) as CounterAlgorithm;
            if (tlma == null)
            {
                return false;
            }

            return tlma.m_DataOperator.SaveStaticData(nBlockIndex, nDataPos, buffer, 0, nBytesCount);
        }

        /// <summary>
        /// Trims the save target's file to its written length and resets its index, both before the
        /// base stop runs.
        /// </summary>
        public override void StopSample()
        {
            CounterAlgorithm tlma = GetSaveDataAlgorithm(false) as CounterAlgorithm;
            if (tlma != null)
            {
                tlma.m_DataOperator.ModifyFileLength();

                tlma.m_DataIndexProcess.Reset();
            }

            base.StopSample();
        }

        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);

            // A new sample starts its computed values from save index 0.
            m_SaveIndex = 0;

            CounterAlgorithm tlma = GetSaveDataAlgorithm(true) as CounterAlgorithm;
            if (tlma != null)
            {
                // Fast saving is opened with the number of bytes the sample maps.
                tlma.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                // Only a kept sample reads the last stored position; otherwise m_bCheckPos is
                // cleared.
                m_bCheckPos = false;
                if (sampleinfo.m_IsKeepSample)
                {
                    m_bCheckPos = tlma.m_DataIndexProcess.GetMaxPos(tlma.m_DataOperator, out m_nPos);
                }
            }
        }

        public override void OneInstantSampleEnd()
        {
            CounterAlgorithm tlma = GetSaveDataAlgorithm(true) as CounterAlgorithm;
            if (tlma != null)
            {                
                // Clears the save target's index state after each instant.
                tlma.m_DataIndexProcess.Reset();
            }
        }

        /// <summary>
        /// This algorithm uses a single data file.
        /// </summary>
        public override int GetFileOperatorCount()
        {
            return 1;
        }
    }
}
