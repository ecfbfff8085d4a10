/*
 * Captures fixed-length blocks from one source signal each time a trigger processor reports a
 * threshold crossing, and stores them in an output signal and optionally in a data file plus a
 * position file. PrepareSample resets the counters, turns the dB parameters into a trigger level
 * and opens fast saving on the operators of the algorithm returned by GetSaveDataAlgorithm. Each
 * data update runs DelData, which repeats trigger detection; the trigger handler saves the block
 * and moves m_trigPos past it so the next search starts there. StopSample finalizes the file
 * headers and lengths, and every parameter setter calls AllParamSignalFileReset.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    public class AESaveSetAlgorithm : DHAlgorithm
    {
        #region  init

        #region  field
        /// <summary>
        /// Number of triggers handled since the last PrepareAlg; it is also the block index used
        /// for the buffer, the data file and the 4-byte position record.
        /// </summary>
        public int m_TouchCount;

        /// <summary>
        /// Writes the position file, one 4-byte touch index per saved block, next to the block data
        /// written through m_DataOperator.
        /// </summary>
        private SourceDataOperator m_PosOperator;

        private TrigProcessor m_TrigProcesser;

        private const string XML_POSFILESUFFIX = "PosFileSuffix";
        private const string XML_POSFILENAME = "PosFileName";
        public static int[] SupportSignalType;
        private string m_PosFileName;
        private string m_PosFileSuffix;
        /// <summary>
        /// Sample position where trigger detection resumes after a saved block; DelData passes it
        /// to SetProcessPos.
        /// </summary>
        private long m_trigPos;
        /// <summary>
        /// Set by the trigger handler when a block is saved, so that the DelData loop knows to run
        /// another pass.
        /// </summary>
        private bool m_bTrig;
        public AESaveSetParam m_AESaveSetParam;
        #endregion 

        public AESaveSetAlgorithm()
        {
            m_PosOperator = new SourceDataOperator();
            m_TrigProcesser = new TrigProcessor();
            // Reserves a 4096-byte header region in the position file.
            m_PosOperator.SetFileHeadSize(1 * 4096);
            m_trigPos = 0;
            m_TouchCount = 0;

            // The handler must be attached before any DelData pass, because saving happens only
            // inside this event.
            m_TrigProcesser.EventTrig += new EventHandler<TrigEventArgs>(m_TrigProcesser_EventTrig);
            // SupportSignalType is filled by the static constructor, which runs before this
            // instance constructor.
            m_ExistSignalTypes.AddRange(SupportSignalType);

            m_AESaveSetParam = new AESaveSetParam();
            // New GUIDs give each new instance its own data and position file names;
            // LoadDHAlgorithm and Clone replace them.
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".aesave";
            m_PosFileSuffix = ".pos";
            m_PosFileName = Guid.NewGuid().ToString();
            m_AlgorithmType = 38;
        }
        #endregion

        #region  method
        /// <summary>
        /// Ignores triggers once GetTouchTimes is reached. A block is saved only when its length
        /// equals m_SavePoints; otherwise m_bTrig stays false and the DelData loop stops, but the
        /// trigger still uses up a touch.
        /// </summary>
        private void m_TrigProcesser_EventTrig(object sender, TrigEventArgs e)
        {
            float[] xdata = null;

            if (m_TouchCount < GetTouchTimes())
            {
                List<float[]> datas = e.m_TrigData;
                if (datas != null && datas.Count > 0)
                {
                    float[] data = datas[0];
                    if (data != null && data.Length == m_AESaveSetParam.m_SavePoints)
                    {
                        m_DesSignals[0].CalXData(0, m_AESaveSetParam.m_SavePoints, ref xdata);

                        m_DesSignals[0].SaveBlockDataToBuffer(this.m_TouchCount, m_AESaveSetParam.m_SavePoints,
                            data, xdata, false, false);

                        if (m_DesSignals[0].IsStoreData())
                        {
                            AESaveSetAlgorithm algorithmc = GetSaveDataAlgorithm(false) as AESaveSetAlgorithm;
                            if (algorithmc != null)
                            {
                                // The position record is the touch index, keyed by the trigger's
                                // instant index and sample position.
                                byte[] posData = BitConverter.GetBytes(m_TouchCount);

                                algorithmc.m_PosOperator.SaveStaticData(e.m_TrigInstantIndex, e.m_TrigPos, posData,
                                    0, posData.Length);
                                algorithmc.m_DataOperator.SaveBlockData(m_TouchCount, data, data.Length, 0);
                            }
                        }

                        FireDesSignalDataChangeEvent();

                        m_bTrig = true;
                        // Next search start is trigger position + block length + hold-off; for
                        // example 1000 + 1024 + 100 gives 2124, so the saved block and the
                        // hold-off are not scanned again.
                        m_trigPos = e.m_TrigPos + m_AESaveSetParam.m_SavePoints +
                            TrigOffSet();
                    }
                }

                m_TouchCount++;
            }
        }

        /// <summary>
        /// Converts the hold-off parameter into samples by scaling it by 10^-6 and the source
        /// sample rate; for example 500 at 1,000,000 Hz gives 500 samples. The result is truncated
        /// to int.
        /// </summary>
        private int TrigOffSet()
        {
            int out_data = 0;
            out_data = (int)(GetAEHLT() * Math.Pow(10, -6) * base.SourceSignals[0].GetSampleFreq());
            return out_data;
        }

        protected void FireDesSignalDataChangeEvent()
        {
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].FireDataChangedEvent(false);
            }
        }

        /// <summary>
        /// An empty or null argument returns the current outputs unchanged. Otherwise the previous
        /// links are removed, only the first source is used, and offline a new file is created
        /// before status 1 is set.
        /// </summary>
        public override List<Signal> LinkSignal(params Signal[] sourceSignals)
        {
            if (sourceSignals == null || sourceSignals.Length == 0)
            {
                return DesSignals;
            }
            DelAlgorithm();

            AddSourceSignal(sourceSignals[0]);

            CreateAESaveSetSignal(sourceSignals[0]);
            PrepareAlgModule(false, true);

            if (!m_IsOnLineStatus)
            {
                CreateOrOpenFile(m_AlgDir, true);

                SetAlgSignalStatus(1);
            }


            return m_DesSignals;
        }

        /// <summary>
        /// With a null input, as from CreateSignal, the "_AE" name and source initialisation are
        /// skipped, but attributes, header and registration as an output still happen.
        /// </summary>
        private AESaveSetSignal CreateAESaveSetSignal(Signal inputSignal)
        {
            AESaveSetSignal out_signal = null;

            out_signal = new AESaveSetSignal();

            if (inputSignal != null)
            {
                string signalName = inputSignal.GetName() + "_AE";

                out_signal.ChangeSignalName(signalName);

                out_signal.InitSignal(inputSignal);
            }

            this.InitAttriAndHeader(out_signal);

            this.InitSignal(out_signal);

            this.AddDesSignal(out_signal);


            return out_signal;
        }

        /// <summary>
        /// Only type 173, the single entry of SupportSignalType, yields a signal; any other type
        /// returns null.
        /// </summary>
        public override Signal CreateSignal(int signalType)
        {
            Signal out_signal = null;
            int i = 0;
            i = signalType;
            switch (i)
            {
                case 173:
                    out_signal = CreateAESaveSetSignal(null);
                    break;
                default: break;
            }

            return out_signal;
        }

        protected override void InitAttriAndHeader(Signal basesignal)
        {
            base.InitAttriAndHeader(basesignal);

            AESaveSetSignal signal = basesignal as AESaveSetSignal;

            if (signal != null)
            {
                // The signal keeps a clone of the current parameters, and its analysis block size
                // matches the number of saved points per trigger.
                signal.GetAESaveSetAttri().m_AESaveSetParam = (m_AESaveSetParam.Clone());

                signal.SetAnalysisBlockSize(GetSavePoints());

            }
        }
        #endregion

        #region 参数变量获得方法
        public int GetAEPDT()
        {
            return m_AESaveSetParam.m_AEPDT;
        }
        public int GetAEHDT()
        {
            return m_AESaveSetParam.m_AEHDT;
        }
        public int GetAEHLT()
        {
            return m_AESaveSetParam.m_AEHLT;
        }

        public double GetUpValue()
        {
            return m_AESaveSetParam.m_UpValue;
        }
        public double GetZengYiValue()
        {
            return m_AESaveSetParam.m_ZengYiValue;
        }
        public int GetSavePoints()
        {
            return m_AESaveSetParam.m_SavePoints;
        }
        public int GetDelayPoints(int m_DelayPoints)
        {
            return m_AESaveSetParam.m_DelayPoints;
        }
        public bool IsGetMultiTouch()
        {
            return m_AESaveSetParam.m_isMultiTouch;
        }

        /// <summary>
        /// A stored value of 0 means unlimited and is mapped to int.MaxValue for the comparison in
        /// the trigger handler.
        /// </summary>
        public int GetTouchTimes()
        {
            int out_data = 0;
            out_data = m_AESaveSetParam.m_TouchTimes;
            out_data = out_data == 0 ? int.MaxValue : out_data;
            return out_data;
        }
        #endregion
        #region 粉悼芒捞攫飘汲沥登菌阑锭 回丰茄促段标磐狼鸥涝 捞亥飘
        /// <summary>
        /// Each setter writes one parameter and then calls AllParamSignalFileReset, so changes
        /// apply through the base reset.
        /// </summary>
        internal void SetAEPDT(int m_AEPDT)
        {
            m_AESaveSetParam.m_AEPDT = m_AEPDT;
            AllParamSignalFileReset();
        }
        public void SetAEHDT(int m_AEHDT)
        {
            m_AESaveSetParam.m_AEHDT = m_AEHDT;
            AllParamSignalFileReset();
        }

        public void SetAEHLT(int m_AEHLT)
        {
            m_AESaveSetParam.m_AEHLT = m_AEHLT;
            AllParamSignalFileReset();
        }

        public void SetUpValue(double m_UpValue)
        {
            m_AESaveSetParam.m_UpValue = m_UpValue;
            AllParamSignalFileReset();
        }
        public void SetZengYiValue(double m_ZengYiValue)
        {
            m_AESaveSetParam.m_ZengYiValue = m_ZengYiValue;
            AllParamSignalFileReset();
        }
        public void SetSavePoints(int m_SavePoints)
        {
            m_AESaveSetParam.m_SavePoints = m_SavePoints;
            AllParamSignalFileReset();
        }
        public void SetDelayPoints(int m_DelayPoints)
        {
            m_AESaveSetParam.m_DelayPoints = m_DelayPoints;
            AllParamSignalFileReset();
        }
        public void IsSetMultiTouch(bool m_isMultiTouch)
        {
            m_AESaveSetParam.m_isMultiTouch = m_isMultiTouch;
            AllParamSignalFileReset();
        }

        public void SetTouchTimes(int m_TouchTimes)
        {
            m_AESaveSetParam.m_TouchTimes = m_TouchTimes;
            AllParamSignalFileReset();
        }

        #endregion

        #region  saveload

        /// <summary>
        /// Writes the file names, the suffixes and the parameters as child elements, then lets the
        /// base append its own data.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
            XmlElement xmlFile = node.OwnerDocument.CreateElement("FileName");
            xmlFile.InnerText = m_FileName;
            node.AppendChild(xmlFile);
            xmlFile = node.OwnerDocument.CreateElement("FileSuffix");
            xmlFile.InnerText = m_FileSuffix;
            node.AppendChild(xmlFile);

            xmlFile = node.OwnerDocument.CreateElement(XML_POSFILENAME);
            xmlFile.InnerText = m_PosFileName;
            node.AppendChild(xmlFile);
            xmlFile = node.OwnerDocument.CreateElement(XML_POSFILESUFFIX);
            xmlFile.InnerText = m_PosFileSuffix;
            node.AppendChild(xmlFile);
            xmlFile = node.OwnerDocument.CreateElement("AESaveSetParam");
            m_AESaveSetParam.SaveAlgParam(xmlFile);
            node.AppendChild(xmlFile);
            base.SaveAlgorithm(node);
        }
        /// <summary>
        /// FileName, FileSuffix and AESaveSetParam keep their current values when their elements
        /// are absent. The base load runs last, after the names it may use for opening files are
        /// set.
        /// </summary>
        public override void LoadDHAlgorithm(XmlNode node, string directory, bool isNew, bool isOnLine)
        {
            XmlNode xmlFile = node.SelectSingleNode("FileName");
            if (xmlFile != null)
            {
                m_FileName = xmlFile.InnerText;
            }

            xmlFile = node.SelectSingleNode("FileSuffix");
            if (xmlFile != null)
            {
                m_FileSuffix = xmlFile.InnerText;
            }
            ExtFun.GetValue(node, XML_POSFILENAME, ref m_PosFileName);
            ExtFun.GetValue(node, XML_POSFILESUFFIX, ref m_PosFileSuffix);

            xmlFile = node.SelectSingleNode("AESaveSetParam");
            if (xmlFile != null)
            {
                m_AESaveSetParam.LoadAlgParam(xmlFile);
            }

            base.LoadDHAlgorithm(node, directory, isNew, isOnLine);
        }
        /// <summary>
        /// The clone copies the parameters and the file names, so it opens files with the same
        /// names in the given directory. It assumes the base returns an AESaveSetAlgorithm.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passParam, string directory, bool isNew)
        {
            AESaveSetAlgorithm out_Algorithm = null;

            out_Algorithm = base.Clone(cloneParentGroup, passParam, directory, isNew) as AESaveSetAlgorithm;

            out_Algorithm.m_AESaveSetParam =
                m_AESaveSetParam.Clone();
            out_Algorithm.m_FileSuffix = m_FileSuffix;
            out_Algorithm.m_FileName = m_FileName;
            out_Algorithm.m_PosFileSuffix = m_PosFileSuffix;
            out_Algorithm.m_PosFileName = m_PosFileName;
            out_Algorithm.PrepareAlgModule(false, true);
            out_Algorithm.CreateOrOpenFile(directory, isNew);

            return out_Algorithm;
        }
        #endregion

        #region algactive
        /// <summary>
        /// The order matters: the base prepares first, then the counters and trigger parameters are
        /// reset, and only then are the save-data algorithm's files opened for fast saving, with
        /// the position data cleared.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleInfo)
        {
            base.PrepareSample(sampleInfo);
            PrepareAlg();
            m_TrigProcesser.Reset();
            m_TrigProcesser.SetDealAllData(false);

            AESaveSetAlgorithm algorithmc = GetSaveDataAlgorithm(false) as AESaveSetAlgorithm;
            if (algorithmc != null)
            {
                algorithmc.m_DataOperator.OpenFastSaveData(sampleInfo.m_NumberOfBytesToMap);
                algorithmc.m_PosOperator.ClearData();
                algorithmc.m_PosOperator.OpenFastSaveData(sampleInfo.m_NumberOfBytesToMap);
            }
        }

        /// <summary>
        /// Resets the touch count, the resume position and the trigger flag. The trigger processor
        /// is configured only when a source exists: the first source triggers, all sources supply
        /// data, and the block length is the save points.
        /// </summary>
        private void PrepareAlg()
        {
            int dataBytesCount = 0;
            float triggerData = 0f;
            m_trigPos = 0;
            m_TouchCount = 0;
            m_bTrig = false;
            dataBytesCount = GetSavePoints();
            triggerData = 0f;
            if (base.SourceSignals.Count > 0)
            {
                triggerData = GetTrigValue(base.SourceSignals);
                m_TrigProcesser.SetParam(base.SourceSignals[0], base.SourceSignals
                    , dataBytesCount, m_AESaveSetParam.m_DelayPoints, triggerData, null);
            }
        }
        /// <summary>
        /// Treats the threshold and gain as dB and sums them, then converts to amplitude as
        /// 10^(dB/20) scaled to the source unit. For example 40 + 20 dB gives 1000, so 0.001 for V
        /// and 1 for mV. Any other unit leaves the level at 0.
        /// </summary>
        private float GetTrigValue(List<Signal> lstsignal)
        {
            float trigvalue = 0f;
            double zengyi = GetZengYiValue();
            double yazhi = GetUpValue();
            if (lstsignal.Count > 0 && lstsignal[0] != null)
            {
                if (lstsignal[0].GetUnit() == "V" || lstsignal[0].GetUnit()== "mV")
                {
                    switch (base.SourceSignals[0].GetUnit())
                    {
                        case "V":
                            trigvalue = (float)(Math.Pow(10, (yazhi + zengyi) / 20) * Math.Pow(10, -6));
                            break;
                        case "mV":
                            trigvalue = (float)(Math.Pow(10, (yazhi + zengyi) / 20) * Math.Pow(10, -3));
                            break;
                    }
                }
            }
            Console.WriteLine("GetTrigValue " + trigvalue);
            return trigvalue;
        }
        /// <summary>
        /// Marks the header with flag 1 and sets the final file lengths before the base stops
        /// sampling.
        /// </summary>
        public override void StopSample()
        {
            AESaveSetAlgorithm algorithmc = null;
            algorithmc = GetSaveDataAlgorithm(false) as AESaveSetAlgorithm;
            if (algorithmc != null)
            {
                algorithmc.SaveFileHeader(1);
                algorithmc.m_DataOperator.ModifyFileLength();
                algorithmc.m_PosOperator.ModifyFileLength();
            }
            base.StopSample();
        }

        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            DelData();
        }

        /// <summary>
        /// Each pass may raise the trigger handler. If a block was saved, processing restarts at
        /// m_trigPos and runs again; the loop ends on the first pass with no saved block.
        /// Exceptions are logged and not rethrown.
        /// </summary>
        private void DelData()
        {
            try
            {
                if (IsExistSourceSignal())
                {
                    if (IsExistStatusOn())
                    {
                        while (true)
                        {
                            m_bTrig = false;
                            m_TrigProcesser.DelData(true);
                            if (!m_bTrig)
                            {
                                break;
                            }
                            m_TrigProcesser.SetProcessPos(0, m_trigPos);
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception exc)
            {
                Utility.WriteLog(exc.Message + exc.StackTrace, Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// PrepareAlg runs first; when isDelFileData is true, both the block file and the position
        /// file are emptied before the base prepares.
        /// </summary>
        protected override void PrepareAlgModule(bool isDelFileData, bool isResetSignal)
        {
            PrepareAlg();
            if (isDelFileData)
            {
                m_DataOperator.ClearData();
                m_PosOperator.ClearData();
            }

            base.PrepareAlgModule(isDelFileData, isResetSignal);
        }

        /// <summary>
        /// True as soon as any output signal stores data.
        /// </summary>
        private bool IsStore()
        {
            for (int i = 0; i < this.DesSignals.Count; i++)
            {
                if (this.DesSignals[i].IsStoreData())
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region  filemethod
        /// <summary>
        /// Closes both operators after the base, so the position file is closed along with the data
        /// file.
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
        /// Deletes both files before the base removes the rest.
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
            base.DelAllFile();
        }
        /// <summary>
        /// Online mode opens no files. Every output receives both operators even when nothing is
        /// stored, and the cast assumes each output is an AESaveSetSignal.
        /// </summary>
        protected override void CreateOrOpenFile(string directory, bool isCreate)
        {
            AESaveSetSignal signal = null;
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

            for (int i = 0; i < DesSignals.Count; i++)
            {
                signal = DesSignals[i] as AESaveSetSignal;
                signal.SetDataOperator(m_DataOperator);
                signal.SetPosOperator(m_PosOperator);
            }

            if (!IsStore())
            {
                return;
            }

            int saveDataByteSize = 0;

            // Each record holds 4 bytes per point, so 1024 save points give 4096 bytes per block.
            // The position file uses 4-byte records that hold the touch index.
            saveDataByteSize = 4 * GetSavePoints();
            m_DataOperator.SetParam(m_SampleDataCollect, saveDataByteSize, GetInstantBlockSize()
                , GetSampleFreq(), 1, 0);
            m_DataOperator.OpenFile(directory, m_FileName, m_FileSuffix, isCreate, false, true);

            m_PosOperator.SetParam(m_SampleDataCollect, 4, GetInstantBlockSize()
                , GetSampleFreq(), 1, 0);
            m_PosOperator.OpenFile(directory, m_PosFileName, m_PosFileSuffix, isCreate, false, true);

            // An existing file has its header read back into the signals; a new file gets a header
            // with flag 0, which StopSample later rewrites with flag 1.
            if (!isCreate)
            {
                ReadFileHeader();
                return;
            }
            SaveFileHeader(0);
        }
        #region  text
        /// <summary>
        /// Writes the FileHeadInfo at offset 0 and the first output's signal header right after it.
        /// The flag argument is 0 on creation and 1 at stop.
        /// </summary>
        protected override void SaveFileHeader(int isCorectSaveFlag)
        {
            Signal tempsignal = null;
            byte[] bytes = null;
            FileHeadInfo headInfo;
            if (DesSignals == null)
            {
                return;
            }
            if (DesSignals.Count == 0)
            {
                return;
            }
            else
            {
                tempsignal = DesSignals[0];
            }

            headInfo = new FileHeadInfo();

            headInfo.SetSignalHeaderSize(1, Marshal.SizeOf(tempsignal.GetHeaderType())
                , isCorectSaveFlag);
            bytes = ObjectBytesMutualConvert.ObjectToBytes(headInfo);
            m_DataOperator.WriteHeadData(0, bytes, 0, bytes.Length);
            {
                byte[] paramBytes = ObjectBytesMutualConvert.ObjectToBytes(tempsignal.GetHeader());
                m_DataOperator.WriteHeadData(bytes.Length, paramBytes, 0, paramBytes.Length);
            }
        }

        /// <summary>
        /// Returns silently on a short read or an invalid flag, leaving the headers unchanged.
        /// Otherwise it reads the signal header at the head-info size offset and gives each output
        /// its own clone.
        /// </summary>
        private void ReadFileHeader()
        {
            Signal tempsignal = null;
            byte[] headbytes = null, paramBytes = null;
            FileHeadInfo headInfo = null;
            int headSize;
            int bytesCount = 0;
            SignalHeader sHeader;

            if (DesSignals == null)
            {
                return;
            }
            if (DesSignals.Count == 0)
            {
                return;
            }
            else
            {
                tempsignal = DesSignals[0];
            }
            headInfo = new FileHeadInfo();
            headSize = Marshal.SizeOf(typeof(FileHeadInfo));
            headbytes = new byte[headSize];


            bytesCount = m_DataOperator.ReadHeadData(headbytes, 0, headbytes.Length);
            if (bytesCount != headbytes.Length)
            {
                return;
            }
            headInfo = ObjectBytesMutualConvert.BytesToObject(headbytes,
                0, headbytes.Length, headInfo.GetType()) as FileHeadInfo;

            if (headInfo == null || !headInfo.IsFlagCorrect())
            {
                return;
            }

            paramBytes = new byte[headInfo.GetSignalHeaderSize()];

            bytesCount = m_DataOperator.ReadHeadData(paramBytes,
                headInfo.GetHeadInfoSize(), paramBytes.Length);

            if (bytesCount != paramBytes.Length)
            {
                return;
            }
            sHeader = (SignalHeader)(ObjectBytesMutualConvert.BytesToObject(paramBytes,
                0, paramBytes.Length, tempsignal.GetHeaderType()));


            for (int i = 0; i < DesSignals.Count; i++)
            {
                DesSignals[i].SetHeader(sHeader.Clone());
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// Type 173 is the only signal type supported; this list fills m_ExistSignalTypes in each
        /// instance.
        /// </summary>
        static AESaveSetAlgorithm()
        {
            var temp = new int[1];
            temp[0] = 173;
            SupportSignalType = temp;
        }
    }
}
