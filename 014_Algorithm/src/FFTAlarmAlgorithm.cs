/*
 * Checks each new spectrum block of a linked source signal against a list of frequency bands, each
 * with its own threshold, and records every band that goes over its threshold. UpdateDataSource
 * reads the latest block, in which the real array holds amplitudes and the image array holds the
 * frequency of each line. It finds the index range of each band and compares the band threshold
 * with either a total value over that range or the largest single amplitude in it. Each hit goes
 * through AddAlarmValue, which writes the value and time to the output signal and appends it to
 * two files: a data file and a position file. It also hands channel, time, band and value to the
 * parent FFTAlarmGroup. The two files are opened, finished, closed and deleted together, and the
 * alarm counter that indexes them is zeroed by Reset.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using ObdeVio;

using System.Runtime.InteropServices;

namespace Algorithm
{
    public class FFTAlarmAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Element names under which the position file's name and suffix are saved and loaded, next
        /// to the data file's FileName and FileSuffix.
        /// </summary>
        private const string XML_POSFILENAME = "PosFileName";
        private const string XML_POSFILESUFFIX = "PosFileSuffix";

        /// <summary>
        /// Allowed values of m_FFTAlarmType, taken from the FFTAlarmType query in PrepareAlgModule.
        /// </summary>
        private const int TotalValueAlarm = 0;
        private const int AmpValueAlarm = 1;

        private const string Xml_AlarmInfo = "AlarmInfo";

        /// <summary>
        /// Starts at 0, so total-value checking is used unless the query selects 1.
        /// </summary>
        private int m_FFTAlarmType;
        private string m_PosFileName;
        private string m_PosFileSuffix;
        /// <summary>
        /// Second file operator, beside the base m_DataOperator; for each alarm it stores the
        /// alarm's index under the instant index and sample position.
        /// </summary>
        private SourceDataOperator m_PosOperator;
        /// <summary>
        /// Slot of the next alarm value in the data file; the same number is written into the
        /// position file, so position entry n points at data slot n.
        /// </summary>
        private int m_AlarmCount;

        public FFTAlarmParam m_FFTAlarmParam;
        public List<AlarmInfo> AlarmInfoItems;

        private CalTotalValue m_CalTotalValue;

        /// <summary>
        /// True when the most recent block raised at least one band alarm; the group reads this
        /// flag from all its algorithms to drive the alarm output.
        /// </summary>
        private bool m_NewAlarmStatus;
        public bool NewAlarmStatus
        {
            get { return m_NewAlarmStatus; }
        }

        public FFTAlarmAlgorithm()
        {
            m_AlgorithmType = (int)ALG_TYPE_FFTALARM.ALG_TYPE_FFTALARM;
            m_ExistSignalTypes.Add(SIGNALTYPE.SIGTYP_FFTALARM);
            // Fresh GUID names keep new instances' files apart; Clone and LoadDHAlgorithm
            // overwrite them, so a copy or a reloaded instance reuses the same files.
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".fftAlarm";

            m_PosFileName = Guid.NewGuid().ToString();
            m_PosFileSuffix = ".pos";
            m_PosOperator = new SourceDataOperator();
            // The position file reserves a 4096-byte head ahead of its records.
            m_PosOperator.SetFileHeadSize(4096);

            m_FFTAlarmParam = new FFTAlarmParam();
            AlarmInfoItems = new List<AlarmInfo>();

            m_CalTotalValue = new CalTotalValue();

            // Reset zeroes the counter and alarm flag and, if a source signal is already linked,
            // sets up the total-value calculator from it.
            Reset();
        }

        /// <summary>
        /// The clone keeps both file names, so it works on the same data and position files in
        /// strDirectory. It gets deep copies of the parameters and bands, then is reset without
        /// deleting file data before its files are created or opened.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            FFTAlarmAlgorithm alg = (FFTAlarmAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            alg.m_FileName = this.m_FileName;
            alg.m_FileSuffix = this.m_FileSuffix;
            alg.m_FFTAlarmParam = m_FFTAlarmParam.Clone();

            // Cleared first so the clone ends up with exactly one cloned entry per band of this
            // instance, and editing its bands leaves these unchanged.
            alg.AlarmInfoItems.Clear();
            for (int i = 0; i < AlarmInfoItems.Count; ++i)
            {
                alg.AlarmInfoItems.Add(AlarmInfoItems[i].Clone());
            }

            alg.m_PosFileName = m_PosFileName;
            alg.m_PosFileSuffix = m_PosFileSuffix;
            alg.PrepareAlgModule(false, true);
            alg.CreateOrOpenFile(strDirectory,bNew);
            return alg;
        }

        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);
            ExtFun.GetValue(node, "FileName", ref m_FileName);

            ExtFun.GetValue(node, XML_POSFILESUFFIX, ref m_PosFileSuffix);
            ExtFun.GetValue(node, XML_POSFILENAME, ref m_PosFileName);

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);

            XmlNode nodeFFTAlarmParm = node.SelectSingleNode("FFTAlarmParm");
            m_FFTAlarmParam.LoadLayOut(nodeFFTAlarmParm);

            // Loading replaces the band list rather than appending to it; each AlarmInfo child
            // element becomes one band, in document order.
            AlarmInfoItems.Clear();
            XmlNodeList lstAlarmInfo = node.SelectNodes(Xml_AlarmInfo);
            if (lstAlarmInfo != null)
            {
                for (int i = 0; i < lstAlarmInfo.Count; i++)
                {
                    AlarmInfo info = new AlarmInfo();
                    info.LoadLayOut(lstAlarmInfo[i]);
                    AlarmInfoItems.Add(info);
                }
            }
        }

        /// <summary>
        /// Writes the same element names LoadDHAlgorithm reads back: file names, one FFTAlarmParm
        /// element, then one AlarmInfo element per band in list order, followed by the base
        /// content.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
            ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
            ExtFun.AddChild(node, "FileName", m_FileName);

            ExtFun.AddChild(node, XML_POSFILESUFFIX, m_PosFileSuffix);
            ExtFun.AddChild(node, XML_POSFILENAME, m_PosFileName);

            XmlElement nodeFFTAlarmParm = node.OwnerDocument.CreateElement("FFTAlarmParm");
            m_FFTAlarmParam.SaveLayOut(nodeFFTAlarmParm);
            node.AppendChild(nodeFFTAlarmParm);

            //保存报警设置
            foreach (var item in AlarmInfoItems)
            {
                XmlElement nodeAlarmInfo = node.OwnerDocument.CreateElement(Xml_AlarmInfo);
                item.SaveLayOut(nodeAlarmInfo);
                node.AppendChild(nodeAlarmInfo);
            }
            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// Every call adds one more alarm signal to the destination list. With a source, the signal
        /// is named after it plus "_Alarm" and initialised from it; with null, as CreateSignal
        /// passes, it is neither named nor initialised from a source.
        /// </summary>
        public Signal CreateFFTAlarmSignal(Signal signalSource)
        {
            FFTAlarmSignal alarmSignal = new FFTAlarmSignal();
            if (signalSource != null)
            {
                string sSignalName = signalSource.GetName() + "_Alarm";
                alarmSignal.ChangeSignalName(sSignalName);
                alarmSignal.InitSignal(signalSource);
            }
            InitAttriAndHeader(alarmSignal);
            InitSignal(alarmSignal);
            AddDesSignal(alarmSignal);
            return alarmSignal;
        }
     
        /// <summary>
        /// With no sources, it returns the current destination list untouched. Otherwise it
        /// unbinds, adds every source and builds one alarm signal named after the first source,
        /// which is also the only source UpdateDataSource reads. Offline, the algorithm is marked
        /// active and new files are created in m_AlgDir.
        /// </summary>
        public override List<Signal> LinkSignal(params Signal[] sourceSignals)
        {
            if (sourceSignals == null || sourceSignals.Length < 1)
            {
                return m_DesSignals;
            }
            DelAlgorithm(); //unbind signal
            //Source information
            for (int i = 0; i < sourceSignals.Length; i++)
            {
                AddSourceSignal(sourceSignals[i]);
            }
            //Target Information
            CreateFFTAlarmSignal(sourceSignals[0]);

            PrepareAlgModule(false, true);
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(1);
                CreateOrOpenFile(m_AlgDir, true);
            }
            return m_DesSignals;
        }
        
        //创建报警信号类，并加入m_DesSignals
        public override Signal CreateSignal(int signalType)
        {
            if (signalType == SIGNALTYPE.SIGTYP_FFTALARM)
            {
                return CreateFFTAlarmSignal(null);
            }
            return null;
        }

        protected override void InitAttriAndHeader(Signal signal)
        {
            if (signal == null)
            {
                return;
            }

            base.InitAttriAndHeader(signal);
        }

        /// <summary>
        /// Besides zeroing state, it re-reads spectrum and window settings, so it must run after
        /// the source signal is linked to pick them up.
        /// </summary>
        private void Reset()
        {
            m_AlarmCount = 0;
            m_NewAlarmStatus = false;
            SetAlgParam();
        }

        /// <summary>
        /// The save-data algorithm may be a different instance from this one; its data file is
        /// opened for fast saving, while its position file is cleared first and then opened, both
        /// with the sample's mapping size.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            //1、Reset
            Reset();

            //2、Can not Change m_DataMgr's order of instructions
            base.PrepareSample(sampleinfo);

            //3、格式化文件
            FFTAlarmAlgorithm alg = GetSaveDataAlgorithm(false) as FFTAlarmAlgorithm;
            if (alg != null)
            {
                alg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                alg.m_PosOperator.ClearData();
                alg.m_PosOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }

        /// <summary>
        /// The header is rewritten with flag 1 before both file lengths are fixed, and only then
        /// does the base class stop.
        /// </summary>
        public override void StopSample()
        {
            //1、关闭文件保存
            FFTAlarmAlgorithm alg = GetSaveDataAlgorithm(false) as FFTAlarmAlgorithm;
            if (alg != null)
            {
                //保存文件头
                alg.SaveFileHeader(1); //校验整个文件头
                alg.m_DataOperator.ModifyFileLength();
                alg.m_PosOperator.ModifyFileLength();
            }

            //2、基类处理
            base.StopSample();
        }


        /// <summary>
        /// Reset runs before the query is read. The type changes only for "0" or "1": "1" selects
        /// amplitude mode, while an empty, non-numeric or other value such as "2" keeps the
        /// previous type. File data in both files is cleared after base preparation, and only when
        /// bDelFileData is true.
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            Reset();
            if (m_Query != null)
            {
                // 报警类型：0 总值，1 幅值
                string qurey = m_Query.GetDataValue("FFTAlarmType");
                int value = -1;
                if (!string.IsNullOrEmpty(qurey) && Int32.TryParse(qurey, out value))
                {
                    if (value == 0 || value == 1)
                    {
                        m_FFTAlarmType = value;
                    }
                }
            }

            base.PrepareAlgModule(bDelFileData, bResetSignal);

            if (bDelFileData)
            {
                m_DataOperator.ClearData();
                m_PosOperator.ClearData();
            }
        }

        /// <summary>
        /// Reads SpectrumType and WinType from the first source; a parameter that cannot be read
        /// stays 0. Without a source, the calculator keeps its previous setup.
        /// </summary>
        private void SetAlgParam()
        {
            if (SourceSignals.Count > 0)
            {
                Signal sig = SourceSignals[0];
                int ty = 0;
                WIN_TYPE win = 0;
                object vl;
                bool bRet = sig.GetParamValue("SpectrumType", "", out vl);
                if (bRet)
                {
                    ty = (int)vl;
                }
                bRet = sig.GetParamValue("WinType", "", out vl);
                if (bRet)
                {
                    win = (WIN_TYPE)vl;
                }
                m_CalTotalValue.Init(true, ty, (int)win);
            }
        }

        /// <summary>
        /// Deletes the position file in addition to the data file before the base class removes its
        /// own files.
        /// </summary>
        public override void DelAllFile()
        {
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }

            if (m_PosOperator != null)
            {
                m_PosOperator.DelFile();
            }

            base.DelAllFile();//所有文件全被删掉
        }

        /// <summary>
        /// Does nothing unless the first destination is an alarm signal that stores data. It writes
        /// a FileHeadInfo at offset 0 describing one signal header sized by marshalling the header
        /// type, with the given flag. The signal header bytes follow right after, which is the
        /// layout ReadFileHeader expects.
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (m_DataOperator == null || m_DesSignals.Count == 0)
            {
                return;
            }

            FFTAlarmSignal fftAlarm = m_DesSignals[0] as FFTAlarmSignal;
            if (fftAlarm == null || fftAlarm.IsStoreData() == false)
            {
                return;
            }

            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(fftAlarm.GetHeaderType()), bCorectSaveFlag);
            byte[] arrHeadInfo = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
            m_DataOperator.WriteHeadData(0,arrHeadInfo,0,arrHeadInfo.Length);

            byte[] arrSigHeader = ObjectBytesMutualConvert.ObjectToBytes(fftAlarm.GetHeader());
            m_DataOperator.WriteHeadData(arrHeadInfo.Length,arrSigHeader,0,arrSigHeader.Length);
        }

        /// <summary>
        /// Reads a FileHeadInfo from the head, and only if its flag checks out reads a signal
        /// header of the recorded size at the recorded offset into the alarm signal; otherwise the
        /// signal's header is left as it was.
        /// </summary>
        private void ReadFileHeader()
        {
            if (m_DataOperator == null || m_DesSignals.Count == 0)
            {
                return;
            }

            FFTAlarmSignal fftAlarm = m_DesSignals[0] as FFTAlarmSignal;
            if (fftAlarm == null || fftAlarm.IsStoreData() == false)
            {
                return;
            }

            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            int nSignalHeadInfoLength = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] arrHeadInfo = new byte[nSignalHeadInfoLength];
            m_DataOperator.ReadHeadData(arrHeadInfo, 0, arrHeadInfo.Length);

            fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(arrHeadInfo, 0, arrHeadInfo.Length, fileHeadInfo.GetType())
                as FileHeadInfo;
            if (fileHeadInfo != null && fileHeadInfo.IsFlagCorrect())
            {
                byte[] arrSigHeader = new byte[fileHeadInfo.GetSignalHeaderSize()];
                m_DataOperator.ReadHeadData(arrSigHeader, fileHeadInfo.GetHeadInfoSize(), arrSigHeader.Length);
                SignalHeader sigHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(arrSigHeader, 0,
                    arrSigHeader.Length, fftAlarm.GetHeaderType());

                fftAlarm.SetHeader(sigHeader);
            }
        }

        /// <summary>
        /// 创建或打开数据文件
        /// </summary>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            if (m_IsOnLineStatus || m_DesSignals.Count == 0)
            {
                return;
            }

            FFTAlarmSignal fftAlarm = m_DesSignals[0] as FFTAlarmSignal;
            if (fftAlarm == null || fftAlarm.IsStoreData() == false)
            {
                return;
            }

            // Both files get the same block size and sample rate, so positions written to them
            // refer to the same sample timeline.
            m_DataOperator.SetParam(m_SampleDataCollect, 4, this.GetInstantBlockSize(), this.GetSampleFreq());
            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, false, true);
            fftAlarm.SetDataOperator(m_DataOperator);

            m_PosOperator.SetParam(m_SampleDataCollect, 4, this.GetInstantBlockSize(), this.GetSampleFreq());
            m_PosOperator.OpenFile(strDirectory, m_PosFileName, m_PosFileSuffix, bCreate, false, true);
            fftAlarm.SetPosOperator(m_PosOperator);

            // A new file gets a header with flag 0, which StopSample later rewrites with flag 1;
            // an existing file has its header read back instead.
            if (bCreate)
            {
                SaveFileHeader(0);
            }
            else
            {
                ReadFileHeader();
            }
        }

        /// <summary>
        /// The base class closes first, then both operators close, each only if present.
        /// </summary>
        public override void CloseFile()
        {
            base.CloseFile();

            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }

            if (m_PosOperator != null)
            {
                m_PosOperator.CloseFile();
            }
        }

        /// <summary>
        /// The serial-number list is not consulted: true creates new files in m_AlgDir, false
        /// deletes both files.
        /// </summary>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            if (bSaveFile)
            {
                CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {
                m_DataOperator.DelFile();
                m_PosOperator.DelFile();
            }
        }

        /// <summary>
        /// Handles a data-changed event from the source and stops early if there is no active
        /// source, no block yet, or the latest block's amplitude array is not one block long.
        /// </summary>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            try
            {
                if (!IsExistSourceSignal() || !IsExistStatusOn())
                {
                    return;
                }
                int nInstantIndex = 0;

                Signal sourceSignal = SourceSignals[0];
                Signal alarmSignal = m_DesSignals[0];

                long nInstBlockCnt = sourceSignal.GetBlockCount();
                if (nInstBlockCnt < 1)
                {
                    return;
                }

                int nInstBlkSize = sourceSignal.GetAnalysisBlockSize();
                int nInstantIdx = sourceSignal.GetBufferMaxBlockIndex();
                float[] pDataReal = null;
                float[] pDataImage = null;
                // Only the newest block in the source buffer is examined; earlier blocks that
                // arrived between events are not revisited.
                sourceSignal.ReadBlockDataFromBuffer(nInstantIdx, 0, nInstBlkSize, ref pDataReal, ref pDataImage);

                if (pDataReal == null || pDataReal.Length != nInstBlkSize)
                {
                    return;
                }

                bool isAlarm = false;

                int nMaxScreenSize = sourceSignal.GetMaxScreenSize();

                foreach (var item in AlarmInfoItems)
                {
                    bool isCurrentAlarm = false;
                    float fltAlarmValue = 0f;
                    string freqArea = "";

                    int nLowIndex = -1;
                    int nHighIndex = -1;

                    // Over the first nMaxScreenSize lines, nLowIndex is the first line at or above
                    // LowFreq and nHighIndex the last line below UpFreq. For frequencies
                    // 0,10,20,30,40 and band 15..35, this gives 2 and 3; a band with no line at or
                    // above LowFreq keeps -1 and is skipped.
                    for (int i = 0; i < nMaxScreenSize; ++i)
                    {
                        if (pDataImage[i] >= item.LowFreq && nLowIndex == -1)
                        {
                            nLowIndex = i;
                        }

                        if (item.UpFreq > pDataImage[i])
                        {
                            if (nHighIndex < i)
                            {
                                nHighIndex = i;
                            }
                        }
                    }

                    if (nLowIndex != -1 && nHighIndex != -1)
                    {
                        // 总值
                        if (m_FFTAlarmType == TotalValueAlarm)
                        {
                            m_CalTotalValue.Cal(nLowIndex, nHighIndex, pDataReal);
                            if (m_CalTotalValue.m_fltTotalValue > item.Yuzhi)
                            {
                                isCurrentAlarm = true;
                                fltAlarmValue = m_CalTotalValue.m_fltTotalValue;
                                // Alarms only when the total is strictly above the threshold; the
                                // reported band text is built from localized text with both band
                                // limits.
                                freqArea = String.Format(MultiLanguage.GetText(40697), item.LowFreq, item.UpFreq);
                            }
                        }
                        else if (m_FFTAlarmType == AmpValueAlarm)  // 幅值
                        {
                            // The running maximum starts at the threshold, so it ends as the
                            // largest absolute amplitude above it, with that amplitude's
                            // frequency. For a threshold of 1 and amplitudes 0.5, 2, 1.5, 3, the
                            // alarm value is 3 at the fourth line; equal values never raise it.
                            float Yuzhi = item.Yuzhi;
                            float TheFreq = 0f;
                            for (int i = nLowIndex; i <= nHighIndex; i++)
                            {
                                if (Math.Abs(pDataReal[i]) > Yuzhi)
                                {
                                    isCurrentAlarm = true;
                                    Yuzhi = Math.Abs(pDataReal[i]);
                                    TheFreq = pDataImage[i];
                                }
                            }
                            fltAlarmValue = Yuzhi;
                            freqArea = TheFreq.ToString();
                        }
                    }

                    if (isCurrentAlarm)
                    {
                        isAlarm = true;
                        // Instant index 0 is passed, and the sample position is block size times
                        // block index. For example, 1024 × 5 = 5120.
                        AddAlarmValue(alarmSignal, nInstantIndex, nInstBlkSize * nInstantIdx, freqArea, fltAlarmValue);

                        //结果block发生改变
                        alarmSignal.FireDataChangedEvent(false);
                    }
                }

                // Set on every processed block, including one with no alarms, so the group sees
                // alarms clear as well as start.
                m_NewAlarmStatus = isAlarm;
                FFTAlarmGroup grp = m_ParentGroup as FFTAlarmGroup;
                grp.SendAlarmStatus();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The alarm time is the sample position over the sample rate; for example, 5120 / 1024 Hz
        /// = 5 s. The position file gets the counter's 4 bytes and the data file gets the value's 4
        /// bytes at slot m_AlarmCount. The counter rises only after both writes, so the two files
        /// stay paired.
        /// </summary>
        private void AddAlarmValue(Signal alarmSignal, int nInstantIndex, long dataPos, string freqArea, float alarmValue)
        {
            float fltFreq = GetSampleFreq();
            float fltTime = dataPos / fltFreq;
            alarmSignal.SaveStatDataToBuffer(nInstantIndex, 0, alarmValue, fltTime);

            //数据块
            byte[] bytesIndex = BitConverter.GetBytes(m_AlarmCount);
            SavePos(nInstantIndex, (UInt32)dataPos, bytesIndex, bytesIndex.Length);
            byte[] bytesValue = BitConverter.GetBytes(alarmValue);
            SaveData(m_AlarmCount, 1, bytesValue);
            m_AlarmCount++;

            FFTAlarmGroup grp = m_ParentGroup as FFTAlarmGroup;
            // The window, sound and log are reached only with channel alarms on; sound and log
            // then still depend on the group's own flags, and the listed time is wall-clock time,
            // not sample time.
            if (m_FFTAlarmParam.IsUseChannelAlarm)
            {
                grp.AudioAlarm();

                string strChannelId = GetChannelId();
                string strAlarmTime = DateTime.Now.ToString();
                string strEnginerUnit = GetEngineerUnit();

                grp.AddAlarmInfo(strChannelId, strAlarmTime, freqArea, alarmValue.ToString(), strEnginerUnit);
                grp.WriteAlarmLog(strChannelId, strAlarmTime, freqArea, alarmValue.ToString(), strEnginerUnit);
            }
        }

        //瞬时索引 返回存储位置 文件偏置的绝对地址
        private void SavePos(int instantIndex, long pos, byte[] buffer, int bytesCount)
        {
            FFTAlarmAlgorithm alg = GetSaveDataAlgorithm(false) as FFTAlarmAlgorithm;
            if (alg == null)
            {
                return;
            }
            alg.m_PosOperator.SaveStaticData(instantIndex, pos, buffer, 0, bytesCount);
        }

        private void SaveData(int saveIndex, int saveDataCount, byte[] data)
        {
            FFTAlarmAlgorithm alg = GetSaveDataAlgorithm(false) as FFTAlarmAlgorithm;
            if (alg == null)
            {
                return;
            }
            alg.m_DataOperator.SaveStatData(saveIndex, saveDataCount, data);
        }

        /// <summary>
        /// Builds a 1-based "machine-channel" id with channels 1–9 padded to two digits: machine 0
        /// and channel 4 give "1-05", and machine 2 and channel 11 give "3-12".
        /// </summary>
        public string GetChannelId()
        {
            if (SourceSignals.Count == 0)
            {
                return "";
            }

            Signal sig = SourceSignals[0];
            int machineId = sig.GetMachineID() + 1;
            int channelId = sig.GetMacChnID() + 1;
            string strResult = machineId.ToString() + "-";
            if (channelId >= 1 && channelId <= 9)
            {
                strResult = strResult + "0" + channelId;
            }else{
               strResult = strResult + channelId;
            }
            return strResult;
        }

        /// <summary>
        /// Takes "low,up,threshold;" entries, the format GetAlarmInfo writes. Null or empty input
        /// leaves the bands alone; otherwise the list is rebuilt, skipping entries without three
        /// fields, with an unparsable number, or with low &gt;= up. "10,50,0.5;60,40,1;" keeps only
        /// the first band; the reset afterwards applies the new bands.
        /// </summary>
        public void SetAlarmInfo(string alarmInfo)
        {
            if (string.IsNullOrEmpty(alarmInfo))
            {
                return;
            }

            AlarmInfoItems.Clear();

            string[] lstAlarmInfo = alarmInfo.Split(';');
            foreach (string item in lstAlarmInfo)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    string[] lstOneInfo = item.Split(',');
                    if (lstOneInfo.Length == 3)
                    {
                        AlarmInfo info = new AlarmInfo();

                        float value;
                        if (float.TryParse(lstOneInfo[0], out value))
                        {
                            info.LowFreq = value;
                            if (float.TryParse(lstOneInfo[1], out value))
                            {
                                if (info.LowFreq >= value)
                                {
                                    continue;
                                }
                                info.UpFreq = value;
                                if (float.TryParse(lstOneInfo[2], out value))
                                {
                                    info.Yuzhi = value;
                                    AlarmInfoItems.Add(info);
                                }
                            }
                        }
                    }
                }
            }

            AllParamSignalFileReset();
        }

        /// <summary>
        /// Every band ends with ';', so an empty list gives "" and the result can be fed straight
        /// back to SetAlarmInfo; numbers are formatted with the current culture.
        /// </summary>
        public string GetAlarmInfo()
        {
            string strAlarmInfo = "";
            foreach (AlarmInfo item in AlarmInfoItems)
            {
                strAlarmInfo = strAlarmInfo + item.LowFreq + "," + item.UpFreq + "," + item.Yuzhi + ";";
            }
            return strAlarmInfo;
        }

        public string GetEngineerUnit()
        {
            if (SourceSignals.Count == 0)
            {
                return "";
            }
            return SourceSignals[0].GetUnit();
        }

        public string GetChannelName()
        {
            if (SourceSignals.Count == 0)
            {
                return "";
            }
            return SourceSignals[0].GetName();
        }

        /// <summary>
        /// Only this flag triggers AllParamSignalFileReset; the audio, log and path setters below
        /// just store the value.
        /// </summary>
        public void SetIsUseChannelAlarm(bool isUse)
        {
            m_FFTAlarmParam.IsUseChannelAlarm = isUse;

            AllParamSignalFileReset();
        }

        public void SetIsUseAudioAlarm(bool isUse)
        {
            m_FFTAlarmParam.IsUseAudioAlarm = isUse;
        }

        public void SetIsOutPutAlarmLog(bool isOutPut)
        {
            m_FFTAlarmParam.IsOutPutAlarmLog = isOutPut;
        }

        public void SetAudioPath(string audioPath)
        {
            m_FFTAlarmParam.AudioFilePath = audioPath;
        }

        public void SetOutPutLogPath(string logPath)
        {
            m_FFTAlarmParam.AlarmLogPath = logPath;
        }
    }
}
