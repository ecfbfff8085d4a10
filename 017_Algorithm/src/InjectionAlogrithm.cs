/*
 * Computes, for each linked source signal, a per-cycle curve of 3600 resampled points and that
 * curve's average, plus a running count of cycles. Cycles are delimited by samples equal to 1 in
 * the key-phase data of m_PenYouParam.m_InputSignalLow, and the time stamps inside each cycle come
 * from m_PenYouParam.m_InputSignalHigh. UpdateDataSource works in two halves: an update from a
 * type-50 sender fetches a batch of key-phase data, and any other update scans that batch for
 * pulses and closes one cycle per pulse after the first. Each closed cycle goes through
 * GetCounterTimeValue and CalValues into SaveBlockDatas, SaveAverStatDatas and
 * SaveCycTimesStatDatas, which write both to signal buffers and to the file operators of the clone
 * returned by GetSaveDataAlgorithm(false). Files are created or reopened by CreateOrOpenFile,
 * opened for fast saving in PrepareSample, and finalized with header flag 1 in StopSample.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using AnalysisInterface;
using ObdeVio;

namespace Algorithm {
    public class InjectionAlogrithm : DHAlgorithm {
        /// <summary>
        /// These signal types are appended to m_ExistSignalTypes by the constructor.
        /// </summary>
        public static int[] SupportSignalType = {Signal.SIGNAL_TYPE_SPEED_TIMEN, Signal.SIGNAL_TYPE_AV};

        /// <summary>
        /// Count of completed cycles since PrepareSample, which sets it to 0. It is also the save
        /// index for block, average and cycle-count data, and UpdateDataSource ignores updates once
        /// it exceeds m_PenYouParam.m_CycleTimes.
        /// </summary>
        private int m_nCycleTimes = -1;
        /// <summary>
        /// True until the first pulse is found. That pulse only sets the start time of the first
        /// cycle and closes no cycle.
        /// </summary>
        private bool m_bIsFirstStart = true;
        /// <summary>
        /// Start time in seconds of the current cycle: the absolute key-phase sample position
        /// divided by the low input's sample frequency.
        /// </summary>
        private double m_nLastKeyPosTime = -1;
        /// <summary>
        /// True while m_lstKeyData holds a fetched batch that has not yet been consumed. Each
        /// closed cycle clears it, so the next type-50 update fetches again.
        /// </summary>
        private bool m_bIsCalKeyPhase;
        /// <summary>
        /// Key-phase samples filled by GetProcessData. An element equal to 1 marks a pulse.
        /// </summary>
        private float[] m_lstKeyData;
        /// <summary>
        /// Absolute sample position of m_lstKeyData[0], so element i lies at m_totalKeyPos + i.
        /// </summary>
        private long m_totalKeyPos = -1;
        /// <summary>
        /// False while a scan of m_lstKeyData is in progress, and non-type-50 updates return early
        /// meanwhile. The catch block in UpdateDataSource sets it back to true.
        /// </summary>
        private bool m_bIsDelCurKeyEnd = true;
        /// <summary>
        /// One entry per linked source, holding the source, its curve and average signals and their
        /// file operators. The list index is the selectIndex used by the save methods, so order
        /// must match the clone's list.
        /// </summary>
        private List<InjectionAlgParamDeal> m_ListPenYouAlgParamDeal;
        public PenYouParam m_PenYouParam;
        /// <summary>
        /// Created once and shared with clones. It stores one value per cycle through
        /// m_DataOperator.
        /// </summary>
        private CycleTimesSignal m_CycleTimesSignal;

        /// <summary>
        /// Each instance gets a fresh GUID as file name, so its cycle-count file is its own. The
        /// cycle-count signal is created here, before any source is linked.
        /// </summary>
        public InjectionAlogrithm() {
            m_ListPenYouAlgParamDeal = new List<InjectionAlgParamDeal>();
            m_ExistSignalTypes.AddRange(SupportSignalType);

            m_AlgorithmType = 50;
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".injCycleCount";

            CreateCycleTimesSignal();
        }

        /// <summary>
        /// Only type 206 (average signal) and type 205 (curve signal) are handled; any other type
        /// returns null. With no input signal, the new signal keeps its default name and unit, but
        /// is still added to DesSignals.
        /// </summary>
        public override Signal CreateSignal(int signalType) {
            Signal info = null;
            switch (signalType) {
                case 206:
                    info = CreatePYAverageValueSignal(null);
                    break;
                case 205:
                    info = CreatePenYouSignal(null);
                    break;
            }
            return info;
        }

        /// <summary>
        /// The curve signal's block size is 3600, the length of the arrays CalValues produces,
        /// which SaveBlockDatas writes as one block.
        /// </summary>
        private InjectionSignal CreatePenYouSignal(Signal inputSignal) {
            //增加挤油信号
            var peneProYouChangeRpm = new InjectionSignal();
            if (inputSignal != null) {
                string signalName = inputSignal.GetName() + "_inj";
                peneProYouChangeRpm.ChangeSignalName(signalName);
                peneProYouChangeRpm.InitSignal(inputSignal);
                peneProYouChangeRpm.SetUnit(inputSignal.GetUnit());
            }

            InitAttriAndHeader(peneProYouChangeRpm);
            InitSignal(peneProYouChangeRpm);
            peneProYouChangeRpm.SetAnalysisBlockSize(3600);
            AddDesSignal(peneProYouChangeRpm);
            return peneProYouChangeRpm;
        }

        /// <summary>
        /// Same steps as CreatePenYouSignal with the suffix "_injAve". No block size is set because
        /// this signal stores one value per cycle.
        /// </summary>
        private InjAveValueSignal CreatePYAverageValueSignal(Signal inputSignal) {
            var pyAverageValueSignal = new InjAveValueSignal();
            if (inputSignal != null) {
                string signalName = inputSignal.GetName() + "_injAve";
                pyAverageValueSignal.ChangeSignalName(signalName);
                pyAverageValueSignal.InitSignal(inputSignal);
                pyAverageValueSignal.SetUnit(inputSignal.GetUnit());
            }

            InitAttriAndHeader(pyAverageValueSignal);
            InitSignal(pyAverageValueSignal);
            AddDesSignal(pyAverageValueSignal);
            return pyAverageValueSignal;
        }

        /// <summary>
        /// Creates the signal only on the first call. It is added to DesSignals only if no output
        /// of the same type is already there, so repeated calls do not duplicate it.
        /// </summary>
        private CycleTimesSignal CreateCycleTimesSignal() {
            if (m_CycleTimesSignal == null) {
                m_CycleTimesSignal = new CycleTimesSignal();
                m_CycleTimesSignal.ChangeSignalName("InjCycleTimes");
                m_CycleTimesSignal.SetUnit("times");
                if (!IsContainDesSignal(m_CycleTimesSignal.GetSignalType())) {
                    AddDesSignal(m_CycleTimesSignal);
                }
            }

            return m_CycleTimesSignal;
        }

        /// <summary>
        /// Matches by reference and returns the curve signal of the first entry whose source is
        /// scrSignal, or null if there is none.
        /// </summary>
        public Signal GetSignalFormSource(Signal scrSignal) {
            foreach (InjectionAlgParamDeal del in m_ListPenYouAlgParamDeal) {
                if (scrSignal == del.m_SourceSignal) return del.m_PenYouSignal;
            }

            return null;
        }

        internal List<Signal> LinkSourceSignal(Signal sourcesignal) {
            // A null or invalid source changes nothing and returns the current outputs.
            if (sourcesignal == null || !sourcesignal.IsSignalValid()) return DesSignals;
            var pyDealParam = new InjectionAlgParamDeal();
            pyDealParam.m_SourceSignal = sourcesignal;
            AddSourceSignal(pyDealParam.m_SourceSignal);
            pyDealParam.m_PenYouSignal = CreatePenYouSignal(pyDealParam.m_SourceSignal);
            pyDealParam.m_PYAverageValueSignal = CreatePYAverageValueSignal(pyDealParam.m_SourceSignal);
            m_ListPenYouAlgParamDeal.Add(pyDealParam);
            // With bDelFileData true, this clears m_DataOperator and every entry's operators, so
            // results stored before a source was added are discarded.
            PrepareAlgModule(true, true);
            // Offline, the files are created anew (bCreate true), which writes headers with flag
            // 0.
            if (!m_IsOnLineStatus) {
                CreateOrOpenFile(m_AlgDir, true);
                SetAlgSignalStatus(ALGSTATUS.INIT);
            }

            return m_DesSignals;
        }

        internal void LinkInputSignal(Signal oldSignal, Signal newSignal) {
            // The old signal is removed only when some source of its type exists. newSignal must
            // be non-null because its type is read unconditionally.
            if (oldSignal != null) {
                //通道切换，删除之前的信号
                if (IsContainScrSignal(oldSignal.GetSignalType())) {
                    SourceSignals.Remove(oldSignal);
                }
            }

            // Key-phase inputs go through AddSourceSignal; any other input is appended to
            // SourceSignals directly.
            if (newSignal.GetSignalType() != SIGNAL_TYPE.SIGNAL_TYPE_RENNELIA_KEYPHASE) {
                SourceSignals.Add(newSignal);
            }
            else {
                AddSourceSignal(newSignal);
            }

            AllParamSignalFileReset();
        }

        /// <summary>
        /// Linear scan by signal type; returns false for an empty list.
        /// </summary>
        private bool IsContainScrSignal(int signalType) {
            bool signalBool = false;
            for (int i = 0; i < SourceSignals.Count; i++) {
                if (SourceSignals[i].GetSignalType() == signalType) {
                    signalBool = true;
                    break;
                }
            }
            return signalBool;
        }

        /// <summary>
        /// Same scan as IsContainScrSignal, over DesSignals.
        /// </summary>
        private bool IsContainDesSignal(int signalType) {
            bool signalBool = false;
            for (int i = 0; i < DesSignals.Count; i++) {
                if (DesSignals[i].GetSignalType() == signalType) {
                    signalBool = true;
                    break;
                }
            }

            return signalBool;
        }

        /// <summary>
        /// 删除信号
        /// </summary>
        /// <param name="signal"></param>
        internal void DelSelectSignal(Signal signal) {
            // Only sources linked through LinkSourceSignal are removed; any other signal is
            // ignored. Later entries move down one index, which shifts their selectIndex.
            if (signal == null) return;
            InjectionAlgParamDeal del =
                m_ListPenYouAlgParamDeal.Where(p => p.m_SourceSignal == signal).FirstOrDefault();
            if (del == null) return;
            DelDesSignal(del.m_PenYouSignal);
            DelDesSignal(del.m_PYAverageValueSignal);
            m_ListPenYouAlgParamDeal.Remove(del);
            DeleteSourceSignal(signal);
        }

        public override void PrepareSample(Sample_Info sampleinfo) {
            // Resets the cycle state so that a new sample again treats its first pulse as a cycle
            // start only.
            base.PrepareSample(sampleinfo);
            m_nCycleTimes = 0;
            m_bIsFirstStart = true;
            m_bIsCalKeyPhase = false;
            m_bIsDelCurKeyEnd = true;
            m_nLastKeyPosTime = -1;
            m_lstKeyData = null;

            // All file writes go through this clone. Without a clone, only the in-memory state is
            // reset.
            var clone = GetSaveDataAlgorithm(false) as InjectionAlogrithm;
            if (clone == null) return;
            clone.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);

            // Every entry's curve and average operators are opened with the same mapping size as
            // the cycle-count file.
            foreach (InjectionAlgParamDeal del in clone.m_ListPenYouAlgParamDeal) {
                del.m_ResultDatasOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                del.m_AverageValueDataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }

        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal) {
            base.PrepareAlgModule(bDelFileData, bResetSignal);
            // With bDelFileData false, only the base preparation runs and stored data is kept.
            if (!bDelFileData) return;
            m_DataOperator.ClearData();
            foreach (InjectionAlgParamDeal del in m_ListPenYouAlgParamDeal) {
                del.m_AverageValueDataOperator.ClearData();
                del.m_ResultDatasOperator.ClearData();
            }
        }

        public override void StopSample() {
            // Writes header flag 1, where creation writes 0, then lets each operator fix its file
            // length. base.StopSample runs last on both paths.
            InjectionAlogrithm clone = GetSaveDataAlgorithm(false) as InjectionAlogrithm;
            if (clone == null) {
                base.StopSample();
                return;
            }
            clone.SaveFileHeader(1);
            clone.m_DataOperator.ModifyFileLength();
            foreach (InjectionAlgParamDeal del in clone.m_ListPenYouAlgParamDeal) {
                del.m_ResultDatasOperator.ModifyFileLength();
                del.m_AverageValueDataOperator.ModifyFileLength();
            }

            base.StopSample();
        }

        protected override void CreateOrOpenFile(string strDirectory, bool bCreate) {
            // No files are used online, with no outputs, with no linked source, or when no output
            // stores data.
            if (m_IsOnLineStatus) return;
            if (DesSignals == null) return;
            if (DesSignals.Count == 0) return;
            //没有应对信号通道，则信号无文件值，直接返回
            if (m_ListPenYouAlgParamDeal.Count == 0) return;
            if (!IsStore()) return;

            m_CycleTimesSignal.SetDataOperator(m_DataOperator);
            // Cycle-count records are one float each.
            m_DataOperator.SetParam(m_SampleDataCollect, sizeof(float), GetInstantBlockSize(), GetSampleFreq(), 1,
                0);
            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, false, true);

            foreach (InjectionAlgParamDeal del in m_ListPenYouAlgParamDeal) {
                del.m_PenYouSignal.SetDataOperator(del.m_ResultDatasOperator);
                del.m_PYAverageValueSignal.SetDataOperator(del.m_AverageValueDataOperator);

                // Each curve record holds a whole cycle: sizeof(float) times the block size, e.g.
                // 4 × 3600 = 14400 bytes.
                del.m_ResultDatasOperator.SetParam(m_SampleDataCollect, sizeof(float) * GetAnalysisBlockSize(),
                    GetInstantBlockSize(), GetSampleFreq(), 1, 0);
                del.m_ResultDatasOperator.OpenFile(strDirectory, del.m_FileName, del.m_FileSuffix, bCreate, false, true);

                // Average records are one float per cycle.
                del.m_AverageValueDataOperator.SetParam(m_SampleDataCollect, sizeof(float), GetInstantBlockSize(),
                    GetSampleFreq(), 1, 0);
                del.m_AverageValueDataOperator.OpenFile(strDirectory, del.m_AveFileName, del.m_AveFileSuffix, bCreate,
                    false, true);
            }

            // New files get headers with flag 0; existing files have their headers read back into
            // the signals.
            if (bCreate) {
                SaveFileHeader(0);
            }
            else {
                ReadFileHeader();
            }
        }

        /// <summary>
        /// True as soon as any output stores data.
        /// </summary>
        private bool IsStore() {
            for (int i = 0; i < DesSignals.Count; i++) {
                if (DesSignals[i].IsStoreData()) {
                    return true;
                }
            }

            return false;
        }

        private int GetAnalysisBlockSize() {
            // Takes the block size of the first output, or 3600 when there are no outputs.
            int iBlockSize = 3600;
            if (m_DesSignals != null && m_DesSignals.Count > 0) {
                iBlockSize = m_DesSignals[0].GetAnalysisBlockSize();
            }

            return iBlockSize;
        }

        /// <summary>
        /// For each entry whose curve signal is stored, reads FileHeadInfo at offset 0 and, if its
        /// flag checks out, reads the signal header placed right after it.
        /// </summary>
        private void ReadFileHeader() {
            if (DesSignals == null) return;
            if (DesSignals.Count == 0) return;
            if (m_IsOnLineStatus) return;
            foreach (InjectionAlgParamDeal del in m_ListPenYouAlgParamDeal) {
                Signal sourceSingal = del.m_PenYouSignal;
                // A source whose curve signal is not stored is skipped, and the remaining sources
                // are still read.
                if (!sourceSingal.IsStoreData()) continue;
                byte[] headerBuffer, headBuffer;
                FileHeadInfo fileHeadInfo = new FileHeadInfo();
                // Size of the fixed header struct, the same layout that SaveFileHeader writes at
                // offset 0.
                int iHeaderSize = Marshal.SizeOf(typeof(FileHeadInfo));
                headerBuffer = new byte[iHeaderSize];

                del.m_ResultDatasOperator.ReadHeadData(headerBuffer, 0, headerBuffer.Length);

                fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(headerBuffer, 0, headerBuffer.Length,
                    fileHeadInfo.GetType()) as FileHeadInfo;

                // A curve header that fails the check leaves the curve signal's header unchanged,
                // but the average file is still read.
                if (fileHeadInfo != null && fileHeadInfo.IsFlagCorrect()) {
                    headBuffer = new byte[fileHeadInfo.GetSignalHeaderSize()];
                    del.m_ResultDatasOperator.ReadHeadData(headBuffer, fileHeadInfo.GetHeadInfoSize(),
                        headBuffer.Length);
                    SignalHeader signalHeaded = (SignalHeader) ObjectBytesMutualConvert.BytesToObject(headBuffer, 0,
                        headBuffer.Length, sourceSingal.GetHeaderType());
                    //头文件信息赋值（如父段信息，视radio数目，挤油信号头存放1或者2个文件段信息）
                    sourceSingal.SetHeader(signalHeaded);
                }

                headerBuffer = new byte[iHeaderSize];
                del.m_AverageValueDataOperator.ReadHeadData(headerBuffer, 0, headerBuffer.Length);
                fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(headerBuffer, 0, headerBuffer.Length,
                    fileHeadInfo.GetType()) as FileHeadInfo;
                // A missing or invalid average header leaves the average signal's header unchanged
                // and moves on to the next entry.
                if (fileHeadInfo == null) continue;
                if (!fileHeadInfo.IsFlagCorrect()) {
                    continue;
                }

                headBuffer = new byte[fileHeadInfo.GetSignalHeaderSize()];
                del.m_AverageValueDataOperator.ReadHeadData(headBuffer, fileHeadInfo.GetHeadInfoSize(),
                    headBuffer.Length);

                SignalHeader signalHeader = (SignalHeader) ObjectBytesMutualConvert.BytesToObject(headBuffer, 0,
                    headBuffer.Length, del.m_PYAverageValueSignal.GetHeaderType());
                del.m_PYAverageValueSignal.SetHeader(signalHeader);
            }
        }

        /// <summary>
        /// Writes FileHeadInfo at offset 0 and the signal header right after it, at an offset equal
        /// to the serialized FileHeadInfo length. This is done for the curve file and then the
        /// average file.
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag) {
            if (DesSignals == null) return;
            if (DesSignals.Count == 0) return;
            foreach (InjectionAlgParamDeal del in m_ListPenYouAlgParamDeal) {
                Signal pengYouSignal = del.m_PenYouSignal;
                // Same skip as in ReadFileHeader. The average file receives the average signal's
                // own header.
                if (!pengYouSignal.IsStoreData()) continue;
                byte[] arryBuffer;
                byte[] headBuffer;
                FileHeadInfo fileHeadInfo = new FileHeadInfo();
                fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(pengYouSignal.GetHeaderType()), bCorectSaveFlag);
                arryBuffer = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
                del.m_ResultDatasOperator.WriteHeadData(0, arryBuffer, 0, arryBuffer.Length);

                headBuffer = ObjectBytesMutualConvert.ObjectToBytes(pengYouSignal.GetHeader());
                del.m_ResultDatasOperator.WriteHeadData(arryBuffer.Length, headBuffer, 0, headBuffer.Length);

                // The same FileHeadInfo object is reused, with its size recomputed for the average
                // header type.
                fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(del.m_PYAverageValueSignal.GetHeaderType()),
                    bCorectSaveFlag);
                arryBuffer = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
                headBuffer = ObjectBytesMutualConvert.ObjectToBytes(del.m_PYAverageValueSignal.GetHeader());
                del.m_AverageValueDataOperator.WriteHeadData(0, arryBuffer, 0, arryBuffer.Length);
                del.m_AverageValueDataOperator.WriteHeadData(arryBuffer.Length, headBuffer, 0, headBuffer.Length);
            }
        }

        public override void DelAllFile() {
            // The cycle-count file is deleted only if its operator exists; entry operators are
            // used without a null check.
            if (m_DataOperator != null) {
                m_DataOperator.DelFile();
            }

            foreach (InjectionAlgParamDeal del in m_ListPenYouAlgParamDeal) {
                del.m_ResultDatasOperator.DelFile();
                del.m_AverageValueDataOperator.DelFile();
            }

            base.DelAllFile();
        }

        public override void SaveAlgorithm(XmlElement node) {
            ExtFun.AddChild(node, "FileName", m_FileName);
            ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
            XmlElement xmlParams;
            xmlParams = null;
            // One PenYouAlgDealParam child per entry, in list order. LoadDHAlgorithm rebuilds the
            // list in the same order, so indices stay aligned.
            foreach (InjectionAlgParamDeal de in m_ListPenYouAlgParamDeal) {
                xmlParams = node.OwnerDocument.CreateElement("PenYouAlgDealParam");
                de.SaveParam(xmlParams);
                node.AppendChild(xmlParams);
            }

            base.SaveAlgorithm(node);
        }

        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine) {
            ExtFun.GetValue(node, "FileName", ref m_FileName);
            ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);
            XmlNodeList penYouAlgDealParamNode;
            penYouAlgDealParamNode = node.SelectNodes("PenYouAlgDealParam");
            // The existing list is replaced only when at least one PenYouAlgDealParam node exists.
            // Sources are resolved later through LoadSignal in RepalceSourceSignalAfterOpenRun.
            if (penYouAlgDealParamNode != null && penYouAlgDealParamNode.Count > 0) {
                m_ListPenYouAlgParamDeal.Clear();
                for (int i = 0; i < penYouAlgDealParamNode.Count; i++) {
                    InjectionAlgParamDeal del = new InjectionAlgParamDeal();
                    del.SetNode(penYouAlgDealParamNode[i]);
                    m_ListPenYouAlgParamDeal.Add(del);
                }
            }

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// 拷贝分析模块
        /// </summary>
        /// <param name="cloneParentGroup"></param>
        /// <param name="passparam"></param>
        /// <param name="strDirectory"></param>
        /// <param name="bNew"></param>
        /// <returns></returns>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew) {
            // The clone copies the file name and suffix, so it addresses the same file names, and
            // it shares m_CycleTimesSignal with this instance.
            InjectionAlogrithm cloneAlg = base.Clone(cloneParentGroup, passparam, strDirectory, bNew) as InjectionAlogrithm;
            cloneAlg.m_PenYouParam = m_PenYouParam.Clone();
            cloneAlg.m_FileName = this.m_FileName;
            cloneAlg.m_FileSuffix = m_FileSuffix;
            cloneAlg.m_ListPenYouAlgParamDeal = new List<InjectionAlgParamDeal>();
            cloneAlg.m_CycleTimesSignal = m_CycleTimesSignal;
            foreach (InjectionAlgParamDeal del in m_ListPenYouAlgParamDeal) {
                InjectionAlgParamDeal cloneDeal = new InjectionAlgParamDeal();
                cloneDeal = del.Clone();

                // Each cloned entry points to the output's AssicateSignal when one is set, and
                // otherwise to the very same output object.
                cloneDeal.m_PenYouSignal = del.m_PenYouSignal.AssicateSignal == null ? del.m_PenYouSignal : del.m_PenYouSignal.AssicateSignal as InjectionSignal;
                cloneDeal.m_PYAverageValueSignal = del.m_PYAverageValueSignal.AssicateSignal == null?del.m_PYAverageValueSignal:
                    del.m_PYAverageValueSignal.AssicateSignal as InjAveValueSignal;
                cloneAlg.m_ListPenYouAlgParamDeal.Add(cloneDeal);
            }

            // bDelFileData false keeps stored data. Then files are created when bNew is true and
            // opened with their headers read otherwise.
            cloneAlg.PrepareAlgModule(false, true);
            cloneAlg.CreateOrOpenFile(strDirectory, bNew);
            return cloneAlg;
        }

        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary) {
            base.ReplaceSourceSignalAfterClone(dictionary);
            foreach (InjectionAlgParamDeal del in m_ListPenYouAlgParamDeal) {
                // Sources are matched by serial number. A source whose serial is not in the
                // dictionary keeps its current reference.
                if (del.m_SourceSignal != null) {
                    string mname = del.m_SourceSignal.GetSerialNumber();
                    if (dictionary.ContainsKey(mname)) {
                        del.m_SourceSignal = dictionary[mname];
                    }
                }
            }
        }

        public override bool RepalceSourceSignalAfterOpenRun(ILookupSignal iFind) {
            // Every entry and the parameters resolve their signals through iFind before the files
            // are reopened with their headers read. Returns the base result.
            bool successflg = base.RepalceSourceSignalAfterOpenRun(iFind);
            foreach (InjectionAlgParamDeal pp in m_ListPenYouAlgParamDeal) {
                pp.LoadSignal(iFind);
            }

            m_PenYouParam.LoadSignal(iFind);
            CreateOrOpenFile(m_AlgDir, false);
            return successflg;
        }

        public override bool RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind,
            ITimeAnalysisQuery sourceTimeAnalysis,
            ITimeAnalysisQuery desTimeAnalysis) {
            // Reopens existing files and returns true whatever the base call yields.
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);
            CreateOrOpenFile(m_AlgDir, false);
            return true;
        }

        public override void UpdateDataSource(object sender, DataChangedEventArgs args) {
            if (!IsExistSourceSignal() || !IsExistStatusOn()) return;
            if (m_ListPenYouAlgParamDeal.Count == 0) return;
            if (m_PenYouParam == null) return;
            // Once m_nCycleTimes exceeds m_CycleTimes, all updates are ignored. For example,
            // m_CycleTimes = 10 allows cycles saved at indices 0 to 10, which is 11 cycles.
            if (m_nCycleTimes > m_PenYouParam.m_CycleTimes) {
                return;
            }

            if (m_PenYouParam.m_InputSignalLow == null || m_PenYouParam.m_InputSignalHigh == null) return;

            // This stays 0 in the pulse-scanning branch, because only the type-50 branch assigns
            // it, and that branch runs in a different call.
            int startPos = 0;
            bool IsFilgLost;
            //从关键相位信号中去寻找，找到相位的第一点，然后喷油器信号向前找一个磁盘块+余量，这样就得到了前截止点
            double value = -1;
            try {
                int mtype = (sender as Signal).GetSignalType();
                if (mtype == 50) { //主信号更新
                    //曲轴输入为开关信号，其值高低变化代表一个点
                    //一次获得多个磁盘块数据，保证至少能找到一个关键相位点
                    if (m_bIsCalKeyPhase == false) {
                        List<DATAPOS> mDataPosList = null;
                        bool bResult = m_ProcessData.GetProcessData(m_PenYouParam.m_InputSignalLow, ref m_lstKeyData, 0,
                            out startPos, out mDataPosList, out IsFilgLost, false);
                        // If no data is available yet, the state stays unchanged and a later
                        // update tries again.
                        if (!bResult)
                            return;
                        m_bIsCalKeyPhase = true;
                        // Remembers the absolute sample position of the first block so that the
                        // index i within m_lstKeyData can be turned into an absolute time.
                        m_totalKeyPos = mDataPosList[0].nTotalDataPos;
                        // lastPos is one past the last block: a last block at position 8192 with
                        // 1024 samples gives 9216.
                        long lastPos = mDataPosList[mDataPosList.Count - 1].nTotalDataPos +
                                       mDataPosList[mDataPosList.Count - 1].nPerDataCount;
                        m_ProcessData.SetPosCount(startPos, lastPos);
                    }
                }
                else {
                    // Updates from any other sender scan the pending batch for pulses.
                    if (m_lstKeyData == null)
                        return;

                    if (!m_bIsDelCurKeyEnd) return;
                    // The flag is cleared at the first element and set again when the last element
                    // is reached.
                    for (int i = 0; i < m_lstKeyData.Length; i++) {
                        if (i == 0) {
                            m_bIsDelCurKeyEnd = false;
                        }
                        else if (i == m_lstKeyData.Length - 1) {
                            m_bIsDelCurKeyEnd = true;
                        }
                        if (m_lstKeyData[i] != 1) continue;
                        if (m_bIsFirstStart) {
                            // Example: m_totalKeyPos 19500, i 500 and a low-input rate of 10000 Hz
                            // give a start time of 20000 / 10000 = 2 s.
                            m_nLastKeyPosTime = (m_totalKeyPos + i) /
                                                m_PenYouParam.m_InputSignalLow.GetSampleFreq(); //喷油器截止时间，作为循环开始时间点
                            m_bIsFirstStart = false;
                            // Clearing the flag lets the next type-50 update fetch a new batch,
                            // while the loop goes on scanning the current one.
                            m_bIsCalKeyPhase = false; //重新寻找截止时间之后的相位点
                            continue;
                        }

                        value = (m_totalKeyPos + i) /
                                m_PenYouParam.m_InputSignalLow.GetSampleFreq(); //截止时间，作为循环结束时间点
                        float sampleFreq = m_PenYouParam.m_InputSignalHigh
                            .GetSampleFreq(); //高频信号采样频率从高频信号中获得喷油器信号开始对应的位置和截止相应的点获得循环内的数据
                        // Example: a cycle from 2 s to 2.5 s with a high-input rate of 7200 Hz
                        // gives 0.5 × 7200 = 3600 samples.
                        long valueNum = (long) ((value - m_nLastKeyPosTime) * sampleFreq); //截止时间点转化为点数
                        // A pulse at or before the cycle start closes no cycle, and the start time
                        // is kept.
                        if (valueNum <= 0) continue;
                        double[] data = null;
                        double[] xData = null;
                        long len = -1;
                        // The read starts at the cycle start in high-input samples, e.g. 2 s ×
                        // 7200 = 14400, and covers valueNum samples. It reads from the buffer
                        // online and from the file offline.
                        if (m_IsOnLineStatus) {
                            len = m_PenYouParam.m_InputSignalHigh.ReadSerialDataFromBuffer(startPos,
                                (long) (m_nLastKeyPosTime * sampleFreq), valueNum, ref data, ref xData, true);
                        }
                        else {
                            len = m_PenYouParam.m_InputSignalHigh.ReadSerialDataFromFile(startPos,
                                (long) (m_nLastKeyPosTime * sampleFreq), valueNum, ref data, ref xData, true);
                        }

                        // Only the returned time stamps xData are used below; a failed or empty
                        // read skips this pulse without moving the start.
                        if (len <= 0) continue;
                        // The cycle's time stamps become exactly 3600 target times at which every
                        // source is resampled.
                        double[] counterTimeValueds = GetCounterTimeValue(xData, 3600); //获得每转采样时，实际的采样时间值
                        for (int j = 0; j < m_ListPenYouAlgParamDeal.Count; j++) {
                            // Index j ties each result to the entry of the same index for saving.
                            CalValues(m_ListPenYouAlgParamDeal[j].m_SourceSignal, j, counterTimeValueds, sampleFreq);
                        }

                        // The end of this cycle becomes the start of the next one.
                        m_nLastKeyPosTime = value;
                        // The cycle-count signal stores the cycle index both as position and as
                        // value.
                        SaveCycTimesStatDatas(m_CycleTimesSignal, m_nCycleTimes, m_nCycleTimes);
                        m_nCycleTimes++;
                        if (m_nCycleTimes > m_PenYouParam.m_CycleTimes) {
                            break;
                        }

                        // Requests a fresh key-phase batch and notifies every output that new data
                        // is present.
                        m_bIsCalKeyPhase = false;
                        foreach (var values in m_DesSignals) {
                            values.FireDataChangedEvent(false);
                        }
                        //对于短状态信号视，每圈数据通知前台界面；对于长状态信号，每个文件段通知前台界面
                    }
                }
            }
            catch {
                // Any exception discards the current scan state so that later updates can scan
                // again; the exception itself is not reported.
                m_bIsDelCurKeyEnd = true;
            }
        }

        /// <summary>
        /// 验证实际采样时间（等角度域的采样时间也不能采用等间隔计算）
        /// </summary>
        private void CalValues(Signal scrSignal, int selectIndex, double[] counterTime, float counterFreq) {
            double[] data = null, xdata = null, pyData = null;
            long startPos, posCount, len = -1;
            // Reads the source over the cycle's time span, padded by one sample on each side. For
            // example, times 2.0 to 2.5 s at 1000 Hz give startPos 1999 and posCount 502.
            startPos = Math.Max((long) (counterTime.First() * scrSignal.GetSampleFreq()) - 1, 0);
            posCount = (long) ((counterTime.Last() - counterTime.First()) * scrSignal.GetSampleFreq()) + 2;
            if (!m_IsOnLineStatus)
                len = scrSignal.ReadSerialDataFromFile(0, startPos, posCount, ref data, ref xdata, true);
            else 
                len = scrSignal.ReadSerialDataFromBuffer(0, startPos, posCount, ref data, ref xdata, true);
            if (len <= 0) return;
            // A source faster than the high input is thinned by RemoveValue, a slower one is
            // interpolated by InsertValue, and an equal rate copies raw samples.
            if (scrSignal.GetSampleFreq() > counterFreq) {
                pyData = RemoveValue(data, xdata, counterTime);
            }
            else if (scrSignal.GetSampleFreq() < counterFreq) {
                pyData = InsertValue(data, xdata, counterTime);
            }
            else {
                // On equal rates the values are copied, not interpolated. A read shorter than 3600
                // leaves trailing zeros, which also enter the average.
                pyData = new double[3600];
                int mtemLen = Math.Min(data.Length, pyData.Length);
                Buffer.BlockCopy(data, 0, pyData, 0, mtemLen * sizeof(double));
            }
            // Both saves use m_nCycleTimes before the caller increments it, so block, average and
            // cycle count share one index.
            SaveBlockDatas(selectIndex, m_nCycleTimes, ExtFun.ToSingle(pyData));
            SaveAverStatDatas(selectIndex, (float) pyData.Average(), m_nCycleTimes);
        }

        /// <summary>
        /// 取电平信号数据
        /// </summary>
        /// <param name="scrValue"></param>
        /// <param name="teethCount"></param>
        /// <returns></returns>
        private double[] GetCounterTimeValue(double[] scrValue, int teethCount = 3600) {
            double[] counterTimeValueds;
            counterTimeValueds = new double[teethCount];
            int mLen;
            // Copies at most teethCount values. A shorter input is padded with its last value:
            // 3500 time stamps leave the final 100 entries equal to the last one.
            mLen = Math.Min(counterTimeValueds.Length, scrValue.Length);
            Buffer.BlockCopy(scrValue, 0, counterTimeValueds, 0, mLen * sizeof(double));
            if (scrValue.Length < teethCount) {
                for (int i = scrValue.Length; i < teethCount; i++) {
                    counterTimeValueds[i] = scrValue.Last();
                }
            }

            return counterTimeValueds;
        }

        /// <summary>
        /// 插值，因为实际信号低频信号点数<高频
        /// </summary>
        /// <param name="scrValue"></param>
        /// <param name="scrTimeValue"></param>
        /// <param name="ctimeValue"></param>
        /// <returns></returns>
        private double[] InsertValue(double[] scrValue, double[] scrTimeValue, double[] ctimeValue) {
            double[] mdata;
            mdata = new double[3600];
            int j;
            // t1 always holds scrTimeValue[j - 1], the left end of the current source interval.
            double t1 = scrTimeValue[0];
            j = 1;
            for (int i = 0; i < 3600; i++) {
                // j moves forward by at most one interval per target time, which keeps up when
                // source samples are sparser than the target times. Targets beyond the last
                // interval are extrapolated along the last segment.
                if (j < scrTimeValue.Length - 1 && ctimeValue[i] > scrTimeValue[j]) {
                    t1 = scrTimeValue[j];
                    j++;
                }

                mdata[i] = CalLine(scrValue[j - 1], scrValue[j], t1, scrTimeValue[j], ctimeValue[i]);
            }

            return mdata;
        }

        private double[] RemoveValue(double[] scrValue, double[] scrTimeValue, double[] ctimeValue) {
            double[] mdata;
            mdata = new double[3600];
            int i = 0;
            // Each source interval yields at most one target value, and target times that are
            // never reached stay 0.
            for (int j = 1; j < scrTimeValue.Length; j++) {
                if (i < 3600 && ctimeValue[i] >= scrTimeValue[j - 1] && ctimeValue[i] <= scrTimeValue[j]) {
                    mdata[i] = CalLine(scrValue[j - 1], scrValue[j], scrTimeValue[j - 1], scrTimeValue[j],
                        ctimeValue[i]);
                    i++;
                }
            }

            return mdata;
        }

        private double CalLine(double y1, double y2, double x1, double x2, double x) {
            double aa = 0, bb = 0, y = 0;
            // Evaluates the straight line through (x1, y1) and (x2, y2) at x. Example: (0, 1) and
            // (2, 5) at x = 1 give slope 2, intercept 1, y = 3.
            aa = (y1 - y2) / (x1 - x2);
            bb = y1 - aa * x1;
            y = aa * x + bb;
            return y;
        }

        /// <summary>
        /// 存储平均值信号
        /// </summary>
        /// <param name="selectIndex"></param>
        /// <param name="yData"></param>
        /// <param name="savePos"></param>
        private void SaveAverStatDatas(int selectIndex, float yData, long savePos) {
            // Stores one average per cycle at index savePos, first in the signal buffer and then,
            // when a clone exists, in the clone's file at the same index.
            InjectionAlgParamDeal del = m_ListPenYouAlgParamDeal[selectIndex];
            del.m_PYAverageValueSignal.SaveStatDataToBuffer(0, (int) savePos, yData, 0, null, false);
            var saveClone = GetSaveDataAlgorithm(false) as InjectionAlogrithm;
            if (saveClone != null) {
                saveClone.m_ListPenYouAlgParamDeal[selectIndex].m_AverageValueDataOperator.SaveStatData(
                    (int) savePos, 1, BitConverter.GetBytes(yData));
            }
        }

        /// <summary>
        /// 保存挤油信号【挤油-起约-滴油】，短状态信号，以一圈为长度
        /// </summary>
        /// <param name="selectIndex"></param>
        /// <param name="saveBlockIndex"></param>
        /// <param name="mYData"></param>
        private void SaveBlockDatas(int selectIndex, int saveBlockIndex, float[] mYData) {
            float[] mx = null;
            int mLen;
            InjectionAlgParamDeal del;
            int mPos;
            del = m_ListPenYouAlgParamDeal[selectIndex];
            // The block length comes from the curve signal itself, 3600 as set in
            // CreatePenYouSignal, and matches the length of mYData.
            mLen = del.m_PenYouSignal.GetAnalysisBlockSize();
            del.m_PenYouSignal.CalXData(0, mLen, ref mx);
            // The block position is derived from the cycle index, and the clone's file is written
            // at that same position.
            mPos = del.m_PenYouSignal.GetCurrentIndexBaseBlockIndex(0, saveBlockIndex);
            del.m_PenYouSignal.SaveBlockDataToBuffer(mPos, mLen, mYData, mx, false, false);
            var saveClone = GetSaveDataAlgorithm(false) as InjectionAlogrithm;
            if (saveClone != null)
                saveClone.m_ListPenYouAlgParamDeal[selectIndex].m_ResultDatasOperator.SaveBlockData(mPos, mYData, mLen, 0);
        }

        /// <summary>
        /// 保存循环数据-与保存平均值信号相同原因：前台任务更新异步方式不同步，采用同步方式对主线程阻塞
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="nSaveIndex"></param>
        /// <param name="yValue"></param>
        private long SaveCycTimesStatDatas(Signal signal, int nSaveIndex, float yValue) {
            // Returns 0 when there is no signal or no clone, and otherwise whatever SaveStatData
            // returns.
            if (signal == null) return 0;
            signal.SaveStatDataToBuffer(0, nSaveIndex, yValue, 0, null, false);
            var clone = GetSaveDataAlgorithm(false) as InjectionAlogrithm;
            if (clone == null) return 0;
            {
                return clone.m_DataOperator.SaveStatData(nSaveIndex, 1, BitConverter.GetBytes(yValue));
            }
        }

        public override void CloseFile() {
            // The base files are closed first; entry operators are closed only when present.
            base.CloseFile();
            foreach (InjectionAlgParamDeal del in m_ListPenYouAlgParamDeal) {
                if (del.m_ResultDatasOperator != null) {
                    del.m_ResultDatasOperator.CloseFile();
                }

                if (del.m_AverageValueDataOperator != null) {
                    del.m_AverageValueDataOperator.CloseFile();
                }
            }
        }

        internal Signal GetInputRenneliaSignal(int signalType) {
            // Returns the first source of the given type, or null if there is none.
            return SourceSignals.Where(info => info.GetSignalType() == signalType).FirstOrDefault();
        }
    }
}
