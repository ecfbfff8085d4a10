/*
 * Computes a shaft power output signal from a linked torque source and a rennelia source, and
 * manages the file that stores the result. LinkSignal attaches the two sources, creates the single
 * output signal and opens its storage. On each data change, UpdateDataSource picks a
 * sample-aligned or a statistic path from the rennelia buffer's data type. Either path fills the
 * shared scratch array m_TempData through GetResult, then writes that array to the output buffer,
 * to the file of the algorithm GetSaveDataAlgorithm returns, and to the jump-point record. The
 * file header is written when a file is created and again at StopSample, and read back when an
 * existing file is opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ObdeVio;
using ZalneBex;
using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// Exposes one output type and expects its torque and rennelia sources to be found by signal
    /// type in SourceSignals rather than by position.
    /// </summary>
    public class ShaftPowerAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// The only signal type CreateSignal can build; the constructor registers it in
        /// m_ExistSignalTypes.
        /// </summary>
        public static int[] SupportSignalType = { SignalType.ST_SHAFTPOWERSIGNAL };
        /// <summary>
        /// Holds the output unit and the coefficient m_Coief that both GetResult overloads multiply
        /// into every power value; Clone gives each copy its own instance.
        /// </summary>
        public ShaftPowerParam m_ShaftPowerParam = new ShaftPowerParam(); 
        /// <summary>
        /// 临时保存的数据,不然有时数据会不够用
        /// </summary>
        private float[] m_TempData = new float[0];
        /// <summary>
        /// Multiplier applied to rennelia values that are not in speed form, used the same way by
        /// both update paths.
        /// </summary>
        private const int Rate = 60;

        public ShaftPowerAlgorithm()
        {
            m_AlgorithmType = ALGORITHM_TYPE.SHAFTPOWER_ALGORITHM;
            m_ExistSignalTypes.AddRange(SupportSignalType);
            // A fresh GUID per instance keeps file names distinct, unless Clone or LoadDHAlgorithm
            // later overwrite m_FileName.
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".ShaftPower";
        }

        #region 实现基类方法

        /// <summary>
        /// The copy keeps this instance's file name and suffix, so CreateOrOpenFile on the copy
        /// targets the same name in strDirectory. PrepareAlgModule runs with bDelFileData false, so
        /// this class's override does not clear file data before the file is opened.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            ShaftPowerAlgorithm newShaftPowerAlgorithm = (ShaftPowerAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            newShaftPowerAlgorithm.m_ShaftPowerParam = m_ShaftPowerParam.Clone();
            newShaftPowerAlgorithm.m_FileName = m_FileName;
            newShaftPowerAlgorithm.m_FileSuffix = m_FileSuffix;
            newShaftPowerAlgorithm.PrepareAlgModule(false, true);
            newShaftPowerAlgorithm.CreateOrOpenFile(strDirectory, bNew);
            return newShaftPowerAlgorithm;
        }

        /// <summary>
        /// FileSuffix and FileName are read before base.LoadDHAlgorithm runs, so they are already
        /// set during base loading. If the ShaftPowerParam node is absent, the current parameters
        /// stay as they are.
        /// </summary>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            ObdeVio.ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);
            ObdeVio.ExtFun.GetValue(node, "FileName", ref m_FileName);

            XmlNode shaftPowerParamNode = node.SelectSingleNode("ShaftPowerParam");
            if (shaftPowerParamNode != null)
            {
                m_ShaftPowerParam.LoadParamNode(shaftPowerParamNode);
            }

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// Writes the same three items that LoadDHAlgorithm reads back: FileSuffix, FileName and a
        /// ShaftPowerParam child element, followed by the base data.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
            ObdeVio.ExtFun.AddChild(node, "FileName", m_FileName);
            XmlElement juniorNode = node.OwnerDocument.CreateElement("ShaftPowerParam");

            m_ShaftPowerParam.SaveParamNode(juniorNode);
            node.AppendChild(juniorNode);
            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// With a null source, as CreateSignal passes, the signal keeps its default name and is not
        /// initialised from a source. The unit always comes from m_ShaftPowerParam. Example: a
        /// source named T1 yields an output named T1.ShaftPower. The signal is appended to the
        /// destination list and returned.
        /// </summary>
        public Signal CreateShaftPowerSignal(Signal signalSource)
        {
            ShaftPowerSignal shaftPowerSignal = new ShaftPowerSignal();
            string strName;
            if (signalSource != null)
            {
                strName = signalSource.GetName() + ".ShaftPower";
                shaftPowerSignal.ChangeSignalName(strName);
                shaftPowerSignal.InitSignal(signalSource);
            }
            shaftPowerSignal.SetUnit(m_ShaftPowerParam.GetShaftPowerUnit());
            InitAttriAndHeader(shaftPowerSignal);

            InitSignal(shaftPowerSignal);
            AddDesSignal(shaftPowerSignal);
            return shaftPowerSignal;
        }

        public override List<Signal> LinkSignal(params Signal[] sourceSignals)
        {

            // At least two sources are needed, torque first and rennelia second. With fewer, the
            // current outputs are returned unchanged.
            if (sourceSignals == null || sourceSignals.Length <= 1)
            {
                return m_DesSignals;
            }

            //移除原来的所依赖的信号
            DelAlgorithm();
            // Only the first two sources are added, and any further ones are ignored. Their order
            // decides which signal names the output, but the update paths look up torque and
            // rennelia by type.
            base.AddSourceSignal(sourceSignals[0]);
            base.AddSourceSignal(sourceSignals[1]);

            // The output is named after and initialised from the first source, the torque signal.
            CreateShaftPowerSignal(sourceSignals[0]);

            // PrepareAlgModule runs with bDelFileData false, so existing file data is not cleared
            // here; in offline mode a new file is then created with bCreate true.
            PrepareAlgModule(false, true);

            //如果是高速采集模式则不在重建新文件
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(AlgModuleSignalStatus.ALGMODULESTATUS_CLOSE);

                //创建或者打开文件
                CreateOrOpenFile(m_AlgDir, true);
            }

            return m_DesSignals;
        }

        /// <summary>
        /// 更换转速关联信号
        /// </summary>
        /// <param name="newsignal"></param>
        public void ChangeRenneliaSignal(Signal newsignal)
        {
            // A rennelia change is applied only while a torque source is linked. Passing a signal
            // that is already a source does nothing.
            Signal torqueSignal = GetSiganlBySignalType(SourceSignals, SignalType.ST_TORQUESIGNAL);
            if (torqueSignal == null)
            {
                return;
            }
            if (SourceSignals.Contains(newsignal))
            {
                return;
            }
            else
            {
                //首先移除原来的转数信号
                Signal oldRenneliaSignal = GetRenneliaSignal();
                base.DeleteSourceSignal(oldRenneliaSignal);

                // The new signal is added without a type check. GetRenneliaSignal finds it only if
                // its type appears in SharftConfig.SupportRenneliaSignal.
                base.AddSourceSignal(newsignal);
            }
        }
        /// <summary>
        /// 当源转矩信号移除的时候调用此函数
        /// </summary>
        /// <param name="signal"></param>
        public void DelTorqueSignal(Signal signal)
        {
            // Signals that are not current sources are ignored, so calling this with some other
            // signal changes nothing.
            if (!base.SourceSignals.Contains(signal))
            {
                return;
            }
            // Removing the torque signal also drops the rennelia signal and the power output, because
            // power cannot be computed without torque.
            base.DeleteSourceSignal(signal); 

            //删除原来的所依赖的转速信号
            Signal rennelia = GetRenneliaSignal();
            if (rennelia != null)
            {
                base.DeleteSourceSignal(rennelia);
            }

            // Only DesSignals[0] is removed; an empty destination list is skipped.
            if (base.DesSignals.Count > 0 )
            {
                Signal shaftPower = base.DesSignals[0];
                base.DelDesSignal(shaftPower);
            }

            //删除了信号之后所有的工程都和文件脱离关系
            AllParamSignalFileReset();
        }

        /// <summary>
        /// Only ST_SHAFTPOWERSIGNAL produces a signal, built without a source, so it has no derived
        /// name. Every other type returns null.
        /// </summary>
        public override Signal CreateSignal(int _type)
        {
            Signal newSignal = null;

            switch (_type)
            {
                case SignalType.ST_SHAFTPOWERSIGNAL:
                    newSignal = CreateShaftPowerSignal(null);
                    break;
                default:
                    {
                        newSignal = null;
                        break;
                    }
            }

            return newSignal;
        }

        protected override void InitAttriAndHeader(Signal signal)
        {
            // A null signal returns before the base initialisation is reached.
            if (signal == null)
            {
                return;
            }
            base.InitAttriAndHeader(signal);
        }

        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);

            // Fast saving is opened on the data operator of the ShaftPowerAlgorithm that
            // GetSaveDataAlgorithm(false) returns, sized by m_NumberOfBytesToMap. If the result is
            // null or of another type, nothing is opened.
            ShaftPowerAlgorithm newAlg = GetSaveDataAlgorithm(false) as ShaftPowerAlgorithm;
            if (newAlg != null)
            {
                newAlg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }

        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Base preparation runs first. File data is cleared only when bDelFileData is true;
            // Clone and LinkSignal both pass false.
            base.PrepareAlgModule(bDelFileData, bResetSignal);

            //清空文件
            if (bDelFileData)
            {
                m_DataOperator.ClearData();
            }
        }

        public override void DelAllFile()
        {

            if (m_DataOperator != null)
            {
                // This algorithm's data file is deleted before the base class deletes its own
                // files.
                m_DataOperator.DelFile();
            }
            base.DelAllFile();
        }

        /// <summary>
        /// Nothing is written without a data operator, without an output, or when the output does
        /// not store data. bCorectSaveFlag is 0 when a file is created and 1 from StopSample.
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (m_DataOperator == null) return;

            if (m_DesSignals.Count == 0)
                return;

            ShaftPowerSignal shaftSignal = m_DesSignals[0] as ShaftPowerSignal;
            if (shaftSignal == null)
            {
                return;
            }

            if (!shaftSignal.IsStoreData())
            {
                return;
            }

            FileHeadInfo fileHead = new FileHeadInfo();
            // Declares one signal header whose size is the marshalled size of the output's header
            // type.
            fileHead.SetSignalHeaderSize(1,
                Marshal.SizeOf(shaftSignal.GetHeaderType()), bCorectSaveFlag);
            byte[] bSrcHead = ObjectBytesMutualConvert.ObjectToBytes(fileHead);
            // The file header occupies offset 0, and the signal header is written directly after
            // it at offset bSrcHead.Length.
            m_DataOperator.WriteHeadData(0, bSrcHead, 0, bSrcHead.Length);

            byte[] bSignalHeader = ObjectBytesMutualConvert.ObjectToBytes(shaftSignal.GetHeader());
            m_DataOperator.WriteHeadData(bSrcHead.Length, bSignalHeader, 0, bSignalHeader.Length);
        }

        /// <summary>
        /// Mirrors SaveFileHeader and applies the same guards, then restores the output's header
        /// from the file.
        /// </summary>
        private void ReadFileHeader()
        {
            if (m_DataOperator == null)
            {
                return;
            }

            if (m_DesSignals.Count == 0)
            {
                return;
            }

            ShaftPowerSignal shaftSignal = m_DesSignals[0] as ShaftPowerSignal;
            if (shaftSignal == null)
            {
                return;
            }

            if (!shaftSignal.IsStoreData())
            {
                return;
            }

            FileHeadInfo fileHead = new FileHeadInfo();

            // The file header is read with its marshalled struct size, because its own size fields
            // are unknown until it is decoded.
            int nHeaderLen = Marshal.SizeOf(typeof(FileHeadInfo));

            byte[] bSrcHead = new byte[nHeaderLen];
            m_DataOperator.ReadHeadData(bSrcHead, 0, bSrcHead.Length);

            fileHead = ObjectBytesMutualConvert.BytesToObject(bSrcHead, 0, bSrcHead.Length, fileHead.GetType()) as FileHeadInfo;

            if (fileHead == null)
            {
                return;
            }

            // If the stored flag check fails, the output keeps its current header.
            if (!fileHead.IsFlagCorrect())
            {
                return;
            }

            // The signal header's size and offset come from the file header just read, not from
            // the current header type.
            byte[] bSignalHeader = new byte[fileHead.GetSignalHeaderSize()];
            m_DataOperator.ReadHeadData(bSignalHeader, fileHead.GetHeadInfoSize(), bSignalHeader.Length);

            shaftSignal.SetHeader(
                (SignalHeader)ObjectBytesMutualConvert.BytesToObject(bSignalHeader, 0,
                                                                    bSignalHeader.Length, shaftSignal.GetHeaderType()));
        }

        /// <summary>
        /// Runs only offline, and only when the output exists and stores data; otherwise no
        /// operator setup happens.
        /// </summary>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            if (DesSignals.Count == 0)
            {
                return;
            }
            ShaftPowerSignal shaftSignal = DesSignals[0] as ShaftPowerSignal;
            if (shaftSignal == null)
            {
                return;
            }
            if (!shaftSignal.IsStoreData())
            {
                return;
            }

            // Configures the operator for double values with the instant block size and sample
            // frequency, and passes 1 and 0 as the last two arguments.
            m_DataOperator.SetParam(m_SampleDataCollect, ByteType.BT_DOUBLE, GetInstantBlockSize(), GetSampleFreq(), 1, 0);

            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, true, true);
            // The operator is attached to the output signal only after the file has been opened.
            shaftSignal.SetDataOperator(m_DataOperator);

            // A new file gets a header with flag 0. An existing file has its header read so the
            // output's header matches what was saved.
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
        ///关闭文件
        /// </summary>
        public override void CloseFile()
        {
            // Base cleanup runs before this algorithm's data file is closed.
            base.CloseFile();
            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
        }

        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            if (bSaveFile)
            {
                // Enabling storage always creates a new file in m_AlgDir with bCreate true;
                // disabling deletes the file.
                CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {
                m_DataOperator.DelFile();
            }

        }
        
        #endregion 

        #region 数据更新
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Any exception is logged with its stack trace and swallowed, so it does not reach the
            // code that raised the data change.
            try
            {
                if (!IsExistSourceSignal())
                {
                    return;
                }

                if (!IsExistStatusOn())
                {
                    return;
                }

                //触发信号的序列
                int syncSerial = 0;
                bool bSpeed = false;
                Signal shaftPowerSignal = null;
                Signal torqueSignal = null;
                Signal renneliaSignal = null;

                int i = 0;

                torqueSignal = GetSiganlBySignalType(SourceSignals, SignalType.ST_TORQUESIGNAL);
                renneliaSignal = GetRenneliaSignal();
                shaftPowerSignal = GetSiganlBySignalType(DesSignals, SignalType.ST_SHAFTPOWERSIGNAL);
                // All three signals must be found by type; if any is missing, nothing is processed
                // and no change event fires.
                if (torqueSignal == null || renneliaSignal == null || shaftPowerSignal == null)
                {
                    return;
                }

                //先检测转速信号的类型
                if (renneliaSignal.GetSignalType() == SupportSignalTypeDefine.ST_TACHOSIGNAL)
                {
                    bSpeed = ZalneBex.AlgoUtil.IsSpeed(renneliaSignal);
                }
                else
                {
                    bSpeed = true;
                }

                //检测同步类型
                syncSerial = renneliaSignal.GetDataBuffer().GetDataType();

                // A data type of 0 marks time-series rennelia data, which is read sample-aligned with
                // torque; any other value is treated as statistic data.
                if (syncSerial == 0)
                {
                    DelData_RenneliaSignalTimeSerial(torqueSignal, renneliaSignal, shaftPowerSignal, bSpeed);
                }
                else
                {
                    DelData_RenneliaSignalStat(torqueSignal, renneliaSignal, shaftPowerSignal, bSpeed);
                }

                // Change events fire after either path returns, including when that path found no
                // data to process.
                for (i = 0; i < m_DesSignals.Count; i++)
                {
                    m_DesSignals[i].FireDataChangedEvent(false);
                }

            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// 处理带时同步的数据
        /// </summary>
        /// <param name="torqueSignal"></param>
        /// <param name="renneliaSignal"></param>
        /// <param name="shaftPowerSignal"></param>
        /// <param name="bSpeed"></param>
        private void DelData_RenneliaSignalTimeSerial(Signal torqueSignal, Signal renneliaSignal, Signal shaftPowerSignal, bool bSpeed)
        {
            int nInstatIndex = 0;
            bool bSync;
            // Positions are aligned across all source signals, so torque and rennelia are read at
            // the same instant index and positions.
            List<DATAPOS> lstDataPos = m_ProcessData.GetSyncPos(base.SourceSignals, out nInstatIndex, out bSync);
            if (lstDataPos.Count == 0)
            {
                return;
            }

            //设置记录缓存区的操作点
            long nEndPos = lstDataPos[lstDataPos.Count - 1].nTotalDataPos + lstDataPos[lstDataPos.Count - 1].nPerDataCount;
            m_ProcessData.SetPosCount(nInstatIndex, nEndPos);

            long nDataPos = 0;
            for (int i = 0; i < lstDataPos.Count; i++)
            {
                nDataPos = lstDataPos[i].nTotalDataPos;
                int nDataCount = (int)lstDataPos[i].nPerDataCount;
                float[] lstTorqueExtra = null;
                float[] lstTorqueData = null;
                float[] lstRenneliaExtra = null;
                float[] lstRenneliaData = null;

                torqueSignal.ReadSerialDataFromBuffer(nInstatIndex, nDataPos, nDataCount, ref lstTorqueData, ref lstTorqueExtra, false);

                renneliaSignal.ReadSerialDataFromBuffer(nInstatIndex, nDataPos, nDataCount, ref lstRenneliaData, ref lstRenneliaExtra, false);

                // Blocks where torque and rennelia could not both be read in full are skipped, so no
                // output is written for that range rather than part of a block.
                if (lstTorqueData == null || lstRenneliaData == null || lstTorqueData.Length != lstRenneliaData.Length
                    || lstTorqueData.Length != nDataCount)
                {
                    continue;
                }

                // When the rennelia signal is not in speed form, each value is multiplied by Rate
                // (60) to scale it to per-minute before the power factor is applied. Example: 50
                // becomes 3000.
                if (!bSpeed)
                {
                    for (int j = 0; j < lstRenneliaData.Length; j++)
                    {
                        lstRenneliaData[j] *= Rate;
                    }
                }

                // Fills the first nDataCount entries of m_TempData; the array may be longer from
                // earlier, larger blocks.
                GetResult(lstTorqueData, lstRenneliaData, nDataCount);

                shaftPowerSignal.SaveSerialDataToBuffer(nInstatIndex, nDataPos, nDataCount, m_TempData, 0, false);
                // This is the new count when nothing is stored. When the output stores data, the
                // value returned by SaveData replaces it, and that value is 0 if no save algorithm
                // is found.
                long nNewPos = nDataPos + nDataCount;

                if (shaftPowerSignal.IsStoreData())
                {
                    nNewPos = SaveData(nInstatIndex, nDataPos, nDataCount, m_TempData);
                }

                // The count is advanced only in online status.
                if (m_IsOnLineStatus)
                {
                    SetCount(nNewPos);
                }

                //这里处理跳变点
                DealJumpData(shaftPowerSignal, nInstatIndex, nDataPos, nDataCount, m_TempData);
            }
        }

        /// <summary>
        /// 处理没有时间同步的数据
        /// </summary>
        /// <param name="torqueSignal"></param>
        /// <param name="renneliaSignal"></param>
        /// <param name="shaftPowerSignal"></param>
        /// <param name="bSpeed"></param>
        private void DelData_RenneliaSignalStat(Signal torqueSignal, Signal renneliaSignal,
            Signal shaftPowerSignal, bool bSpeed)
        {
            float[] lstTorqueData = null;
            int nInstantIndex = 0;
            bool bUpdate;
            List<DATAPOS> lstDataPos = new List<DATAPOS>();
            // Only torque is read through GetProcessData, into one array that spans every block in
            // lstDataPos.
            bool bResult = m_ProcessData.GetProcessData(torqueSignal, ref lstTorqueData, 0, out nInstantIndex, out lstDataPos, out bUpdate, false);

            if (!bResult)
            {
                return;
            }

            //设置记录缓存区的操作点
            long nEndPos = lstDataPos[lstDataPos.Count - 1].nTotalDataPos + lstDataPos[lstDataPos.Count - 1].nPerDataCount;
            m_ProcessData.SetPosCount(nInstantIndex, nEndPos);

            // Without time sync there is no rennelia sample per torque sample, so the last statistic
            // value stands for the whole batch.
            float fltRennelia = renneliaSignal.GetLastStatBufferValue();
            if (!bSpeed)
            {
                fltRennelia *= Rate;
            }

            int nDataCount;
            long nNewPos = 0;
            int nSrcReadDataCount = 0;
            for (int j = 0; j < lstDataPos.Count; j++)
            {
                long nDataPos = lstDataPos[j].nTotalDataPos;
                nDataCount = (int)lstDataPos[j].nPerDataCount;

                // nSrcReadDataCount gives each block's starting index in lstTorqueData. Example:
                // blocks of 100 and 150 samples read from indexes 0 and then 100.
                GetResult(lstTorqueData, nDataCount, nSrcReadDataCount, fltRennelia);

                shaftPowerSignal.SaveSerialDataToBuffer(nInstantIndex, nDataPos, nDataCount, m_TempData, 0, false);
                // This is the new count when nothing is stored; SaveData's result replaces it when
                // the output stores data.
                nNewPos = nDataPos + nDataCount;

                if (shaftPowerSignal.IsStoreData())
                {
                    nNewPos = SaveData(nInstantIndex, nDataPos, nDataCount, m_TempData);
                }

                if (m_IsOnLineStatus)
                {
                    SetCount(nNewPos);
                }

                //这里处理跳变点
                DealJumpData(shaftPowerSignal, nInstantIndex, nDataPos, nDataCount, m_TempData);

                // Advanced after each block so the next block's torque values start where this one
                // ended.
                nSrcReadDataCount += nDataCount;
            }

        }
        #endregion

        #region 保存数据
        /// <summary>
        /// Writes through the save algorithm's data operator and returns that operator's result. If
        /// no ShaftPowerAlgorithm is found, it returns 0, which callers then pass to SetCount in
        /// online mode.
        /// </summary>
        public long SaveData(int nInstantIndex, long nDataPos, int nPerChnCount, float[] buffer)
        {
            ShaftPowerAlgorithm shaftPowerAlgorithm = GetSaveDataAlgorithm(false) as ShaftPowerAlgorithm;
            if (shaftPowerAlgorithm == null)
            {
                return 0;
            }

            return shaftPowerAlgorithm.m_DataOperator.SaveSerialData(nInstantIndex, nDataPos, nPerChnCount, buffer, 0);
        }
        #endregion

        #region 处理跳变点
        protected void DealJumpData(Signal signal, int nInstantIndex, long nPos, int nDataCount, float[] lstBuffer)
        {
            //这里处理跳变点
            JUMPDATA[] lstJumpData = signal.GetJumpData().PickJumpData(nInstantIndex, nPos, nDataCount, lstBuffer, 0, signal.GetSampleFreq());

            if (lstJumpData == null || lstJumpData.Length == 0)
            {
                return;
            }

            // Jump points always go to the signal's buffer, but they reach the file only when the
            // signal stores data.
            signal.SaveJumpDataToBuffer(lstJumpData);

            if (!signal.IsStoreData())
            {
                return;
            }

            SaveJumpData(lstJumpData);
        }

        /// <summary>
        /// Jump points go to the save algorithm's data operator; if no ShaftPowerAlgorithm is
        /// found, they are dropped.
        /// </summary>
        protected void SaveJumpData(JUMPDATA[] lstJumpData)
        {
            ShaftPowerAlgorithm shaftPowerAlg = GetSaveDataAlgorithm(false) as ShaftPowerAlgorithm;
            if (shaftPowerAlg == null)
            {
                return;
            }

            shaftPowerAlg.m_DataOperator.SaveJumpData(lstJumpData, 0);
        }
        #endregion

        /// <summary>
        /// 关闭算法
        /// </summary>
        public override void StopSample()
        {
            // Before sampling ends, the header is rewritten with flag 1 and the file length is
            // adjusted, both on the save algorithm.
            ShaftPowerAlgorithm SaveDataAlg = GetSaveDataAlgorithm(false) as ShaftPowerAlgorithm;
            if (SaveDataAlg != null)
            {
                SaveDataAlg.SaveFileHeader(1);
                SaveDataAlg.m_DataOperator.ModifyFileLength();
            }

            // The scratch array is reset to empty, so GetResult reallocates it on the next run.
            m_TempData = new float[0];
            base.StopSample();
        }

        #region 修改单位
        /// <summary>
        /// 改变目的信号的单位
        /// </summary>
        /// <param name="shaftSignal"></param>
        /// <param name="strUnit"></param>
        public void ChangeDesSignalUnit(Signal shaftSignal, string strUnit)
        {
            // Only m_ShaftPowerParam is updated; CreateShaftPowerSignal applies this unit to
            // outputs it creates afterwards.
            m_ShaftPowerParam.ChangeShaftPowerUnit(strUnit);
        }

        #endregion

        #region 获取信号

        /// <summary>
        /// 获取转速信号
        /// </summary>
        /// <returns></returns>
        public Signal GetRenneliaSignal()
        {
            // Returns null when no source matches any listed type.
            Signal renneliaSignal = null;

            // Rennelia types are tried in the order set in SharftConfig, so the first type that has a
            // match wins.
            foreach (int iType in SharftConfig.SupportRenneliaSignal)
            {
                renneliaSignal = GetSiganlBySignalType(SourceSignals, iType);
                if (renneliaSignal != null)
                {
                    break;
                }
            }
            return renneliaSignal;
        }

        /// <summary>
        /// 根据类型获取信号
        /// </summary>
        /// <param name="signalType"></param>
        /// <returns></returns>
        private Signal GetSiganlBySignalType(List<Signal> lstSignal,int signalType)
        {
            Signal returnSignal = null;
            if (lstSignal != null && lstSignal.Count > 0)
            {
                returnSignal = lstSignal.Where(s => s.GetSignalType() == signalType).FirstOrDefault();
            }
           
            return returnSignal;
        }
        #endregion

        /// <summary>
        /// Statistic-path result. m_TempData is reallocated only when it is shorter than nDataCount
        /// and never shrinks, so values past nDataCount may be left over from earlier blocks.
        /// </summary>
        private void GetResult(float[] torqueDatas, int nDataCount, int nOffset,float fltRennelia)
        {
            if (m_TempData == null)
            {
                m_TempData = new float[nDataCount];
            }
            else if (m_TempData.Length < nDataCount)
            {
                m_TempData = new float[nDataCount];
            }
            // 0.0001047197 is 2π/60/1000, so rpm times torque becomes kilowatts when torque is in
            // N·m. Example: 100 N·m at 3000 rpm with m_Coief 1 gives 100 × 3000 × 0.0001047197 ≈
            // 31.4. The rennelia value is one scalar applied to every sample in this block.
            float fRe = fltRennelia * 0.0001047197f * m_ShaftPowerParam.m_Coief;
            for (int i = 0; i < nDataCount; i++)
            {
                // Torque is read from nOffset onward, so torqueDatas must hold at least nOffset +
                // nDataCount values.
                m_TempData[i] = torqueDatas[i + nOffset] * fRe;
            }
        }

        /// <summary>
        /// Computes power per sample. The torque and rennelia arrays are paired index by index and
        /// must both hold at least nDataCount values; the caller checks that their lengths match.
        /// </summary>
        private void GetResult(float[] torqueDatas, float[] renneliaDatas, int nDataCount)
        {
            // Same grow-only rule for the shared scratch array as in the statistic overload.
            if (m_TempData == null)
            {
                m_TempData = new float[nDataCount];
            }
            else if (m_TempData.Length < nDataCount)
            {
                m_TempData = new float[nDataCount];
            }
            // j advances in step with i, so each torque value pairs with the rennelia value at the
            // same index.
            int j = 0;
            for (int i = 0; i < nDataCount; i++)
            {
                float torque = torqueDatas[i];
                float fRennelia = renneliaDatas[j];
                j++;
                // Example with bSpeed false: a rennelia value of 25 was already scaled to 1500 by
                // Rate, so 10 N·m with m_Coief 1 gives 10 × 1500 × 0.0001047197 ≈ 1.57.
                float fRe = fRennelia * 0.0001047197f * m_ShaftPowerParam.m_Coief;
                m_TempData[i] = torque * fRe;          
            }

        }


    }
}
