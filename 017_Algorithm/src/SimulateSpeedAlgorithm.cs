/*
 * Turns a pulse-like source signal into a speed signal. Each upward crossing of the threshold
 * m_Param.m_KeyValue ends one period, and the speed is 60 divided by that period in seconds.
 * UpdateDataSource walks the incoming sample blocks and keeps the last sample between calls in
 * m_DataValue. Every speed point goes through AddAlarmValue to three places: the destination
 * signal buffer, a data file of float values, and a position file that links sample positions to
 * record indexes. If six seconds pass with no speed point, a zero point is inserted; PrepareSample
 * or PrepareAlgModule reset the kept state, and StopSample finalizes the files.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;

using ObdeVio;

namespace Algorithm
{
    public class SimulateSpeedAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// XML element names under which the position file's name and suffix are saved and loaded,
        /// next to the "FileName" and "FileSuffix" elements of the data file.
        /// </summary>
        const string XML_POSFILENAME = "PosFileName";
        const string XML_POSFILESUFFIX = "PosFileSuffix"; 
        //文件后缀
         
         const int TimerInterval = 6;

        /// <summary>
        /// 记录平均转速的文件名
        /// </summary>
        private string m_PosFileName;

        /// <summary>
        /// 记录平均转速文件后缀名
        /// </summary>
        private string m_PosFileSuffix = ".pos";

        /// <summary>
        /// 记录异常点的文件中操作类的实例
        /// </summary>
        private SourceDataOperator m_PosOperator = new SourceDataOperator();

        /// <summary>
        /// 已经缓存到暂存类中的文件内点的数量
        /// </summary>
        private int m_AlarmCount = 0;

        /// <summary>
        /// 是否是刚刚准备好的算法模块
        /// </summary>
        private bool m_IsFirstTime = true;

        /// <summary>
        /// 保存过程中需要用到的一些数据
        /// </summary>
        private SimulateSpeedDataValue m_DataValue = new SimulateSpeedDataValue();

        /// <summary>
        /// 模拟转速的参数
        /// </summary>
        public SimulateSpeedParam m_Param = new SimulateSpeedParam();

        /// <summary>
        /// Gives the data file and the position file separate random GUID names, so each new
        /// instance writes to its own pair of files until LoadDHAlgorithm or Clone replaces the
        /// names.
        /// </summary>
        public SimulateSpeedAlgorithm()
        {
            m_AlgorithmType = EnumDHAlgType.DHALGTYPE_SIMUATESPEED;

            m_ExistSignalTypes.Add(EnumDefine.SIGNALTYPE_RPM);
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".simulate";
            m_PosFileName = Guid.NewGuid().ToString();

            //设置值的文件头的大小
            m_PosOperator.SetFileHeadSize(4096);
        }

        /// <summary>
        /// 进行转速剔野过程中的数据保存
        /// </summary>
        /// <param name="dataPos"></param>
        private void CheckSpeedData(long dataPos)
        {
            // Without a destination signal there is nowhere to put the zero speed point.
            if (DesSignals.Count <= 0)

                return;

            // The variable holds the sample frequency, so dividing a sample distance by it gives
            // seconds.
            float watchTime = GetSampleFreq();
            Signal srcSignal = DesSignals[0];

            //与上一个点在时间上差的个数
            float dis = (dataPos - m_DataValue.m_LastSpeedValuePos) / watchTime;

            // TimerInterval is in seconds: at 1000 Hz, with the last speed point at 2000 and
            // dataPos 7999, dis is 5.999 and nothing happens.
            if (dis < TimerInterval)
            {
                return;
            }

            // At 1000 Hz with the last speed point at 2000 and dataPos 8000, the zero point goes
            // to 2000 + 6 * 1000 = 8000. It is anchored to the last point, not to dataPos, so a
            // long silence yields one zero point every six seconds.
            long nValue = m_DataValue.m_LastSpeedValuePos + (long)(TimerInterval * watchTime);

            // Moving the last crossing here makes the next real period count from the inserted
            // point, not from a crossing more than six seconds old.
            m_DataValue.m_LastAlarmPos = nValue;

            m_DataValue.m_LastSpeedValuePos = nValue;

            AddAlarmValue(srcSignal, 0, nValue, 0);
        }

        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="cloneParentGroup"></param>
        /// <param name="passparam"></param>
        /// <param name="strDirectory"></param>
        /// <param name="bNew"></param>
        /// <returns></returns>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The base clone is cast straight to SimulateSpeedAlgorithm, so it must produce an
            // instance of this type.
            SimulateSpeedAlgorithm cloneAlgorithm = (SimulateSpeedAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);

            // The names are copied before CreateOrOpenFile so that the clone opens files with the
            // same names in strDirectory instead of its own GUID-named ones.
            cloneAlgorithm.m_FileName = this.m_FileName;
            cloneAlgorithm.m_FileSuffix = this.m_FileSuffix;

            cloneAlgorithm.m_PosFileName = this.m_PosFileName;
            cloneAlgorithm.m_PosFileSuffix = this.m_PosFileSuffix;

            // Resets the clone's crossing state and alarm counter without clearing file data,
            // before its files are opened.
            cloneAlgorithm.PrepareAlgModule(false, true);

            cloneAlgorithm.CreateOrOpenFile(strDirectory, bNew);

            cloneAlgorithm.m_Param = m_Param.Clone();

            return cloneAlgorithm;
        }

        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // All four names are in place before the base load runs. Save writes the same four
            // keys.
            ObdeVio.ExtFun.GetValue(node, XML_POSFILESUFFIX, ref m_PosFileSuffix);

            ObdeVio.ExtFun.GetValue(node, "FileName", ref m_FileName);
            ObdeVio.ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);

            ObdeVio.ExtFun.GetValue(node, XML_POSFILENAME, ref m_PosFileName);

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="node"></param>
        public override void SaveAlgorithm(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
            ObdeVio.ExtFun.AddChild(node, "FileName", m_FileName);

            ObdeVio.ExtFun.AddChild(node, XML_POSFILESUFFIX, m_PosFileSuffix);

            ObdeVio.ExtFun.AddChild(node, XML_POSFILENAME, m_PosFileName);
            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// 创建转速信号
        /// </summary>
        /// <param name="signalSource"></param>
        public Signal CreateSimulateSignal(Signal signalSource)
        {
            SimulateSpeedSignal Signal = new SimulateSpeedSignal();

            if (signalSource != null)
            {
                // For example, a source named "Ch1" gives a destination named "Ch1_Speed"; with a
                // null source the signal keeps its default name and is not initialized from a
                // source.
                string strsignal = signalSource.GetName() + "_Speed";

                Signal.ChangeSignalName(strsignal);

                Signal.InitSignal(signalSource);
            }

            InitAttriAndHeader(Signal);

            InitSignal(Signal);

            // The speed signal always takes the first entry of RenneliaUnits as its unit.
            Signal.SetUnit(SimulateSpeedParam.RenneliaUnits[0]);

            base.AddDesSignal(Signal);

            return Signal;
        }

        /// <summary>
        /// 连接信号
        /// </summary>
        /// <param name="signalSource"></param>
        public override List<Signal> LinkSignal(params Signal[] sourceSignals)
        {
            // An empty or null call leaves the existing links untouched and just returns the
            // current destinations.
            if (sourceSignals == null || sourceSignals.Length <= 0)
            {
                return m_DesSignals;
            }

            // Clears the previous links before adding the new sources, so repeated linking does
            // not pile up signals.
            DelAlgorithm();

            for (int i = 0; i < sourceSignals.Length; i++)
            {
                AddSourceSignal(sourceSignals[i]);
            }

            // Every given signal is added as a source, but only the first one names and
            // initializes the speed signal, and UpdateDataSource reads only SourceSignals[0].
            CreateSimulateSignal(sourceSignals[0]);

            PrepareAlgModule(false, true);

            // Files are created only when offline; CreateOrOpenFile itself also returns at once
            // while online.
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(EnumDefine.DcStatus.DCSTATUS_ALGPROCESSING);

                CreateOrOpenFile(m_AlgDir, true);
            }
            return m_DesSignals;
        }

        /// <summary>
        /// 创建信号
        /// </summary>
        /// <param name="signalType"></param>
        /// <returns></returns>
        public override Signal CreateSignal(int signalType)
        {
            // Only the RPM signal type can be created here; any other type gives null.
            if (signalType == EnumDefine.SIGNALTYPE_RPM)
            {
                return CreateSimulateSignal(null);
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
        /// 采样前的准备
        /// </summary>
        /// <param name="sampleinfo"></param>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            // The first sample after sampling starts has no predecessor, so the kept crossing
            // state and the record counter start over.
            m_IsFirstTime = true;

            m_AlarmCount = 0;

            //暂存类必须进行初始化操作
            m_DataValue.Reset();

            base.PrepareSample(sampleinfo);

            // The files are written through the instance that GetSaveDataAlgorithm(false) returns.
            // If that is not a SimulateSpeedAlgorithm, no file is opened here, and SavePos and
            // SaveData later write nothing.
            SimulateSpeedAlgorithm saveAlgorithm = GetSaveDataAlgorithm(false) as SimulateSpeedAlgorithm;
            if (saveAlgorithm != null)
            {
                saveAlgorithm.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);

                // Existing position data is cleared before fast saving starts; the data file is
                // not cleared here.
                saveAlgorithm.m_PosOperator.ClearData();

                saveAlgorithm.m_PosOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }

        public override void StopSample()
        {
            SimulateSpeedAlgorithm saveAlgorithm = GetSaveDataAlgorithm(false) as SimulateSpeedAlgorithm;
            if (saveAlgorithm != null)
            {
                // Flag 1 marks the header as correctly saved, replacing the 0 written when the
                // file was created. ReadFileHeader loads the signal header only when this flag
                // checks out.
                saveAlgorithm.SaveFileHeader(1);
                saveAlgorithm.m_DataOperator.ModifyFileLength();

                saveAlgorithm.m_PosOperator.ModifyFileLength();
            }

            base.StopSample();
        }

        /// <summary>
        /// 函数名称 : PrepareAlgModule
        /// 函数描述 : 更改算法源信号时调用
        /// 输入参数 : bool bDelFileData
        ///            bool bResetSignal
        /// 返回值 : void
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            //初始状态为刚刚准备好的状态
            m_IsFirstTime = true;

            // Record indexes restart at zero, so the next value goes to the start of the data
            // file.
            m_AlarmCount = 0;

            //----添加暂存类的清除-------
            m_DataValue.Reset();

            base.PrepareAlgModule(bDelFileData, bResetSignal);

            // File contents are cleared only on request; otherwise old records stay and new
            // records at index 0 onward overwrite them.
            if (bDelFileData)
            {
                m_DataOperator.ClearData();

                m_PosOperator.ClearData();
            }
        }

        /// <summary>
        /// 函数名称 : DelAllFile
        /// 函数描述 : 移除文件
        /// 输入参数 : 
        /// ---返回值 : void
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
        /// 函数名称 : SaveFileHeader
        /// 函数描述 : 方法：将文件头写入文件
        /// 输入参数 : int bCorectSaveFlag: 是否正确保存标志：1：正确保存
        /// 返回值 : void
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            // Nothing is written unless a destination speed signal exists and stores data.
            if (m_DataOperator == null)
            {
                return;
            }

            if (DesSignals.Count <= 0)
            {
                return;
            }

            SimulateSpeedSignal saveSignal = DesSignals[0] as SimulateSpeedSignal;

            if (saveSignal == null || !saveSignal.IsStoreData())
            {
                return;
            }

            FileHeadInfo headerinfo = new FileHeadInfo();
            // The file begins with the FileHeadInfo block, followed at once by exactly one signal
            // header whose size is taken from the signal's header type.
            headerinfo.SetSignalHeaderSize(1, Marshal.SizeOf(saveSignal.GetHeaderType()), bCorectSaveFlag);

            byte[] fileheadbyte = ObjectBytesMutualConvert.ObjectToBytes(headerinfo);

            // Layout: FileHeadInfo at offset 0, then the signal header at offset
            // fileheadbyte.Length, which is where ReadFileHeader looks for it through
            // GetHeadInfoSize.
            m_DataOperator.WriteHeadData(0, fileheadbyte, 0, fileheadbyte.Length);

            byte[] sourcebyte = ObjectBytesMutualConvert.ObjectToBytes(saveSignal.GetHeader());

            m_DataOperator.WriteHeadData(fileheadbyte.Length, sourcebyte, 0, sourcebyte.Length);
        }

        /// <summary>
        /// 读取文件头
        /// </summary>
        private void ReadFileHeader()
        {
            if (m_DataOperator == null)
            {
                return;
            }

            if (DesSignals.Count <= 0)
            {
                return;
            }

            SimulateSpeedSignal saveSignal = DesSignals[0] as SimulateSpeedSignal;

            if (saveSignal == null)
            {
                return;
            }

            if (!saveSignal.IsStoreData())
            {
                return;
            }

            FileHeadInfo headerinfo = new FileHeadInfo();

            // The buffer is sized from the FileHeadInfo struct, matching the bytes SaveFileHeader
            // wrote at offset 0.
            byte[] headerinfobytes = new byte[Marshal.SizeOf(typeof(FileHeadInfo))];

            m_DataOperator.ReadHeadData(headerinfobytes, 0, headerinfobytes.Length);

            headerinfo = (ObjectBytesMutualConvert.BytesToObject(headerinfobytes, 0, headerinfobytes.Length, headerinfo.GetType())) as FileHeadInfo;

            // The signal header is restored only if the header info was parsed and its flag checks
            // out; otherwise the signal keeps the header it already has.
            if(headerinfo != null)

            if (headerinfo.IsFlagCorrect())
            {
                byte[] sourcebyte = new byte[headerinfo.GetSignalHeaderSize()];
                m_DataOperator.ReadHeadData(sourcebyte, headerinfo.GetHeadInfoSize(), sourcebyte.Length);

                SignalHeader srcSignalHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(sourcebyte, 0, sourcebyte.Length, saveSignal.GetHeaderType());

                saveSignal.SetHeader(srcSignalHeader);
            }
        }

        /// <summary>
        /// 函数名称 : CreateOrOpenFile
        /// 函数描述 : 用指定的文件名创建或打开文件
        /// 输入参数 : string strDirectory-目录
        ///            bool bCreate -创建标志
        /// 返回值 : void
        /// </summary>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // Files are never opened while online, and none is opened without a destination signal
            // that stores data.
            if (m_IsOnLineStatus)
            {
                return;
            }

            if (DesSignals.Count <= 0)
            {
                return;
            }

            SimulateSpeedSignal dynamicSignal = DesSignals[0] as SimulateSpeedSignal;

            if (dynamicSignal == null)
            {
                return;
            }

            if (!dynamicSignal.IsStoreData())
            {
                return;
            }

            // Both operators get the same short data type, instant block size and sample
            // frequency; the data file holds the speed values and the position file holds record
            // indexes.
            m_DataOperator.SetParam(m_SampleDataCollect, EnumDefine.DataType.DHEnumTypeShort, this.GetInstantBlockSize(), GetSampleFreq(), 1, 0);

            m_DataOperator.OpenFile(strDirectory, m_FileName, this.m_FileSuffix, bCreate, false, true);

            // The speed signal gets both operators, so reads of stored data can go through the
            // same file objects.
            dynamicSignal.SetDataOperator(m_DataOperator);

            m_PosOperator.SetParam(m_SampleDataCollect, EnumDefine.DataType.DHEnumTypeShort, this.GetInstantBlockSize(), GetSampleFreq(), 1, 0);

            m_PosOperator.OpenFile(strDirectory, m_PosFileName, m_PosFileSuffix, bCreate, false, true);

            dynamicSignal.SetPosOperator(m_PosOperator);

            // A new file gets a header flagged 0 until StopSample rewrites it with 1; an existing
            // file has its signal header read back.
            if (bCreate)
            {
                SaveFileHeader(0);
            }
            else
            {
                ReadFileHeader();
            }
        }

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
        /// True creates fresh files in the algorithm directory; false deletes both files without
        /// closing them first.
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
        /// 刷新数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            try
            {
                // Works only when a source signal exists and the status check passes.
                if (!IsExistSourceSignal())
                {
                    return;
                }

                if (!IsExistStatusOn())
                {
                    return;
                }

                Signal sourceSignal = SourceSignals[0];

                Signal saveSignal = DesSignals[0];

                float keyValue = m_Param.m_KeyValue;

                int nDataBlockSize;

                float[] values = null;

                //记录当前数据所在得位置
                int nInstantIndex = 0;

                bool bStillNotDo;

                //第多少条数据，Valid
                List<DATAPOS> totalPoslst;

                // values holds all blocks back to back, and totalPoslst says where each block
                // starts in the overall sample count and how many samples it has. A false return
                // leaves the kept state unchanged.
                bool bReturnOK = m_ProcessData.GetProcessData(sourceSignal, ref values, 0, out nInstantIndex, out totalPoslst, out bStillNotDo, false);

                if (!bReturnOK)
                {
                    return;
                }

                // The end of the last block, for example start 5000 plus 200 samples gives 5200,
                // is passed on as the total count processed so far.
                long nTotalCount = totalPoslst[totalPoslst.Count - 1].nTotalDataPos + totalPoslst[totalPoslst.Count - 1].nPerDataCount;

                m_ProcessData.SetPosCount(nInstantIndex, nTotalCount);

                int nValueIndex = 0;

                // nValueIndex is the offset of block i inside values, so sample j of that block is
                // values[nValueIndex + j] with overall position nValueTotalPos + j.
                for (int i = 0; i < totalPoslst.Count; i++)
                {
                    long nValueTotalPos = totalPoslst[i].nTotalDataPos;

                    nDataBlockSize = (int)totalPoslst[i].nPerDataCount;

                    for (int j = 0; j < nDataBlockSize; j++)
                    {
                        long checkDataPos = nValueTotalPos + j;

                        if (j == 0)
                        {
                            // The first sample after preparation has nothing to compare against
                            // and is skipped once.
                            if (m_IsFirstTime)
                            {
                                m_IsFirstTime = false;
                                continue;
                            }

                            // For blocks after the first one in a call, the first sample is
                            // compared with the stored last value, which is overwritten at the end
                            // of each block with that block's last sample.
                            if (i != 0 && !m_DataValue.IsSetTimeSerialPos())
                            {
                                continue;
                            }
                        }

                        int nIndex = nValueIndex + j;

                        float curValue = values[nIndex];

                        float lastValue = 0;

                        bool bExistLast = false;

                        // Inside a block the predecessor is the previous array item. For a block's
                        // first sample, the stored value is used only if it sits directly before
                        // it, for example stored position 4999 for checkDataPos 5000; after a gap,
                        // the sample is skipped.
                        if (j != 0)
                        {
                            lastValue = values[nIndex - 1];
                            bExistLast = true;
                        }
                        else if (m_DataValue.IsSetTimeSerialPos() && m_DataValue.m_LastTimeSerialPos + 1 == checkDataPos)
                        {
                            lastValue = m_DataValue.m_LastTimeSerialValue;
                            bExistLast = true;
                        }

                        if (!bExistLast)
                        {
                            continue;
                        }

                        // Only a strict rise through the threshold counts: with key 2.5, the step
                        // 2.0 to 3.0 is a crossing, but 2.5 to 3.0 and a falling step are not.
                        bool bExistAlarm = lastValue < keyValue && curValue > keyValue;

                        if (bExistAlarm)
                        {
                            // Speed is written only when m_DataValue.IsAlarm() holds; either way
                            // this crossing becomes the start of the next period. Example at 1000
                            // Hz: crossings at 1000 and 1500 give 500 / 1000 = 0.5 s and 60 / 0.5
                            // = 120.
                            if (m_DataValue.IsAlarm())
                            {
                                float speed = 60f / ((checkDataPos - m_DataValue.m_LastAlarmPos) / GetSampleFreq());

                                m_DataValue.m_LastSpeedValuePos = checkDataPos;

                                AddAlarmValue(saveSignal, nInstantIndex, checkDataPos, speed);
                            }

                            m_DataValue.m_LastAlarmPos = checkDataPos;
                        }

                        // Runs for every compared sample, not only crossings, so the six-second
                        // zero point can appear during a silent stretch.
                        CheckSpeedData(checkDataPos);
                    }

                    // The block's last position and value are kept so the first sample of the next
                    // block, in this call or the next, can be compared across the boundary. The
                    // position is clamped at 0.
                    long nLastPos = nValueTotalPos + nDataBlockSize - 1;

                    if (nLastPos < 0)
                    {
                        nLastPos = 0;
                    }

                    m_DataValue.m_LastTimeSerialPos = nLastPos;

                    int nLastIndex = nValueIndex + nDataBlockSize - 1;

                    if (values.Length > nLastIndex)
                    {
                        m_DataValue.m_LastTimeSerialValue = values[nLastIndex];
                    }
                    else
                    {
                        m_DataValue.m_LastTimeSerialValue = 0;
                    }

                    nValueIndex += nDataBlockSize;
                }

                // Listeners are notified once per call, after all blocks. Any exception ends the
                // call silently, without this notification.
                saveSignal.FireDataChangedEvent(false);
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// 输出报警值
        /// </summary>
        /// <param name="alarmSignal"></param>
        /// <param name="nInstantIndex"></param>
        /// <param name="dataPos"></param>
        /// <param name="val"></param>
        private void AddAlarmValue(Signal alarmSignal, int nInstantIndex, long dataPos, float val)
        {
            // The sample position is turned into seconds for the signal buffer, for example
            // position 1500 at 1000 Hz gives 1.5.
            float fDataPosTime = GetSampleFreq();

            float time = dataPos / fDataPosTime;

            byte[] byteIndex;
            byte[] byteVal;

            alarmSignal.SaveStatDataToBuffer(nInstantIndex, 0, val, time, null, false);

            // m_AlarmCount is both the record index in the data file and the 4-byte payload
            // written at dataPos in the position file, which links each sample position to its
            // stored value.
            byteIndex = BitConverter.GetBytes(m_AlarmCount);

            SavePos(nInstantIndex, dataPos, byteIndex, byteIndex.Length);

            byteVal = BitConverter.GetBytes(val);

            SaveData(m_AlarmCount, 1, byteVal);

            // The counter goes up only after both writes, so consecutive points take indexes 0, 1,
            // 2 and so on until PrepareSample or PrepareAlgModule resets it.
            m_AlarmCount++;
        }

        /// <summary>
        /// 记录异常点的位置
        /// </summary>
        /// <param name="instantIndex"></param>
        /// <param name="pos">异常点在文件中的位置</param>
        /// <param name="buffer"></param>
        /// <param name="bytesCount"></param>
        private void SavePos(int instantIndex, long pos, byte[] buffer, int bytesCount)
        {
            // Writes through the save algorithm's position operator, which PrepareSample opened
            // for fast saving.
            SimulateSpeedAlgorithm saveAlgorithm = GetSaveDataAlgorithm(false) as SimulateSpeedAlgorithm;

            if (saveAlgorithm != null)
            {
                saveAlgorithm.m_PosOperator.SaveStaticData(instantIndex, pos, buffer, 0, bytesCount);
            }
        }
        /// <summary>
        /// 保存异常点的数据
        /// </summary>
        /// <param name="saveIndex"></param>
        /// <param name="saveDataCount"></param>
        /// <param name="data"></param>
        private void SaveData(int saveIndex, int saveDataCount, byte[] data)
        {
            SimulateSpeedAlgorithm saveAlgorithm = GetSaveDataAlgorithm(false) as SimulateSpeedAlgorithm;

            if (saveAlgorithm != null)
            {
                // saveDataCount counts values, not bytes: one float here, stored at record index
                // saveIndex.
                saveAlgorithm.m_DataOperator.SaveStatData(saveIndex, saveDataCount, data);
            }
        }

        /// <summary>
        /// 函数名称 : SetKeyValue
        /// 函数描述 : 设置转速判定的阈值
        /// 输入参数 : float alarmValue 阈值
        /// 返回值 : void
        /// </summary>
        public void SetKeyValue(float alarmValue)
        {
            m_Param.m_KeyValue = alarmValue;

            // A new threshold changes every period already computed, so the parameter, signal and
            // file state are reset after storing it.
            AllParamSignalFileReset();
        }
    }
}
