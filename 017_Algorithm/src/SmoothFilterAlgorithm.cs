/*
 * Runs a smoothing filter over one source signal, produces one smoothed output signal, and can
 * also save that output to a file that starts with a header. LinkSignal builds the output signal,
 * creates the filter and, when offline, opens the file. PrepareSample loads the current parameters
 * into the filter. Each UpdateDataSource call then filters the new batch one segment at a time,
 * buffers it on the output signal and, when storing is on, writes it through the data operator.
 * StopSample finalizes the header and file length. The setters change the shared m_SmoothParam and
 * call AllParamSignalFileReset.
 */
using System;
using System.Xml;
using Mis = System.Runtime.InteropServices.Marshal;
using ObdeVio;
using DHCompute;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    ///平滑滤波算法
    /// </summary>
    public class SmoothFilterAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// 支持的信号类型
        /// </summary>
        public static int[] SupportSignalType = new int[] { ObdeVio.SignalTypeFlag.TC_MIN };
        /// <summary>
        /// 算法参数
        /// </summary>
        public SmoothFilterParam m_SmoothParam;

        /// <summary>
        /// 滤波器
        /// </summary>
        BaseFilter m_BaseFilter;


        /// <summary>
        /// 构造函数
        /// </summary>
        public SmoothFilterAlgorithm()
        {
            // A new GUID gives each instance its own data file name; LoadDHAlgorithm and Clone
            // overwrite it with a stored or copied name.
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".smoothfliter";
            base.m_AlgorithmType = ObdeVio.AlgorithmTypeFlag.ALG_SmoothFilter;
            m_SmoothParam = new SmoothFilterParam();
            // Registers TC_MIN as the one signal type this algorithm offers; CreateSignal builds
            // an output only for that type.
            m_ExistSignalTypes.AddRange(SupportSignalType);
        }
     

        /// <summary>
        /// 加载相关参数
        /// </summary>
        /// <param name="node"></param>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // Each child element is applied before base.LoadDHAlgorithm runs, so file name, suffix
            // and smoothing parameters are already set when the base load continues.
            for ( int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i],node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
           
        }
        /// <summary>
        /// 设置相关参数
        /// </summary>
        protected void SetValue(XmlNode node,string strName, string strValue)
        {
            // The element names match the ones SaveAlgorithm writes; unknown names are ignored,
            // and SmoothFilterParam gets the whole node rather than its text.
            switch (strName)
            {
                case "FileName": 
                    m_FileName = strValue; break;
                case "FileSuffix":
                    m_FileSuffix = strValue; break;
                case "SmoothFilterParam":
                      m_SmoothParam.LoadParam(node);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 保存相关所有算法参数
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
            // Writes SmoothFilterParam, FileName and FileSuffix as child elements, the same names
            // SetValue reads back on load, and then lets the base class add its own data.
            XmlElement ele;

            //算法参数
            ele = node.OwnerDocument.CreateElement("SmoothFilterParam");
            m_SmoothParam.SaveParam(ele);
            node.AppendChild(ele);

            ele = node.OwnerDocument.CreateElement("FileName");
            ele.InnerText = m_FileName;
            node.AppendChild(ele);

            ele = node.OwnerDocument.CreateElement("FileSuffix");
            ele.InnerText = m_FileSuffix;
            node.AppendChild(ele);

            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// 克隆算法布置
        /// </summary>
        /// <param name="cloneParentGroup"></param>
        /// <returns></returns>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            SmoothFilterAlgorithm algorithm = (SmoothFilterAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            algorithm.m_FileSuffix = m_FileSuffix;
            algorithm.m_FileName = m_FileName;
            // The parameters are cloned so that later setter calls on the copy do not change this
            // instance's settings.
            algorithm.m_SmoothParam = m_SmoothParam.Clone();
            // The filter is prepared before the file is opened; passing false means no stored data
            // is cleared here.
            algorithm.PrepareAlgModule(false, true);
            algorithm.CreateOrOpenFile(strDirectory, bNew);
            return algorithm;
        }
        /// <summary>
        /// 停止
        /// </summary>
        public override void StopSample()
        {
            // Data may be stored by another instance returned by GetSaveDataAlgorithm; the header
            // and length are finalized only when that instance is a SmoothFilterAlgorithm.
            SmoothFilterAlgorithm saveAlgorithm = base.GetSaveDataAlgorithm(false) as SmoothFilterAlgorithm;

            if (saveAlgorithm != null)
            {
                // Flag 1 marks the storage as ended, unlike the 0 written when the file is
                // created, and ModifyFileLength then fixes the file size.
                saveAlgorithm.SaveFileHeader(1);
                saveAlgorithm.m_DataOperator.ModifyFileLength();
            }

            base.StopSample();
        }

        /// <summary>
        /// 连接输入信号
        /// </summary>
        /// <param name="sourceSignals"></param>
        /// <returns></returns>
        public override List<Signal> LinkSignal(params Signal[] sourceSignals)
        {
            // A null or empty call leaves the current links in place and returns the existing
            // outputs.
            if (sourceSignals == null || sourceSignals.Length == 0)
            {
                return DesSignals;
            }
            // Old links are removed first; only the first source signal is used and any others are
            // ignored.
            DelAlgorithm();
            //一个输入信号
            AddSourceSignal(sourceSignals[0]);

            CreateSmoothSignal(sourceSignals[0]);
            PrepareAlgModule(false, true);
            // The data file is created and the signal status set only when offline; online linking
            // keeps the output in memory only.
            if (!m_IsOnLineStatus)
            {
                CreateOrOpenFile(m_AlgDir, true);
                SetAlgSignalStatus(1);
            }
            return m_DesSignals;
        }

        /// <summary>
        /// 创建信号
        /// </summary>
        /// <param name="_type"></param>
        /// <returns></returns>
        public override Signal CreateSignal(int _type)
        {
            Signal signal = null;
            // Only TC_MIN produces a signal; any other type returns null. The output is built with
            // no input, so it keeps its default name.
            switch (_type)
            {
                case SignalTypeFlag.TC_MIN:
                    signal = this.CreateSmoothSignal(null);
                    break;
            }
            return signal;
        }

        /// <summary>
        /// 创建平滑滤波信号
        /// </summary>
        /// <param name="inputSignal"></param>
        /// <returns></returns>
        private SmoothFilterSignal CreateSmoothSignal(Signal inputSignal)
        {

            SmoothFilterSignal signal = new SmoothFilterSignal();
            string name = "";

            // The output gets its own clone of the parameters in its attributes, and its header
            // gets the point count and the three delete flags.
            signal.GetSmoothAttri().m_SmoothParam = m_SmoothParam.Clone();
            signal.GetSmoothHeader().m_SmoothPoint = m_SmoothParam.m_SmoothPoint;
            signal.GetSmoothHeader().m_bDelMaxMin = m_SmoothParam.m_bDelMaxMin;
            signal.GetSmoothHeader().m_bDelMax = m_SmoothParam.m_bDelMax;
            signal.GetSmoothHeader().m_bDelMin = m_SmoothParam.m_bDelMin;

            if (inputSignal != null)
            {
                // For example, a source named Ch1 gives an output named Ch1_SmoothFilter.
                name = inputSignal.GetName() + "_SmoothFilter";
                signal.ChangeSignalName(name);
                signal.InitSignal(inputSignal);
            }

            InitAttriAndHeader(signal);
            base.InitSignal(signal);
            base.AddDesSignal(signal);
            return signal;
        }

        /// <summary>
        /// 将数据存储到内存
        /// </summary>
        /// <param name="nDataPos"></param>
        /// <param name="nPerChnCount"></param>
        /// <param name="buffer"></param>
        private long SaveData(int nTrigBlockIndex, long nDataPos, int nPerChnCount, float[] buffer, int offset)
        {
            // Returns 0 when there is no SmoothFilterAlgorithm save instance; UpdateDataSource
            // uses the result as the target position.
            SmoothFilterAlgorithm saveAlgorithm = base.GetSaveDataAlgorithm(false) as SmoothFilterAlgorithm;

            if (saveAlgorithm == null)
            {
                return 0;
            }
            return saveAlgorithm.m_DataOperator.SaveSerialData(nTrigBlockIndex, nDataPos, nPerChnCount, buffer, offset);
        }

        /// <summary>
        /// 删除算法相关的文件
        /// </summary>
        public override void DelAllFile()
        {
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
            base.DelAllFile();
        }

        /// <summary>
        /// 关闭文件
        /// </summary>
        public override void CloseFile()
        {
            // The base class closes its files first, then this instance's data operator.
            base.CloseFile();
            if (this.m_DataOperator != null)
                this.m_DataOperator.CloseFile();
        }
        /// <summary>
        /// 是否存储数据
        /// </summary>
        /// <param name="lstSignalSerialNumber">选中的信号</param>
        /// <param name="bSaveFile">是否存储数据</param>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            // Each selected output either recreates the file (bCreate true, so a fresh header with
            // flag 0 is written) or deletes it.
            for (int i = 0; i < this.DesSignals.Count; i++)
            {
                if (lstSignalSerialNumber.Contains(DesSignals[i].GetSerialNumber()))
                {
                    if (bSaveFile)
                    {
                        this.CreateOrOpenFile(m_AlgDir, true);
                    }
                    else
                    {
                        this.m_DataOperator.DelFile();
                    }
                }
            }
        }

        /// <summary>
        /// 初始化信号属性参数
        /// </summary>
        /// <param name="basesignal">基本信号</param>
        protected override void InitAttriAndHeader(Signal basesignal)
        {
            base.InitAttriAndHeader(basesignal);
            SmoothFilterSignal fftsignal = basesignal as SmoothFilterSignal;
            if (fftsignal != null)
            {
                fftsignal.GetSmoothAttri().m_SmoothParam = m_SmoothParam.Clone();

                fftsignal.GetSmoothHeader().m_SmoothPoint = m_SmoothParam.m_SmoothPoint;
                fftsignal.GetSmoothHeader().m_bDelMaxMin = m_SmoothParam.m_bDelMaxMin;
                fftsignal.GetSmoothHeader().m_bDelMax = m_SmoothParam.m_bDelMax;
                fftsignal.GetSmoothHeader().m_bDelMin = m_SmoothParam.m_bDelMin;
            }
        }


        /// <summary>
        /// 保存文件头部信息
        /// </summary>
        /// <param name="bCorectSaveFlag">数据存储结束标志</param>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {

            SmoothFilterSignal defaultsignal = null;
            // No header is written when online, without a data operator, without outputs, or when
            // the first output does not store data.
            if (this.m_IsOnLineStatus)
            {
                return;
            }
            if (m_DataOperator == null)
            {
                return;
            }
            if (DesSignals == null || DesSignals.Count == 0)
            {
                return;
            }
            defaultsignal = DesSignals[0] as SmoothFilterSignal;

            if (!defaultsignal.GetSmoothAttri().m_IsStoreData)
            {
                return;
            }


            byte[] headinfo = null, headbytes = null;
            FileHeadInfo tHeadInfo = new FileHeadInfo();
            // The file header records one signal header, its marshalled size and the end flag; it
            // is written at offset 0 and the signal header follows right after it, at
            // headbytes.Length.
            tHeadInfo.SetSignalHeaderSize(1, Mis.SizeOf(defaultsignal.GetHeaderType()), bCorectSaveFlag);
            headbytes = ObjectBytesMutualConvert.ObjectToBytes(tHeadInfo);
            this.m_DataOperator.WriteHeadData(0, headbytes, 0, headbytes.Length);
            headinfo = ObjectBytesMutualConvert.ObjectToBytes(defaultsignal.GetHeader());
            this.m_DataOperator.WriteHeadData(headbytes.Length, headinfo, 0, headinfo.Length);
        }


        /// <summary>
        /// 读取文件头部
        /// </summary>
        private void ReadFileHeader()
        {
            SmoothFilterSignal defaultsignal = null;

            FileHeadInfo tHeadInfo;
            int readheadnum;
            byte[] headbytes, headinfo;
            if (this.m_DataOperator == null)
            {
                return;
            }
            defaultsignal = DesSignals[0] as SmoothFilterSignal;
            if (!defaultsignal.GetSmoothAttri().m_IsStoreData)
            {
                return;
            }

            tHeadInfo = new FileHeadInfo();
            // Reads exactly one marshalled FileHeadInfo from the start of the file, matching the
            // layout SaveFileHeader writes.
            readheadnum = Mis.SizeOf(typeof(FileHeadInfo));
            headbytes = new byte[readheadnum];
            this.m_DataOperator.ReadHeadData(headbytes, 0, headbytes.Length);
            tHeadInfo = ObjectBytesMutualConvert.BytesToObject(headbytes, 0, headbytes.Length, tHeadInfo.GetType()) as FileHeadInfo;
            if (tHeadInfo == null)
            {
                return;
            }
            // If the conversion fails or the flag check fails, the stored header is not applied
            // and the signal keeps its in-memory header.
            if (!tHeadInfo.IsFlagCorrect())
            {
                return;
            }

            headinfo = new byte[tHeadInfo.GetSignalHeaderSize()];
            // The signal header is read at the offset the file header reports, using the size
            // recorded when the file was written.
            this.m_DataOperator.ReadHeadData(headinfo, tHeadInfo.GetHeadInfoSize(), headinfo.Length);
            SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(headinfo, 0, headinfo.Length, defaultsignal.GetHeaderType());
            defaultsignal.SetHeader(header);
        }


        /// <summary>
        /// 算法参数初始化
        /// </summary>
        protected override void PrepareAlgModule(bool iSDelFileData, bool isResetSignal)
        {
            // Stored data is cleared only on request; the filter is created once and reused by
            // later prepare calls.
            if (iSDelFileData)
            {
                this.m_DataOperator.ClearData();
            }

            if (m_BaseFilter == null)
            {
                m_BaseFilter = FilterFactroy.CreateFilter();
            }

            base.PrepareAlgModule(iSDelFileData, isResetSignal);
        }

        /// <summary>
        /// 采集准备
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            // The filter sees parameter changes only here, at sample start; m_BaseFilter exists
            // only after PrepareAlgModule has run, as LinkSignal and Clone do.
            m_BaseFilter.SetParam(m_SmoothParam.m_SmoothPoint,m_SmoothParam.m_bDelMaxMin,m_SmoothParam.m_bDelMax, m_SmoothParam.m_bDelMin);

            SmoothFilterAlgorithm saveAlgorithm = base.GetSaveDataAlgorithm(false) as SmoothFilterAlgorithm;

            if (saveAlgorithm != null)
            {
                // Opens fast saving on the save instance's data operator, sized by the sample's
                // m_NumberOfBytesToMap.
                saveAlgorithm.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }


        /// <summary>
        /// 创建或打开文件
        /// </summary>
        /// <param name="strDirectory"></param>
        /// <param name="bCreate"></param>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            SmoothFilterSignal defaultsignal = null;

            // Files are used only offline; online outputs are never backed by a file.
            if (m_IsOnLineStatus)
            {
                return;
            }

            if (DesSignals.Count == 0)
            {
                return;
            }
            defaultsignal = DesSignals[0] as SmoothFilterSignal;
            // The data operator is attached to the output even when storing is off.
            defaultsignal.SetDataOperator(m_DataOperator);

            if (!defaultsignal.IsStoreData())
            {
                return;
            }

            // The operator is configured with the sample collection, block size and sample rate
            // before OpenFile is called.
            m_DataOperator.SetParam(this.m_SampleDataCollect, 4,
                        this.GetInstantBlockSize(), this.GetSampleFreq(), 1, 0);

            m_DataOperator.OpenFile(strDirectory, this.m_FileName, this.m_FileSuffix, bCreate,
                                    true, true);
            // A new file gets a header with flag 0 (storage not yet ended); an existing file has
            // its header read back into the output.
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
        /// 设置平滑点数
        /// </summary>
        /// <param name="smoothPoint">平滑点数</param>
        public void SetSmoothPoint(int smoothPoint)
        {
            // Each setter changes the shared parameters and calls AllParamSignalFileReset; the
            // running filter keeps its old settings until the next PrepareSample.
            m_SmoothParam.m_SmoothPoint = smoothPoint;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置是否删除极大极小值
        /// </summary>
        public void SetDelMaxMin(bool isDel)
        {
            m_SmoothParam.m_bDelMaxMin = isDel;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置是否删除极小值
        /// </summary>
        public void SetDelMin(bool isDel)
        {
            m_SmoothParam.m_bDelMin = isDel;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置是否删除极大值
        /// </summary>
        public void SetDelMax(bool isDel)
        {
            m_SmoothParam.m_bDelMax = isDel;
            AllParamSignalFileReset();
        }

       /// <summary>
       /// 数据源更新函数
       /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public override void UpdateDataSource(Object sender, DataChangedEventArgs args)
        {
            try //文件关闭会报异常	
            {
                // Nothing is done unless a source signal exists and the status check passes.
                if (!IsExistSourceSignal())
                {
                    return;
                }
                if (!IsExistStatusOn())
                {
                    return;
                }
                long nTotalDataPos, nPerDataPos = 0;
                int i, nTrigBlockIndex, nPerDataCount, nOffset;
                float[] buffer = null;
                bool bBeginTimeTag;
                List<DATAPOS> pDataPosInfoEx;
                long nTargetDataPos = 0;
                Signal desSignal = null;
                Signal sourceSignal = null;
                desSignal = DesSignals[0];
                sourceSignal = m_SourceSignals[0];
                if (desSignal == null || sourceSignal == null)
                {
                    return;
                }
                pDataPosInfoEx = null;
                // GetProcessData fills buffer with the batch as back-to-back segments; each
                // DATAPOS entry gives a segment's stream position and point count, in buffer
                // order.
                if (m_ProcessData.GetProcessData(sourceSignal, ref buffer, 0, out nTrigBlockIndex, out pDataPosInfoEx, out bBeginTimeTag, false))
                {
                    // The end of the last segment is stored as the consumed position; for example,
                    // a last segment at 1000 with 200 points gives 1200.
                    nPerDataPos = pDataPosInfoEx[pDataPosInfoEx.Count - 1].nTotalDataPos + pDataPosInfoEx[pDataPosInfoEx.Count - 1].nPerDataCount;
                    m_ProcessData.SetPosCount(nTrigBlockIndex, nPerDataPos);
                    // When bBeginTimeTag is false, the filter history is cleared before the batch
                    // is processed.
                    if (!bBeginTimeTag)
                    {
                        m_BaseFilter.Reset();
                    }
                    nTotalDataPos = 0;
                    nPerDataCount = 0;
                    nOffset = 0;
                    for (i = 0; i < pDataPosInfoEx.Count; i++)
                    {
                        nTotalDataPos = pDataPosInfoEx[i].nTotalDataPos;
                        nPerDataCount = (int)pDataPosInfoEx[i].nPerDataCount;

                        // A segment that does not start where the previous one ended resets the
                        // filter; for example, if segment 0 covers 0 to 100, a segment starting at
                        // 100 keeps the history but one starting at 150 resets it.
                        if (i != 0 && nTotalDataPos != nPerDataPos)
                        {
                            m_BaseFilter.Reset();
                        }
                        nPerDataPos = nTotalDataPos + nPerDataCount;

                        // The same buffer range is saved right after this call, so the output
                        // holds whatever Cal leaves in buffer from nOffset for nPerDataCount
                        // points.
                        m_BaseFilter.Cal(buffer, nOffset, nPerDataCount);

                        desSignal.SaveSerialDataToBuffer(nTrigBlockIndex, nTotalDataPos, nPerDataCount, buffer, nOffset, false);
                        // By default the target position is the end of the segment; when storing,
                        // SaveData's return value replaces it, which is 0 if there is no save
                        // instance.
                        nTargetDataPos = nTotalDataPos + nPerDataCount;

                        if (desSignal.IsStoreData())
                        {
                            nTargetDataPos = SaveData(nTrigBlockIndex, nTotalDataPos, nPerDataCount, buffer, nOffset);
                        }
                        if (m_IsOnLineStatus)
                        {
                            SetCount(nTargetDataPos);
                        }
                        // Segments sit back to back in buffer, so the offset grows by each
                        // segment's count; for example, counts 100 and 50 give offsets 0 and 100.
                        nOffset += nPerDataCount;
                    }
                    // The change event fires once per batch, after all segments are filtered and
                    // buffered.
                    for (i = 0; i < m_DesSignals.Count; i++)
                    {
                        m_DesSignals[i].FireDataChangedEvent(false);
                    }
                }
            }
            catch (System.Exception e)
            {
                // The error is logged with its stack trace and not rethrown, so the rest of the
                // batch is dropped and the next call starts fresh.
                Utility.WriteLog(e.Message + e.StackTrace, Utility.LogLevel.Error);
            }
        }

    }
}
