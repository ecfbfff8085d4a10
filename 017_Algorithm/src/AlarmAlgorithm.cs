/*
 * Finds alarm crossings in a source signal's sample stream and stores each one as an event. A
 * sample counts as a crossing when it rises above the destination signal's alarm value or falls
 * below its negative. UpdateDataSource walks the process-data blocks and keeps the last sample of
 * each block in m_DataValue, so a crossing that spans two blocks or two calls is still found. Each
 * crossing goes through AddAlarmValue into two files owned by the save-data algorithm: a data file
 * holding alarm values by index, and a position file mapping each sample position to that index.
 * PrepareSample or PrepareAlgModule must reset the crossing state and counter before a run, and
 * StopSample finalises the header and file lengths.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    public class AlarmAlgorithm : DHAlgorithm
    {
        //算法保存属性文件路径
        private const string XML_POSFILENAME = "PosFileName";
        /// <summary>
        /// Element names shared by LoadDHAlgorithm and SaveAlgorithm, so a saved position file name
        /// and suffix are found again on load.
        /// </summary>
        private const string XML_POSFILESUFFIX = "PosFileSuffix";

        /// <summary>
        /// Set to a fresh GUID in the constructor so every new instance gets its own position file.
        /// Clone copies it, so a clone opens the same file.
        /// </summary>
        private string m_PosFileName;
        private string m_PosFileSuffix;
        //位置数据操作对象
        private SourceDataOperator m_PosOperator;
        //报警点个数
        private int m_AlarmCount;
        //是否第一次连钟
        private bool m_IsFirstTime;          

        //上一个数据值
        private DataValue m_DataValue;
        /// <summary>
        /// Sets this instance up as an alarm algorithm with its own data (.alarm) and position
        /// (.pos) file names. The position operator gets a 4096-byte head region.
        /// </summary>
        public AlarmAlgorithm()
        {
            m_AlgorithmType = ALGORITHM_TYPE.ALARM_ALGORITHM;
            m_ExistSignalTypes.Add(DHFlag.siAlarm);
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".alarm";
            m_PosFileName = Guid.NewGuid().ToString();
            m_PosFileSuffix = ".pos";
            m_PosOperator = new SourceDataOperator();
            m_PosOperator.SetFileHeadSize(4096);
            m_DataValue = new DataValue();
        }
        /// <summary>
        /// 克隆
        /// </summary>
        /// <param name="passparam"></param>
        /// <param name="strDirectory"></param>
        /// <param name="bNew"></param>
        /// <returns></returns>
        public override DHAlgorithm Clone(Group cloneParentGroup,PassParam passparam, string strDirectory, bool bNew)
        {
            // The base clone does not carry over the file names, so they are copied before
            // PrepareAlgModule(false, true) resets crossing state without deleting data.
            // CreateOrOpenFile then opens, or with bNew creates, the same files in strDirectory.
            AlarmAlgorithm algNew = (AlarmAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            algNew.m_FileName = this.m_FileName;
            algNew.m_FileSuffix = this.m_FileSuffix;
            algNew.m_PosFileName = this.m_PosFileName;
            algNew.m_PosFileSuffix = this.m_PosFileSuffix;
            algNew.PrepareAlgModule(false, true);
            algNew.CreateOrOpenFile(strDirectory, bNew);
            return algNew;
        }

        /// <summary>
        /// 算法信息加载方法
        /// </summary>
        /// <param name="node"></param>
        /// <param name="strDirectory"></param>
        /// <param name="bNew"></param>
        /// <param name="bOnLine"></param>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // File names are read before the base load runs, so base loading sees the stored names
            // rather than the GUIDs from the constructor.
            ObdeVio.ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);
            ObdeVio.ExtFun.GetValue(node, "FileName", ref m_FileName);
            ObdeVio.ExtFun.GetValue(node, XML_POSFILESUFFIX, ref m_PosFileSuffix);
            ObdeVio.ExtFun.GetValue(node, XML_POSFILENAME, ref m_PosFileName);
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// 保存算法
        /// </summary>
        /// <param name="node"></param>
        public override void SaveAlgorithm(XmlElement node)
        {
            // Writes the same four elements LoadDHAlgorithm reads, then lets the base add its own.
            node.AddChild("FileSuffix", m_FileSuffix);
            node.AddChild("FileName", m_FileName);
            node.AddChild(XML_POSFILESUFFIX, m_PosFileSuffix);
            node.AddChild(XML_POSFILENAME, m_PosFileName);
            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// 创建报警信号
        /// </summary>
        /// <param name="signalSource"></param>
        /// <returns></returns>
        public Signal CreateAlarmSignal(Signal signalSource)
        {
            // With a null source, used by CreateSignal, the signal keeps its default name and is
            // not initialised from a source. It still gets attributes and a header and is
            // registered as a destination signal.
            AlaramSignal alarmSignal = new AlaramSignal();

            if (null != signalSource)
            {
                String signalName = signalSource.GetName() + "_Alarm";
                alarmSignal.ChangeSignalName(signalName);
                alarmSignal.InitSignal(signalSource);
            }
            this.InitAttriAndHeader(alarmSignal);
            this.InitSignal(alarmSignal);
            //将报警信号加入描述算法中
            base.AddDesSignal(alarmSignal);
            return alarmSignal;
        }

        /// <summary>
        /// 修改算法根源信号链接
        /// </summary>
        /// <param name="sourceSignals"></param>
        /// <returns></returns>
        public override List<Signal> LinkSignal(params Signal[] sourceSignals)
        {
            // Null or empty input leaves the current links untouched and returns the existing
            // destination list.
            if (sourceSignals == null || sourceSignals.Length == 0) return m_DesSignals;
            //初始化算法信息
            this.DelAlgorithm();
            for (int i = 0; i < sourceSignals.Length; i++)
            {
                this.AddSourceSignal(sourceSignals[i]);
            }

            // Only the first source names the alarm signal, and only SourceSignals[0] is read in
            // UpdateDataSource.
            CreateAlarmSignal(sourceSignals[0]);

            //数据文件打开
            this.PrepareAlgModule(false, true);

            // Offline only: status becomes unknown and new files are created in m_AlgDir. In
            // online status CreateOrOpenFile would return without doing anything anyway.
            if (!m_IsOnLineStatus)
            {
                this.SetAlgSignalStatus(DHFlag.siUnknow);
                this.CreateOrOpenFile(m_AlgDir, true);
            }
            return m_DesSignals;
        }

        public override Signal CreateSignal(int signalType)
        {
            // Only the alarm signal type is produced; any other type returns null.
            if (signalType == DHFlag.siAlarm)
            {
                return this.CreateAlarmSignal(null);
            }
            return null;
        }
        protected override void InitAttriAndHeader(Signal signal)
        {
            if (null == signal) return;
            base.InitAttriAndHeader(signal);
            AlaramSignal alaramSigal = signal as AlaramSignal;
        }

        /// <summary>
        /// 准备实时采集
        /// </summary>
        /// <param name="sampleinfo">采集信息</param>
        /// <returns></returns>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            // Resetting here stops the first sample of a new run from being compared with a value
            // left from the previous run.
            m_IsFirstTime = true;
            m_AlarmCount = 0;
            m_DataValue.Reset();
            base.PrepareSample(sampleinfo);
            // Files belong to the save-data algorithm, which may be a different instance. If it is
            // not an AlarmAlgorithm, nothing is opened. Only the position file is cleared before
            // opening.
            AlarmAlgorithm alg = this.GetSaveDataAlgorithm(false) as AlarmAlgorithm;
            if (alg != null)
            {
                alg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                alg.m_PosOperator.ClearData();
                alg.m_PosOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }

        /// <summary>
        /// 停止实时采集
        /// </summary>
        public override void StopSample()
        {
            // Writes the header with correction flag 1 and trims both files to their written
            // length on the save-data algorithm, then lets the base stop.
            AlarmAlgorithm alg = this.GetSaveDataAlgorithm(false) as AlarmAlgorithm;
            if (alg != null)
            {
                //保存文件头
                alg.SaveFileHeader(1);
                alg.m_DataOperator.ModifyFileLength();
                alg.m_PosOperator.ModifyFileLength();
            }
            base.StopSample();
        }
        ////////////////////////////////////////////////////////////
        ////////             文件操作                       ////////
        ///////////////////////////////////////////////////////////
        /// <summary>
        /// 准备算法模块
        /// </summary>
        /// <param name="bDelFileData">是否清除文件数据</param>
        /// <param name="bResetSignal">是否重置信号</param>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Same reset as PrepareSample, so crossing detection and alarm indices restart from
            // zero. Both files are cleared only when bDelFileData is true.
            m_IsFirstTime = true;
            m_AlarmCount = 0;
            //重置数据对象
            m_DataValue.Reset();
            base.PrepareAlgModule(bDelFileData, bResetSignal);
            if (bDelFileData)
            {
                m_DataOperator.ClearData();
                m_PosOperator.ClearData();
            }
        }
        #region  文件操作
        /// <summary>
        /// 删除文件
        /// </summary>
        public override void DelAllFile()
        {
            // Deletes both files and lets the base remove its own; each operator is checked for
            // null first.
            if (null != m_DataOperator)
            {
                m_DataOperator.DelFile();
            }
            if (null != m_PosOperator)
            {
                m_PosOperator.DelFile();
            }
            base.DelAllFile();
        }       
          /// <summary>
        /// 保存文件头
        /// </summary>
        /// <param name="bCorectSaveFlag">修正保存 0 不修正 1 表示修正端口</param>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            // Does nothing unless there is an operator and a first destination signal that is an
            // AlaramSignal storing data.
            if (m_DataOperator == null) return;
            if (m_DesSignals.Count == 0) return;
            AlaramSignal alaramSigal = m_DesSignals[0] as AlaramSignal;
            if (alaramSigal == null || !alaramSigal.IsStoreData()) return;
            FileHeadInfo fileHead = new FileHeadInfo();
            // Layout is a FileHeadInfo at offset 0 with the signal header straight after it, at
            // headBytes.Length. ReadFileHeader relies on this when it reads from
            // GetHeadInfoSize().
            fileHead.SetSignalHeaderSize(1, Marshal.SizeOf(alaramSigal.GetHeaderType()), bCorectSaveFlag);
            byte[] headBytes = ObjectBytesMutualConvert.ObjectToBytes(fileHead);
            //先写文件头
            m_DataOperator.WriteHeadData(0, headBytes, 0, headBytes.Length);
            byte[] singHeadBytes = ObjectBytesMutualConvert.ObjectToBytes(alaramSigal.GetHeader());
            //修改信号头
            m_DataOperator.WriteHeadData(headBytes.Length, singHeadBytes, 0, singHeadBytes.Length);
        }
        /// <summary>
        /// 读取文件头，得到文件存储信息
        /// </summary>
        private void ReadFileHeader()
        {
            AlaramSignal alaramSigal = null;
            byte[] headBytes = null, singHeadBytes = null;
            FileHeadInfo fileHead = null;
            if (m_DataOperator == null) return;
            if (m_DesSignals.Count == 0) return;
            alaramSigal = m_DesSignals[0] as AlaramSignal;
            if (alaramSigal == null) return;
            if (!alaramSigal.IsStoreData()) return;
            fileHead = new FileHeadInfo();
            // Reads exactly the marshalled size of FileHeadInfo. The signal header is read only
            // when the stored flag checks out; otherwise the signal keeps its current header.
            int headLength = Marshal.SizeOf(typeof(FileHeadInfo));
            headBytes = new byte[headLength];
            //读取文件头字节
            m_DataOperator.ReadHeadData(headBytes, 0, headBytes.Length);
            //获取文件头对象
            fileHead = ObjectBytesMutualConvert.BytesToObject(headBytes, 0, headBytes.Length, fileHead.GetType()) as FileHeadInfo;
            if (fileHead == null) return;
            if (fileHead.IsFlagCorrect())
            {
                //获取信号头字节数组
                singHeadBytes = new byte[fileHead.GetSignalHeaderSize()];
                //读取信号头
                m_DataOperator.ReadHeadData(singHeadBytes, fileHead.GetHeadInfoSize(), singHeadBytes.Length);
                SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(singHeadBytes, 0, singHeadBytes.Length, alaramSigal.GetHeaderType());
                alaramSigal.SetHeader(header);//设置信号头信息
            }
        }
        /// <summary>
        /// 创建或打开文件
        /// </summary>
        /// <param name="bCreate"></param>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // Nothing is opened in online status or when there is no destination signal. Both
            // operators get identical parameters, and each is handed to the alarm signal after
            // opening.
            if (m_IsOnLineStatus || DesSignals.Count == 0) return;
            AlaramSignal alaramSigal = m_DesSignals[0] as AlaramSignal;
            if (alaramSigal == null) return;
            if (alaramSigal.IsStoreData())
            {
                m_DataOperator.SetParam(m_SampleDataCollect, 4, this.GetInstantBlockSize(), this.GetSampleFreq(), 1, 0);
                m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, false, true);
                alaramSigal.SetDataOperator(m_DataOperator);

                m_PosOperator.SetParam(m_SampleDataCollect, 4, this.GetInstantBlockSize(), this.GetSampleFreq(), 1, 0);
                m_PosOperator.OpenFile(strDirectory, m_PosFileName, m_PosFileSuffix, bCreate, false, true);
                alaramSigal.SetPosOperator(m_PosOperator);
                //读取文件头信息
                if (!bCreate)
                {
                    // An existing file supplies the signal header. A new file gets a fresh header
                    // written with correction flag 0.
                    ReadFileHeader();
                }
                else
                {
                    SaveFileHeader(0);
                }
            }
        }
        /// <summary>
        /// 关闭文件
        /// </summary>
        public override void CloseFile()
        {
            // The base closes first, then both operators, each checked for null.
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
        /// 修改文件状态
        /// </summary>
        /// <param name="bSaveFile"></param>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            // True recreates both files in m_AlgDir, creating rather than opening them; false
            // deletes both files.
            if (bSaveFile)
            {
                this.CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {
                m_DataOperator.DelFile();
                m_PosOperator.DelFile();
            }
        }
        #endregion
        /// <summary>
        /// 将显示区间的数据统计出来
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            try
            {
                // Stops when there is no source signal or the status is off, before any data is
                // fetched.
                if (!this.IsExistSourceSignal()) return;
                if (!this.IsExistStatusOn()) return;

                Signal sourceSignal = this.SourceSignals[0];
                Signal signalDes = this.DesSignals[0];
                // The threshold is symmetric: alarms fire above +alarmValue and below -alarmValue.
                float alarmValue = signalDes.GetAlarmValue1();
                float[] data = null;
                int instantIndex = 0;
                List<DATAPOS> lstPos;
                bool bOther;
                // data holds the samples of all blocks back to back in lstPos order; dataOffset
                // tracks where each block starts in it.
                bool bGetData = m_ProcessData.GetProcessData(sourceSignal, ref data, 0, out instantIndex, out lstPos, out bOther, false);
                if (!bGetData) return;
                // End position just past the last block. For example, a last block at 1000 with
                // 200 samples gives 1200.
                long totalPos = lstPos[lstPos.Count - 1].nTotalDataPos + lstPos[lstPos.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(instantIndex, totalPos);

                int dataOffset = 0;
                for (int p = 0; p < lstPos.Count; p++)
                {
                    long blockPos = lstPos[p].nTotalDataPos;
                    int blockCount = (int)lstPos[p].nPerDataCount;
                    // Sample 0 of a block has no earlier sample in this buffer. The very first
                    // sample after a reset is always skipped, because nothing is stored before it.
                    // Sample 0 of any block but the first is skipped unless it directly follows
                    // the stored last value, so no crossing is ever reported across a gap between blocks.
                    for (int s = 0; s < blockCount; s++)
                    {
                        if (s == 0)
                        {
                            if (m_IsFirstTime)
                            {
                                m_IsFirstTime = false;
                                continue;
                            }
                            if (p != 0 && !(m_DataValue.IsSetPos() && m_DataValue.m_Pos + 1L == blockPos)) continue;
                        }
                        // dataPos is the absolute sample position used for time and storage; index
                        // is the sample's place in the shared buffer.
                        long dataPos = blockPos + s;
                        int index = dataOffset + s;
                        float curValue = data[index];
                        float prevValue = 0f;
                        // The earlier sample comes from the buffer within a block, or from the
                        // stored last value when it sits exactly one position before.
                        bool bHasPrev = false;
                        if (s != 0)
                        {
                            prevValue = data[index - 1];
                            bHasPrev = true;
                        }
                        else if (m_DataValue.IsSetPos() && m_DataValue.m_Pos + 1L == dataPos)
                        {
                            prevValue = m_DataValue.m_Value;
                            bHasPrev = true;
                        }
                        // Without an adjacent earlier sample no crossing can be judged. With alarm
                        // value 50, a step from 49 to 51 fires, but 50 to 51 does not because the
                        // comparisons are strict.
                        if (!bHasPrev) continue;
                        //上穿报警值
                        if (prevValue < alarmValue && curValue > alarmValue)
                        {
                            AddAlarmValue(signalDes, instantIndex, dataPos, curValue);
                        }
                        //下穿负报警值
                        else if (prevValue > -alarmValue && curValue < -alarmValue)
                        {
                            // Downward case: with alarm value 50, a step from -49 to -51 fires. So
                            // does a jump from 60 to -60, since the first test fails (60 is not
                            // below 50).
                            AddAlarmValue(signalDes, instantIndex, dataPos, curValue);
                        }
                    }
                    //记录本块最后一个数据
                    long lastPos = blockPos + blockCount - 1L;
                    // A block with zero samples at position 0 would give -1; it is clamped to 0.
                    if (lastPos < 0L)
                    {
                        lastPos = 0L;
                    }
                    // Stored after every block, so the next block or call can test contiguity
                    // through m_Pos + 1.
                    m_DataValue.m_Pos = lastPos;
                    int lastIndex = dataOffset + blockCount - 1;
                    // When lastIndex falls outside the buffer, for instance with an empty block,
                    // the stored value falls back to 0.
                    if (data.Length <= lastIndex)
                    {
                        m_DataValue.m_Value = 0f;
                    }
                    else
                    {
                        m_DataValue.m_Value = data[lastIndex];
                    }
                    // Moves to the next block's first sample in the shared buffer.
                    dataOffset += blockCount;
                }

                // Listeners are notified once, after all blocks are scanned.
                signalDes.FireDataChangedEvent(false);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Time is position over frequency, so position 2500 at 1000 Hz gives 2.5. The position
        /// file stores the 4-byte alarm index at dataPos, and the data file stores the 4-byte value
        /// at that index. The counter then advances, giving 0, 1, 2 and so on until the next reset.
        /// </summary>
        private void AddAlarmValue(Signal alarmSignal, int nInstantIndex, long dataPos, float val)
        {
            float sampleFreq = this.GetSampleFreq();
            float startTimePos = dataPos / sampleFreq;
            alarmSignal.SaveStatDataToBuffer(nInstantIndex, 0, val, startTimePos, null, false);
            byte[] dataBuffer = BitConverter.GetBytes(m_AlarmCount);
            SavePos(nInstantIndex, dataPos, dataBuffer, dataBuffer.Length);
            byte[] posBytes = BitConverter.GetBytes(val);
            SaveData(m_AlarmCount, 1, posBytes);
            m_AlarmCount++;
        }


        /// <summary>
        /// Writes go to the save-data algorithm's position file; if it is not an AlarmAlgorithm,
        /// the write is dropped.
        /// </summary>
        private void SavePos(int instantIndex, long pos, byte[] buffer, int bytesCount)
        {
            AlarmAlgorithm alg = this.GetSaveDataAlgorithm(false) as AlarmAlgorithm;
            if (alg != null)
            {
                alg.m_PosOperator.SaveStaticData(instantIndex, pos, buffer, 0, bytesCount);
            }
        }
        /// <summary>
        /// Same routing for the value file, with saveIndex equal to the alarm counter at the time
        /// of the call.
        /// </summary>
        private void SaveData(int saveIndex, int saveDataCount, byte[] data)
        {
            AlarmAlgorithm alg = this.GetSaveDataAlgorithm(false) as AlarmAlgorithm;
            if (alg != null)
            {
                alg.m_DataOperator.SaveStatData(saveIndex, saveDataCount, data);
            }
        }
        /// <summary>
        /// Ignored when there is no destination signal. Otherwise the threshold is set on the first
        /// destination signal, and AllParamSignalFileReset runs afterwards.
        /// </summary>
        public void SetAlaramValue(float alarmValue)
        {
            if (this.DesSignals.Count == 0) return;
            this.DesSignals[0].SetAlarmValue1(alarmValue);
            this.AllParamSignalFileReset();

        }
        public float GetAlarmValue()
        {
            // Falls back to 50 when no destination signal exists yet.
            if (this.DesSignals.Count == 0) return 50f;
            return this.DesSignals[0].GetAlarmValue1();
        }
    }
}
