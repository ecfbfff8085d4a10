/*
 * Computes a swept-frequency analysis from two linked source signals. The first source is the
 * reference and the second is the response. LinkSignal registers both sources and creates five
 * result signals: F, W1, W2, V and P. UpdateDataSource cuts synchronized chunks of both sources
 * into analysis blocks and runs a DC-removed, Hann-windowed FFT on each block. It finds the
 * reference's peak bin and reads the response at that same bin, and CalSignal turns the two
 * spectra at that bin into phases, amplitudes and power, writes one point per result and packs x
 * and y arrays into a file record when storage is on. PrepareAlg must run before processing so the
 * overlap buffers, window and result data match the current block size.
 */
using Algorithm;
using DHCompute;
using TalveDor;
using ObdeVio;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// Algorithm type 31 that needs exactly two source signals with equal sample frequencies and
    /// fills the result signals whose type codes are listed in SupportSignalType.
    /// </summary>
    public class SweepFreqAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// The five result type codes this algorithm registers in m_ExistSignalTypes, in this
        /// order, from the constructor.
        /// </summary>
        static public int[] SupportSignalType = new int[5] { 151, 152, 153, 154, 155 };
        /// <summary>
        /// Counter that PrepareAlg resets together with the two overlap buffers.
        /// </summary>
        private CalCount m_CalCount = null;
        /// <summary>
        /// Overlap buffer that slices the first (reference) source into analysis blocks; a chunk is
        /// processed only when its block count matches m_SweepFreqDataV.
        /// </summary>
        private OverlapBlockData m_SweepFreqDataF = new OverlapBlockData();
        /// <summary>
        /// Overlap buffer for the second (response) source, configured and reset in step with
        /// m_SweepFreqDataF.
        /// </summary>
        private OverlapBlockData m_SweepFreqDataV = new OverlapBlockData();
        /// <summary>
        /// Parameter holder whose m_AnalysisBlockSize sets the FFT length, the overlap block size
        /// and the size of every saved record; it is saved and loaded as the SweepFreqParam child
        /// element.
        /// </summary>
        public SweepFreqParam m_SweepFreqParam = null;
        private FFT m_FFT = null;
        private AddWindow m_AddWindow = null;
        /// <summary>
        /// Complex spectrum of the latest reference block. UpdateDataSource reallocates it on every
        /// call and CalSignal reads it at the peak bin. StopSample empties it, and CalSignal then
        /// returns without writing.
        /// </summary>
        private fcomplex[] m_aSpecX1 = new fcomplex[0];
        /// <summary>
        /// Complex spectrum of the latest response block, read by CalSignal at the same bin index
        /// as m_aSpecX1.
        /// </summary>
        private fcomplex[] m_aSpecX2 = new fcomplex[0];

        /// <summary>
        /// Sets up the window, FFT and counter helpers and gives each new instance a fresh GUID
        /// file name, so new instances get distinct data file names until LoadDHAlgorithm or Clone
        /// overwrites them.
        /// </summary>
        public SweepFreqAlgorithm()
        {
            m_SweepFreqParam = new SweepFreqParam();
            m_AddWindow = new AddWindow();
            m_AlgorithmType = 31;
            m_ExistSignalTypes.AddRange(SupportSignalType);
            m_FileSuffix = ".gsao";
            m_CalCount = new CalCount();
            m_FFT = new FFT();
            m_FileName = Guid.NewGuid().ToString();
        }

        #region 保存、加载和克隆相关的方法
        /// <summary>
        /// 加载DHAlgorithm
        /// </summary>
        /// <param name="node">节点</param>
        /// <param name="strDirectory">具体算法的目录</param>
        /// <param name="bNew">是否新建</param> 
        /// <param name="bOnLine">是否在线数据</param>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            ObdeVio.ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);
            ObdeVio.ExtFun.GetValue(node, "FileName", ref m_FileName);
            // The parameter element is optional; without a SweepFreqParam child the parameters
            // created in the constructor are kept.
            XmlNode child = node.SelectSingleNode("SweepFreqParam");
            if (child != null)
            {             
                m_SweepFreqParam.LoadParam(child);
            }
            // The base load runs last, after the suffix, file name and parameters of this class
            // are in place.
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }
        /// <summary>
        /// 保存算法
        /// </summary>
        /// <param name="node"></param>
        public override void SaveAlgorithm(XmlElement node)
        {
            // Writes the same element names that LoadDHAlgorithm reads back: FileSuffix, FileName
            // and a SweepFreqParam child.
            ObdeVio.ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
            ObdeVio.ExtFun.AddChild(node, "FileName", m_FileName);

            if (this.m_SweepFreqParam != null)
            {
                XmlDocument xd = node.OwnerDocument;
                XmlElement m_Element = xd.CreateElement("SweepFreqParam");
                m_SweepFreqParam.SaveParam(m_Element);
                node.AppendChild(m_Element);
            }

            base.SaveAlgorithm(node);
        }
        /// <summary>
        /// 克隆算法
        /// </summary>
        /// <param name="cloneParentGroup"></param>
        /// <param name="passparam"></param>
        /// <param name="strDirectory"></param>
        /// <returns></returns>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The cast assumes the base clone returns an instance of this concrete type.
            SweepFreqAlgorithm clonealgorithm = (SweepFreqAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            clonealgorithm.m_FileSuffix = m_FileSuffix;
            // Copying the file name makes the clone open a file with the same name and suffix in
            // strDirectory.
            clonealgorithm.m_FileName = m_FileName;
            // Parameters are set before PrepareAlgModule because PrepareAlg and CreateOrOpenFile
            // both read the analysis block size from them.
            clonealgorithm.m_SweepFreqParam = this.m_SweepFreqParam.Clone();
            // Preparing before opening the file sizes the window and overlap buffers from the
            // copied block size before the file is created or read.
            clonealgorithm.PrepareAlgModule(false, true);
            clonealgorithm.CreateOrOpenFile(strDirectory, bNew);
            return clonealgorithm;
        }
        #endregion
        #region 公共函数
        /// <summary>
        /// 得到结果信号
        /// </summary>
        /// <param name="nSignalType">信号类型</param>
        /// <returns></returns>
        private Signal GetSweepFreqDesSignal(int nSignalType)
        {
            // Returns the first result signal of the requested type, or null when none matches.
            for (int i = 0; i < base.DesSignals.Count; i++)
            {
                if (base.DesSignals[i].GetSignalType() == nSignalType)
                {
                    return base.DesSignals[i];
                }
            }
            return null;
        }
        /// <summary>
        /// 创建信号
        /// </summary>
        /// <param name="_type">信号类型</param>
        /// <returns>返回创建的信号</returns>
        public override Signal CreateSignal(int _type)
        {
            // Passes no sources, so CreateSweepFreqSignal skips naming, unit and axis setup and
            // only initializes and registers the signal.
            Signal sig = null;
            sig = CreateSweepFreqSignal(null, null, _type);
            return sig;
        }
        /// <summary>
        /// 创建扫频分析信号
        /// </summary>
        /// <param name="refSignal">第一个信号</param>
        /// <param name="respondSignal">第二个信号</param>
        /// <param name="_Type">类型</param>
        /// <returns>返回扫频分析算法创建的信号</returns>
        private Signal CreateSweepFreqSignal(Signal refSignal, Signal respondSignal, int _Type)
        {
            // Builds one result signal of the given type and adds it to the result list. When both
            // sources are given it also names the signal after them and sets its unit and axis
            // range. For example, sources named A and B with the P type give the name "A&B P" and
            // the unit W.
            Signal sig = null;
            string strUnit = "", strName = "", strExName = "";
            int nSignalType = _Type;
            switch (nSignalType)
            {
                case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQW1:
                    sig = new SweepFreqW1Signal();
                    strExName = " W1";
                    strUnit = "°";
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQW2:
                    sig = new SweepFreqW2Signal();
                    strExName = " W2";
                    strUnit = "°";
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQV:
                    sig = new SweepFreqVSignal();
                    strExName = " V"; 
                    // The V result takes its unit from the response source, or an empty unit when
                    // no response is given.
                    strUnit = respondSignal == null ? "" : respondSignal.GetUnit();
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQF:
                    sig = new SweepFreqFSignal();
                    strExName = " F";
                    strUnit = "N";
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQP:
                    sig = new SweepFreqPSignal();
                    strExName = " P";
                    strUnit = "W";
                    break;
                default:
                    break;
            }
            // Both sources are required here; with either one null the signal keeps the name, unit
            // and range it was created with.
            if (respondSignal != null && refSignal != null)
            {
                strName = refSignal.GetName() + "&" + respondSignal.GetName() + strExName;
                sig.ChangeSignalName(strName);
                sig.InitSignal(respondSignal);
                sig.SetUnit(strUnit);
                // bUpdate is false here, so the range is applied whatever the signal's auto-scale
                // flag says.
                this.SetDefaultCoordMaxMin(sig, false);
            }
            // Runs for every created signal, so each one receives the current analysis block size
            // through InitAttriAndHeader.
            this.InitAttriAndHeader(sig);
            base.InitSignal(sig);
            base.AddDesSignal(sig);
            return sig;
        }
        /// <summary>
        /// 设置默认坐标轴
        /// </summary>
        /// <param name="Dessignal">结果信号</param>
        private void SetDefaultCoordMaxMin(Signal Dessignal, bool bUpdate)
        {
            // Ranges are derived from both sources, so nothing changes unless exactly two sources
            // are linked.
            if (this.SourceSignals.Count != 2)
            {
                return;
            }
            // On coordinate-change updates, a signal whose scale is not automatic keeps its
            // current range.
            if (bUpdate && !Dessignal.IsAutoGetScale())
            {
                return;
            }
            int nTypeCode = Dessignal.GetSignalType();
            double xmax = 0;
            double xmin = 0;
            switch (nTypeCode)
            {
                case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQW1:
                    // Phase results come from Math.Atan2 in CalSignal, so their values fall
                    // between -180 and 180 degrees.
                    xmax = 180;
                    xmin = -180;
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQW2:
                    xmax = 180;
                    xmin = -180;
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQV:
                    // V follows the coordinate range of the second (response) source.
                    xmax = SourceSignals[1].GetMaxCoordValue();
                    xmin = SourceSignals[1].GetMinCoordValue();
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQF:
                    // F follows the coordinate range of the first (reference) source.
                    xmax = SourceSignals[0].GetMaxCoordValue();
                    xmin = SourceSignals[0].GetMinCoordValue();
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQP:
                    {
                        // P is bounded by the product of both sources' maxima, rounded to two
                        // decimals and mirrored around zero. For example, maxima 10 and 5 give a
                        // range from -50 to 50.
                        double amplitude = SourceSignals[0].GetMaxCoordValue() * SourceSignals[1].GetMaxCoordValue();
                        xmax = Math.Abs((float)Math.Round(amplitude, 2));
                        xmin = -Math.Abs((float)Math.Round(amplitude, 2));
                    }
                    break;
                default:
                    break;
            }
            // Updates go through UpdateMaxMinCoordValue, and first-time setup goes through
            // ChangeMaxMinValue.
            if (bUpdate)
            {
                Dessignal.UpdateMaxMinCoordValue(xmax, xmin);
            }
            else
            {//根据所生成的扫频信号修改其最大最小值范围
                Dessignal.ChangeMaxMinValue(xmax, xmin);
            }
        }
        /// <summary>
        /// 联接信号
        /// </summary>
        /// <param name="sourcesignals">所用到的信号</param>
        /// <returns></returns>
        public override List<Signal> LinkSignal(params Signal[] sourcesignals)
        {
            // Without sources, the current result list is returned unchanged.
            if (sourcesignals == null || sourcesignals.Length == 0)
            {
                return this.m_DesSignals;
            }
            // The first source is the reference and the second the response. This order decides
            // which source drives the peak search, which feeds V and which ranges F and V follow.
            Signal sourcesignal1 = sourcesignals[0];
            Signal sourcesignal2 = sourcesignals[1];
            base.DelAlgorithm();
            base.AddSourceSignal(sourcesignal1);
            base.AddSourceSignal(sourcesignal2);
            //创建扫频信号
            CreateSweepFreqSignal(sourcesignal1, sourcesignal2, SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQF);
            CreateSweepFreqSignal(sourcesignal1, sourcesignal2, SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQW1);
            CreateSweepFreqSignal(sourcesignal1, sourcesignal2, SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQW2);
            CreateSweepFreqSignal(sourcesignal1, sourcesignal2, SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQV);
            CreateSweepFreqSignal(sourcesignal1, sourcesignal2, SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQP);
            // The five results exist at this point in the order F, W1, W2, V, P, and
            // PrepareAlgModule resets buffers and result data for the current block size.
            this.PrepareAlgModule(false, true);
            // Offline, the signals get status 1 and a new data file is created in the algorithm
            // directory; online, no file is created here.
            if (!m_IsOnLineStatus)
            {
                //处理数据
                base.SetAlgSignalStatus(1);
                CreateOrOpenFile(m_AlgDir, true);
            }
            return this.m_DesSignals;
        }
        /// <summary>
        /// 坐标改变触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void signal_CoordinateChanged(object sender, Algorithm.SignalEventArgs e)
        {
            // Re-derives each result's axis range in update mode after a coordinate change,
            // skipping null entries.
            for (int i = 0; i < this.m_DesSignals.Count; i++)
            {
                Signal signal = m_DesSignals[i];
                if (signal == null)
                {
                    continue;
                }
                this.SetDefaultCoordMaxMin(this.m_DesSignals[i],true);
            }
        }
        private int GetAnalysisBlockSize()
        {
            // Analysis block size, used as the FFT length, the overlap block size and the element
            // count of each saved x and y array.
            return m_SweepFreqParam.m_AnalysisBlockSize;
        }
        private void PrepareAlg()
        {
            // Uses 1000 when no result signal exists yet; otherwise the first result's sample
            // frequency sets up the window.
            float fs = 1000;
            if (m_DesSignals.Count > 0)
            {
                fs = m_DesSignals[0].GetSampleFreq();
            }
            int nAnalysisBlockSize = GetAnalysisBlockSize();
            WindowParam wp = new WindowParam();
            // A Hann window is always used, and CalFFT applies it to every block.
            wp.m_nWinType = WIN_TYPE.WIN_TYPE_HANN;
            m_AddWindow.SetAttribute(wp, nAnalysisBlockSize, fs);
            // The offline and online branches differ only in the third wrap argument given to both
            // overlap buffers, 0 offline and 10 online.
            if (!m_IsOnLineStatus)
            {
                m_SweepFreqDataF.SetWrapInfo(nAnalysisBlockSize, 0, 0);
                m_SweepFreqDataV.SetWrapInfo(nAnalysisBlockSize, 0, 0);
            }
            else
            {
                m_SweepFreqDataF.SetWrapInfo(nAnalysisBlockSize, 0, 10);
                m_SweepFreqDataV.SetWrapInfo(nAnalysisBlockSize, 0, 10);
            }
            // Both buffers, the counter and all result data are cleared so that a new run starts
            // without leftover blocks.
            m_SweepFreqDataF.ReSet();
            m_SweepFreqDataV.ReSet();
            m_CalCount.Reset();
            // Each result is cast to its concrete class to clear its data.
            for (int i = 0; i < this.m_DesSignals.Count; i++)
            {
                int nSignalType = this.m_DesSignals[i].GetSignalType();
                switch (nSignalType)
                {
                    case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQW1:
                        {
                            SweepFreqW1Signal desW1Signal = this.m_DesSignals[i] as SweepFreqW1Signal;
                            desW1Signal.ClearData();
                        }
                        break;
                    case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQW2:
                        {
                            SweepFreqW2Signal desW2Signal = this.m_DesSignals[i] as SweepFreqW2Signal;
                            desW2Signal.ClearData ();
                        }
                        break;
                    case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQV:
                        {
                            SweepFreqVSignal desVSignal = this.m_DesSignals[i] as SweepFreqVSignal;
                            desVSignal.ClearData ();
                        }
                        break;
                    case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQF:
                        {
                            SweepFreqFSignal desFSignal = this.m_DesSignals[i] as SweepFreqFSignal;
                            desFSignal.ClearData ();
                        }
                        break;
                    case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQP:
                        {
                            SweepFreqPSignal desPSignal = this.m_DesSignals[i] as SweepFreqPSignal;
                            desPSignal.ClearData();
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Algorithm buffers are reset first, file data is cleared only when bDelFileData is
            // true, and the base preparation runs last.
            PrepareAlg();
            if (bDelFileData)
            {
                m_DataOperator.ClearData();
            }
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            // Base preparation runs first, then the local buffers and window are reset.
            base.PrepareSample(sampleinfo);
            PrepareAlg();
            // The instance returned by GetSaveDataAlgorithm opens its fast-save mapping with the
            // byte count given in sampleinfo; nothing is opened when that instance is not of this
            // type.
            SweepFreqAlgorithm sweepfreqAlgorithm = base.GetSaveDataAlgorithm(false) as SweepFreqAlgorithm;
            if (sweepfreqAlgorithm != null)
            {
                sweepfreqAlgorithm.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }
        public override void StopSample()
        {
            // The save-data instance adjusts its file length when sampling stops.
            SweepFreqAlgorithm sweepfreqAlgorithm = base.GetSaveDataAlgorithm(false) as SweepFreqAlgorithm;
            if (sweepfreqAlgorithm != null)
            {
                sweepfreqAlgorithm.m_DataOperator.ModifyFileLength();
            }
            // Empty spectra make CalSignal return early until UpdateDataSource allocates them
            // again.
            m_aSpecX1 = new fcomplex[0];
            m_aSpecX2 = new fcomplex[0];
            base.StopSample();
        }
        // 获取算法的属性和头文件
        protected override void InitAttriAndHeader(Signal signal)
        {
            if (signal == null)
            {
                return;
            }
            base.InitAttriAndHeader(signal);
            // Each of the five result types receives the analysis block size after the base setup;
            // any other type gets only the base setup.
            if (SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQF == signal.GetSignalType())
            {
                SweepFreqFSignal sweepFSignal = signal as SweepFreqFSignal;
                sweepFSignal.SetAnalysisBlockSize(m_SweepFreqParam.m_AnalysisBlockSize);
            }
            else if (SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQW1 == signal.GetSignalType())
            {
                SweepFreqW1Signal sweepW1Signal = signal as SweepFreqW1Signal;
                sweepW1Signal.SetAnalysisBlockSize(m_SweepFreqParam.m_AnalysisBlockSize);
            }
            else if (SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQW2 == signal.GetSignalType())
            {
                SweepFreqW2Signal sweepW2Signal = signal as SweepFreqW2Signal;
                sweepW2Signal.SetAnalysisBlockSize(m_SweepFreqParam.m_AnalysisBlockSize);
            }
            else if (SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQV == signal.GetSignalType())
            {
                SweepFreqVSignal sweepVSignal = signal as SweepFreqVSignal;
                sweepVSignal.SetAnalysisBlockSize(m_SweepFreqParam.m_AnalysisBlockSize);
            }
            else if (SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQP == signal.GetSignalType())
            {
                SweepFreqPSignal sweepPSignal = signal as SweepFreqPSignal;
                sweepPSignal.SetAnalysisBlockSize(m_SweepFreqParam.m_AnalysisBlockSize);
            }
        }
        /// <summary>
        /// Stores the new block size in the parameters and in every result, then resets the
        /// parameter signal files through the base. It does not call PrepareAlg, so the window and
        /// overlap buffers keep the old size until the next preparation.
        /// </summary>
        public void SetAnalysisCount(int val)
        {
            m_SweepFreqParam.m_AnalysisBlockSize = val;
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                Signal Dessignal = this.m_DesSignals[i];
                Dessignal.SetAnalysisBlockSize(val);
            }
            base.AllParamSignalFileReset();
        }
        /// <summary>
        /// 改变源信号
        /// </summary>
        /// <param name="signal"></param>
        public void ChangeRefSourceSignal(Signal signal)
        {
            // Replaces the first (reference) source and renames every result to "new reference
            // name&response name" plus its suffix. Nothing happens for a null signal or when no
            // source is linked.
            if (signal == null)
            {
                return;
            }
            if (this.SourceSignals.Count <= 0)
            {
                return;
            }
            // The old reference is removed first, which shifts the response to index 0; inserting
            // the new signal at index 0 moves the response back to index 1.
            base.DeleteSourceSignal(base.SourceSignals[0]);
            this.m_SourceSignals.Insert(0, signal);
            // Renaming needs result signals and a response source; without them only the source is
            // swapped.
            if (this.DesSignals.Count <= 0 || this.SourceSignals.Count <= 1)
            {
                return;
            }
            for (int i = 0; i < this.DesSignals.Count; i++)
            {
                int SignalTypeCode = this.DesSignals[i].GetSignalType();
                string signalExName = "";
                // The suffixes match the ones CreateSweepFreqSignal gives each type.
                switch (SignalTypeCode)
                {
                    case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQF:
                        signalExName = " F";
                        break;
                    case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQV:
                        signalExName = " V";
                        break;
                    case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQW1:
                        signalExName = " W1";
                        break;
                    case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQW2:
                        signalExName = " W2";
                        break;
                    case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQP:
                        signalExName = " P";
                        break;
                    default:
                        break;
                }
                this.DesSignals[i].ChangeSignalName(signal.GetName() + "&" + this.SourceSignals[1].GetName() + signalExName);
            }
        }

        //读取文件头
        private void ReadFileHeader()
        {
            var data = this.m_DataOperator;

            byte[] headerBuffer = null;
            byte[] headerBuffer_t = null;
            // The loop runs once and uses break to leave early when there is no data operator, no
            // result signal or no valid header flag.
            while (true)
            {
                if (data == null)
                {
                    break;
                }

                if (DesSignals.Count == 0)
                {
                    break;
                }

                // The head info is read from the start of the header area, using its marshalled
                // size as the byte count.
                int fileHeadInfoSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(FileHeadInfo));
                headerBuffer = new byte[fileHeadInfoSize];
                data.ReadHeadData(headerBuffer, 0, headerBuffer.Length);
                FileHeadInfo fileHeadInfo = null;
                fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(headerBuffer, 0, headerBuffer.Length, typeof(FileHeadInfo))
                    as FileHeadInfo;
                if (fileHeadInfo == null || !fileHeadInfo.IsFlagCorrect())
                {
                    break;
                }

                // The single stored signal header follows the head info at GetHeadInfoSize and is
                // decoded with the first result's header type.
                headerBuffer_t = new byte[fileHeadInfo.GetSignalHeaderSize()];
                data.ReadHeadData(headerBuffer_t, fileHeadInfo.GetHeadInfoSize(), headerBuffer_t.Length);
                SignalHeader signalHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(headerBuffer_t, 0, headerBuffer_t.Length, this.DesSignals[0].GetHeaderType());
                //根据头文件初始化结果信号
                for (int i = 0; i < DesSignals.Count; i++)
                {
                    // Every result gets its own clone of the shared header with its own signal
                    // type set, because only one signal header is stored for all results.
                    SignalHeader desSignalHeader = signalHeader.Clone();
                    desSignalHeader.m_SignalType = DesSignals[i].GetSignalType();
                    DesSignals[i].SetHeader(desSignalHeader);
                }
                break;
            }
        }
        /// <summary>
        /// 创建或打开文件
        /// </summary>
        /// <param name="strDirectory">文件目录</param>
        /// <param name="bCreate">是否创建</param>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // No file is used online, without results, or when no result stores data.
            if (m_IsOnLineStatus)
            {
                return;
            }
            if (this.DesSignals == null)
            {
                return;
            }
            if (DesSignals.Count == 0)
            {
                return;
            }
            if (!this.IsStore())
            {
                return;
            }
            // Each saved record holds an x and a y float array of the block size, 4 bytes per
            // float. For example, block size 1024 gives 1024 * 4 * 2 = 8192 bytes, the same size
            // CalSignal builds for each record.
            int nBufferLenth = GetAnalysisBlockSize() * 4 * 2;
            m_DataOperator.SetParam(m_SampleDataCollect, nBufferLenth, base.GetInstantBlockSize(), this.GetSampleFreq(), 5, 0);
            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, false, true);
            // A new file gets a fresh header written, and an existing file has its header read
            // back into the results.
            if (bCreate)
            {
                SaveFileHeader(0);
            }
            else
            {
                ReadFileHeader();
            }
            // Every non-null result is given the same data operator.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                Signal Designal = DesSignals[i];
                if (Designal == null)
                {
                    continue;
                }
                DesSignals[i].SetDataOperator(m_DataOperator);
            }
        }

        /// <summary>
        /// 保存文件头
        /// </summary>
        /// <param name="bCorectSaveFlag">是否修正数据标志</param>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (m_DataOperator == null)
            {
                return;
            }
            if (this.DesSignals == null)
            {
                return;
            }
            if (DesSignals.Count == 0)
            {
                return;
            }
            // Only the first result's header is written, as the single signal header of the file.
            Signal signal = DesSignals[0];
            //存储文件头信息
            FileHeadInfo fileHead = new FileHeadInfo();
            // When no result stores data, nothing is written, although the head object has already
            // been built.
            if (!this.IsStore())
            {
                return;
            }
            // Declares one signal header of the first result's marshalled header size and stores
            // bCorectSaveFlag with it.
            fileHead.SetSignalHeaderSize(1, System.Runtime.InteropServices.Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);
            byte[] headerBuffer = ObjectBytesMutualConvert.ObjectToBytes(fileHead);
            // Head info goes at offset 0 and the signal header directly after it, which is the
            // layout ReadFileHeader reads.
            m_DataOperator.WriteHeadData(0, headerBuffer, 0, headerBuffer.Length);
            byte[] signalheaderBuffer = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
            m_DataOperator.WriteHeadData(headerBuffer.Length, signalheaderBuffer, 0, signalheaderBuffer.Length);
        }

        /// <summary>
        /// 关闭文件
        /// </summary>
        public override void CloseFile()
        {
            base.CloseFile();
        }
        /// <summary>
        /// 删除文件
        /// </summary>
        public override void DelAllFile()
        {
            base.DelAllFile();
        }
        /// <summary>
        /// The arguments are not read; if any result stores data a new file is created in the
        /// algorithm directory, and otherwise the file is deleted.
        /// </summary>
        public override void ChangeSaveFileStatus(List<String> lstSignalSerialNumber, bool bSaveFile)
        {
            if (IsStore())
            {
                this.CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {
                m_DataOperator.DelFile();
            }
        }
        /// <summary>
        /// 保存数据到文件中
        /// </summary>
        /// <param name="_type"></param>
        /// <param name="buffer"></param>
        public void SaveDataToFile(int _type, byte[] buffer)
        {
            // Writes through the save-data instance's operator; nothing is saved when that
            // instance is not of this type.
            SweepFreqAlgorithm saveAlgorithm = base.GetSaveDataAlgorithm(false) as SweepFreqAlgorithm;
            int nYData = 0;
            if (saveAlgorithm == null)
            {
                return;
            }
            // Maps the result types to slots 0 to 4 in the order F, W1, W2, V, P. That gives five
            // slots, the same count as the 5 passed to SetParam in CreateOrOpenFile, and any other
            // type falls to slot 0.
            switch (_type)
            {
                case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQF:
                    nYData = 0;
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQW1:
                    nYData = 1;
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQW2:
                    nYData = 2;
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQV:
                    nYData = 3;
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQP:
                    nYData = 4;
                    break;
                default:
                    break;
            }
            saveAlgorithm.m_DataOperator.SaveBlockData(0, buffer, nYData);
        }
        /// <summary>
        /// Removes DC, applies the window and runs the FFT on _aData itself, then copies the
        /// spectrum into aSpec. Returns false on a null block, on an aSpec shorter than the block,
        /// or when any of these steps fails.
        /// </summary>
        private bool CalFFT(float fltSampleFreq, float[] _aData, fcomplex[] aSpec)
        {
            int nAnalysisBlockSize = GetAnalysisBlockSize();
            if (_aData == null)
            {
                return false;
            }
            if (aSpec == null || aSpec.Length < _aData.Length)
            {
                return false;
            }
            if (!CommonFunc.MoveDC(_aData, _aData.Length))
            {
                return false;
            }
            if (!m_AddWindow.window(_aData, _aData.Length))
            {
                return false;
            }
            if (!m_FFT.fft(_aData.Length, _aData))
            {
                return false;
            }
            // A separate count derived from the sample frequency, the block size and 0.1 is set on
            // the FFT before GetSpec fills aSpec.
            int nDiV = FFT.GetSeparateCount(fltSampleFreq, nAnalysisBlockSize, 0.1f);
            m_FFT.SetGeZhiCount(nDiV, true);
            m_FFT.GetSpec(aSpec);
            return true;
        }
        /// <summary>
        /// Returns true as soon as any result signal stores data, and false when there are no
        /// results.
        /// </summary>
        protected bool IsStore()
        {
            for (int i = 0; i < base.DesSignals.Count; i++)
            {
                if (base.DesSignals[i].IsStoreData())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 数据源更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Processing needs results, linked sources, IsExistStatusOn, equal sample frequencies
            // and exactly two sources; any failed check returns silently.
            if (this.m_DesSignals.Count == 0)
            {
                return;
            }
            if (!base.IsExistSourceSignal ())
            {
                return;
            }
            if (!this.IsExistStatusOn())
            {
                return;
            }
            if (!this.IsAllSourceSignalFreqSame())
            {
                return;
            }
            if (this.SourceSignals.Count != 2)
            {
                return;
            }
            try
            {
                int nAnalysisBlockSize = GetAnalysisBlockSize();
                bool bDataChanged = false;
                int nADSourceSignalSerial = 0;
                // Spectra are reallocated at the block size on every call, so CalSignal always
                // reads arrays sized to the current block size.
                m_aSpecX1 = new fcomplex[nAnalysisBlockSize];
                m_aSpecX2 = new fcomplex[nAnalysisBlockSize];
                int x1AmpIndex = 0;
                float x1Amp = 0, x2Amp = 0;
                // Only the first nHalfCount bins are searched for the peak. For example, block
                // size 1024 gives (int)(1024 / 2.56) + 1 = 401 bins.
                int nHalfCount = (int)(nAnalysisBlockSize / 2.56f) + 1;
                bool bAddProcData = false;
                // Gets the synchronized chunk positions of both sources and the serial to read
                // them with; an empty list means there is nothing to process.
                List<DATAPOS> processDataList = m_ProcessData.GetSyncPos(base.SourceSignals, out nADSourceSignalSerial, out bAddProcData);
                if (processDataList.Count == 0)
                {
                    return;
                }
                // Records the end of the last chunk, its start plus its count, before any chunk is
                // read; chunks skipped below are not retried within this call.
                long lastPos = processDataList[processDataList.Count - 1].nTotalDataPos + processDataList[processDataList.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(nADSourceSignalSerial, lastPos);
                for (int index = 0; index < processDataList.Count; index++)
                {
                    float[] x1Data = null;
                    float[] x2Data = null;
                    float[] temp = null;
                    // Both sources are read at the same serial, position and count.
                    long xdataLength = this.SourceSignals[0].ReadSerialDataFromBuffer(nADSourceSignalSerial, processDataList[index].nTotalDataPos, processDataList[index].nPerDataCount, ref x1Data, ref temp, false);
                    long vdataLenth = this.SourceSignals[1].ReadSerialDataFromBuffer(nADSourceSignalSerial, processDataList[index].nTotalDataPos, processDataList[index].nPerDataCount, ref x2Data, ref temp, false);
                    // A chunk is skipped when the two reads differ in length or return fewer
                    // values than requested.
                    if (xdataLength != vdataLenth)
                    {
                        continue;
                    }
                    if (vdataLenth != processDataList[index].nPerDataCount)
                    {
                        continue;
                    }
                    // Both overlap buffers get the same position and length; the response call
                    // uses x1Data.Length, which equals the response length after the checks above.
                    int nBlockCountF = m_SweepFreqDataF.FillData(processDataList[index].nTotalDataPos, x1Data, x1Data.Length, 0);
                    int nBlockCountV = m_SweepFreqDataV.FillData(processDataList[index].nTotalDataPos, x2Data, x1Data.Length, 0);
                    // Unequal block counts mean the two buffers are out of step, so none of this
                    // chunk's blocks are processed.
                    if (nBlockCountF != nBlockCountV)
                    {
                        continue;
                    }
                    bDataChanged = true;
                    // Save indexes start at the reference buffer's start block and advance by one
                    // with each block.
                    int nSaveBlockIndex = m_SweepFreqDataF.GetStartBlockIndex();
                    List<float[]> blockDataF = m_SweepFreqDataF.GetProcessBlockData();
                    List<float[]> blockDataV = m_SweepFreqDataV.GetProcessBlockData();
                    for (int nBlock = 0; nBlock < nBlockCountV; nBlock++, nSaveBlockIndex++)
                    {
                        float[] x1Block = blockDataF[nBlock];
                        float[] x1AmpData = new float[nHalfCount];
                        // The reference block's spectrum goes into m_aSpecX1, and a failing FFT
                        // skips this block.
                        if (!this.CalFFT(this.SourceSignals[0].GetSampleFreq(), x1Block, m_aSpecX1))
                        {
                            continue;
                        }
                        // GetAmple writes amplitudes into x1Block, and its first nHalfCount values
                        // are then copied for the peak search.
                        m_FFT.GetAmple(x1Block);
                        for (int k = 0; k < nHalfCount; k++)
                        {
                            x1AmpData[k] = x1Block[k];
                        }
                        // The reference's largest amplitude and its bin index define the frequency
                        // point of this block.
                        x1AmpIndex = ObdeVio.ExtFun.GetMax(x1AmpData, out x1Amp);
                        float[] x2Block = blockDataV[nBlock];
                        float[] x2AmpData = new float[nHalfCount];
                        // The response uses the first source's sample frequency, which equals its
                        // own after the frequency check above.
                        if (!this.CalFFT(this.SourceSignals[0].GetSampleFreq(), x2Block, m_aSpecX2))
                        {
                            continue;
                        }
                        m_FFT.GetAmple(x2Block);
                        for (int k = 0; k < nHalfCount; k++)
                        {
                            x2AmpData[k] = x2Block[k];
                        }
                        // The response amplitude is taken at the reference's peak bin, not at the
                        // response's own peak.
                        x2Amp = x2AmpData[x1AmpIndex];
                        // Must follow both CalFFT calls, because CalSignal reads both shared
                        // spectrum fields at x1AmpIndex.
                        CalSignal(x1AmpIndex, x1Amp, x2Amp, nSaveBlockIndex);
                    }
                }
                // Listeners are notified once per call, after all chunks, and only if at least one
                // chunk passed the checks.
                if (bDataChanged)
                {
                    for (int i = 0; i < this.m_DesSignals.Count; i++)
                    {
                        this.m_DesSignals[i].FireDataChangedEvent(false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with its stack trace and is not rethrown.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
        }
        /// <summary>
        /// Turns the two spectra at one bin into the five result values and writes them as block
        /// nSaveBlockIndex of each result. W1 and W2 get the phases, F and V the amplitudes and P
        /// the power.
        /// </summary>
        public void CalSignal(int x1AmpIndex, float x1Amp, float x2Amp, int nSaveBlockIndex)
        {
            int nAnalysisBlockSize = GetAnalysisBlockSize();
            // Empty spectra, as StopSample leaves them, stop the write.
            if (m_aSpecX1.Length == 0 || m_aSpecX2.Length == 0)
            {
                return;
            }
            fcomplex tempSpecX11 = m_aSpecX1[x1AmpIndex];
            double phaseX1 = Math.Atan2(tempSpecX11.im, tempSpecX11.re);
            // Math.Atan2 returns radians from -π to π, which become degrees from -180 to 180 here.
            double phaseDegX1 = phaseX1 / Math.PI * 180;

            fcomplex tempSpecX22 = m_aSpecX2[x1AmpIndex];
            double phaseX22 = Math.Atan2(tempSpecX22.im, tempSpecX22.re);
            double phaseDegX2 = phaseX22 / Math.PI * 180;
            double ampV = Math.Abs(x2Amp);
            double amp = Math.Abs(x1Amp);
            // Power is the product of both amplitudes and the cosine of the phase difference. For
            // example, amplitudes 2 and 3 with a 60 degree difference give 2 * 3 * 0.5 = 3.
            double power = amp * ampV * Math.Cos(phaseX1 - phaseX22);

            // Byte size of one float array of the analysis block size.
            int nBlockSize = 4 * nAnalysisBlockSize;
            float[] ydata = null, xdata = null;
            byte[] saveBuffer = null;
            for (int i = 0; i < this.m_DesSignals.Count; i++)
            {
                // Each result gets a fresh buffer that holds the x bytes followed by the y bytes.
                saveBuffer = new byte[nBlockSize * 2];
                int signalTypeCode = this.m_DesSignals[i].GetSignalType();
                switch (signalTypeCode)
                {
                    case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQW1:
                        SweepFreqW1Signal sweepW1Signal = this.m_DesSignals[i] as SweepFreqW1Signal;
                        // SetData places the value at the peak bin, and the result's x and y
                        // arrays are then saved to its buffer at the block index.
                        sweepW1Signal.SetData(x1AmpIndex, phaseDegX1);
                        xdata = sweepW1Signal.GetXdata();
                        ydata = sweepW1Signal.GetYdata();
                        sweepW1Signal.SaveBlockDataToBuffer(nSaveBlockIndex, nAnalysisBlockSize, ydata, xdata, false, false);
                        break;
                    case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQW2:
                        SweepFreqW2Signal sweepW2Signal = this.m_DesSignals[i] as SweepFreqW2Signal;
                        sweepW2Signal.SetData(x1AmpIndex, phaseDegX2);
                        xdata = sweepW2Signal.GetXdata();
                        ydata = sweepW2Signal.GetYdata();
                        sweepW2Signal.SaveBlockDataToBuffer(nSaveBlockIndex, nAnalysisBlockSize, ydata, xdata, false, false);
                        break;
                    case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQV:
                        SweepFreqVSignal vSignal = this.m_DesSignals[i] as SweepFreqVSignal;
                        vSignal.SetData(x1AmpIndex, ampV);
                        xdata = vSignal.GetXdata();
                        ydata = vSignal.GetYdata();
                        vSignal.SaveBlockDataToBuffer(nSaveBlockIndex, nAnalysisBlockSize, ydata, xdata, false, false);
                        break;
                    case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQF:
                        SweepFreqFSignal sweepFSingnal = this.m_DesSignals[i] as SweepFreqFSignal;
                        sweepFSingnal.SetData(x1AmpIndex, amp);
                        ydata = sweepFSingnal.GetYdata();
                        xdata = sweepFSingnal.GetXdata();
                        sweepFSingnal.SaveBlockDataToBuffer(nSaveBlockIndex, nAnalysisBlockSize, ydata, xdata, false, false);
                        break;
                    case SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQP:
                        SweepFreqPSignal pSignal = (this.m_DesSignals[i] as SweepFreqPSignal);
                        pSignal.SetData(x1AmpIndex, power);
                        xdata = pSignal.GetXdata();
                        ydata = pSignal.GetYdata();
                        pSignal.SaveBlockDataToBuffer(nSaveBlockIndex, nAnalysisBlockSize, ydata, xdata, false, false);
                        break;
                    default:
                        break;
                }
                // When any result stores data, x fills the first half of the buffer and y the
                // second half, and the record is saved into the slot for this result type.
                if (this.IsStore())
                {
                    Buffer.BlockCopy(xdata, 0, saveBuffer, 0, nBlockSize);
                    Buffer.BlockCopy(ydata, 0, saveBuffer, nBlockSize, nBlockSize);
                    SaveDataToFile(signalTypeCode, saveBuffer);
                }
                saveBuffer = null;            
            }
        }
        #endregion
    }
}
