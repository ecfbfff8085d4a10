/*
 * Computes, for each source channel, a ratio of ratios against a shared reference channel and
 * publishes it as a virtual channel. LinkSignal takes the last linked signal as the reference,
 * groups the others by channel group ID into BatchSignalDeal entries and creates one VirChnSignal
 * per source. On each data frame UpdateDataSource reads every source and the reference at the
 * current position and m_MinDeltaPos points earlier, divides the two per-sample ratios and writes
 * the result into the virtual channels. It can also store the result to the deal's file and
 * forward selected channels to the IO control. PrepareAlgModule or PrepareSample must run before
 * frames arrive so m_MinDeltaPos matches the current delta time and sample rate, and
 * CreateOrOpenFile binds each deal's data operator to its outputs and writes or reads the file
 * headers.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 测试采集分析（时间戳判断）新的算法全称
    /// </summary>
    public class BatchvalCalAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Element name shared by SaveAlgorithm and SetValue, so the stored deal count is written
        /// and read back under the same tag.
        /// </summary>
        private const string XML_SIGNALDEALCOUNT = "SignalDealCount";

        /// <summary>
        /// One entry per channel group, holding that group's source channels, the shared reference,
        /// its virtual outputs and its own data file operator.
        /// </summary>
        private List<BatchSignalDeal> m_lstSourceSignalDeal; // 每路信号处理结构

        /// <summary>
        /// Number of deals. It is written on save and read back before the SignalDeal nodes, so
        /// LoadDHAlgorithm knows how many deals to rebuild.
        /// </summary>
        private int m_SignalDealCount;//信号处理函数个数

        /// <summary>
        /// Holds the delta time, unit, selected channels per group and IO output settings, all
        /// changed through the Set methods at the end of the class.
        /// </summary>
        public BatchvalCalParam m_AlgParam;//参数设置
        /// <summary>
        /// Only virtual channel signals are produced; CreateSignal returns null for any other type.
        /// </summary>
        public static int[] SupportSignalType = new[] { SIGNALTYPE.SIGNALTYPE_VIRCHN };//支持信号类型

        public BatchvalCalAlgorithm()
        {
            m_AlgorithmType = 0; // 算法类型
            m_lstSourceSignalDeal = new List<BatchSignalDeal>();
            m_ExistSignalTypes.AddRange(SupportSignalType);
            // A fresh GUID gives each new instance a unique file name; LoadDHAlgorithm and Clone
            // overwrite it with the stored name.
            m_FileName = System.Guid.NewGuid().ToString();
            m_FileSuffix = ".vtm";

            m_AlgParam = new BatchvalCalParam();
        }


        /// <summary>
        /// Optional IO output. It stays null unless SetYanhuaControl is called, and every use
        /// checks for null.
        /// </summary>
        private YanHuaIOControl m_YanHuaIOControl;
        /// <summary>
        /// Delta time converted to points as m_dDeltaTime × sample rate, e.g. 0.5 s at 1000 Hz
        /// gives 500. It is recomputed in ResetOverlapBlockData.
        /// </summary>
        private double m_MinDeltaPos = 0;//最小时间差对应的点数

        /// <summary>
        /// X-axis buffer passed by ref to every ReadSerialDataFromBuffer call; the ratio
        /// calculation does not use its contents.
        /// </summary>
        float[] lstXData;
        #region 算法基类函数

        /// <summary>
        /// Each deal's file is deleted before the base class removes its own files.
        /// </summary>
        public override void DelAllFile()
        {
            foreach (BatchSignalDeal dealTmp in m_lstSourceSignalDeal)
            {
                dealTmp.m_DataOperator.DelFile();
            }

            base.DelAllFile();
        }

        public override bool InitAlgorithm()
        {
            bool bRestu = base.InitAlgorithm();
            return bRestu;
        }

        /// <summary>
        /// The base file is closed first, then each deal's file.
        /// </summary>
        public override void CloseFile()
        {
            base.CloseFile();
            foreach (BatchSignalDeal dealTmp in m_lstSourceSignalDeal)
            {
                dealTmp.m_DataOperator.CloseFile();
            }
        }

        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {
            //替换除自身外的源信号
            foreach (Signal sigTmp in m_SourceSignals)
            {
                string strSerialNumber = sigTmp.GetSerialNumber();
                if (dictionary.ContainsKey(strSerialNumber))
                {
                    dictionary[strSerialNumber].GetSerialNumber();
                }
            }

            // Once the base has swapped the sources, the module is prepared with file data kept
            // (first argument false) while the signals are reset.
            base.ReplaceSourceSignalAfterClone(dictionary);
            //复制结束后，需要不删除文件模式下的母鸡设置其中的SignalDeal
            //先去获取这些参数
            PrepareAlgModule(false, true);
        }

        /// <summary>
        /// Same outcome as ReplaceSourceSignalAfterClone, but the base replacement runs first and
        /// the module is then prepared with file data kept.
        /// </summary>
        public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials, List<Signal> signals, ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look, sourceTimeAnalysis, desTimeAnalysis);

            //替换除自身外的源信号
            string sourceserial;
            foreach (Signal sigTmp in m_SourceSignals)
            {
                if (Signal.FindSourceSerialNumber(sigTmp, sourceserials, signals, out sourceserial))
                {
                    signals.Contains(sigTmp);
                }
            }
            //复制结束后，需要不删除文件模式下的母鸡设置其中的SignalDeal
            //先去获取这些参数
            PrepareAlgModule(false, true);
        }

        /// <summary>
        /// Walks the stored source serials and types in parallel, so m_loadSourceNumbers and
        /// m_LoadSourceTypes need matching lengths. It always returns true.
        /// </summary>
        public override bool RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            for (int i = 0; i < m_loadSourceNumbers.Count; ++i)
            {
                string serial = m_loadSourceNumbers[i];
                int type = m_LoadSourceTypes[i];
                Signal.FindSignal(type, serial, iFind, sourceTimeAnalysis, desTimeAnalysis);
            }
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);
            return true;
        }

        /// <summary>
        /// Only the virtual channel type is built, as an unnamed signal carrying the current unit;
        /// any other type yields null.
        /// </summary>
        public override Signal CreateSignal(int _type)
        {
            Signal signal = null;
            switch (_type)
            {
                case SIGNALTYPE.SIGNALTYPE_VIRCHN:
                    signal = CreateVirChnSignal(null, null, 0);
                    break;
                default:
                    break;
            }
            return signal;
        }

        protected override void InitAttriAndHeader(Signal signal)
        {
            base.InitAttriAndHeader(signal);

            VirChnSignal tachosignal = signal as VirChnSignal;
        }

        /// <summary>
        /// Builds the output name from both names, e.g. source "A1" and reference "R" give
        /// "OPA1[A1_R]".
        /// </summary>
        private string GetSignalName(string ybName, string ylName)
        {
            string tmpName = string.Format("OP{0}[{1}_{2}]", ybName, ybName, ylName);

            return tmpName;
        }

        /// <summary>
        /// Creates one output signal and registers it as a destination. Given a source, it copies
        /// the source's header, machine and channel IDs, names the output after the source and the
        /// reference, and stores dataindex. In that case the reference must not be null, because
        /// its name is read. Given a null source, only the unit is set.
        /// </summary>
        protected VirChnSignal CreateVirChnSignal(Signal ybSignal, Signal ylSignal, int dataindex)
        {
            VirChnSignal signal = new VirChnSignal();
            if (ybSignal != null)
            {
                signal.ChangeSignalName(GetSignalName(ybSignal.GetName(), ylSignal.GetName()));
                signal.InitSignal(ybSignal);
                signal.SetMacAndChnID(ybSignal.GetChannelGroupID(), ybSignal.GetChannelID(), ybSignal.GetMachineID(),
                    ybSignal.GetMacChnID(), ybSignal.GetMacCellID());
                signal.SetDataIndex(dataindex);
            }

            signal.SetUnit(m_AlgParam.m_strUnit);
            InitAttriAndHeader(signal);
            InitSignal(signal);

            AddDesSignal(signal);
            return signal;
        }


        /// <summary>
        /// The signal list is not consulted. True creates or reopens the files through
        /// CreateOrOpenFile; false deletes every deal's file.
        /// </summary>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            if (bSaveFile)
            {
                CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {
                foreach (BatchSignalDeal deal in m_lstSourceSignalDeal)
                {
                    deal.m_DataOperator.DelFile();
                }
            }
        }
        #endregion
        /// <summary>
        /// A null or empty argument returns the current outputs unchanged. Otherwise all sources,
        /// outputs and deals are discarded first, so a relink starts from an empty state.
        /// </summary>
        public override List<Signal> LinkSignal(params Signal[] signals)
        {
            if (signals == null || signals.Length == 0)
            {
                return m_DesSignals;
            }

            DeleteAllSourceSignal();
            DeleteAllDesSignal();

            m_lstSourceSignalDeal.ForEach(F =>
            {
                F.Dispose();
            });

            m_lstSourceSignalDeal.Clear();

            foreach (Signal sigTmp in signals)
            {
                AddSourceSignal(sigTmp);
            }

            // The last signal is the reference for every group, so it never gets an output of its
            // own.
            Signal ylSignal = signals[signals.Length - 1];

            // Sources that share a channel group ID go to the same deal, e.g. sources in groups 1,
            // 1 and 2 plus a reference give two deals with two outputs and one output. The data
            // index passed is the position in the whole argument array, not within the deal.
            for (int i = 0; i < signals.Length - 1; i++)
            {
                Signal ybsignal = signals[i];
                int groupchnid = ybsignal.GetChannelGroupID();
                BatchSignalDeal deal = m_lstSourceSignalDeal.Find(F => F.GroupChannelID == groupchnid);
                if (deal == null)
                {
                    deal = new BatchSignalDeal(groupchnid);
                    m_lstSourceSignalDeal.Add(deal);
                }
                deal.m_YLSourceSignal = ylSignal;
                deal.m_lstYBSourceSignal.Add(ybsignal);
                VirChnSignal vsinal = CreateVirChnSignal(ybsignal, ylSignal, i);
                deal.m_lstDesSignal.Add(vsinal);
            }

            // Kept equal to the deal list length so SaveAlgorithm and LoadDHAlgorithm agree on how
            // many SignalDeal nodes exist.
            m_SignalDealCount = m_lstSourceSignalDeal.Count;
            AllParamSignalFileReset();
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(1);
            }

            return m_DesSignals;
        }

        /// <summary>
        /// The scalar child elements are applied first so that m_SignalDealCount is set before the
        /// SignalDeal nodes are read. Deals are rebuilt in saved order.
        /// </summary>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            int i;
            for (i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }

            XmlNode addNode = node.SelectSingleNode("BatchvalCalParam");
            if (addNode != null)
            {
                m_AlgParam.LoadLayOut(addNode);
            }

            XmlNodeList nodeLst = node.SelectNodes("SignalDeal");
            if (nodeLst!=null)
            {
                m_lstSourceSignalDeal = new List<BatchSignalDeal>();
                // The loop is driven by the stored count, not by how many SignalDeal nodes were
                // found.
                for (int j = 0; j < m_SignalDealCount; j++)
                {
                    BatchSignalDeal deal = new BatchSignalDeal();
                    deal.SetNode(nodeLst[j]);
                    m_lstSourceSignalDeal.Add(deal);
                }
            }
            

            // The base load runs last, after the deal list has been rebuilt.
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }


        /// <summary>
        /// After reopening, each deal is disposed and rebinds its signals through the lookup. The
        /// existing files are then opened without being created, which reads their headers.
        /// </summary>
        public override bool RepalceSourceSignalAfterOpenRun(ILookupSignal ifind)
        {
            bool bRes = base.RepalceSourceSignalAfterOpenRun(ifind);
            ResetSignalDeal();

            for (int i = 0; i < m_lstSourceSignalDeal.Count; i++)
            {
                m_lstSourceSignalDeal[i].LoadSignal(ifind);
            }

            CreateOrOpenFile(m_AlgDir, false);

            return bRes;
        }


        private void ResetSignalDeal()
        {
            foreach (BatchSignalDeal deal in m_lstSourceSignalDeal)
            {
                deal.Dispose();
            }
        }

        /// <summary>
        /// Unknown element names are ignored, and SignalDealCount must parse as an integer or
        /// int.Parse throws.
        /// </summary>
        protected void SetValue(XmlNode node, String strName, String strValue)
        {
            switch (strName)
            {
                case "FileName":
                    m_FileName = strValue;
                    break;
                case "FileSuffix":
                    m_FileSuffix = strValue;
                    break;
                case XML_SIGNALDEALCOUNT:
                    m_SignalDealCount = int.Parse(strValue);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Writes elements in the order LoadDHAlgorithm expects: the scalars, then the parameter
        /// block, then one SignalDeal per deal in list order.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
            XmlElement child = node.OwnerDocument.CreateElement("FileName");
            child.InnerText = m_FileName;
            node.AppendChild(child);
            child = node.OwnerDocument.CreateElement("FileSuffix");
            child.InnerText = m_FileSuffix;
            node.AppendChild(child);
            child = node.OwnerDocument.CreateElement(XML_SIGNALDEALCOUNT);
            child.InnerText = m_SignalDealCount.ToString();
            node.AppendChild(child);

            XmlElement addNode = node.OwnerDocument.CreateElement("BatchvalCalParam");
            m_AlgParam.SaveLayOut(addNode);
            node.AppendChild(addNode);

            foreach (BatchSignalDeal deal in m_lstSourceSignalDeal)
            {
                child = node.OwnerDocument.CreateElement("SignalDeal");
                deal.SaveParam(child);
                node.AppendChild(child);
            }

            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// The clone gets copies of this instance's deals. Its outputs are the associated signals
        /// of this instance's outputs, taken only when they are VirChnSignal. Parameters are cloned
        /// rather than shared, and then the clone prepares itself and opens its files in
        /// strDirectory.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            DHAlgorithm algOrg = base.Clone(cloneParentGroup, passparam, strDirectory, bNew);

            BatchvalCalAlgorithm tmpAlg = algOrg as BatchvalCalAlgorithm;
            for (int i = 0; i < m_lstSourceSignalDeal.Count; i++)
            {
                List<VirChnSignal> lstSignals = m_lstSourceSignalDeal[i].m_lstDesSignal;
                BatchSignalDeal orgDeal = m_lstSourceSignalDeal[i].Clone();
                tmpAlg.m_lstSourceSignalDeal.Add(orgDeal);

                for (int j = 0; j < lstSignals.Count; j++)
                {
                    VirChnSignal signalTmp = lstSignals[j];
                    VirChnSignal assiSignal = signalTmp.AssicateSignal as VirChnSignal;
                    if (assiSignal != null)
                    {
                        tmpAlg.m_lstSourceSignalDeal[i].m_lstDesSignal.Add(assiSignal);
                    }
                }
            }

            tmpAlg.m_FileName = m_FileName;
            tmpAlg.m_FileSuffix = m_FileSuffix;
            tmpAlg.m_SignalDealCount = m_SignalDealCount;
            tmpAlg.m_AlgParam = m_AlgParam.Clone();
            tmpAlg.PrepareAlgModule(false, true);
            tmpAlg.CreateOrOpenFile(strDirectory, bNew);
            return tmpAlg;
        }


        /// <summary>
        /// Finalizes the algorithm that owns the data files: the header is rewritten with the End
        /// flag, and the main file length and every deal's file length are corrected before the
        /// base stops.
        /// </summary>
        public override void StopSample()
        {
            BatchvalCalAlgorithm algOrg = GetSaveDataAlgorithm(false) as BatchvalCalAlgorithm;
            if (algOrg != null)
            {
                algOrg.SaveFileHeader((int)SaveHeaderCorectFlag.End);
                algOrg.m_DataOperator.ModifyFileLength();
                foreach (BatchSignalDeal deal in algOrg.m_lstSourceSignalDeal)
                {
                    deal.m_DataOperator.ModifyFileLength();
                }
            }
            base.StopSample();
        }

        public override int GetFileOperatorCount()
        {
            return 1;
        }

        /// <summary>
        /// foreach BatchSignalDeal that has des signals and stores data, create the head info struct and write it
        /// into the data file of the BatchSignalDeal, followed by the header of its first des signal.
        /// </summary>
        /// <param name="bCorectSaveFlag"></param>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            // Deals with no outputs or nothing to store are skipped.
            foreach (BatchSignalDeal deal in m_lstSourceSignalDeal)
            {
                if (deal.m_lstDesSignal.Count == 0 || !deal.IsStoreData())
                {
                    continue;
                }

                SourceDataOperator op = deal.m_DataOperator;

                Signal signal = deal.m_lstDesSignal[0];
                FileHeadInfo head = new FileHeadInfo();
                // One signal header is declared, sized from the first output's header type; every
                // output in the deal is written with that layout.
                head.SetSignalHeaderSize(1,
                    System.Runtime.InteropServices.Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);

                byte[] headinfoByte = ObjectBytesMutualConvert.ObjectToBytes(head);
                op.WriteHeadData(0, headinfoByte, 0, headinfoByte.Length);

                byte[] signalHeadByte = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
                // The signal header directly follows the file head info, at offset
                // headinfoByte.Length.
                op.WriteHeadData(headinfoByte.Length, signalHeadByte, 0, signalHeadByte.Length);
            }
        }

        /// <summary>
        /// Counterpart of SaveFileHeader. A short read, an unparsable head or a wrong flag skips
        /// that deal and leaves its outputs' headers unchanged.
        /// </summary>
        private void ReadFileHeader()
        {
            foreach (BatchSignalDeal deal in m_lstSourceSignalDeal)
            {
                if (deal.m_lstDesSignal.Count == 0 || !deal.IsStoreData())
                {
                    continue;
                }

                Signal sig = deal.m_lstDesSignal[0];

                SourceDataOperator op = deal.m_DataOperator;

                FileHeadInfo head = new FileHeadInfo();
                int readSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(FileHeadInfo));
                byte[] headinfo = new byte[readSize];
                int ret = op.ReadHeadData(headinfo, 0, headinfo.Length);
                if (ret != readSize)
                {
                    continue;
                }

                head = ObjectBytesMutualConvert.BytesToObject(headinfo, 0, headinfo.Length, head.GetType()) as FileHeadInfo;

                if (head == null || !head.IsFlagCorrect())
                {
                    continue;
                }

                //读取信号头
                byte[] signalHeadInfo = new byte[head.GetSignalHeaderSize()];
                // The signal header is read at the offset the head info reports and with the size
                // it reports.
                ret = op.ReadHeadData(signalHeadInfo, head.GetHeadInfoSize(), signalHeadInfo.Length);
                if (ret != signalHeadInfo.Length)
                {
                    continue;
                }

                SignalHeader headTmp =
                    ObjectBytesMutualConvert.BytesToObject(signalHeadInfo, 0, signalHeadInfo.Length,
                        sig.GetHeaderType()) as SignalHeader;


                //数据信号拷贝信号通道对应的头信息
                for (int i = 0; i < deal.m_lstDesSignal.Count; i++)
                {
                    // Each output gets its own clone, so a later change to one header does not
                    // affect the others.
                    deal.m_lstDesSignal[i].SetHeader(headTmp.Clone());
                }
            }
        }

        /// <summary>
        /// Resets every deal for the current online state and recomputes the delta in points, so a
        /// SetDeltaTime change only takes effect after this runs.
        /// </summary>
        private void ResetOverlapBlockData()
        {
            foreach (BatchSignalDeal deal in m_lstSourceSignalDeal)
            {
                deal.Reset(m_IsOnLineStatus);
            }
            m_MinDeltaPos = m_AlgParam.m_dDeltaTime * GetSampleFreq();
        }

        /// <summary>
        /// The base runs first; with bDelFileData true, the main file and every deal file are then
        /// emptied.
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            base.PrepareAlgModule(bDelFileData, bResetSignal);
            
            ResetOverlapBlockData();
            if (bDelFileData)
            {
                m_DataOperator.ClearData();
                foreach (BatchSignalDeal deal in m_lstSourceSignalDeal)
                {
                    deal.m_DataOperator.ClearData();
                }
            }
        }

        /// <summary>
        /// Passes the parameters and sample rate to the IO control and resets the deal state. It
        /// then opens fast saving, with the mapped byte count, on the main and deal operators of
        /// the algorithm that owns the data.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            if (m_YanHuaIOControl!=null)
            {
                m_YanHuaIOControl.SetParam(m_AlgParam, GetSampleFreq());
            }
            ResetOverlapBlockData();
            BatchvalCalAlgorithm algOrg = GetSaveDataAlgorithm(false) as BatchvalCalAlgorithm;

            if (algOrg != null)
            {
                algOrg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                foreach (BatchSignalDeal deal in algOrg.m_lstSourceSignalDeal)
                {
                    deal.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                }
            }
        }

        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // Nothing is bound or opened while online or when there are no outputs.
            if (m_IsOnLineStatus||DesSignals.Count ==0)
            {
                return;
            }

            
            foreach (BatchSignalDeal deal in m_lstSourceSignalDeal)
            {
                SourceDataOperator op = deal.m_DataOperator;
                // Each deal's operator is configured with one channel per output of that deal, and
                // those outputs then read through it.
                op.SetParam(m_SampleDataCollect, (int)DataSource.EX_DATA_VIRCHN, GetInstantBlockSize(),GetSampleFreq(),deal.m_lstDesSignal.Count,0);
                foreach (VirChnSignal virchnSignal in deal.m_lstDesSignal)
                {
                    virchnSignal.SetDataOperator(deal.m_DataOperator);
                }
            }

            // Files are opened only if at least one output stores data, and then only for the
            // deals that store data.
            if (!IsStoreData())
                return;

            foreach (BatchSignalDeal deal in m_lstSourceSignalDeal)
            {
                if (deal.IsStoreData())
                {
                    deal.m_DataOperator.OpenFile(strDirectory,deal.m_FileName, m_FileSuffix, bCreate, true, true);
                }
            }

            // Creating writes fresh headers with the Normal flag; opening reads the stored headers
            // back into the outputs.
            if (bCreate)
            {
                SaveFileHeader((int)SaveHeaderCorectFlag.Normal);
            }
            else
            {
                ReadFileHeader();
            }
        }

        private bool IsStoreData()
        {
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].IsStoreData())
                {
                    return true;
                }
            }
            return false;
        }

        protected override void signal_EventSampleParamChanged(object sender, SignalEventArgs e)
        {
            // Only sample parameter changes from signals of type MET_VIB_CUMULAT reach the base
            // handler.
            if (e.datachangesignal.GetMeterageType() != (int)MeterageType.MET_VIB_CUMULAT)
                return;
            base.signal_EventSampleParamChanged(sender, e);
        }

        /// <summary>
        /// Returns the first source's sample rate as an int, or the INSTANTBLOCK_1024 value when
        /// there is no source.
        /// </summary>
        private int GetSourceSignalBlockSize()
        {
            int inputSample = (int)SizeInstantblock.INSTANTBLOCK_1024;
            List<Signal> lstSignal = SourceSignals;
            if (lstSignal != null && lstSignal.Count > 0 && lstSignal[0] != null) //实时参数的采样频率
            {
                inputSample = (int)lstSignal[0].GetSampleFreq();
            }
            return inputSample;
        }

        /// <summary>
        /// 数据帧的处理步骤
        /// 找到数据变化信号所在的分组，获取同步数据区；
        /// 数据位置小于时间差对应点数时输出-1，否则按当前位置与时间差之前位置分别计算各通道与参考通道的比值，
        /// 再求两者比值作为输出，按需保存数据并把选中通道的结果发送到IO设备。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Processing needs the changed signal to be a source, at least one output switched on,
            // and all sources at the same sample rate.
            if (!IsExistSourceSignal(args.datachangesignal) || !IsExistStatusOn() ||
                !IsAllSourceSignalFreqSame())
                return;
            bool isFind = false;
            BatchSignalDeal signalDealTmp = null;
            
            // Only the first source of a deal triggers processing, so each group is computed once
            // per frame even though every one of its channels raises an event.
            foreach (BatchSignalDeal deal in m_lstSourceSignalDeal)
            {
                if (deal != null && deal.m_lstYBSourceSignal.Count>0&&deal.m_lstYBSourceSignal[0]==args.datachangesignal)
                {
                    isFind = true;
                    signalDealTmp = deal;
                    break;
                }
            }

            if (!isFind)
            {
                return;
            }
            try
            {
                bool bUpdated = false;
                int nTrigBlockIndex = 0;

                // Synchronized block positions for the deal's sources and reference;
                // nTrigBlockIndex selects the trigger block used for every read and write below.
                List<DATAPOS> lstDataPos = m_ProcessData.GetSyncPos(signalDealTmp.GetAllSourceSignal(), out nTrigBlockIndex, out isFind);

                if (lstDataPos.Count == 0)
                {
                    return;
                }

                // End of the last block, e.g. a start of 2048 with 1024 points gives 3072; this is
                // recorded as the highest buffered position.
                long nCurDataPos = (lstDataPos[lstDataPos.Count - 1].nTotalDataPos + lstDataPos[lstDataPos.Count - 1].nPerDataCount);
                m_ProcessData.SetPosCount(nTrigBlockIndex, nCurDataPos); //缓存中数据最大位置

                long fristDataPos = 0;
                int perChnCount = 0;
                for (int j = 0; j < lstDataPos.Count; j++)
                {
                    fristDataPos = lstDataPos[j].nTotalDataPos;
                    perChnCount = (int)lstDataPos[j].nPerDataCount;
                    // Before m_MinDeltaPos points exist, no earlier data can be read, so every
                    // output gets -1 for the whole block. For example, with a 500-point delta a
                    // block starting at 0 is filled with -1, while one starting at 1024 is
                    // computed.
                    if (m_MinDeltaPos > fristDataPos)
                    {
                        float[] tmpdata = new float[perChnCount];
                        for (int i = 0; i < perChnCount; i++)
                        {
                            tmpdata[i] = -1;
                        }

                        for (int i = 0; i < signalDealTmp.m_lstYBSourceSignal.Count; i++)
                        {
                            signalDealTmp.m_lstDesSignal[i].SaveSerialDataToBuffer(nTrigBlockIndex, fristDataPos, tmpdata.Length, tmpdata, 0,
                                false);
                        }
                    }
                    else
                    {
                        long rereadCount = 0;
                        long ReturnLastCount = 0;
                        bool IsFirstStatus = true;
                        signalDealTmp.m_lstResData.Clear();
                        float[] ybStatus = null;
                        float[] ylStatus = null;
                        // The reference is read at the current block into ybStatus and
                        // m_MinDeltaPos points earlier into ylStatus.
                        rereadCount = signalDealTmp.m_YLSourceSignal.ReadSerialDataFromBuffer(nTrigBlockIndex, lstDataPos[j].nTotalDataPos,
                            lstDataPos[j].nPerDataCount, ref ybStatus, ref lstXData, false);
                        rereadCount = signalDealTmp.m_YLSourceSignal.ReadSerialDataFromBuffer(nTrigBlockIndex, (long)(lstDataPos[j].nTotalDataPos - m_MinDeltaPos),
                            lstDataPos[j].nPerDataCount, ref ylStatus, ref lstXData, false);

                        // If the delayed reference read returns fewer points than the block,
                        // storing and IO output are skipped for this block.
                        if (rereadCount != lstDataPos[j].nPerDataCount)
                        {
                            IsFirstStatus = false;
                        }

                        List<int> selList = new List<int>();

                        List<int> SelChns = null;
                        // Channel IDs selected for IO output in this group; SelChns stays null
                        // when the group has no entry.
                        m_AlgParam.m_lstSelChn.TryGetValue(signalDealTmp.GroupChannelID, out SelChns);

                        for (int i = 0; i < signalDealTmp.m_lstYBSourceSignal.Count; i++)
                        {
                            float[] result = null;
                            float[] result1 = null;

                            rereadCount = signalDealTmp.m_lstYBSourceSignal[i].ReadSerialDataFromBuffer(nTrigBlockIndex, lstDataPos[j].nTotalDataPos,
                                lstDataPos[j].nPerDataCount, ref result, ref lstXData, false);

                            rereadCount = signalDealTmp.m_lstYBSourceSignal[i].ReadSerialDataFromBuffer(nTrigBlockIndex, (long)(lstDataPos[j].nTotalDataPos - m_MinDeltaPos),
                                lstDataPos[j].nPerDataCount, ref result1, ref lstXData, false);

                            if (i == 0)
                            {
                                ReturnLastCount = rereadCount;
                            }

                            // Any mismatch in read counts or array lengths stops the remaining
                            // channels and marks the block as not stored. Channels processed
                            // before the mismatch keep the values already written to their
                            // buffers.
                            if (ReturnLastCount != rereadCount || rereadCount != lstDataPos[j].nPerDataCount ||
                                result.Length != result1.Length || ybStatus.Length != ylStatus.Length || result.Length != ybStatus.Length)
                            {
                                IsFirstStatus = false;
                                break;
                            }

                            // Per sample, |source now / reference now| is divided by |source
                            // earlier / reference earlier|, e.g. 4/2 = 2 and 3/3 = 1 give 2.
                            float[] tranResult = new float[result.Length];
                            for (int c = 0; c < result.Length; c++)
                            {
                                float ybData = GetVirVal(result[c], ybStatus[c]);
                                float ylData = GetVirVal(result1[c], ylStatus[c]);
                                tranResult[c] = GetVirVal(ybData, ylData);
                            }

                            // selList records positions within the deal, not channel IDs.
                            if (SelChns != null && SelChns.Contains(signalDealTmp.m_lstYBSourceSignal[i].GetChannelID()))
                            {
                                selList.Add(i);
                            }

                            signalDealTmp.m_lstResData.Add(tranResult);

                            signalDealTmp.m_lstDesSignal[i].SaveSerialDataToBuffer(nTrigBlockIndex, fristDataPos, tranResult.Length, tranResult,
                                0, false);
                        }

                        if (IsFirstStatus)
                        {
                            bUpdated = true;
                            // Without storage the end position is the start plus the block length;
                            // with storage it is whatever SaveData returns.
                            long lEndPos = fristDataPos + perChnCount;
                            if (IsStoreData())
                            {
                                // Data is interleaved by sample, e.g. three channels with two
                                // points give ch0s0, ch1s0, ch2s0, ch0s1, ch1s1, ch2s1.
                                float[] tmpdata = new float[signalDealTmp.m_lstResData.Count * perChnCount];

                                for (int c = 0; c < perChnCount; ++c)
                                {
                                    for (int a = 0; a < signalDealTmp.m_lstResData.Count; a++)
                                    {
                                        tmpdata[a + signalDealTmp.m_lstResData.Count * c] = signalDealTmp.m_lstResData[a][c];
                                    }
                                }

                                lEndPos = SaveData(nTrigBlockIndex, fristDataPos, perChnCount, tmpdata,
                                    signalDealTmp.GroupChannelID);
                            }

                            if (m_IsOnLineStatus)
                            {
                                // Online, the count advances to that end position before the
                                // selected results are sent to the IO control.
                                SetCount(lEndPos);

                                if (m_YanHuaIOControl!=null)
                                {
                                    if (selList.Count >0)
                                    {
                                        m_YanHuaIOControl.SendStatusToYHDevice(signalDealTmp.GroupChannelID,selList,
                                            signalDealTmp.m_lstResData,fristDataPos,perChnCount);
                                    }
                                }
                            }
                        }
                    }
                }

                // Data-changed events fire for all outputs only if some block was fully computed;
                // blocks filled with -1 alone raise none.
                if (bUpdated)
                {
                    for (int i = 0; i < m_DesSignals.Count; i++)
                    {
                        m_DesSignals[i].FireDataChangedEvent(false);
                    }
                }
            }
            catch (System.Exception e)
            {
                // Errors are logged and the rest of the frame is dropped.
                Utility.WriteLog(e.Message + e.StackTrace, Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// Absolute ratio, with a zero divisor giving 0, e.g. (-6, 3) gives 2 and (5, 0) gives 0.
        /// </summary>
        private float GetVirVal(float ybdata, float yldata)
        {
            float retData ;
            if (yldata==0)
            {
                retData = 0;
            }
            else
            {
                retData = Math.Abs(ybdata / yldata);
            }

            return retData;
        }

        /*保存数据
        nDataPos以前计算的位置作为准，点数可以使用后面计算出来的值
        */
        public long SaveData(int nTrigBlockIndex, long nDataPos, int nPerChnCount, float[] tmpdata, int groupchnid)
        {
            // Writes through the algorithm that owns the data files, choosing its deal by group
            // ID. It returns 0 if either is missing, and otherwise the operator's result.
            BatchvalCalAlgorithm algOrg = GetSaveDataAlgorithm(false) as BatchvalCalAlgorithm;
            if (algOrg == null)
            {
                return 0;
            }

            BatchSignalDeal deal = null;
            foreach (BatchSignalDeal dealTmp in algOrg.m_lstSourceSignalDeal)
            {
                if (dealTmp.GroupChannelID==groupchnid)
                {
                    deal = dealTmp;
                    break;
                }
            }

            if (deal == null)
            {
                return 0;
            }

            // The whole interleaved float buffer is converted to bytes, starting at offset 0.
            byte[] modeByte = ConvertfloatTobyte(tmpdata, tmpdata.Length, 0);

            return deal.m_DataOperator.SaveSerialData(nTrigBlockIndex, nDataPos, nPerChnCount, modeByte, 0);
        }
        /*比较某个DHAlgorithm与本层次的某个DHAlgorithm是否相同，判断哪些需要重算哪些不需要重算
        相同情况：源信号和参数
        */
        public override bool IsSameParam(DHAlgorithm alg)
        {
            // Beyond the base check, only the delta time and unit are compared; the alarm value,
            // keep times, output type and channel selection are not.
            bool bParamSame = base.IsSameParam(alg);
            if (!bParamSame)
            {
                return false;
            }

            BatchvalCalAlgorithm orgalg = alg as BatchvalCalAlgorithm;
            if (orgalg == null)
            {
                return false;
            }

            if (orgalg.m_AlgParam.m_dDeltaTime != m_AlgParam.m_dDeltaTime ||
                orgalg.m_AlgParam.m_strUnit != m_AlgParam.m_strUnit)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike the other setters, this one also pushes the unit to every existing output.
        /// </summary>
        public void SetUnit(string val)
        {
            m_AlgParam.m_strUnit = val;

            if (DesSignals.Count>0)
            {
                DesSignals.ForEach(F=>F.SetUnit(val));
            }
        }

        public void SetChannelId(int chnid)
        {
            m_AlgParam.m_nChannelID = chnid;
        }

        public void SetTrigKeepTime(double time)
        {
            m_AlgParam.m_dTrigKeepTime = time;
        }

        public void SetAlarmValue(double val)
        {
            m_AlgParam.m_dAlarmValue = val;
        }

        public void SetOutKeepTime(double time)
        {
            m_AlgParam.m_dOutKeepTime = time;
        }

        public void SetOutTypeValue(int val)
        {
            m_AlgParam.m_nOutTypeValue = val;
        }

        /// <summary>
        /// Takes effect the next time ResetOverlapBlockData runs.
        /// </summary>
        public void SetDeltaTime(double val)
        {
            m_AlgParam.m_dDeltaTime = val;
        }

        /// <summary>
        /// The dictionary is kept by reference, so later changes the caller makes to it are seen by
        /// UpdateDataSource.
        /// </summary>
        public void SetSelChn(Dictionary<int,List<int>> lst)
        {
            m_AlgParam.m_lstSelChn = lst;
        }

        /// <summary>
        /// Passing null turns off IO output.
        /// </summary>
        public void SetYanhuaControl(YanHuaIOControl control)
        {
            this.m_YanHuaIOControl = control; 
        }
    }
}
