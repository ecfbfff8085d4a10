/*
 * Computes a derived power signal from two source signals. One source is the "left" signal and the
 * other is the reference pulse signal, told apart only by the stored reference serial. On each
 * data update, the statistics processor gives paired values, and each pair's product divided by
 * 9550 is buffered into the result signal in kW. When storing is on, each value also goes to a
 * data file, and the value time × sample frequency goes to a separate position file. Setup runs
 * through LinkSignal, PrepareAlgModule and CreateOrOpenFile. A run goes PrepareSample, then
 * UpdateDataSource repeatedly, then StopSample, which rewrites the header with flag 1 and fixes
 * the file lengths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObdeVio;
using System.Xml;
using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 脉冲轴功率算法
    /// </summary>
    public class PulseShaftPowerAlgorithm : DHAlgorithm
    {
        #region 静态变量/////////////////////////////////////////////////////
        /// <summary>
        /// 支持的信号类型(用于判断是否支持算法用于计算)
        /// </summary>
        public static int[] SupportSignalType = new int[] { SignalTypeFlag.PulseShaftPower };
        #endregion 静态变量/////////////////////////////////////////////////////
        #region 常量定义/////////////////////////////////////////////////////
        /// <summary>xml:位置记录文件名</summary>
        private const string XML_POSFILENAME = "PosFileName";
        /// <summary>xml:位置记录文件后缀</summary>
        private const string XML_POSFILESUFFIX = "PosFileSuffix";
        #endregion 常量定义/////////////////////////////////////////////////////

        #region 数据成员////////////////////////////////////////////////////
        /// <summary>临时数据</summary>
        private float[] m_TempData;
        /// <summary>参考脉冲信号的序列码</summary>
        private string m_RefPulseSignalSerial;
        /// <summary>用于存储XML文件属性</summary>
        private string XML_REFPULSESIGNALSERIAL;
        /// <summary>统计数据处理</summary>
        private MultiStatProcessData m_StatProcess;
        /// <summary>位置记录的文件名</summary>
        private string m_PosFileName;
        /// <summary>位置记录的文件名后缀</summary>
        private string m_PosFileSuffix;
        /// <summary>位置记录的文件操作器</summary>
        private SourceDataOperator m_PosOperator;
        #endregion 数据成员////////////////////////////////////////////////////
        #region 方法____________________________________________，

        /// <summary>
        /// 构造函数
        /// </summary>
        public PulseShaftPowerAlgorithm()
        {
            // Fresh GUID names for the data and position files give each new instance its own file
            // names. LoadDHAlgorithm or Clone later overwrite these names with stored or copied
            // ones.
            m_FileSuffix = ".PulseShaftPower";

            // The algorithm type and SupportSignalType tie this class to
            // SignalTypeFlag.PulseShaftPower. CreateSignal also only answers that type.
            m_AlgorithmType = AlgorithFlag.PulseShaftPower;
            // This is the XML element name under which the reference serial is saved and loaded.
            // It must match between SaveAlgorithm and LoadDHAlgorithm.
            XML_REFPULSESIGNALSERIAL = "RefPulseSignalSerial";
            m_TempData = new float[0];
            m_ExistSignalTypes.AddRange(SupportSignalType);
            m_FileName = Guid.NewGuid().ToString();

            // The statistics processor is rebound to the current source signals and reset by
            // ResetDataProcess. That happens before every set-up and every sample run.
            m_StatProcess = new MultiStatProcessData();

            // An empty serial means no reference is chosen yet. In that state GetLeftSignal
            // returns the first source whose serial is not empty, and GetRefSignal returns a
            // source whose serial is empty, if any.
            m_RefPulseSignalSerial = "";

            m_PosFileSuffix = ".pos";
            m_PosFileName = Guid.NewGuid().ToString();
            m_PosOperator = new SourceDataOperator();
            // The position file reserves a 4096-byte head region before its data.
            m_PosOperator.SetFileHeadSize(4096);
        }

        /// <summary>
        /// 克隆算法:不拷贝完整的设置数据,申请出资源。设置数据可以通过赋值得到
        /// </summary>
        /// <param name="cloneParentGroup">克隆的父组</param>
        /// <param name="passparam">传递结构</param>
        /// <returns></returns>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The base clone builds the instance. The lines after it copy the file names, suffixes
            // and reference serial, so the clone uses the same names and the same left/reference
            // split.
            PulseShaftPowerAlgorithm oAlarmFaultInfoAlgorithm = (PulseShaftPowerAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            oAlarmFaultInfoAlgorithm.m_FileName = m_FileName;
            oAlarmFaultInfoAlgorithm.m_FileSuffix = m_FileSuffix;
            oAlarmFaultInfoAlgorithm.m_RefPulseSignalSerial = m_RefPulseSignalSerial;
            oAlarmFaultInfoAlgorithm.m_PosFileSuffix = m_PosFileSuffix;
            oAlarmFaultInfoAlgorithm.m_PosFileName = m_PosFileName;
            // The clone is set up without clearing file data, then its files are opened or created
            // in strDirectory. Opening them needs the names copied just above.
            oAlarmFaultInfoAlgorithm.PrepareAlgModule(false, true);
            oAlarmFaultInfoAlgorithm.CreateOrOpenFile(strDirectory, bNew);

            return oAlarmFaultInfoAlgorithm;
        }

        #region 算法存储恢复方法
        /// <summary>
        /// 以已知父结点node 载入 算法模块
        /// </summary>
        /// <param name="node">算法结点</param>
        /// <param name="strDirectory">存放算法目录路径</param>
        /// <param name="bNew">是否是一个新的算法</param>
        /// <param name="bOnLine">是否是一个在线算法</param>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // Each stored value is read into its field before the base load runs, so the fields
            // are already set when the base logic executes.
            ObdeVio.ExtFun.GetValue(node, XML_REFPULSESIGNALSERIAL, ref m_RefPulseSignalSerial);
            ObdeVio.ExtFun.GetValue(node, "FileName", ref m_FileName);
            ObdeVio.ExtFun.GetValue(node, XML_POSFILESUFFIX, ref m_PosFileSuffix);
            ObdeVio.ExtFun.GetValue(node, XML_POSFILENAME, ref m_PosFileName);
            ObdeVio.ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// 保存算法
        /// </summary>
        /// <param name="node">xml结点</param>
        public override void SaveAlgorithm(XmlElement node)
        {
            // The element names here mirror those read in LoadDHAlgorithm. Renaming one side
            // breaks reloading of saved algorithms.
            ExtFun.AddChild(node, XML_REFPULSESIGNALSERIAL, m_RefPulseSignalSerial);
            ExtFun.AddChild(node, "FileName", m_FileName);
            ExtFun.AddChild(node, XML_POSFILESUFFIX, m_PosFileSuffix);
            ExtFun.AddChild(node, XML_POSFILENAME, m_PosFileName);
            ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
            base.SaveAlgorithm(node);
        }
        #endregion 算法存储恢复方法

        #region 信号管理方法
        /// <summary>
        /// 创建结果信号
        /// </summary>
        public Signal CreateShaftPowerSignal(Signal signalSource)
        {
            // With a null source the signal keeps its default name and is not initialised from a
            // source. It still gets a unit, a header and a place in the destination signals.
            PulseShaftPowerSignal signal = new PulseShaftPowerSignal();
            if (signalSource != null)
            {
                // For example, a source named "Shaft1" gives a result named
                // "Shaft1.PulseShaftPower".
                signal.ChangeSignalName(signalSource.GetName() + ".PulseShaftPower");
                signal.InitSignal(signalSource);
            }
            signal.SetUnit("kW");      // 设置信号单位
            InitAttriAndHeader(signal);

            base.InitSignal(signal);
            // Registering the signal as a destination signal is what lets DesSignals[0] and
            // GetSiganlBySignalType find it later.
            AddDesSignal(signal);
            return signal;
        }

        private void ResetDataProcess()
        {
            // The processor is rebound to SourceSignals each time. This keeps it in step after
            // sources are added, removed or swapped.
            m_StatProcess.SetSourceSignal(SourceSignals);
            m_StatProcess.Reset();
        }

        /// <summary>
        /// 连接信号:自动填充结果信号
        /// </summary>
        /// <param name="sourceSignals"></param>
        /// <returns></returns>
        public override  List<Signal> LinkSignal(params Signal[] sourceSignals)
        {
            // Fewer than two signals leaves everything unchanged and returns the current result
            // signals.
            if (sourceSignals == null || sourceSignals.Length <= 1)
            {
                return m_DesSignals;
            }

            // Existing links are cleared first, so repeated linking does not pile up sources or
            // result signals.
            DelAlgorithm();
            // Index 0 becomes the left signal and index 1 the reference. The split relies on
            // SetRefSignal storing the serial of sourceSignals[1].
            AddSourceSignal(sourceSignals[0]);
            AddSourceSignal(sourceSignals[1]);

            SetRefSignal(sourceSignals[1]);

            // The result signal takes its name from the left signal, sourceSignals[0].
            CreateShaftPowerSignal(sourceSignals[0]);

            PrepareAlgModule(false, true);
            // Files are only created when offline. CreateOrOpenFile itself also returns early when
            // online.
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(SignalStatusFlag.CanLoad);
                CreateOrOpenFile(m_AlgDir, true);
            }

            return m_DesSignals;
        }

        /// <summary>
        /// 更改参考脉冲信号
        /// </summary>
        /// <param name="newsignal"></param>
        public void ChangeRefPulseSignal(Signal newsignal)
        {
            Signal leftsignal = GetLeftSignal();
            // With no left signal linked, the reference is left as it is.
            if (leftsignal == null)
            {
                return;
            }

            // Nothing changes when the new signal already is the reference. newsignal must not be
            // null, because its serial is read here.
            if (m_RefPulseSignalSerial != newsignal.GetSerialNumber())
            {
                // The old reference is found by the stored serial before SetRefSignal replaces
                // that serial. Reversing these steps would delete the wrong source.
                DeleteSourceSignal(GetRefSignal());
                AddSourceSignal(newsignal);
                SetRefSignal(newsignal);
            }
        }

        /// <summary>
        /// 删除脉冲信号
        /// </summary>
        /// <param name="signal"></param>
        public void DelPulseSignal(Signal signal)
        {
            // Only removing the left signal tears the algorithm down. Any other signal is ignored
            // here.
            if (GetLeftSignal() != signal)
            {
                return;
            }

            // The left signal goes first. The reference is then still found by its serial and
            // removed, followed by the first result signal.
            DeleteSourceSignal(signal);

            Signal removeSignal = GetRefSignal();
            if (removeSignal != null)
            {
                DeleteSourceSignal(removeSignal);
            }
            if (DesSignals.Count > 0)
            {
                Signal signalResult = DesSignals[0];
                DelDesSignal(signalResult);
            }
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 创建信号
        /// </summary>
        /// <param name="_type"></param>
        /// <returns></returns>
        public override Signal CreateSignal(int _type)
        {
            // Any type other than PulseShaftPower returns null.
            Signal oRetSignal = null;
            if (_type == SignalTypeFlag.PulseShaftPower)
            {
                oRetSignal = CreateShaftPowerSignal(null);
            }

            return oRetSignal;
        }
        /// <summary>
        /// 初始化头
        /// </summary>
        /// <param name="signal"></param>
        protected override void InitAttriAndHeader(Signal signal)
        {
            // A null signal is skipped. Otherwise only the base initialisation applies.
            if (signal != null)
            {
                base.InitAttriAndHeader(signal);
                PulseShaftPowerSignal pulseShaftpowerSignal = signal as PulseShaftPowerSignal;
            }
        }
        #endregion 信号管理方法

        #region 算法触发方法
        /// <summary>
        /// 采样触发
        /// </summary>
        /// <param name="sampleinfo"></param>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            // Base preparation runs first, then the statistics processor is reset, so no values
            // from an earlier run remain.
            base.PrepareSample(sampleinfo);

            ResetDataProcess();

            // Saving goes through the algorithm returned by GetSaveDataAlgorithm. When that is
            // null, nothing is reopened and DealStatData writes no files.
            PulseShaftPowerAlgorithm oPulseShaftPowerAlgorithm = GetSaveDataAlgorithm(false) as PulseShaftPowerAlgorithm;
            // 避免将建伏时的数据记入参数数据文件中，因此此处要重新打开文件
            if (oPulseShaftPowerAlgorithm != null)
            {
                oPulseShaftPowerAlgorithm.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                // The position file is cleared before reopening for fast saving, so positions from
                // the set-up phase are dropped. The data file is only reopened, not cleared here.
                oPulseShaftPowerAlgorithm.m_PosOperator.ClearData();
                oPulseShaftPowerAlgorithm.m_PosOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }

        /// <summary>
        /// 建伏
        /// </summary>
        /// <param name="bDelFileData"></param>
        /// <param name="bResetSignal"></param>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            base.PrepareAlgModule(bDelFileData, bResetSignal);
            ResetDataProcess();
            // Stored data in both files is wiped only when bDelFileData is true. Clone and
            // LinkSignal pass false.
            if (bDelFileData)
            {
                m_DataOperator.ClearData();
                m_PosOperator.ClearData();
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        public override void DelAllFile()
        {
            // Each operator is null-checked before deletion. The base deletion runs last.
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
            if (m_PosOperator != null)
            {
                m_PosOperator.DelFile();
            }
            base.DelAllFile();
        }
        #endregion 算法触发方法

        #region 文件操作方法
        /// <summary>
        /// 写文件头
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            // No header is written without a data operator, without a PulseShaftPowerSignal as
            // first result signal, or when that signal does not store data.
            if (m_DataOperator == null)
            {
                return;
            }
            PulseShaftPowerSignal pulseShaftPowersignal = null;
            if (DesSignals.Count == 0)
            {
                return;
            }
            pulseShaftPowersignal = DesSignals[0] as PulseShaftPowerSignal;
            if (pulseShaftPowersignal == null)
            {
                return;
            }
            if (!pulseShaftPowersignal.IsStoreData())
            {
                return;
            }

            FileHeadInfo oFileHeadInfo = new FileHeadInfo();
            // The header records one signal header, sized from the marshalled header type, along
            // with the flag. The flag is 0 on create and 1 from StopSample.
            oFileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(pulseShaftPowersignal.GetHeaderType()), bCorectSaveFlag);

            byte[] buffer = ObjectBytesMutualConvert.ObjectToBytes(oFileHeadInfo);
            // Layout: the FileHeadInfo bytes start at offset 0, and the signal header follows
            // right after them. ReadFileHeader reads in the same order.
            m_DataOperator.WriteHeadData(0, buffer, 0, buffer.Length);

            byte[] bSignalHeaderBuffer = ObjectBytesMutualConvert.ObjectToBytes(pulseShaftPowersignal.GetHeader());

            m_DataOperator.WriteHeadData(buffer.Length, bSignalHeaderBuffer, 0, bSignalHeaderBuffer.Length);
        }

        /// <summary>
        /// 读文件头
        /// </summary>
        private void ReadFileHeader()
        {
            // This reverses SaveFileHeader under the same guards. If the flag check fails, the
            // signal keeps its current header.
            FileHeadInfo oFileHeadInfo = null;
            PulseShaftPowerSignal signalPulseShaftPower = null;

            if (m_DataOperator == null)
            {
                return;
            }
            if (DesSignals.Count == 0)
            {
                return;
            }
            signalPulseShaftPower = DesSignals[0] as PulseShaftPowerSignal;
            if (signalPulseShaftPower == null)
            {
                return;
            }
            if (!signalPulseShaftPower.IsStoreData())
            {
                return;
            }

            oFileHeadInfo = new FileHeadInfo();
            // The buffer is sized to the marshalled FileHeadInfo, matching what SaveFileHeader
            // wrote at offset 0.
            byte[] HeaderBuffer = new byte[Marshal.SizeOf(typeof(FileHeadInfo))];
            // 读文件头
            m_DataOperator.ReadHeadData(HeaderBuffer, 0, HeaderBuffer.Length);
            oFileHeadInfo = ObjectBytesMutualConvert.BytesToObject(HeaderBuffer, 0, HeaderBuffer.Length, (oFileHeadInfo).GetType()) as FileHeadInfo;
            if (oFileHeadInfo != null)
            {
                if (oFileHeadInfo.IsFlagCorrect())
                {
                    byte[] lBuffer = new byte[oFileHeadInfo.GetSignalHeaderSize()];
                    // The signal header is read at the offset FileHeadInfo reports as its own
                    // size, with the length it recorded.
                    m_DataOperator.ReadHeadData(lBuffer, oFileHeadInfo.GetHeadInfoSize(), lBuffer.Length);
                    ///根据数据内容和类型得到框架头结构
                    SignalHeader oHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(lBuffer, 0, lBuffer.Length, signalPulseShaftPower.GetHeaderType());
                    ///设置信号的框架头信息
                    signalPulseShaftPower.SetHeader(oHeader);
                }
            }
        }

        /// <summary>
        /// 创建或者打开文件
        /// </summary>
        /// <param name="strDirectory">文件路径</param>
        /// <param name="bCreate">如果文件不存在，是否在新建文件</param>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // Online instances keep no files. Offline instances without a storing
            // PulseShaftPowerSignal also open nothing.
            if (m_IsOnLineStatus)
            {
                return;
            }

            PulseShaftPowerSignal pulseShaftPowersignal = null;
            if (DesSignals.Count == 0)
            {
                return;
            }
            pulseShaftPowersignal = DesSignals[0] as PulseShaftPowerSignal;
            if (pulseShaftPowersignal == null)
            {
                return;
            }
            if (!pulseShaftPowersignal.IsStoreData())
            {
                return;
            }

            // Both operators get the same parameters, including a value of 4, which matches the
            // four-byte floats written in DealStatData.
            m_DataOperator.SetParam(m_SampleDataCollect, 4, GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, true, true);
            pulseShaftPowersignal.SetDataOperator(m_DataOperator);

            m_PosOperator.SetParam(m_SampleDataCollect, 4, GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            // The position file is opened with the same directory and create flag, but with false
            // as the second flag, unlike the data file.
            m_PosOperator.OpenFile(strDirectory, m_PosFileName, m_PosFileSuffix, bCreate, false, true);
            pulseShaftPowersignal.SetPosOperator(m_PosOperator);

            // A new file gets a header with flag 0. An existing file has its header read back into
            // the signal.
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
        /// 关闭文件
        /// </summary>
        public override void CloseFile()
        {
            // The base closes first, then the data and position operators, each only if present.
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
        /// 改变文件状态
        /// </summary>
        /// <param name="lstSignalSerialNumber"></param>
        /// <param name="bSaveFile"></param>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            // lstSignalSerialNumber is not used. The flag alone decides between creating the files
            // and deleting both.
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
        #endregion 文件操作方法

        #region UpdateDataSource////////////////////////////////////////////////
        /// <summary>
        /// 响应的数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Exceptions are written to the log and not rethrown, so one failing update does not
            // stop later updates.
            try
            {
                // Nothing happens without linked sources or when no status is on.
                if (!IsExistSourceSignal())
                {
                    return;
                }

                if (IsExistStatusOn())
                {
                    Signal sourceSignal = GetLeftSignal();
                    Signal refSignal = GetRefSignal();
                    PulseShaftPowerSignal pulseShaftPowersignal = GetSiganlBySignalType(DesSignals, SignalTypeFlag.PulseShaftPower) as PulseShaftPowerSignal;

                    // All three signals must exist, or the update is skipped.
                    if (sourceSignal == null || refSignal == null || pulseShaftPowersignal == null)
                    {
                        return;
                    }
                    // Listeners are notified only when DealStatData produced values.
                    if (DealStatData(pulseShaftPowersignal))
                    {
                        pulseShaftPowersignal.FireDataChangedEvent(false);
                    }
                }

            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// 处理统计数据
        /// </summary>
        /// <param name="pulseShaftPowersignal"></param>
        /// <returns></returns>
        private bool DealStatData(PulseShaftPowerSignal pulseShaftPowersignal)
        {
            List<List<STATDATA>> lstLstStatdatas;
            // Processing must succeed and return exactly two lists, one per source signal, and the
            // first must be non-empty. Otherwise nothing is saved and false is returned.
            if (!m_StatProcess.ProcessData(out lstLstStatdatas))
            {
                return false;
            }
            if (null == lstLstStatdatas || lstLstStatdatas.Count != 2)
            {
                return false;
            }
            if (lstLstStatdatas[0] == null || lstLstStatdatas[0].Count == 0)
            {
                return false;
            }

            List<STATDATA> lstTemp = lstLstStatdatas[0];
            // The instant index comes from the first entry. The position count passed to the
            // processor is the save index of the last entry.
            int instantindex = lstTemp[0].instantIndex;

            int count = lstTemp.Count;

            int posCount = lstTemp[lstTemp.Count - 1].nSaveIndex;
            m_StatProcess.SetPosCount(instantindex, posCount);

            PulseShaftPowerAlgorithm oPulseAlg = GetSaveDataAlgorithm(false) as PulseShaftPowerAlgorithm;
            // Storing is checked once for the whole batch.
            bool bSave = pulseShaftPowersignal.IsStoreData();

            float time;
            float pos;
            int saveindex;
            float posIndex;
            for (int i = 0; i < count; i++)
            {
                saveindex = lstTemp[i].nSaveIndex;
                // Entry i of the second list is read for each entry of the first, so the second
                // list must be at least as long. Example: 100 and 955 give 100 × 955 / 9550 = 10.
                pos = lstLstStatdatas[0][i].statValue * lstLstStatdatas[1][i].statValue / 9550.0f;
                time = (float)lstTemp[i].time;

                // Every value goes to the signal's buffer, even when no file is written.
                pulseShaftPowersignal.SaveStatDataToBuffer(instantindex, saveindex, pos, time, null, false);

                if (oPulseAlg != null)
                {
                    if (bSave)
                    {
                        // One four-byte float is written at its save index in the data file of the
                        // save-data algorithm.
                        oPulseAlg.m_DataOperator.SaveStatData(saveindex, 1, BitConverter.GetBytes(pos));
                        // The position value is time times sample frequency. For example, 0.5 s at
                        // 1000 Hz gives 500. It is stored as a float, and the cast to long is used
                        // as the position argument.
                        posIndex = time * GetSampleFreq();
                        SavePos(instantindex, (long)(time * GetSampleFreq()), BitConverter.GetBytes(posIndex), sizeof(float));
                    }
                }

            }

            return true;

        }

        /// <summary>
        /// 保存位置信息
        /// </summary>
        /// <param name="instantIndex"></param>
        /// <param name="pos"></param>
        /// <param name="buffer"></param>
        /// <param name="bytesCount"></param>
        private void SavePos(int instantIndex, long pos, byte[] buffer, int bytesCount)
        {
            // The save-data algorithm is looked up again. When it is null, the position is
            // dropped.
            PulseShaftPowerAlgorithm oPulseShaftPowerAlgorithm = GetSaveDataAlgorithm(false) as PulseShaftPowerAlgorithm;

            if (oPulseShaftPowerAlgorithm == null)
            {
                return;
            }

            oPulseShaftPowerAlgorithm.m_PosOperator.SaveStaticData(instantIndex, pos, buffer, 0, bytesCount);
        }

        /// <summary>
        /// 停止触发
        /// </summary>
        public override void StopSample()
        {
            // Before the base stop runs, the header is rewritten with flag 1 and both file lengths
            // are adjusted.
            PulseShaftPowerAlgorithm oPulseShaftPowerAlgorithm = GetSaveDataAlgorithm(false) as PulseShaftPowerAlgorithm;
            if (oPulseShaftPowerAlgorithm != null)
            {
                oPulseShaftPowerAlgorithm.SaveFileHeader(1);

                oPulseShaftPowerAlgorithm.m_DataOperator.ModifyFileLength();

                oPulseShaftPowerAlgorithm.m_PosOperator.ModifyFileLength();
            }

            // The temporary buffer is reset to empty for the next run.
            m_TempData = new float[0];

            base.StopSample();
        }

        /// <summary>
        /// 返回参考脉冲信号
        /// </summary>
        /// <returns></returns>
        public Signal GetRefSignal()
        {
            // Returns null when there are no sources. Otherwise it returns the first source whose
            // serial equals the stored reference serial, or null if none matches.
            Signal signal;
            if (SourceSignals == null)
            {
                return null;
            }
            if (SourceSignals.Count <= 0)
            {
                return null;
            }
            signal = SourceSignals.Where(s => s.GetSerialNumber() == m_RefPulseSignalSerial).FirstOrDefault();
            return signal;
        }

        /// <summary>
        /// 返回左边的信号
        /// </summary>
        /// <returns></returns>
        public Signal GetLeftSignal()
        {
            // Returns the first source whose serial differs from the reference serial. With two
            // linked sources, that is the one that is not the reference.
            Signal signal;
            if (SourceSignals == null)
            {
                return null;
            }
            if (SourceSignals.Count <= 0)
            {
                return null;
            }
            signal = SourceSignals.Where(s => s.GetSerialNumber() != m_RefPulseSignalSerial).FirstOrDefault();
            return signal;
        }

        /// <summary>
        /// Returns the first signal of the given type, or null for a null or empty list or when
        /// none matches.
        /// </summary>
        private Signal GetSiganlBySignalType(List<Signal> lstSignal, int signalType)
        {
            Signal retSignal = null;

            if (lstSignal != null && lstSignal.Count > 0)
            {
                retSignal = lstSignal.Where(s => s.GetSignalType() == signalType).FirstOrDefault();
            }

            return retSignal;

        }

        private void SetRefSignal(Signal signal)
        {
            // Only the serial is stored, and GetRefSignal and GetLeftSignal use it to tell the
            // sources apart. signal must not be null.
            m_RefPulseSignalSerial = signal.GetSerialNumber();
        }
        #endregion UpdateDataSource/////////////////////////////////////////////////////////////////////

        #endregion 方法____________________________________________，
    }
}
