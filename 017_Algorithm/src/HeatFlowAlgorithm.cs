/*
 * Wraps a heat-flow computation as a DHAlgorithm. It links one source signal, builds one
 * HeatFlowSignal destination, computes over a chosen time range and stores the result in its own
 * file through m_DataOperator. Linking runs LinkSignal → LinkSourceSignal → CreateHeatSignal,
 * PrepareAlgModule and, when offline, CreateOrOpenFile, which writes a new file header or reads an
 * existing one back into the signal. CalRange reads source samples, passes them to
 * HeatFlow.CalcHeatFlow, saves the whole result, then pushes it to the destination signal in
 * 1024-sample chunks. The stop flag on m_HeatFlow is shared state: StopCal sets it, and
 * PrepareAlgModule and PrepareSample clear it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Runtime.InteropServices;

using AnalysisInterface;
using PreviewControl;

namespace Algorithm
{
    ///<summary>
    ///HeatFlowAlgorithm 热流计算算法封装类
    ///</summary>
    public class HeatFlowAlgorithm : DHAlgorithm 
    {
        /// <summary>
        /// Signal types this algorithm can produce; the constructor adds them to
        /// m_ExistSignalTypes, and CreateSignal builds a signal only for this type.
        /// </summary>
        public static int[] SupportSignalType =
        new int[1] { DhSignalTypeDef.dhSignalType_Heat };

        /// <summary>
        /// Holds PCK, alpha, voltage and the last computed range; InitAttriAndHeader copies it into
        /// each new destination signal, and it is saved to and loaded from the "HeatAlgParam" XML
        /// element.
        /// </summary>
        public HeatFlowAlgParam m_AlgParam;
        //热流计算配置参数

        HeatFlow m_HeatFlow;
        /// <summary>
        /// Set only by SetParamValue("ReSample"); once true, CalRange uses m_fltReSampleFreq capped
        /// at the source rate, e.g. source 1000 Hz with 2000 requested gives 1000, with 200
        /// requested gives 200.
        /// </summary>
        public bool m_bSetResample;
        public float m_fltReSampleFreq;
        //中间结果的重采样

        public HeatFlowAlgorithm()
            : base()
        {
            m_AlgParam = new HeatFlowAlgParam();
            //算法配置参数

            m_HeatFlow = new HeatFlow();
            //计算类

            this.m_AlgorithmType = DhAlgorithmType.dhAlgorithmType_Heat;
            m_ExistSignalTypes.AddRange(SupportSignalType);
            //算法类型

            m_FileName = Guid.NewGuid().ToString();
            // The random GUID name is overwritten when LoadDHAlgorithm reads "FileName", and Clone
            // copies it, so a reloaded or cloned algorithm refers to the same data file name.
            m_FileSuffix = ".heat";
            //算法合成的文件后缀
        }

        /// <summary>
        /// 删除算法的所有文件 
        /// </summary>
        public override void DelAllFile()
        {
            if (null != m_DataOperator)
                m_DataOperator.DelFile();
            base.DelAllFile();
        }
        #region file head operate

        /// <summary>
        /// Returns the first destination signal that is a HeatFlowSignal, skipping other types, or
        /// null when none is found.
        /// </summary>
        private HeatFlowSignal GetHeatFlowSignal()
        {
            for (int i = 0; i < m_DesSignals.Count; ++i)
            {
                HeatFlowSignal signal = m_DesSignals[i] as HeatFlowSignal;
                if (null != signal)
                    return signal;
            }

            return null;
        }
        /// <summary>
        /// 保存文件头信息
        /// </summary>
        /// <param name="bCorectSaveFlag"></param>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (null != m_DataOperator)
            {
                HeatFlowSignal signal = GetHeatFlowSignal();
                // A signal that does not store data gets no header written.
                if (false == signal.IsStoreData())
                    return;
                // The header is a serialized FileHeadInfo at offset 0 followed directly by the
                // serialized signal header; it records one signal header of the marshalled
                // header-type size plus the given flag, and ReadFileHeader expects this exact
                // layout.
                FileHeadInfo headinfo = new FileHeadInfo();
                headinfo.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);

                // FileHeadInfo 中序列化存储
                byte[] headbyte = ObjectBytesMutualConvert.ObjectToBytes(headinfo);

                m_DataOperator.WriteHeadData(0, headbyte, 0, headbyte.Length);

                byte[] headersignal = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());

                m_DataOperator.WriteHeadData(headbyte.Length, headersignal, 0, headersignal.Length);
            }
        }

        private void ReadFileHeader()
        {
            if (null != m_DataOperator)
            {
                HeatFlowSignal signal = GetHeatFlowSignal();
                if (false == signal.IsStoreData())
                    return;
                FileHeadInfo headinfo = new FileHeadInfo();
                // The FileHeadInfo block is read using its marshalled size; the signal header is
                // then read from GetHeadInfoSize() for GetSignalHeaderSize() bytes, mirroring
                // SaveFileHeader.
                byte[] bytehead = new byte[Marshal.SizeOf(typeof(FileHeadInfo))];
                m_DataOperator.ReadHeadData(bytehead, 0, bytehead.Length);


                headinfo = ObjectBytesMutualConvert.BytesToObject(bytehead, 0, bytehead.Length, headinfo.GetType()) as FileHeadInfo;

                if (null == headinfo)
                    return;
                // If the deserialized block is null or fails its flag check, the signal keeps its
                // current header rather than one from the file.
                if (false == headinfo.IsFlagCorrect())
                    return;
                byte[] headersignal = new byte[headinfo.GetSignalHeaderSize()];
                m_DataOperator.ReadHeadData(headersignal, headinfo.GetHeadInfoSize(), headersignal.Length);
                SignalHeader header = ObjectBytesMutualConvert.BytesToObject(headersignal, 0, headersignal.Length, signal.GetHeaderType()) as SignalHeader;
                signal.SetHeader(header);
            }
        }
        #endregion

        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            base.PrepareAlgModule(bDelFileData, bResetSignal);
            // Clearing the stop flag here lets CalRange run again after an earlier StopCal; with
            // bDelFileData the stored data is also cleared.
            m_HeatFlow.m_bStopCal = false;
            if (bDelFileData)
                m_DataOperator.ClearData();
        }

        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // Files are only created or opened when offline; online status leaves the data
            // operator untouched.
            if (false == m_IsOnLineStatus)
            {
                if (0 == m_DesSignals.Count)
                    return;
                HeatFlowSignal signal = GetHeatFlowSignal();
                if (null == signal)
                    return;
                if (false == signal.IsStoreData())
                    return;
                // The signal is handed the same data operator the algorithm writes through, so the
                // signal reads from the file this algorithm fills.
                signal.SetDataOperator(m_DataOperator);

                this.m_DataOperator.SetParam(m_SampleDataCollect, 4, GetInstantBlockSize(), GetSampleFreq(), 1, 0);
                m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, false, true);

                // A new file gets a fresh header written with flag 0; an existing file has its
                // header read back into the signal.
                if (bCreate)
                    SaveFileHeader(0);
                else
                    ReadFileHeader();
            }
        }

        #region save algorithm

        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // Each child element goes through SetValue before base.LoadDHAlgorithm runs, so the
            // restored parameters, file name and suffix are already set then; unrecognised element
            // names are ignored.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        protected void SetValue(System.Xml.XmlNode node, string strName, string strValue)
        {
            switch (strName)
            {
                case "HeatAlgParam":
                    m_AlgParam.LoadParam(node); break;
                case "FileName":
                    {
                        m_FileName = strValue;
                        break;
                    }
                case "FileSuffix":
                    {
                        m_FileSuffix = strValue;
                        break;
                    }
                default: break;
            }
        }

        public override void SaveAlgorithm(XmlElement node)
        {
            // Writes the three elements SetValue reads back, then lets the base class append its
            // own content.
            XmlElement element = node.OwnerDocument.CreateElement("HeatAlgParam");
            m_AlgParam.SaveParam(element);
            node.AppendChild(element);

            XmlElement namenode = node.OwnerDocument.CreateElement("FileName");
            namenode.InnerText = this.m_FileName;
            node.AppendChild(namenode);

            XmlElement filesuffixnode = node.OwnerDocument.CreateElement("FileSuffix");
            filesuffixnode.InnerText = this.m_FileSuffix;
            node.AppendChild(filesuffixnode);
            base.SaveAlgorithm(node);
        }
        #endregion

        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The clone takes this file name, suffix and its own copy of the parameters, then is
            // prepared and creates (bNew true) or opens its file, so clone and original name the
            // same file inside strDirectory.
            HeatFlowAlgorithm outalg = (HeatFlowAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            outalg.m_FileName = this.m_FileName;
            outalg.m_FileSuffix = this.m_FileSuffix;
            outalg.m_AlgParam = this.m_AlgParam.Clone();
            outalg.PrepareAlgModule(false, true);
            outalg.CreateOrOpenFile(strDirectory, bNew);
            return outalg;
        }

        public HeatFlowSignal LinkSourceSignal(Signal sourcesignal)
        {
            // A null source returns null without changes; otherwise DelAlgorithm first removes any
            // earlier link, so an algorithm carries one source at a time.
            if (null == sourcesignal)
                return null;

            this.DelAlgorithm();
            base.AddSourceSignal(sourcesignal);

            HeatFlowSignal destsignal = this.CreateHeatSignal(sourcesignal) ;

            this.PrepareAlgModule(false, true);

            if (false == m_IsOnLineStatus)
            {
                // Offline only: the new link gets a freshly created file in m_AlgDir and the
                // algorithm's signals are marked as linked.
                CreateOrOpenFile(m_AlgDir, true);
                base.SetAlgSignalStatus(DhSignalStatusDef.dhSignalStatus_Link);
            }
            return destsignal;
        }

        public override List<Signal> LinkSignal(params Signal[] sourcesignal)
        {
            // Only the first source is linked; extra sources are ignored, and a null or empty
            // argument returns the current destination list unchanged.
            if (null == sourcesignal || sourcesignal.Length <= 0)
                return base.DesSignals;

            LinkSourceSignal(sourcesignal[0]);

            return base.DesSignals;
        }
        private HeatFlowSignal CreateHeatSignal(Signal inputSignal)
        {
            // With an input the result is named "<source>_Heat" and initialised from it; with null
            // (from CreateSignal) both steps are skipped. The unit is set only when the
            // multi-language lookup returns non-empty text.
            HeatFlowSignal outSignal = new HeatFlowSignal();
            string strUnit = "";

            if (null != inputSignal)
            {
                outSignal.ChangeSignalName(inputSignal.GetName() + "_Heat");
                outSignal.InitSignal(inputSignal);
            }
            InitAttriAndHeader(outSignal);
            base.InitSignal(outSignal);
            strUnit = ObdeVio.MultiLanguage.GetText(5526);
            if (!string.IsNullOrEmpty(strUnit))
            {
                outSignal.SetUnit(strUnit);
            }
            AddDesSignal(outSignal);
            return outSignal;
        }


        protected override void InitAttriAndHeader(Signal basesignal)
        {
            base.InitAttriAndHeader(basesignal);
            HeatFlowSignal outSignal = basesignal as HeatFlowSignal;
            if (null != outSignal)
            {
                // The attribute gets a clone, so later changes to m_AlgParam do not alter it,
                // while the header copies the current range, index, PCK, alpha and voltage.
                outSignal.GetHeatFlowAttri().m_AlgParam = m_AlgParam.Clone();
                outSignal.GetHeatFlowHeader().m_dbStartPos = m_AlgParam.m_dbStart;
                outSignal.GetHeatFlowHeader().m_dbEnd = m_AlgParam.m_dbEnd;
                outSignal.GetHeatFlowHeader().m_nInstantIndex = m_AlgParam.m_nInstantIndex;
                outSignal.GetHeatFlowHeader().m_fltpck = m_AlgParam.m_fltpck;
                outSignal.GetHeatFlowHeader().m_fltAlpha = m_AlgParam.m_fltAlpha;
                outSignal.GetHeatFlowHeader().m_fltVoltage = m_AlgParam.m_fltVoltage;
            }
        }

        #region implement DHAlgorithm

        public override Signal CreateSignal(int _type)
        {
            Signal outSignal = null;
            int type = _type;
            // Only the heat type yields a signal; any other type returns null.
            switch (type)
            {
                case DhSignalTypeDef.dhSignalType_Heat:
                    {
                        outSignal = CreateHeatSignal(null);
                        break;
                    }
                default: break;
            }
            return outSignal;
        }

        ///<summary>
        ///关闭算法的文件
        ///</summary>
        public override void CloseFile()
        {
            base.CloseFile();
            if (null != m_DataOperator)
            {
                m_DataOperator.CloseFile();
            }
        }

        public long SaveData(int nTrigBlockIndex, long nDataPos, int nPerChnCount, float[] buffer)
        {
            // Data is written through the algorithm returned by GetSaveDataAlgorithm(false), which
            // need not be this instance; the result is 0 when that is not a HeatFlowAlgorithm,
            // otherwise whatever SaveSerialData returns.
            HeatFlowAlgorithm algorithm = this.GetSaveDataAlgorithm(false) as HeatFlowAlgorithm;

            if (null == algorithm)
                return 0;
            return algorithm.m_DataOperator.SaveSerialData(nTrigBlockIndex, nDataPos, nPerChnCount, buffer, 0);
        }

        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            HeatFlowAlgorithm outAlg = this.GetSaveDataAlgorithm(false) as HeatFlowAlgorithm;
            if (null != outAlg)
            {
                // Fast saving is opened on that same save algorithm's data operator, sized by the
                // number of bytes to map.
                outAlg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
            m_HeatFlow.m_bStopCal = false; ;
        }

        public float PCK
        {
            get { return m_AlgParam.m_fltpck; }
            set
            {
                // A reset of the stored results happens only when IsValueEqual reports a real
                // change, so assigning the same value keeps existing data; Alpha and Voltage
                // behave the same way.
                if (!SignalAttri.IsValueEqual(value, m_AlgParam.m_fltpck))
                {
                    m_AlgParam.m_fltpck = value;
                    this.AllParamSignalFileReset();
                }
            }
        }

        public float Alpha
        {
            get { return m_AlgParam.m_fltAlpha; }
            set
            {
                if (!SignalAttri.IsValueEqual(value, m_AlgParam.m_fltAlpha))
                {
                    m_AlgParam.m_fltAlpha = value;
                    this.AllParamSignalFileReset();
                }
            }
        }

        public float Voltage
        {
            get { return m_AlgParam.m_fltVoltage; }
            set
            {
                if (!SignalAttri.IsValueEqual(value, m_AlgParam.m_fltVoltage))
                {
                    m_AlgParam.m_fltVoltage = value;
                    this.AllParamSignalFileReset();
                }
            }
        }
        public override bool SetParamValue(string strParamID, object value)
        {
            bool bRet = true;
            // Returns false for an unknown ID or when the value is not a boxed float (a boxed
            // double or int fails the is check). "ReSample" only stores the rate and flag, without
            // resetting results, so it takes effect on the next CalRange.
            switch (strParamID)
            {
                case "PCKValue":
                    if (value is float)
                    {
                        this.PCK = (float)value;
                        break;
                    }

                    return false;
                case "Alpha":
                    if (value is float)
                    {
                        this.Alpha = (float)value;
                        break;
                    }

                    return false;
                case "Vlt":
                    if (value is float)
                    {
                        this.Voltage = (float)value;
                        break;
                    }
                    return false;
                case "ReSample":
                    if (value is float)
                    {
                        m_fltReSampleFreq = (float)value;
                        bRet = true;
                        m_bSetResample = true;
                        break;
                    }
                    else
                    {
                        return false;
                    }
                default: bRet = false; break;
            }

            return bRet;
        }
        public override void StopCal()
        {
            // CalRange returns at once while this flag is set, until PrepareAlgModule or
            // PrepareSample clears it.
            m_HeatFlow.m_bStopCal = true;
        }
        #region DHAlgorithm 中间计算函数
        #region 执行计算

        /// <summary>
        /// 指定范围计算函数
        /// </summary>
        /// <param name="nInstatntIndex"></param>
        /// <param name="dbStart"></param>
        /// <param name="dbEnd"></param>
        /// <param name="dbPos"></param>
        public override void CalRange(int nInstatntIndex, double dbStart, double dbEnd, double dbPos)
        {
            if (0 == this.m_DesSignals.Count)
                return;
            if (m_HeatFlow.m_bStopCal)
                return;

            int nMaxAlgLimitCount = 0;
            // The sample cap comes from the query; if the lookup fails, 4,000,000 samples is used.
            if (!m_Query.GetAlgLimitCount("ADA510AF-AF13-4B86-A8AE-F58B40DE9012", (int)DhAlgorithmType.dhAlgorithmType_Heat, out nMaxAlgLimitCount))
            {
                nMaxAlgLimitCount = 4000000;
            }

            // Seconds become an inclusive sample range at the destination rate, e.g. 1000 Hz,
            // start 2.0 s, end 3.0 s gives start 2000 and count 3000 − 2000 + 1 = 1001.
            long lSampleStart = (long)(this.m_DesSignals[0].GetSampleFreq() * dbStart);
            long nDestCount = (long)(this.m_DesSignals[0].GetSampleFreq() * dbEnd) - lSampleStart + 1;
            if (nDestCount <= 0)
                return;

            m_AlgParam.m_nInstantIndex = nInstatntIndex;
            m_AlgParam.m_dbStart = dbStart;
            m_AlgParam.m_dbEnd = dbEnd;

            // When capped, the stored end time is moved to match, e.g. cap 4,000,000 at 1000 Hz
            // sets end to start + 4000 s.
            if (nDestCount > nMaxAlgLimitCount)
            {
                nDestCount = nMaxAlgLimitCount;
                m_AlgParam.m_dbEnd = dbStart + nDestCount / base.DesSignals[0].GetSampleFreq();
            }

            // Results are reset after the new range is stored and before the source check, so old
            // output is cleared even when no source exists.
            this.AllParamSignalFileReset();
            if (base.SourceSignals.Count <= 0)
                return;

            float[] srcData = null;
            float[] srcXData = null;
            // nSourceCount is the number of samples the source actually returned and is what gets
            // passed on; the X data is not used.
            long nSourceCount = base.SourceSignals[0].ReadSerialDataFromFile(nInstatntIndex, lSampleStart, (int)nDestCount, ref srcData, ref srcXData, false);

            float fltReSampleFreq = base.SourceSignals[0].GetSampleFreq();
            if (m_bSetResample)
            {
                fltReSampleFreq = m_fltReSampleFreq;
                if (fltReSampleFreq > base.SourceSignals[0].GetSampleFreq())
                {
                    fltReSampleFreq = base.SourceSignals[0].GetSampleFreq();
                }
            }

            // CalcHeatFlow receives both the original source rate and the effective rate; on
            // success srcData is treated as holding the computed output.
            if (m_HeatFlow.CalcHeatFlow(srcData, (int)nSourceCount, m_AlgParam.m_fltpck, m_AlgParam.m_fltAlpha, m_AlgParam.m_fltVoltage, base.SourceSignals[0].GetSampleFreq(), fltReSampleFreq))
            {
                // The whole result goes to the algorithm's file first, then to the destination
                // signal buffer chunk by chunk.
                SaveData(nInstatntIndex, lSampleStart, (int)nSourceCount, srcData);

                // The reused 1024-sample buffer is flushed each time it fills, e.g. 2500 samples
                // give chunks of 1024 at start, 1024 at start + 1024, then the tail flush below
                // sends 452 at start + 2048.
                float[] tmp = new float[1024];
                int tmpIndex = 0;
                long lTMPPos = lSampleStart;

                for (int nIndexPos = 0; nIndexPos < srcData.Length; nIndexPos++)
                {
                    tmp[tmpIndex++] = srcData[nIndexPos];
                    if (tmpIndex % 1024 == 0)
                    {
                        SaveAndFireBuffer(nInstatntIndex, (int)lTMPPos, 1024, tmp);

                        tmpIndex = 0;
                        lTMPPos += 1024;
                    }
                }

                if (tmpIndex != 0)
                {
                    // Only the first tmpIndex entries are valid; the rest still hold the previous
                    // chunk's samples.
                    SaveAndFireBuffer(nInstatntIndex, (int)lTMPPos, tmpIndex, tmp);
                }
            }
            srcXData = null;
            srcData = null;
        }

        /// <summary>
        /// Both calls act on the first destination signal only.
        /// </summary>
        void SaveAndFireBuffer(int nInstantIndex, int nPos, int nCount, float[] tmp)
        {
            // Listeners are notified only after the save, so they see the new data.
            m_DesSignals[0].SaveSerialDataToBuffer(nInstantIndex, nPos, nCount, tmp, 0, false);
            m_DesSignals[0].FireDataChangedEvent(false);
        }
        #endregion

        public override void StopSample()
        {
            // The save algorithm's file length is adjusted before the base class stops sampling.
            HeatFlowAlgorithm outAlg = this.GetSaveDataAlgorithm(false) as HeatFlowAlgorithm;
            if (null != outAlg)
            {
                outAlg.m_DataOperator.ModifyFileLength();
            }
            base.StopSample();
        }
        #endregion
        /// <summary>
        /// Each instance owns exactly one data operator and file.
        /// </summary>
        public override int GetFileOperatorCount()
        {
            return 1;
        }

        #endregion
    }
}
