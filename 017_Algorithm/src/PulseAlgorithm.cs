/*
 * Turns one source signal into a pulse signal that buffers incoming samples. It can also write
 * those samples, and any jump points found in them, to a ".pulse" data file, and it keeps its
 * settings in XML. LinkSignal registers the sources, builds the destination signal and, when
 * offline, creates the file; CreateOrOpenFile then writes a fresh header or reads the stored one
 * back into the signal. During sampling, UpdateDataSource takes processed blocks from
 * m_ProcessData, buffers and saves each block, extracts jump data and finally raises data-changed
 * on every destination signal. PrepareSample and StopSample bracket this by opening fast saving
 * and then finishing the header and file length.
 */
using System;
using System.Collections.Generic;

namespace Algorithm
{
    public class PulseAlgorithm : DHAlgorithm
    {
        #region	变量定义

        /// <summary>
        /// Pulse settings, written under a "PulseParam" child element and deep-copied through Clone
        /// when the algorithm is cloned.
        /// </summary>
        public PulseParam m_PulseParam;
        #endregion
        public PulseAlgorithm()
        {
            m_PulseParam = new PulseParam();

            m_ExistSignalTypes.Add(SignalType.PulseSignal);
            // A new GUID gives each fresh instance its own data file name; LoadDHAlgorithm and
            // Clone overwrite it with the stored or source name.
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".pulse";
            m_AlgorithmType = AlgType.PulseLimitTransform;
        }
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The clone shares the source's file name and suffix, so it opens the same file name
            // inside strDirectory. The file is opened only after PrepareAlgModule(false, true),
            // and the false flag skips ClearData.
            PulseAlgorithm pulsealg = (PulseAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            pulsealg.m_PulseParam = m_PulseParam.Clone();
            pulsealg.m_FileName = m_FileName;
            pulsealg.m_FileSuffix = m_FileSuffix;
            pulsealg.PrepareAlgModule(false, true);
            pulsealg.CreateOrOpenFile(strDirectory, bNew);
            return pulsealg;
        }
        public override void LoadDHAlgorithm(System.Xml.XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // The algorithm's own fields and the PulseParam child are read before the base load
            // runs; if the PulseParam node is absent, m_PulseParam keeps its current values.
            ObdeVio.ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);
            ObdeVio.ExtFun.GetValue(node, "FileName", ref m_FileName);

            System.Xml.XmlNode pulseNode = node.SelectSingleNode("PulseParam");
            if (pulseNode != null)
            {
                m_PulseParam.LoadParam(pulseNode);
            }

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }
        public override void SaveAlgorithm(System.Xml.XmlElement node)
        {
            // Writes the element and field names that LoadDHAlgorithm reads back, then lets the
            // base class add its own content to the same node.
            System.Xml.XmlElement XmlNode = node.OwnerDocument.
                CreateElement("PulseParam");
            m_PulseParam.SaveParam(XmlNode);
            node.AppendChild(XmlNode);

            ObdeVio.ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
            ObdeVio.ExtFun.AddChild(node, "FileName", m_FileName);
            base.SaveAlgorithm(node);
        }
        public Signal CreatePulseSignal(Signal signalSource)
        {
            PulseSignal signal = new PulseSignal();

            if (signalSource != null)
            {
                // Derives the destination name from the source name, so a source called "CH1"
                // yields "CH1RS". With a null source (the CreateSignal path) the signal keeps its
                // default name and is not initialised from any source.
                string strSignalName = signalSource.GetName() + "RS";
                signal.ChangeSignalName(strSignalName);
                signal.InitSignal(signalSource);
            }

            InitAttriAndHeader(signal);
            InitSignal(signal);
            // Registers the new signal as a destination; later code always treats DesSignals[0] as
            // the pulse signal.
            AddDesSignal(signal);

            return signal;
        }
        public override List<Signal> LinkSignal(params Signal[] sourceSignals)
        {
            // A null argument leaves the existing links untouched and returns the current
            // destinations.
            if (sourceSignals == null) return m_DesSignals;

            // Clears the previous linkage so that repeated calls do not keep adding sources.
            DelAlgorithm();

            for (int i = 0; i < sourceSignals.Length; i++)
            {
                AddSourceSignal(sourceSignals[i]);
            }

            //创建目标通道
            CreatePulseSignal(sourceSignals[0]);
            // Resets the module without clearing file data.
            PrepareAlgModule(false, true);

            // The data file is created only in offline mode; in online mode no file is created
            // here.
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(1);

                CreateOrOpenFile(m_AlgDir, true);
            }

            return m_DesSignals;
        }
        public override Signal CreateSignal(int signalType)
        {
            // Only the pulse signal type is supported; any other type returns null.
            switch (signalType)
            {
                case SignalType.PulseSignal:
                    {
                        return CreatePulseSignal(null);
                    }
            }
            return null;
        }
        protected override void InitAttriAndHeader(Signal signal)
        {
            // A null signal is ignored, so the base initialisation never receives null.
            if (signal == null)
            {
                return;
            }

            base.InitAttriAndHeader(signal);

            PulseSignal newsignal = signal as PulseSignal;
        }
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);

            // Saving goes through the algorithm returned by GetSaveDataAlgorithm, which need not
            // be this instance. If that is not a PulseAlgorithm, no fast-save mapping is opened.
            PulseAlgorithm alg = GetSaveDataAlgorithm(false) as PulseAlgorithm;
            if (alg != null)
            {
                alg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }
        public override void StopSample()
        {
            PulseAlgorithm alg = GetSaveDataAlgorithm(false) as PulseAlgorithm;

            if (alg != null)
            {
                // Rewrites the header with flag 1 and fixes the file length before the base class
                // stops sampling. The header written when the file is first created uses flag 0.
                alg.SaveFileHeader(1);

                alg.m_DataOperator.ModifyFileLength();
            }

            base.StopSample();
        }

        #region	文件操作

        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            base.PrepareAlgModule(bDelFileData, bResetSignal);

            //增加清空数据的操作:当发送变化为真时，其他通道对该算法产生了影响。需要清空数据
            if (bDelFileData == true)
            {
                // Stored data is cleared only when the caller asks for it through bDelFileData.
                if (m_DataOperator != null)
                    m_DataOperator.ClearData();
            }
        }
        public override void DelAllFile()
        {
            // The data file is deleted before the base class removes its own files.
            if (m_DataOperator != null)
                m_DataOperator.DelFile();
            base.DelAllFile();
        }

        /// <summary>
        /// 保存算法文件头
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            // Nothing is written unless there is a data operator and a first destination that is a
            // pulse signal storing data.
            if (m_DataOperator == null) return;
            if (base.DesSignals.Count == 0) return;
            PulseSignal pulsesignal = base.DesSignals[0] as PulseSignal;
            if (pulsesignal == null) return;

            if (!pulsesignal.IsStoreData()) return;

            byte[] byteArrayAlg;
            FileHeadInfo fileHead = new FileHeadInfo();
            // Declares one signal header, sized by the marshalled size of the signal's header
            // type, with the given correctness flag.
            fileHead.SetSignalHeaderSize(1, System.Runtime.InteropServices.Marshal.SizeOf(pulsesignal.GetHeaderType()), bCorectSaveFlag);
            byteArrayAlg = ObjectBytesMutualConvert.ObjectToBytes(fileHead);
            m_DataOperator.WriteHeadData(0, byteArrayAlg, 0, byteArrayAlg.Length);

            //保存信号头
            byte[] byteArraySignal;
            byteArraySignal = ObjectBytesMutualConvert.ObjectToBytes(pulsesignal.GetHeader());
            // File layout: the FileHeadInfo block starts at offset 0 and the signal header follows
            // immediately after it, at byteArrayAlg.Length.
            m_DataOperator.WriteHeadData(byteArrayAlg.Length, byteArraySignal, 0, byteArraySignal.Length);
        }

        /// <summary>
        /// 读取算法和信号头
        /// </summary>
        private void ReadFileHeader()
        {
            if (m_DataOperator == null) return;
            if (base.DesSignals.Count == 0) return;

            PulseSignal pulsesignal = base.DesSignals[0] as PulseSignal;
            if(pulsesignal==null)return;

            if (!pulsesignal.IsStoreData()) return;

            FileHeadInfo fileHead = new FileHeadInfo();
            // The buffer is sized to the marshalled FileHeadInfo, matching the block that
            // SaveFileHeader writes first.
            byte[] byteArrayAlg = new byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(FileHeadInfo))];
            m_DataOperator.ReadHeadData(byteArrayAlg, 0, byteArrayAlg.Length);
            fileHead = ObjectBytesMutualConvert.BytesToObject(byteArrayAlg, 0, byteArrayAlg.Length, fileHead.GetType()) as FileHeadInfo;
            if (fileHead == null) return;
            // If the stored flag check fails, the signal keeps its current header and nothing more
            // is read.
            if (!fileHead.IsFlagCorrect()) return;

            byte[] byteArraySignal;
            byteArraySignal = new byte[fileHead.GetSignalHeaderSize()];
            // Reads a signal header of the recorded size, placed after the head-info block as
            // SaveFileHeader lays it out.
            m_DataOperator.ReadHeadData(byteArraySignal, fileHead.GetHeadInfoSize(), byteArraySignal.Length);
            SignalHeader pulseheader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(byteArraySignal, 0, byteArraySignal.Length, pulsesignal.GetHeaderType());
            pulsesignal.SetHeader(pulseheader);
        }

        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // Online mode works without a file. A file is opened only for a stored pulse signal
            // that has an operator.
            if (m_IsOnLineStatus) return;
            if (base.DesSignals.Count == 0) return;

            PulseSignal pulsesignal = base.DesSignals[0] as PulseSignal;
            if (pulsesignal == null) return;
            if (!pulsesignal.IsStoreData()) return;

            if (m_DataOperator == null) return;

            //设置文件操作器的参数
            m_DataOperator.SetParam(m_SampleDataCollect, SourceDataType.DataTypeFloat, base.GetInstantBlockSize(),
                base.GetSampleFreq(), 1, 0);

            // Opens the file (or creates it when bCreate is true). Afterwards the signal is bound
            // to the same operator, so both share one file.
            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix,
                bCreate, false, true);

            //创建信号操作器
            pulsesignal.SetDataOperator(m_DataOperator);

            //读取算法和信号的文件头
            if (!bCreate)
            {
                // An existing file already holds a header, so it is read back into the signal. A
                // newly created file gets a header written with flag 0.
                ReadFileHeader();
            }
            else
            {
                //文件是否第一次创建。若第一次创建，则保存文件头
                SaveFileHeader(0);
            }
        }
        public override void CloseFile()
        {
            base.CloseFile();

            // The data operator closes its file after the base class has closed its files.
            if (m_DataOperator != null)
                m_DataOperator.CloseFile();
        }
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            // True creates a new file in m_AlgDir; false deletes the file through the data
            // operator.
            if (bSaveFile)
            {
                CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {
                m_DataOperator.DelFile();
            }
        }

        #endregion

        #region 数据处理

        //数据源通道数据更新
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            try
            {
                // Returns early unless a source signal exists and the status is on; the pulse
                // signal is DesSignals[0] and the source is m_SourceSignals[0].
                if (!IsExistSourceSignal() || !IsExistStatusOn())
                {
                    return;
                }

                PulseSignal pulsesignal = base.DesSignals[0] as PulseSignal;
                Signal newSourceSignal = m_SourceSignals[0];
                if (pulsesignal == null)
                {
                    return;
                }

                //获取数据源的数据
                float[] srcData = null;
                long startSerial = 0;
                int nPerDataCount = 0;
                int instantIndex = 0;

                List<DATAPOS> lstDataPos;
                bool bFirstData;
                // Fills srcData with one or more blocks laid end to end. lstDataPos gives each
                // block's total position and sample count.
                bool bGetData = m_ProcessData.GetProcessData(newSourceSignal, ref srcData, 0, out instantIndex, out lstDataPos, out bFirstData, false);
                if(!bGetData)
                {
                    return;
                }

                // Marks the end of the last block as consumed. For example, a last block at 1000
                // with 200 samples records 1200 for this instant index.
                long Pos = lstDataPos[lstDataPos.Count - 1].nTotalDataPos + lstDataPos[lstDataPos.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(instantIndex, Pos);

                // Blocks sit one after another in srcData. With blocks of 200 and 300 samples, the
                // second block is read from offset 200.
                int offset = 0;
                for (int i = 0; i < lstDataPos.Count; i ++)
                {
                    startSerial = lstDataPos[i].nTotalDataPos;
                    nPerDataCount = (int)lstDataPos[i].nPerDataCount;

                    pulsesignal.SaveSerialDataToBuffer(instantIndex, startSerial, nPerDataCount, srcData, offset, false);

                    // Defaults to the end of the block. When data is stored, it is replaced by
                    // what SaveData returns, which is 0 if there is no save algorithm.
                    long nNewSerial = startSerial + nPerDataCount;
                    if (pulsesignal.IsStoreData())
                    {
                        //保存数据到文件
                        ConvertfloatTobyte(srcData, nPerDataCount, offset);
                        nNewSerial = SaveData(instantIndex, startSerial, nPerDataCount, srcData, offset);
                    }
                    if (m_IsOnLineStatus)
                    {
                        // In online mode the count follows the latest saved or buffered position.
                        SetCount(nNewSerial);
                    }

                    // Jump points are extracted per block, using the same offset into srcData.
                    DealJumpData(pulsesignal, instantIndex, startSerial, nPerDataCount, srcData, offset);
                    offset += nPerDataCount;
                }

                // Listeners are notified once, after all blocks have been handled, not once per
                // block.
                List<Signal>.Enumerator enumerator = m_DesSignals.GetEnumerator();
                Signal signal;
                while (enumerator.MoveNext())
                {
                    signal = enumerator.Current;
                    signal.FireDataChangedEvent(false);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with their stack trace and not rethrown, so one bad update
                // does not stop the data source.
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }
        private long SaveData(int nInstantIndex, long nDataPos, int nPerChnCount, float[] buffer, int offset)
        {
            PulseAlgorithm saveAlg = GetSaveDataAlgorithm(false) as PulseAlgorithm;
            if (saveAlg == null)
            {
                // Returns 0 when no PulseAlgorithm handles saving.
                return 0;
            }

            return saveAlg.m_DataOperator.SaveSerialData(nInstantIndex, nDataPos, nPerChnCount, buffer, offset);
        }
        //处理跳跃数据
        private void DealJumpData(Signal signal, int nInstantIndex, long nPos, int nDataCount, float[] lstBuffer, int nDataOffset)
        {
            // PickJumpData scans the block with the signal's sample frequency. A null or empty
            // result saves nothing.
            JUMPDATA[] lstJumpData = signal.GetJumpData().PickJumpData(nInstantIndex, nPos, nDataCount, lstBuffer, nDataOffset, signal.GetSampleFreq());
            if (lstJumpData != null)
            {
                if (lstJumpData.Length > 0)
                {
                    // Jump points always go to the signal's buffer; they are written to the file
                    // only when the signal stores data.
                    signal.SaveJumpDataToBuffer(lstJumpData);
                    if (signal.IsStoreData())
                    {
                        SaveJumpData(lstJumpData);
                    }
                }
            }
        }
        //保存跳跃数据
        protected void SaveJumpData(JUMPDATA[] lstJumpData)
        {
            // Jump data is written through the data operator of the saving algorithm, not
            // necessarily this instance's operator.
            PulseAlgorithm alg = GetSaveDataAlgorithm(false) as PulseAlgorithm;
            if (alg != null)
            {
                alg.m_DataOperator.SaveJumpData(lstJumpData, 0);
            }
        }



        #endregion
    }

}
