/*
 * Derives a ratio signal from two source signals: a "left" source and a reference pulse source,
 * which is picked out by its stored serial number. A MultiStatProcessData gathers statistics from
 * both sources, and for each batch the left value divided by the reference value goes into the
 * destination signal's buffer. When the destination stores data, the same ratio also goes to a
 * data file and the sample position to a companion position file. File names, suffixes and the
 * reference serial persist through XML. Sources are linked first (LinkSignal, or load then Clone),
 * PrepareAlgModule or PrepareSample reset the statistics, UpdateDataSource handles each data
 * event, and StopSample finalises headers and file lengths.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Windows;
using ObdeVio;
namespace Algorithm
{
    public class ShaftPowerDivAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Signal types this algorithm can produce; the constructor registers them in
        /// m_ExistSignalTypes, and CreateSignal handles only ShaftPowerDiv.
        /// </summary>
        public static int[] SupportSignalType = new int[] { SignalType.ShaftPowerDiv };


        //临时计算用
        private float[] m_TempData = new float[0];


        //脉冲信号 用于计数
        private const string XML_POSFILENAME = "PosFileName";
        private const string XML_POSFILESUFFIX = "PosFileSuffix";
        /// <summary>
        /// Serial number of the reference pulse source. GetRefSignal and GetLeftSignal split
        /// SourceSignals by comparing against it, so it must be set before either gives a
        /// meaningful result.
        /// </summary>
        private string m_RefPulseSignalSerial = "";
        private string XML_REFPULSESIGNALSERIAL = "RefPulseSignalSerial";
        // 数据处理
        private MultiStatProcessData m_StatProcess;

        private string m_PosFileName;
        private string m_PosFileSuffix;
        /// <summary>
        /// Writes the position file alongside the ratio data file written by the base
        /// m_DataOperator; both are opened, cleared, closed and deleted together.
        /// </summary>
        private SourceDataOperator m_PosOperator;

     
        /// <summary>
        /// Fresh GUIDs give each new instance distinct data and position file names until
        /// LoadDHAlgorithm or Clone overwrites them.
        /// </summary>
        public ShaftPowerDivAlgorithm()
        {
            m_TempData = new float[0];
            m_RefPulseSignalSerial = "";
            m_FileName = Guid.NewGuid().ToString();
            m_PosFileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".ShaftPowerDiv";
            m_PosFileSuffix = ".pos";
            m_AlgorithmType = 42;
            m_ExistSignalTypes.AddRange(SupportSignalType);
            m_PosOperator = new SourceDataOperator();
            m_PosOperator.SetFileHeadSize(4096);
            m_StatProcess = new MultiStatProcessData();
        }

        /// <summary>
        /// The clone keeps this instance's file names and reference serial, so it opens the same
        /// files in strDirectory rather than new GUID-named ones. PrepareAlgModule(false, true)
        /// rebuilds statistics processing without clearing file data before the files are opened.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            ShaftPowerDivAlgorithm dataAlgorithm = (ShaftPowerDivAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            dataAlgorithm.m_FileName = this.m_FileName;
            dataAlgorithm.m_FileSuffix = this.m_FileSuffix;
            dataAlgorithm.m_PosFileName = this.m_PosFileName;
            dataAlgorithm.m_PosFileSuffix = this.m_PosFileSuffix;
                     
            dataAlgorithm.m_RefPulseSignalSerial = this.m_RefPulseSignalSerial;

            dataAlgorithm.PrepareAlgModule(false, true);

            dataAlgorithm.CreateOrOpenFile(strDirectory, bNew);
           
            return dataAlgorithm;
        }

        /// <summary>
        /// 加载算法
        /// </summary>
        /// <param name="node"></param>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // Each persisted field is read into its member before the base class loads the rest of
            // the node.
            ObdeVio.ExtFun.GetValue(node, "FileName", ref m_FileName);
            ObdeVio.ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);
            ObdeVio.ExtFun.GetValue(node, XML_POSFILENAME, ref m_PosFileName);
            ObdeVio.ExtFun.GetValue(node, XML_POSFILESUFFIX, ref m_PosFileSuffix);
            ObdeVio.ExtFun.GetValue(node, XML_REFPULSESIGNALSERIAL, ref m_RefPulseSignalSerial);

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        public override void SaveAlgorithm(XmlElement node)
        {
            // Writes the same five keys that LoadDHAlgorithm reads, so the two methods must stay
            // in step when a field is added.
            ObdeVio.ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
            ObdeVio.ExtFun.AddChild(node, "FileName", m_FileName);
            ObdeVio.ExtFun.AddChild(node, XML_REFPULSESIGNALSERIAL, m_RefPulseSignalSerial);
            ObdeVio.ExtFun.AddChild(node, XML_POSFILESUFFIX, m_PosFileSuffix);
            ObdeVio.ExtFun.AddChild(node, XML_POSFILENAME, m_PosFileName);
            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// 创建轴功率信号
        /// </summary>
        /// <param name="signalSource"></param>
        /// <returns></returns>
        public Signal CreateShaftPowerSignal(Signal signalSource)
        {
            // With a null source, as from CreateSignal, the signal keeps its default name and
            // initial state, but it still gets the unit, header setup and registration as a
            // destination.
            ShaftPowerDivSignal shaftPowerSignal = new ShaftPowerDivSignal();

            if (signalSource != null)
            {
                string strSignalName;

                strSignalName = signalSource.GetName() + ".ShaftPowerDiv";
              
                shaftPowerSignal.ChangeSignalName(strSignalName);

                shaftPowerSignal.InitSignal(signalSource);
            }

            shaftPowerSignal.SetUnit("kW");

            InitAttriAndHeader(shaftPowerSignal);

            InitSignal(shaftPowerSignal);

            AddDesSignal(shaftPowerSignal);

            return shaftPowerSignal;
        }

        /// <summary>
        /// 重启数据处理
        /// </summary>
        private void ResetDataProcess()
        {
            // Both sources must be resolvable, or the statistics processor keeps its previous
            // sources.
            if (GetLeftSignal() == null)
                return;
            if (GetRefSignal() == null)
                return;

            List<Signal> lstSourceData = new List<Signal>();

            // Order matters: DealStatData treats list 0 of the processed results as the left
            // source and list 1 as the reference.
            lstSourceData.Add(GetLeftSignal());
            lstSourceData.Add(GetRefSignal());

            m_StatProcess.SetSourceSignal(lstSourceData);

            m_StatProcess.Reset();
        }

        /// <summary>
        /// 连接信号
        /// </summary>
        /// <param name="sourceSignals">0-左源信号  1-脉冲信号</param>
        /// <returns></returns>
        public override List<Signal> LinkSignal(params Signal[] sourceSignals)
        {

            // At least two signals are required; otherwise the current destinations come back
            // unchanged.
            if (sourceSignals == null || sourceSignals.Length <= 1)
                return m_DesSignals;

            // Existing links are removed first, so relinking does not stack extra sources or
            // destinations.
            DelAlgorithm();

            AddSourceSignal(sourceSignals[0]);
            AddSourceSignal(sourceSignals[1]);

            // Index 1 becomes the reference by serial number; GetLeftSignal then returns index 0,
            // the other source.
            SetRefSignal(sourceSignals[1]);


            CreateShaftPowerSignal(sourceSignals[0]);


            PrepareAlgModule(false, true);


            // Files are created and the status is set only offline; online instances do not write
            // files here.
            if (m_IsOnLineStatus == false)
            {
                SetAlgSignalStatus(1);
                CreateOrOpenFile(m_AlgDir, true);
            }

            return m_DesSignals;
        }
        #region 外部操作接口

        /// <summary>
        /// 改变脉冲信号
        /// </summary>
        /// <param name="newsignal"></param>
        public void ChangeRefPulseSignal(Signal newsignal)
        {
            // Nothing changes until a left source exists, or when the new signal already has the
            // reference serial.
            Signal leftSignal = GetLeftSignal();

            if (leftSignal == null)
                return;

            if (m_RefPulseSignalSerial != newsignal.GetSerialNumber())
            {
                // This must run before SetRefSignal, because GetRefSignal finds the old pulse
                // source through the serial that is still stored.
                Signal curPulseSignal = GetRefSignal();

                DeleteSourceSignal(curPulseSignal);

                AddSourceSignal(newsignal);
            }
            else
            {
                return;
            }

            SetRefSignal(newsignal);
        }

        /// <summary>
        /// 关闭脉冲信号
        /// </summary>
        /// <param name="signal"></param>
        public void DelPulseSignal(Signal signal)
        {
            // Acts only when the given signal is the current left source; it then removes both
            // sources and the first destination and resets parameter signal files.
            if (GetLeftSignal() != signal)
                return;

            DeleteSourceSignal(signal);

            Signal refSig = GetRefSignal();

            if (refSig != null)
            {
                DeleteSourceSignal(refSig);
            }

            if (DesSignals.Count > 0)
            {
                DelDesSignal(DesSignals[0]);
            }

            AllParamSignalFileReset();
        }

        #endregion



        public override Signal CreateSignal(int _type)
        {

            Signal retSig = null;

            if (_type == SignalType.ShaftPowerDiv)
            {
                retSig = CreateShaftPowerSignal(null);
            }

            return retSig;
          
        }

        /// <summary>
        /// Only the base initialisation takes effect; the cast result is not used.
        /// </summary>
        protected override void InitAttriAndHeader(Signal signal)
        {
            if (signal == null)
                return;

            base.InitAttriAndHeader(signal); 

            ShaftPowerDivSignal shaftpower = signal as ShaftPowerDivSignal;
        }

        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);

            // The statistics processor is reset at every sample start, so the new run does not
            // continue earlier counts.
            ResetDataProcess();

            // GetSaveDataAlgorithm returns the instance that owns the files being written; if it
            // is not of this type, no fast-save mapping is opened.
            ShaftPowerDivAlgorithm saveAlg = GetSaveDataAlgorithm(false) as ShaftPowerDivAlgorithm;

            if (saveAlg == null)
                return;

            saveAlg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);

            // The position file is cleared before mapping, while the data file is mapped without
            // clearing here.
            saveAlg.m_PosOperator.ClearData();

            saveAlg.m_PosOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
        }

        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            base.PrepareAlgModule(bDelFileData, bResetSignal);

            ResetDataProcess();

            // Data and position files are cleared together, so their contents stay aligned.
            if (bDelFileData)
            {
                m_DataOperator.ClearData();
                m_PosOperator.ClearData();
            }
        }

        public override void DelAllFile()
        {
            if (m_DataOperator != null)
                m_DataOperator.DelFile();

            if (m_PosOperator != null)
                m_PosOperator.DelFile();

            base.DelAllFile();
        }

        /// <summary>
        /// Layout: a FileHeadInfo block at offset 0, followed at once by the serialized signal
        /// header. bCorectSaveFlag is 0 when the file is created and 1 from StopSample.
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (m_DataOperator == null)
                return;

            if (DesSignals.Count == 0)
                return;

            ShaftPowerDivSignal shaftPowerSignal = m_DesSignals[0] as ShaftPowerDivSignal;

            if (shaftPowerSignal == null)
                return;

            if (!shaftPowerSignal.IsStoreData())
                return;

            //FileHeadInfo对象
            FileHeadInfo headInfo = new FileHeadInfo();

            // Records one signal header and its marshalled size, which ReadFileHeader later uses
            // to size its read buffer.
            headInfo.SetSignalHeaderSize(1, Marshal.SizeOf(shaftPowerSignal.GetHeaderType()), bCorectSaveFlag);

            byte[] memBuffer = ObjectBytesMutualConvert.ObjectToBytes(headInfo);

            m_DataOperator.WriteHeadData(0, memBuffer, 0, memBuffer.Length);

            byte[] headBuffer = ObjectBytesMutualConvert.ObjectToBytes(shaftPowerSignal.GetHeader());

            m_DataOperator.WriteHeadData(memBuffer.Length, headBuffer, 0, headBuffer.Length);
        }

        /// <summary>
        /// Reverses SaveFileHeader: it reads the fixed-size FileHeadInfo and, only when its flag
        /// checks out, reads the signal header that follows it and applies it to the destination
        /// signal.
        /// </summary>
        private void ReadFileHeader()
        {
            if (m_DataOperator == null)
                return;

            if (DesSignals.Count == 0)
                return;

            ShaftPowerDivSignal shaftPowerSignal;

            shaftPowerSignal = m_DesSignals[0] as ShaftPowerDivSignal;

            if (shaftPowerSignal == null)
                return;

            if (!shaftPowerSignal.IsStoreData())
                return;

            byte[] memBuffer;

            int headSize;
            // The read size comes from the marshalled size of FileHeadInfo, which must match what
            // ObjectToBytes wrote.
            headSize = Marshal.SizeOf(typeof(FileHeadInfo));

            memBuffer = new byte[headSize];

            m_DataOperator.ReadHeadData(memBuffer, 0, memBuffer.Length);

            //源信号头
            FileHeadInfo headInfo;
            headInfo = ObjectBytesMutualConvert.BytesToObject(memBuffer, 0, memBuffer.Length, typeof(FileHeadInfo)) as FileHeadInfo;
            if (headInfo != null)
            {
                if (headInfo.IsFlagCorrect())
                {
                    memBuffer = new byte[headInfo.GetSignalHeaderSize()];

                    m_DataOperator.ReadHeadData(memBuffer, headInfo.GetHeadInfoSize(), memBuffer.Length);

                    SignalHeader signalHead = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(memBuffer, 0, memBuffer.Length, shaftPowerSignal.GetHeaderType());

                    shaftPowerSignal.SetHeader(signalHead);
                }

            }


        }

        /// <summary>
        /// Skipped when online, when there is no destination, or when the destination does not
        /// store data. The data and position files share block size and sample frequency, so their
        /// indexes correspond.
        /// </summary>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            ShaftPowerDivSignal shaftPowerSignal;

            if (m_IsOnLineStatus)
                return;

            if (DesSignals.Count == 0)
                return;

            shaftPowerSignal = m_DesSignals[0] as ShaftPowerDivSignal;
            if (shaftPowerSignal == null)
                return;

            if (!shaftPowerSignal.IsStoreData())
                return;

            m_DataOperator.SetParam(m_SampleDataCollect, sizeof(float), this.GetInstantBlockSize(), this.GetSampleFreq(), 1, 0);

            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, true, true);

            shaftPowerSignal.SetDataOperator(m_DataOperator);

            m_PosOperator.SetParam(m_SampleDataCollect, sizeof(float), this.GetInstantBlockSize(), this.GetSampleFreq(), 1, 0);
            m_PosOperator.OpenFile(strDirectory, m_PosFileName, m_PosFileSuffix, bCreate, false, true);

            shaftPowerSignal.SetPosOperator(m_PosOperator);

            // An existing file keeps its stored header and restores it into the signal; a new file
            // gets a header written with flag 0.
            if (bCreate == false)
            {
                ReadFileHeader();
                return;
            }

            SaveFileHeader(0);
        }

        /// <summary>
        /// 收到停止命令
        /// </summary>
        public override void StopSample()
        {
            // Runs on the saving instance: it rewrites the header with flag 1 and then adjusts the
            // lengths of both files.
            ShaftPowerDivAlgorithm saveAlg = GetSaveDataAlgorithm(false) as ShaftPowerDivAlgorithm;

            if (saveAlg != null)
            {
                saveAlg.SaveFileHeader(1);
                saveAlg.m_DataOperator.ModifyFileLength();
                saveAlg.m_PosOperator.ModifyFileLength();
            }

            m_TempData = new float[0];

            base.StopSample();
        }

        public override void CloseFile()
        {
            base.CloseFile();

            if (m_DataOperator != null)
                m_DataOperator.CloseFile();

            if (m_PosOperator != null)
                m_PosOperator.CloseFile();
        }

        
        /// <summary>
        /// The serial list is not used; saving turns on or off for both files of this algorithm as
        /// a whole.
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
        /// 数据处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {

            // Any exception is logged and swallowed, so a failing batch does not stop later data
            // events.
            try
            {
                if (!IsExistSourceSignal())
                {
                    return;
                }

                // Processing runs only when the source signals exist and one has status on.
                if (!IsExistStatusOn())
                {
                    return;
                }

                Signal sigLeft = GetLeftSignal();

                Signal refSig = GetRefSignal();

                ShaftPowerDivSignal curShaftPowerSig = GetSiganlBySignalType(m_DesSignals, SignalType.ShaftPowerDiv) as ShaftPowerDivSignal;

                if (sigLeft == null || refSig == null)
                {
                    return;
                }

                if (curShaftPowerSig == null)
                    return;

                //处理统计数据
                bool bContinue = DealStatData(curShaftPowerSig);

                if (!bContinue)
                {
                    return;
                }

                // Listeners are notified only when DealStatData accepted a batch.
                curShaftPowerSig.FireDataChangedEvent(false);

            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// 处理统计数据
        /// </summary>
        /// <returns></returns>
        private bool DealStatData(ShaftPowerDivSignal shaftPowerDivSignal)
        {
            List<List<STATDATA>> lstStatData = null;

            bool bContinue = m_StatProcess.ProcessData(out lstStatData);

            if (!bContinue)
                return false;

            if (lstStatData == null || lstStatData.Count != 2)
                return false;

            if (lstStatData[0] == null || lstStatData[0].Count == 0)
                return false;

            List<STATDATA> lstLeftData = lstStatData[0];

            // The whole batch shares the first item's instant index; the last item's save index is
            // passed to SetPosCount together with it.
            int instantIndex = lstLeftData[0].instantIndex;
            int dataCount = lstLeftData.Count;
            int lastSaveIndex = lstLeftData[dataCount - 1].nSaveIndex;

            m_StatProcess.SetPosCount(instantIndex, lastSaveIndex);

            ShaftPowerDivAlgorithm saveAlg = GetSaveDataAlgorithm(false) as ShaftPowerDivAlgorithm;

            bool bStoreData = shaftPowerDivSignal.IsStoreData();

            long time;

            float fSpeedTemp, fSCountTemp;
            int saveIndex;

            for (int i = 0; i < dataCount; i++)
            {
                saveIndex = lstLeftData[i].nSaveIndex;

                fSpeedTemp = 0;

                if (lstStatData[1][i].statValue != 0)
                    fSpeedTemp = lstStatData[0][i].statValue / lstStatData[1][i].statValue;

                // The left item's time is kept as seconds in float form and goes into the buffer
                // alongside the ratio.
                fSCountTemp = (float)lstLeftData[i].time;

                //保存刷新统计数据
                shaftPowerDivSignal.SaveStatDataToBuffer(instantIndex, saveIndex, fSpeedTemp, fSCountTemp, null, false);

                // File writes go through the saving instance, and only when the destination stores
                // data; the in-memory buffer is updated in both cases.
                if (saveAlg != null && bStoreData)
                {
                    saveAlg.m_DataOperator.SaveStatData(saveIndex, 1, BitConverter.GetBytes(fSpeedTemp));
                    // Converts the time to a sample count: 2.5 at 1000 Hz gives 2500, which is
                    // stored as the float 2500.0 in the position file.
                    time = (long)(fSCountTemp * this.GetSampleFreq());
                    saveAlg.m_PosOperator.SaveStaticData(instantIndex, time, BitConverter.GetBytes((float)time), 0, sizeof(float));
                }
            }

            return (true);
        }

        #region private function

        /// <summary>
        /// 获取脉冲信号
        /// </summary>
        /// <returns></returns>
        public Signal GetRefSignal()
        {
            Signal refSig = null;
            // Returns null when there are no sources or no source carries the stored serial.
            if (SourceSignals != null && SourceSignals.Count > 0)
                refSig = SourceSignals.Where((s)=> s.GetSerialNumber() == m_RefPulseSignalSerial).FirstOrDefault();
           return refSig;
          
        }

        /// <summary>
        /// 获取左信号
        /// </summary>
        /// <returns></returns>
        public Signal GetLeftSignal()
        {
            Signal leftSig = null;
            if (SourceSignals != null && SourceSignals.Count > 0)
                leftSig = SourceSignals.Where(s => s.GetSerialNumber()!= m_RefPulseSignalSerial).FirstOrDefault();
            return leftSig;

        }

        /// <summary>
        /// 按信号类型查找信号
        /// </summary>
        /// <param name="lstSignal"></param>
        /// <param name="signalType"></param>
        /// <returns></returns>
        private Signal GetSiganlBySignalType(List<Signal> lstSignal, int signalType)
        {
            Signal existSig = null;

            if (lstSignal != null && lstSignal.Count > 0)
            {
                // Returns only the first match, so only one signal of each type is expected among
                // the destinations.
                existSig = lstSignal.Where(s => s.GetSignalType() == signalType).FirstOrDefault<Signal>();
            }

            return existSig;
        }

        /// <summary>
        /// 设置脉冲信号
        /// </summary>
        /// <param name="signal"></param>
        private void SetRefSignal(Signal signal)
        {
            // Only the serial is kept; the signal object itself is looked up again from
            // SourceSignals on each use.
            m_RefPulseSignalSerial = signal.GetSerialNumber();
        }
        #endregion
    }

}
