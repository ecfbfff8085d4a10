/*
 * Turns one linked source signal into one derived torque signal. LinkSignal registers the source,
 * creates the output signal and, when offline, opens its data file. On each data-changed
 * notification, UpdateDataSource pulls the pending blocks of source samples and passes each block
 * through the Torque object. It then scales the block by the helper's coefficient and hands it to
 * the signal buffer, the data file and jump-data handling. The four TorqueParam values are shared
 * state: PrepareAlgModule pushes them into the Torque object, each new signal's attribute and
 * header get a copy, and they are saved to XML and the file header. Data writes go through the
 * algorithm returned by GetSaveDataAlgorithm, which need not be this instance.
 */
namespace Algorithm
{
    using ObdeVio;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    public class TorqueAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Does the per-block computation in UpdateDataSource. It only receives the current
        /// parameters when SetTorgueParam runs from PrepareAlgModule.
        /// </summary>
        private Torque m_Torque;
        /// <summary>
        /// Signal type codes this algorithm can produce. CreateSignal answers only the listed code
        /// and returns null for any other.
        /// </summary>
        public static int[] SupportSignalType = new int[] { 0x3f };
        /// <summary>
        /// Each created signal's attribute holds a clone of this object, and Clone gives the copy
        /// its own clone. Later setter calls therefore change neither existing attributes nor other
        /// instances.
        /// </summary>
        public TorqueParam m_TorqueParam;

        /// <summary>
        /// Each new instance gets a fresh GUID file name, so separate instances do not share a data
        /// file name unless Clone or LoadDHAlgorithm copies one over it.
        /// </summary>
        public TorqueAlgorithm()
        {
            this.m_FileSuffix = ".torque";
            m_ExistSignalTypes.AddRange(SupportSignalType);
            this.m_FileName = System.Guid.NewGuid().ToString();
            m_TorqueParam = new TorqueParam();
            this.m_Torque = new Torque();
            m_AlgorithmType = 0x12;
        }

        /// <summary>
        /// The base clone is cast to TorqueAlgorithm, so it must create an instance of the runtime
        /// type. The copy keeps this instance's file name and suffix. Its parameters are pushed
        /// into its Torque object without clearing data, and only then is its file created or
        /// opened in strDirectory.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            TorqueAlgorithm talgorithm = (TorqueAlgorithm) base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            talgorithm.m_TorqueParam = (TorqueParam) this.m_TorqueParam.Clone();
            talgorithm.m_FileSuffix = this.m_FileSuffix;
            talgorithm.m_FileName = this.m_FileName;
            talgorithm.PrepareAlgModule(false, true);
            talgorithm.CreateOrOpenFile(strDirectory, bNew);
            return talgorithm;
        }

        /// <summary>
        /// Type 0x3f yields a torque signal with no source, so it keeps its default name and only
        /// gets unit, attributes and header. Any other type returns null without creating anything.
        /// </summary>
        public override Signal CreateSignal(int type)
        {
            Signal signal2 = null;
            switch (type)
            {
                case 0x3f:
                    signal2 = this.CreateTorgueSignal(null);
                    break;
            }
            return signal2;
        }

        /// <summary>
        /// With a source, the new signal is named after it and initialised from it, so a source
        /// named Shaft gives Shaft_Torque. In every case it then gets the torque unit and the
        /// parameter copy and header values, and is passed to AddDesSignal.
        /// </summary>
        public Signal CreateTorgueSignal(Signal signalSource)
        {
            TorqueSignal signal;
            string str;
            signal = new TorqueSignal();
            if (signalSource != null)
            {
                str = signalSource.GetName() + "_Torque";
                signal.ChangeSignalName(str);
                signal.InitSignal(signalSource);
            }
            signal.SetUnit(TorqueHelper.GetTorqueUnit());
            this.InitAttriAndHeader(signal);
            this.InitSignal(signal);
            base.AddDesSignal(signal);
            return signal;
        }

        /// <summary>
        /// Works only offline, and only when the first destination signal is a TorqueSignal that
        /// stores data; otherwise it returns silently. The operator is configured before the file
        /// is opened, and the header is handled after. A new file gets its header written; an
        /// existing one has its header read back into the signal.
        /// </summary>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            TorqueSignal signal;
            if (base.m_IsOnLineStatus)
            {
                return;
            }
            if (base.DesSignals.Count == 0)
            {
                return;
            }
            signal = base.DesSignals[0] as TorqueSignal;
            if (signal == null)
            {
                return;
            }
            if (!signal.IsStoreData())
            {
                return;
            }
            this.m_DataOperator.SetParam(this.m_SampleDataCollect, 4, this.GetInstantBlockSize(), base.GetSampleFreq(), 1, 0);
            this.m_DataOperator.OpenFile(strDirectory, this.m_FileName, this.m_FileSuffix, bCreate, true, true);
            signal.SetDataOperator(this.m_DataOperator);
            if (bCreate)
            {
                this.SaveFileHeader(0);
            }
            else
            {
                this.ReadFileHeader();
            }
        }

        /// <summary>
        /// Deletes this algorithm's own data file before the base removes what it manages. A null
        /// operator is skipped.
        /// </summary>
        public override void DelAllFile()
        {
            if (this.m_DataOperator != null)
            {
                this.m_DataOperator.DelFile();
            }
            base.DelAllFile();
        }

        /// <summary>
        /// The serial number list is not consulted. Turning saving on creates a new file in the
        /// algorithm directory, and turning it off deletes the file.
        /// </summary>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            if (bSaveFile)
            {
                this.CreateOrOpenFile(this.m_AlgDir, true);
                return;
            }
            this.m_DataOperator.DelFile();
        }

        /// <summary>
        /// Base files are closed first, then this algorithm's own data file.
        /// </summary>
        public override void CloseFile()
        {
            base.CloseFile();
            if (this.m_DataOperator != null)
            {
                this.m_DataOperator.CloseFile();
            }
        }

        /// <summary>
        /// Picks jump records for one block out of the computed values and stops when there are
        /// none. Otherwise the records are buffered on the signal, and also written to file when
        /// the signal stores data.
        /// </summary>
        protected void DealJumpData(Signal signal, int nInstantIndex, long nPos, int nDataCount, float[] lstBuffer, int nDataOffset)
        {
            JUMPDATA[] pp2;
            pp2 = signal.GetJumpData().PickJumpData(nInstantIndex, nPos, nDataCount, lstBuffer, nDataOffset, signal.GetSampleFreq());
            if (pp2 == null || pp2.Length == 0)
            {
                return;
            }
            signal.SaveJumpDataToBuffer(pp2);
            if (signal.IsStoreData())
            {
                this.SaveJumpData(pp2);
            }
        }

        /// <summary>
        /// Writes through the saving algorithm's operator at offset 0. Nothing is written if that
        /// algorithm is not a TorqueAlgorithm.
        /// </summary>
        protected void SaveJumpData(JUMPDATA[] lstJumpData)
        {
            TorqueAlgorithm algorithm = base.GetSaveDataAlgorithm(false) as TorqueAlgorithm;
            if (algorithm != null)
            {
                algorithm.m_DataOperator.SaveJumpData(lstJumpData, 0);
            }
        }

        /// <summary>
        /// Base initialisation runs first. Only a TorqueSignal whose attribute and header both
        /// exist then gets a parameter clone in its attribute and the four values copied into its
        /// header, which SaveFileHeader later writes to the file. Other signals get only the base
        /// setup.
        /// </summary>
        protected override void InitAttriAndHeader(Signal signal)
        {
            TorqueSignal signal2;
            TorqueAttri attri;
            TorqueHeader header;
            if (signal == null)
            {
                return;
            }
            base.InitAttriAndHeader(signal);
            signal2 = signal as TorqueSignal;
            if (signal2 == null)
            {
                return;
            }
            attri = signal2.GetDistortionAttri();
            header = signal2.GetDistortionHeader();
            if (attri == null || header == null)
            {
                return;
            }
            attri.m_TorqueParam = (TorqueParam) this.m_TorqueParam.Clone();
            header.fltElasticity = this.m_TorqueParam.fltElasticity;
            header.fltInsideDia = this.m_TorqueParam.fltInsideDia;
            header.fltOutsideDia = this.m_TorqueParam.fltOutsideDia;
            header.fltPosion = this.m_TorqueParam.fltPosion;
        }

        /// <summary>
        /// With no sources it returns the current outputs unchanged. Otherwise it clears the
        /// previous state through DelAlgorithm, uses only the first source and creates its torque
        /// signal, then loads the parameters into the Torque object. Offline it also sets the
        /// signal status and creates a new file; online no file is created here.
        /// </summary>
        public override List<Signal> LinkSignal(params Signal[] sourcesignals)
        {
            if (sourcesignals == null || sourcesignals.Length == 0)
            {
                return this.m_DesSignals;
            }
            this.DelAlgorithm();
            base.AddSourceSignal(sourcesignals[0]);
            this.CreateTorgueSignal(sourcesignals[0]);
            this.PrepareAlgModule(false, true);
            if (!base.m_IsOnLineStatus)
            {
                this.SetAlgSignalStatus(1);
                this.CreateOrOpenFile(this.m_AlgDir, true);
            }
            return this.m_DesSignals;
        }

        /// <summary>
        /// The suffix, file name and parameters are read before the base load runs. Without a
        /// TorqueParam child node, the current parameters stay as they are.
        /// </summary>
        public override void LoadDHAlgorithm(System.Xml.XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            System.Xml.XmlNode node2;
            ObdeVio.ExtFun.GetValue(node, "FileSuffix", ref this.m_FileSuffix);
            ObdeVio.ExtFun.GetValue(node, "FileName", ref this.m_FileName);
            node2 = node.SelectSingleNode("TorqueParam");
            if (node2 != null)
            {
                this.m_TorqueParam.LoadParamNode(node2);
            }
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// Writes the suffix, the file name and a TorqueParam child before the base fields;
        /// LoadDHAlgorithm reads the same names back.
        /// </summary>
        public override void SaveAlgorithm(System.Xml.XmlElement node)
        {
            System.Xml.XmlElement element;
            ObdeVio.ExtFun.AddChild(node, "FileSuffix", this.m_FileSuffix);
            ObdeVio.ExtFun.AddChild(node, "FileName", this.m_FileName);
            element = node.OwnerDocument.CreateElement("TorqueParam");
            this.m_TorqueParam.SaveParamNode(element);
            node.AppendChild(element);
            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// After the base preparation, the current parameters are pushed into the Torque object.
        /// With bDelFileData the stored file data is cleared as well.
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            base.PrepareAlgModule(bDelFileData, bResetSignal);
            this.SetTorgueParam();
            if (bDelFileData)
            {
                this.m_DataOperator.ClearData();
            }
        }

        /// <summary>
        /// After the base preparation, the saving algorithm's operator opens fast saving, sized by
        /// the sample info's byte count. This step is skipped if that algorithm is not a
        /// TorqueAlgorithm.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            TorqueAlgorithm algorithm;
            base.PrepareSample(sampleinfo);
            algorithm = base.GetSaveDataAlgorithm(false) as TorqueAlgorithm;
            if (algorithm == null)
            {
                return;
            }
            algorithm.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
        }

        /// <summary>
        /// Reads the fixed-size FileHeadInfo from the start of the file and checks its flag. It
        /// then reads the signal header stored right after it, at GetHeadInfoSize, and installs
        /// that header on the signal. A missing operator, signal or storage, a failed conversion or
        /// a wrong flag leaves the current header untouched. The layout mirrors SaveFileHeader.
        /// </summary>
        private void ReadFileHeader()
        {
            TorqueSignal signal;
            int nFileHeadSize;
            byte[] buffer;
            FileHeadInfo info;
            byte[] buffer2;
            SignalHeader header;
            if (this.m_DataOperator == null)
            {
                return;
            }
            if (base.DesSignals.Count == 0)
            {
                return;
            }
            signal = base.DesSignals[0] as TorqueSignal;
            if (signal == null)
            {
                return;
            }
            if (!signal.IsStoreData())
            {
                return;
            }
            info = new FileHeadInfo();
            // The marshalled size of FileHeadInfo is the byte count read for the head info at
            // offset 0.
            nFileHeadSize = Marshal.SizeOf(typeof(FileHeadInfo));
            buffer = new byte[nFileHeadSize];
            this.m_DataOperator.ReadHeadData(buffer, 0, buffer.Length);
            info = ObjectBytesMutualConvert.BytesToObject(buffer, 0, buffer.Length, info.GetType()) as FileHeadInfo;
            if (info == null)
            {
                return;
            }
            if (!info.IsFlagCorrect())
            {
                return;
            }
            buffer2 = new byte[info.GetSignalHeaderSize()];
            this.m_DataOperator.ReadHeadData(buffer2, info.GetHeadInfoSize(), buffer2.Length);
            header = (SignalHeader) ObjectBytesMutualConvert.BytesToObject(buffer2, 0, buffer2.Length, signal.GetHeaderType());
            signal.SetHeader(header);
        }

        /// <summary>
        /// Returns the value reported by the saving algorithm's operator, or 0 when there is no
        /// such algorithm. UpdateDataSource passes this value to SetCount when online.
        /// </summary>
        public long SaveData(int nInstantIndex, long nDataPos, int nPerChnCount, float[] buffer, int offset)
        {
            TorqueAlgorithm algorithm;
            algorithm = base.GetSaveDataAlgorithm(false) as TorqueAlgorithm;
            if (algorithm == null)
            {
                return 0L;
            }
            return algorithm.m_DataOperator.SaveSerialData(nInstantIndex, nDataPos, nPerChnCount, buffer, offset);
        }

        /// <summary>
        /// Writes the head info at offset 0, declaring one signal header and its marshalled size.
        /// The signal header bytes follow immediately at offset buffer.Length, so if the head info
        /// serialised to 32 bytes the header would start at byte 32. It returns early unless there
        /// is an operator and a storing TorqueSignal.
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            TorqueSignal signal;
            byte[] buffer;
            byte[] buffer2;
            FileHeadInfo info;
            if (this.m_DataOperator == null)
            {
                return;
            }
            if (this.DesSignals.Count == 0)
            {
                return;
            }
            signal = this.DesSignals[0] as TorqueSignal;
            if (signal == null)
            {
                return;
            }
            if (!signal.IsStoreData())
            {
                return;
            }
            info = new FileHeadInfo();
            info.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);
            buffer = ObjectBytesMutualConvert.ObjectToBytes(info);
            this.m_DataOperator.WriteHeadData(0, buffer, 0, buffer.Length);
            buffer2 = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
            this.m_DataOperator.WriteHeadData(buffer.Length, buffer2, 0, buffer2.Length);
        }

        /// <summary>
        /// Setting an equal value does nothing. A different value updates the shared parameters and
        /// calls AllParamSignalFileReset.
        /// </summary>
        public void SetElasticity(float elasticity)
        {
            if (this.m_TorqueParam.fltElasticity == elasticity)
            {
                return;
            }
            this.m_TorqueParam.fltElasticity = elasticity;
            this.AllParamSignalFileReset();
        }

        /// <summary>
        /// Same pattern as SetElasticity, for the inner diameter.
        /// </summary>
        public void SetInsideDia(float insideDia)
        {
            if (this.m_TorqueParam.fltInsideDia == insideDia)
            {
                return;
            }
            this.m_TorqueParam.fltInsideDia = insideDia;
            this.AllParamSignalFileReset();
        }

        /// <summary>
        /// Same pattern as SetElasticity, for the outer diameter.
        /// </summary>
        public void SetOutsideDia(float outsideDia)
        {
            if (this.m_TorqueParam.fltOutsideDia == outsideDia)
            {
                return;
            }
            this.m_TorqueParam.fltOutsideDia = outsideDia;
            this.AllParamSignalFileReset();
        }

        /// <summary>
        /// Same pattern as SetElasticity, for fltPosion.
        /// </summary>
        public void SetPosion(float posion)
        {
            if (this.m_TorqueParam.fltPosion == posion)
            {
                return;
            }
            this.m_TorqueParam.fltPosion = posion;
            this.AllParamSignalFileReset();
        }

        /// <summary>
        /// Torque.SetParam takes elasticity, posion, outside and then inside diameter, an order
        /// that differs from the field declaration order; keep it if either side changes.
        /// </summary>
        private void SetTorgueParam()
        {
            if (this.m_Torque == null)
            {
                return;
            }
            if (this.m_TorqueParam == null)
            {
                return;
            }
            this.m_Torque.SetParam(this.m_TorqueParam.fltElasticity, this.m_TorqueParam.fltPosion, this.m_TorqueParam.fltOutsideDia, this.m_TorqueParam.fltInsideDia);
        }

        /// <summary>
        /// Adjusts the saving algorithm's file length before the base stops sampling.
        /// </summary>
        public override void StopSample()
        {
            TorqueAlgorithm algorithm;
            algorithm = base.GetSaveDataAlgorithm(false) as TorqueAlgorithm;
            if (algorithm != null)
            {
                algorithm.m_DataOperator.ModifyFileLength();
            }
            base.StopSample();
        }

        /// <summary>
        /// Does nothing unless a source exists and status is on. GetProcessData fills dataBuffer
        /// with consecutive blocks described by list. The recorded position count is the end of the
        /// last block, so a last block at position 2000 holding 500 values gives 2500. Exceptions
        /// are logged and swallowed, so a failure skips the remaining blocks and the notifications.
        /// </summary>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            TorqueSignal torqueSignal;
            Signal sourceSignal;
            List<DATAPOS> list;
            float[] dataBuffer;
            long nDataPos;
            int nBlockCount;
            long nPosCount;
            int nInstantIndex;
            bool bHasData;
            bool bEnd;
            try
            {
                if (!this.IsExistSourceSignal() || !this.IsExistStatusOn())
                {
                    return;
                }
                torqueSignal = base.DesSignals[0] as TorqueSignal;
                sourceSignal = this.m_SourceSignals[0];
                if (torqueSignal == null)
                {
                    return;
                }
                dataBuffer = null;
                nDataPos = 0L;
                nBlockCount = 0;
                nInstantIndex = 0;
                bHasData = this.m_ProcessData.GetProcessData(sourceSignal, ref dataBuffer, 0, out nInstantIndex, out list, out bEnd, false);
                if (!bHasData)
                {
                    return;
                }
                nPosCount = list[list.Count - 1].nTotalDataPos + list[list.Count - 1].nPerDataCount;
                this.m_ProcessData.SetPosCount(nInstantIndex, nPosCount);
                float torqueCoief = TorqueHelper.GetTorqueCoief();
                int dstIndex = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    nDataPos = list[i].nTotalDataPos;
                    nBlockCount = (int) list[i].nPerDataCount;
                    // GetResult is given the buffer and the block's offset. The values scaled,
                    // buffered and saved below are read back from that same buffer range.
                    this.m_Torque.GetResult(dataBuffer, nBlockCount, dstIndex);
                    // The bound on dataBuffer.Length stops a block count larger than the buffer from
                    // overrunning it.
                    for (int j = dstIndex; j < dstIndex + nBlockCount && j < dataBuffer.Length; j++)
                    {
                        dataBuffer[j] = dataBuffer[j] * torqueCoief;
                    }
                    torqueSignal.SaveSerialDataToBuffer(nInstantIndex, nDataPos, nBlockCount, dataBuffer, dstIndex, false);
                    // The count defaults to the block's end position; when the signal stores data,
                    // it is replaced by what the file save returns.
                    long nCount = nDataPos + nBlockCount;
                    if (torqueSignal.IsStoreData())
                    {
                        byte[] buffer = this.ConvertfloatTobyte(dataBuffer, nBlockCount, dstIndex);
                        nCount = this.SaveData(nInstantIndex, nDataPos, nBlockCount, dataBuffer, dstIndex);
                    }
                    if (this.m_IsOnLineStatus)
                    {
                        this.SetCount(nCount);
                    }
                    this.DealJumpData(torqueSignal, nInstantIndex, nDataPos, nBlockCount, dataBuffer, dstIndex);
                    // Blocks lie back to back in dataBuffer, so the offset advances by each block's
                    // count.
                    dstIndex += nBlockCount;
                }
                // Listeners are notified once per update for each output signal, not once per
                // block.
                foreach (Signal signal in this.m_DesSignals)
                {
                    signal.FireDataChangedEvent(false);
                }
            }
            catch (Exception exception)
            {
                ObdeVio.Utility.WriteLog(exception.Message + exception.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }
    }
}
