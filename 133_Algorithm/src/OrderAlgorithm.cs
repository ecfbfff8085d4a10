/*
 * Computes order-analysis results for one linked input signal and publishes them through four
 * output signals: order resampling, order spectrum, Bode and cycle FFT. LinkSourceSignal creates
 * the outputs. Each finished intermediate result passed to CalData is then run through
 * RefreshSignal, which does a DC-removed FFT of the resampled block, takes its amplitudes, builds
 * the Bode buffer, and runs a separate windowed cycle FFT on TmpDealFFTDataBuffer. Results go into
 * the output signals' buffers and, when any output stores data, into four SourceDataOperator files
 * named by a GUID plus a suffix, written through the algorithm that GetSaveDataAlgorithm returns.
 * The orderPositions list is handed to every output by reference, so clearing or refilling it is
 * seen by all of them at once. Most parameter setters write one value into OrderParam and then
 * call ResetOrderAlgorithm.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 需要阶次使用的算法
    /// </summary>
    public class OrderAlgorithm : DHAlgorithm
    {
        #region 变量

        /// <summary>
        /// 重采样数据文件操作对象
        /// </summary>
        private SourceDataOperator resamplingOperator = new SourceDataOperator();

        /// <summary>
        /// A fresh GUID per instance names the resampling file. SaveAlgorithm writes it out and
        /// LoadDHAlgorithm and Clone carry it over, so a loaded or cloned algorithm finds the same
        /// file again instead of a new one.
        /// </summary>
        private string resamplingFileName = Guid.NewGuid().ToString();


        /// <summary>
        /// FFT数据文件操作对象
        /// </summary>
        private SourceDataOperator fftOperator = new SourceDataOperator();
        /// <summary>
        /// GUID-based name of the single file shared by the order spectrum and Bode outputs, since
        /// both signals are bound to fftOperator. It is created with the Bode suffix.
        /// </summary>
        private string fftFileName = Guid.NewGuid().ToString();


        /// <summary>
        /// 参考通道转速数据操作对象
        /// </summary>
        private SourceDataOperator canSpeedOperator = new SourceDataOperator();

        /// <summary>
        /// GUID-based name of the file that holds one 8-byte OrderPostion record per processed
        /// block. ReadPosition rebuilds orderPositions from it whenever existing files are opened.
        /// </summary>
        private string canSpeedFileName = Guid.NewGuid().ToString();

        /// <summary>
        /// Cycle FFT 数据文件操作对象
        /// </summary>
        private SourceDataOperator cycleFFTOperator = new SourceDataOperator();
        /// <summary>
        /// GUID-based name of the cycle FFT file. Its records are sized for AnalysisBlockSize * 2
        /// floats in CreateOrOpenFile.
        /// </summary>
        private string cycleFFTFileName = Guid.NewGuid().ToString();

        /// <summary>
        /// Bode文件后缀
        /// </summary>
        private string bodefileSuffix = ".bode";

        /// <summary>
        /// 重采样文件后缀
        /// </summary>
        private string resamplefilesuffix = ".resample";

        /// <summary>
        /// 转速文件后缀
        /// </summary>
        private string speedfilesuffix = ".spid";

        /// <summary>
        /// Cycle FFT文件后缀
        /// </summary>
        private string cycleFFTfilesuffix = ".cycleFFT";

        /// <summary>
        /// 存储转速文件数据中的位置信息
        /// </summary>
        private List<OrderPostion> orderPositions = new List<OrderPostion>();

        /// <summary>
        /// Cycle Order结果
        /// </summary>
        private fcomplex[] m_aSpec = new fcomplex[0];

        /// <summary>
        /// 加窗类
        /// </summary>
        private AddWindow m_AddWindow = new AddWindow();


        /// <summary>
        /// 重采样数据缓冲区
        /// </summary>
        public float[] TmpDataBuffer = new float[1024];
        /// <summary>
        /// Cycle fft数据缓冲区
        /// </summary>
        public float[] TmpDealFFTDataBuffer = new float[1024];

        /// <summary>
        /// fft数据缓冲区
        /// </summary>
        protected fcomplex[] m_FFTData = new fcomplex[1024];
        /// <summary>
        /// 阶次数据缓冲区
        /// </summary>
        protected float[] m_OrderData = new float[1024];
        /// <summary>
        /// 存储fft算法的临时缓冲区
        /// </summary>
        protected float[] m_OrderTmpData = new float[1024];
        /// <summary>
        /// Bode缓冲区
        /// </summary>
        protected float[] m_BodeData = new float[1028];



        /// <summary>
        /// fft算法类
        /// </summary>
        private FFT m_FFT = new FFT();
        /// <summary>
        /// cycle fft算法类
        /// </summary>
        private FFT m_CycleFFT = new FFT();

        /// <summary>
        /// Index of the next block to store. PrepareSample and PrepareAlgModule reset it to 0, and
        /// CalData uses it as the record index for signal buffers and files, incrementing it after
        /// each finished result is handed to RefreshSignal.
        /// </summary>
        private int m_nBlockIndex;

        /// <summary>
        /// Backing field of OrderParam. The setters below, CreateOrOpenFile and InitAttriAndHeader
        /// dereference it without a null check, so parameters must be assigned before any of them
        /// runs.
        /// </summary>
        private OrderAlgorithmParam orderParam;

        private bool pause;

        /// <summary>
        /// The four cached outputs start null and are filled lazily by the matching private
        /// properties from DesSignals. LinkSourceSignal nulls them again so the next access looks
        /// up the newly created outputs.
        /// </summary>
        private OrderResamplingSignal resampSignal;

        private OrderSpectrumSignal fftSignal;

        private OrderBodeSignal bodeSignal;

        private OrderCycleFFTSignal cycleFFTSignal;
        #endregion

        #region 构造函数
        /// <summary>
        /// Registers the four output types this algorithm produces and gives every file operator
        /// the same head size before any file is created or opened.
        /// </summary>
        public OrderAlgorithm()
        {
            m_AlgorithmType = OrderDefine.AlgorithmType;

            m_ExistSignalTypes.Add(SignalType.ORDERRESAMPLING);
            m_ExistSignalTypes.Add(SignalType.ORDERFFTSPECTRUM);
            m_ExistSignalTypes.Add(SignalType.ORDERBODE);
            m_ExistSignalTypes.Add(SignalType.ORDERCYCLEFFT);

            // The head size is set once here and never changed, so SaveHeader and ReadHeader work
            // inside this region of each file.
            resamplingOperator.SetFileHeadSize(4096);
            fftOperator.SetFileHeadSize(4096);
            canSpeedOperator.SetFileHeadSize(4096);
            cycleFFTOperator.SetFileHeadSize(4096);
        }
        #endregion

        #region 参数
        /// <summary>
        /// A plain get/set with no checks. Clone assigns a copy through it, while
        /// CreateOrderCycleFFTSignal and ResetOrderAlgorithm hand this same instance to the cycle
        /// FFT output.
        /// </summary>
        public OrderAlgorithmParam OrderParam
        {
            get 
            {
                return orderParam;
            }
            set 
            {
                orderParam = value; 
            }
        }

        /// <summary>
        /// Existing KEYPHASE sources are removed before the check, so passing null or a signal of
        /// another type leaves the algorithm with no key phase source and skips the reset.
        /// </summary>
        internal void SetPhaseSignal(Signal signal)
        {
            RemoveSignal(SignalType.KEYPHASE);
            if (signal == null || signal.GetSignalType() != SignalType.KEYPHASE)
            {
                return;
            }

            AddSourceSignal(signal);
            ResetOrderAlgorithm();
        }

        /// <summary>
        /// FindAll builds a separate list of matches first, so DeleteSourceSignal can change
        /// SourceSignals while this loop runs. Null entries are skipped.
        /// </summary>
        private void RemoveSignal(int signalType)
        {
            List<Signal> signalList = this.SourceSignals.FindAll(item => item.GetSignalType() == signalType);

            for (int i = 0; i < signalList.Count; i++)
            {
                if (signalList[i] == null)
                {
                    continue;
                }

                DeleteSourceSignal(signalList[i]);
            }
        }

        /// <summary>
        /// Returns the first source that is neither composite nor key phase, or null when only
        /// those kinds are linked. ChangeGetCoordStatus and signal_CoordinateChanged take their
        /// coordinate range from this signal.
        /// </summary>
        private Signal GetSerialSourceSignal()
        {
            for (int i = 0; i < this.SourceSignals.Count; i++)
            {
                if (SourceSignals[i].GetSignalType() != SignalType.COMPOSITESIGNAL
                    && SourceSignals[i].GetSignalType() != SignalType.KEYPHASE)
                {
                    return SourceSignals[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Same pattern as SetPhaseSignal, applied to the COMPOSITESIGNAL source.
        /// </summary>
        internal void SetCanvSignal(Signal signal)
        {
            RemoveSignal(SignalType.COMPOSITESIGNAL);
            if (signal == null || signal.GetSignalType() != SignalType.COMPOSITESIGNAL)
            {
                return;
            }

            AddSourceSignal(signal);
            ResetOrderAlgorithm();
        }

        /// <summary>
        /// This and the setters that follow store one value into OrderParam and then call
        /// ResetOrderAlgorithm, so the signal files are reset and the cycle FFT output is pointed
        /// at OrderParam again.
        /// </summary>
        internal void SetCanSpeedStatus(SpeedStatus canSpeedStatus)
        {
            OrderParam.CanSpeedStatus = canSpeedStatus;
            ResetOrderAlgorithm();
        }

        internal void SetCanSpeedSpan(int canSpeedSpan)
        {
            OrderParam.CanSpeedSpan = canSpeedSpan;
            ResetOrderAlgorithm();
        }

        internal void SetCanUpLimit(int canUpLimit)
        {
            OrderParam.CanUpLimit = canUpLimit;
            ResetOrderAlgorithm();
        }

        internal void SetCanDownLimit(int canDownLimit)
        {
            OrderParam.CanDownLimit = canDownLimit;
            ResetOrderAlgorithm();
        }

        internal void SetIsCanAnalysis(bool isCanAnalysis)
        {
            OrderParam.IsCanAnalysis = isCanAnalysis;
            ResetOrderAlgorithm();
        }

        internal void SetIsTimeAnalysis(bool isTimeAnalysis)
        {
            OrderParam.IsTimeAnalysis = isTimeAnalysis;
            ResetOrderAlgorithm();
        }

        internal void SetOrderUpLimit(int orderUpLimit)
        {
            OrderParam.OrderUpLimit = orderUpLimit;
            ResetOrderAlgorithm();
        }

        internal void SetOrderResolution(int orderResolution)
        {
            OrderParam.OrderResolution = orderResolution;

            ResetOrderAlgorithm();
        }

        internal void SetTimeSpan(float timeSpan)
        {
            OrderParam.TimeSpan = timeSpan;

            ResetOrderAlgorithm();
        }

        internal void SetIsCanValue(bool isCanValue)
        {
            OrderParam.IsUseVirtualRenneliaValue = isCanValue;
            ResetOrderAlgorithm();
        }

        /// <summary>
        /// Routes through SetSpeedNormal, which writes CanValue a second time, so CanValue and
        /// SpeedNormal always end up equal and the speed limits are recomputed.
        /// </summary>
        internal void SetCanValue(int canValue)
        {
            OrderParam.CanValue = canValue;

            SetSpeedNormal(canValue);
        }

        /// <summary>
        /// Keeps CanUpLimit = SpeedNormal + SpeedFluctuant and CanDownLimit = SpeedLow. For
        /// example, SpeedNormal 3000, SpeedFluctuant 500 and SpeedLow 600 give limits 600 to 3500.
        /// </summary>
        internal void SetSpeedNormal(int speedNormal)
        {
            OrderParam.SpeedNormal = speedNormal;
            OrderParam.CanValue = speedNormal;

            OrderParam.CanUpLimit = OrderParam.SpeedNormal + OrderParam.SpeedFluctuant;
            OrderParam.CanDownLimit = OrderParam.SpeedLow;
            ResetOrderAlgorithm();
        }

        /// <summary>
        /// Recomputes both limits the same way as SetSpeedNormal and also widens the Bode output's
        /// range to match the new top speed.
        /// </summary>
        internal void SetSpeedFluctuant(int speedFluctuant)
        {
            OrderParam.SpeedFluctuant = speedFluctuant;

            OrderParam.CanUpLimit = OrderParam.SpeedNormal + OrderParam.SpeedFluctuant;
            OrderParam.CanDownLimit = OrderParam.SpeedLow;
            if (this.bodeSignal != null)
            {
                // The Bode maximum is set 20% above the top speed: 3000 + 500 = 3500, times 1.2,
                // gives 4200. The current minimum is kept.
                float max = (OrderParam.SpeedNormal + OrderParam.SpeedFluctuant) * 1.2f;
                bodeSignal.ChangeMaxMinValue(max, bodeSignal.GetMinCoordValue());
            }
            ResetOrderAlgorithm();
        }

        /// <summary>
        /// Only CanDownLimit depends on SpeedLow, so CanUpLimit is left unchanged here.
        /// </summary>
        internal void SetSpeedLow(int speedLow)
        {
            OrderParam.SpeedLow = speedLow;
            OrderParam.CanDownLimit = speedLow;
            ResetOrderAlgorithm();
        }

        /// <summary>
        /// Besides OrderParam, each cycle FFT output gets the new block size. The as-cast skips any
        /// output whose type code matches but whose class is not OrderCycleFFTSignal.
        /// </summary>
        internal void SetAnalysisBlockSize(int analysisBlockSize)
        {
            this.OrderParam.AnalysisBlockSize = analysisBlockSize;

            foreach (Signal desSignal in this.m_DesSignals)
            {
                int signalType = desSignal.GetSignalType();
                if (signalType == SignalType.ORDERCYCLEFFT)
                {
                    OrderCycleFFTSignal fftSignal = desSignal as OrderCycleFFTSignal;
                    if (fftSignal != null)
                    {
                        fftSignal.SetAnalysisBlockSize(analysisBlockSize);
                    }
                }
            }

            ResetOrderAlgorithm();
        }

        /// <summary>
        /// GeZhi is mirrored into each cycle FFT header as m_fltGeZhi. In DealCycleFFT a nonzero
        /// value turns on DC removal and is passed to GetSeparateCount and SetGeZhiCount.
        /// </summary>
        internal void SetGeZhi(float fltGeZhi)
        {
            this.OrderParam.GeZhi = fltGeZhi;

            foreach (Signal desSignal in this.m_DesSignals)
            {
                int signalType = desSignal.GetSignalType();
                if (signalType == SignalType.ORDERCYCLEFFT)
                {
                    OrderCycleFFTSignal fftSignal = desSignal as OrderCycleFFTSignal;
                    if (fftSignal != null)
                    {
                        fftSignal.GetFFTHeader().m_fltGeZhi = fltGeZhi;
                    }
                }
            }

            ResetOrderAlgorithm();
        }

        /// <summary>
        /// The window type is written in three places, OrderParam and each cycle FFT header and
        /// attribute, so they agree. m_AddWindow only picks the change up at the next
        /// PrepareAlgModule.
        /// </summary>
        internal void SetWindowType(WIN_TYPE winType)
        {
            this.OrderParam.m_WindowParam.m_nWinType = winType;

            foreach (Signal desSignal in this.m_DesSignals)
            {
                int signalType = desSignal.GetSignalType();
                if (signalType == SignalType.ORDERCYCLEFFT)
                {
                    OrderCycleFFTSignal fftSignal = desSignal as OrderCycleFFTSignal;
                    if (fftSignal != null)
                    {
                        fftSignal.GetFFTHeader().m_WindowParam.m_nWinType = winType;
                        fftSignal.GetFFTAttri().m_FFTAlgParam.m_WindowParam.m_nWinType = winType;
                    }
                }
            }

            ResetOrderAlgorithm();
        }

        /// <summary>
        /// The spectrum type goes into the cycle FFT attribute and header. SaveDataToSignal later
        /// passes OrderParam.SpectrumType to Spectrum.CalSpectrum.
        /// </summary>
        internal void SetSpectrumType(int nSpectrumType)
        {
            this.OrderParam.SpectrumType = nSpectrumType;

            foreach (Signal desSignal in this.m_DesSignals)
            {
                int signalType = desSignal.GetSignalType();
                if (signalType == SignalType.ORDERCYCLEFFT)
                {
                    OrderCycleFFTSignal fftSignal = desSignal as OrderCycleFFTSignal;
                    if (fftSignal != null)
                    {
                        fftSignal.GetFFTAttri().m_FFTAlgParam.m_nSpectrumType = nSpectrumType;
                        fftSignal.GetFFTHeader().m_nSpectrumType = nSpectrumType;
                    }
                }
            }

            ResetOrderAlgorithm();
        }

        /// <summary>
        /// The file reset comes first, then the cycle FFT output is pointed at OrderParam, because
        /// Clone gave it a separate copy. CycleFFTSignal is dereferenced here without a null check,
        /// so the cycle FFT output must already exist.
        /// </summary>
        private void ResetOrderAlgorithm()
        {
            AllParamSignalFileReset();
            CycleFFTSignal.OrderParam = this.OrderParam;
        }

        internal string AlgName { get; set; }
        #endregion
        /// <summary>
        /// 暂停状态
        /// </summary>
        internal bool Pause
        {
            get { return pause; }
            set { pause = value; }
        }

        #region 保存、加载方法
        /// <summary>
        /// 保存算法参数
        /// </summary>
        /// <param name="node"></param>
        public override void SaveAlgorithm(XmlElement node)
        {
            // Writes the four file names and four suffixes under an OrderAlgorithmParam child,
            // then the parameters, then the base data. LoadDHAlgorithm reads back by the same
            // element names, so they must stay in step.
            XmlElement rootNode = node.OwnerDocument.CreateElement("OrderAlgorithmParam");
            node.AppendChild(rootNode);
            ObdeVio.ExtFun.AddChild(rootNode, "ResampFileName", resamplingFileName);
            ObdeVio.ExtFun.AddChild(rootNode, "FftFileName", fftFileName);
            ObdeVio.ExtFun.AddChild(rootNode, "CanSpeedFileName", canSpeedFileName);
            ObdeVio.ExtFun.AddChild(rootNode, "CycleFFTFileName", cycleFFTFileName);
            ObdeVio.ExtFun.AddChild(rootNode, "FileSuffix", bodefileSuffix);
            ObdeVio.ExtFun.AddChild(rootNode, "Resamplesuffix", resamplefilesuffix);
            ObdeVio.ExtFun.AddChild(rootNode, "SpeedSuffix", speedfilesuffix);
            ObdeVio.ExtFun.AddChild(rootNode, "CycleFFTSuffix", cycleFFTfilesuffix);

            this.OrderParam.Save(rootNode);
            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// 加载算法参数
        /// </summary>
        /// <param name="node"></param>
        /// <param name="bNew"></param>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bRealTime)
        {
            // Without an OrderAlgorithmParam element, the constructor's fresh GUID names and
            // default suffixes stay in place. Parameters load before the names, and the base load
            // runs last with the names already set.
            XmlNode rootNode = node.SelectSingleNode("OrderAlgorithmParam");
            if (rootNode != null)
            {
                this.OrderParam.Load(rootNode);

                ExtFun.GetValue(rootNode, "ResampFileName", ref resamplingFileName);
                ExtFun.GetValue(rootNode, "FftFileName", ref fftFileName);
                ExtFun.GetValue(rootNode, "CanSpeedFileName", ref canSpeedFileName);
                ExtFun.GetValue(rootNode, "CycleFFTFileName", ref cycleFFTFileName);
                ExtFun.GetValue(rootNode, "FileSuffix", ref bodefileSuffix);
                ExtFun.GetValue(rootNode, "Resamplesuffix", ref resamplefilesuffix);
                ExtFun.GetValue(rootNode, "SpeedSuffix", ref speedfilesuffix);
                ExtFun.GetValue(rootNode, "CycleFFTSuffix", ref cycleFFTfilesuffix);
            }

            base.LoadDHAlgorithm(node, strDirectory, bNew, bRealTime);
        }
        #endregion

        #region IAlgorithm 成员
        /// <summary>
        /// 克隆算法
        /// </summary>
        /// <param name="cloneParentGroup">父分组</param>
        /// <param name="passparam">克隆参数</param>
        /// <param name="strDirectory">保存目录</param>
        /// <param name="bNew">是否新创建</param>
        /// <returns>克隆的算法</returns>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The base clone creates the instance. File names and suffixes are copied, so the
            // clone addresses the same data files in strDirectory, and it gets its own parameters
            // from OrderParam.Clone().
            OrderAlgorithm result = (OrderAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);

            result.resamplingFileName = resamplingFileName;
            result.fftFileName = fftFileName;
            result.canSpeedFileName = canSpeedFileName;
            result.cycleFFTFileName = cycleFFTFileName;
            result.bodefileSuffix = bodefileSuffix;
            result.speedfilesuffix = speedfilesuffix;
            result.resamplefilesuffix = resamplefilesuffix;
            result.cycleFFTfilesuffix = cycleFFTfilesuffix;
            result.OrderParam = this.OrderParam.Clone();

            // PrepareAlgModule resets the clone's block index, positions and buffers.
            // CreateOrOpenFile then creates new files when bNew is true, or opens the existing
            // ones and reloads positions through ReadPosition when it is false.
            result.PrepareAlgModule(false, true);

            result.CreateOrOpenFile(strDirectory, bNew);

            // 更新列表数据引用
            result.ResampSignal.PositionList = result.orderPositions;
            // Every output shares the clone's single position list, so positions read or added
            // later are seen by all four.
            result.BodeSignal.PositionList = result.orderPositions;
            result.FFTSignal.PositionList = result.orderPositions;
            result.CycleFFTSignal.PositionList = result.orderPositions;
            // The cycle FFT output receives yet another copy of the parameters, separate from
            // result.OrderParam, until a later ResetOrderAlgorithm points it at result.OrderParam.
            result.CycleFFTSignal.OrderParam = this.OrderParam.Clone();

            // The outputs are bound to the clone's own operators. As in the Create methods, the
            // Bode and order spectrum outputs share fftOperator.
            result.ResampSignal.SetDataOperator(result.resamplingOperator);
            result.BodeSignal.SetDataOperator(result.fftOperator);
            result.FFTSignal.SetDataOperator(result.fftOperator);
            result.CycleFFTSignal.SetDataOperator(result.cycleFFTOperator);

            return result;
        }

        /// <summary>
        /// 克隆之后替换算法中的源信号
        /// </summary>
        /// <param name="dictionary">旧的信号和新的信号映射关系</param>
        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {
            // Before the base swaps the source signals, the new serial numbers of the composite
            // and key phase sources are recorded in OrderParam. Sources missing from the
            // dictionary keep their old settings. PrepareAlgModule then resets the block index,
            // positions and buffers.
            string key;
            string newKey;

            //刷新回放通道配置，新的信号的更换
            foreach (Signal sourceSignal in m_SourceSignals)
            {
                key = sourceSignal.GetSerialNumber();
                if (!dictionary.ContainsKey(key))
                {
                    continue;
                }

                newKey = dictionary[key].GetSerialNumber();
                if (sourceSignal.GetSignalType() == SignalType.COMPOSITESIGNAL)
                {
                    this.OrderParam.CanvSignal = newKey;
                    continue;
                }

                if (sourceSignal.GetSignalType() == SignalType.KEYPHASE)
                {
                    this.OrderParam.PhaseSignal = newKey;
                }
            }

            base.ReplaceSourceSignalAfterClone(dictionary);

            PrepareAlgModule(false, true);
        }

        /// <summary>
        /// Defers entirely to the base implementation.
        /// </summary>
        public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials, List<Signal> signals, ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look, sourceTimeAnalysis, desTimeAnalysis);
        }
        #endregion

        #region 信号数据改变处理

        protected override void signal_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
        {
            string strSignalSerial = e.strData;
            Signal sourceSignal = e.datachangesignal;

            string strOldSignalSerial = sourceSignal.GetSerialNumber();
        }
        #endregion

        #region 函数
        /// <summary>
        /// 关联输入信号并创建输出信号
        /// </summary>
        /// <param name="sourcesignal">输入信号</param>
        public void LinkSourceSignal(Signal sourcesignal)
        {
            // A null or invalid source changes nothing. Otherwise DelAlgorithm runs first and the
            // cached outputs are nulled, so the getters search DesSignals again for the four
            // outputs created below.
            if (sourcesignal == null
                || !sourcesignal.IsSignalValid())
            {
                return;
            }

            DelAlgorithm();

            this.resampSignal = null;
            this.fftSignal = null;
            this.bodeSignal = null;
            this.cycleFFTSignal = null;

            AddSourceSignal(sourcesignal);

            // Each Create method registers its output through AddDesSignal, binds the output's
            // file operator and hands it the shared position list.
            CreateOrderResampleSignal(sourcesignal);
            CreateOrderFFTSignal(sourcesignal);
            CreateOrderBodeSignal(sourcesignal);
            CreateOrderCycleFFTSignal(sourcesignal);

            PrepareAlgModule(false, true);

            // Only offline: the signal status is set to 0 and fresh files are created in m_AlgDir.
            // CreateFile also returns early when online, so nothing is written in that state.
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(0);
                this.CreateOrOpenFile(m_AlgDir, true);
            }
        }

        /// <summary>
        /// 创建Signal
        /// </summary>
        /// <typeparam name="T">目标信号类型</typeparam>
        /// <param name="inputSignal">源信号</param>
        /// <param name="signalType">目标信号类型</param>
        /// <returns>创建的指定类型的目标信号</returns>
        private T CreateSignal<T>(Signal inputSignal, int signalType) where T : Signal, new()
        {
            // Builds an output of type T. It chooses a name suffix from signalType, initialises
            // the output from the input, names it after the input or after a matching TORQUEDEG
            // signal, and seeds its range. It then fills the order attributes and header and
            // registers the output. With a null input only the last steps run, so name and range
            // stay at T's defaults.
            T result = new T();
            string strOutputSignalName = string.Empty;
            string strInputSignalName = string.Empty;

            // An unknown signalType leaves the suffix empty, so the output would carry the input's
            // name unchanged.
            switch (signalType)
            {
                case SignalType.ORDERRESAMPLING:
                    strOutputSignalName = "_Resampling";
                    break;
                case SignalType.ORDERFFTSPECTRUM:
                    strOutputSignalName = "_Order";
                    break;
                case SignalType.ORDERBODE:
                    strOutputSignalName = "_Bode";
                    break;
                case SignalType.ORDERCYCLEFFT:
                    strOutputSignalName = "_CycleFFT";
                    break;
            }

            //处理源信号参数
            if (inputSignal != null)
            {
                result.InitSignal(inputSignal);
                // A ROTATIONDEG input that a TORQUEDEG signal was derived from lends that signal's
                // name, otherwise the input's own name is used. For example, an input named A with
                // ORDERBODE gives A_Bode. FindTorqueDeg runs twice here, once to test and once to
                // read the name.
                if (inputSignal.GetSignalType() == SignalType.ROTATIONDEG && FindTorqueDeg(inputSignal) != null)
                {
                    result.ChangeSignalName(FindTorqueDeg(inputSignal).GetName() + strOutputSignalName);
                }
                else
                {
                    result.ChangeSignalName(inputSignal.GetName() + strOutputSignalName);
                }

                // Only outputs set to fetch their scale automatically copy the input range. The
                // order spectrum keeps the input maximum with a floor of 0, and the others take
                // both ends.
                if (result.IsAutoGetScale())
                {
                    switch (signalType)
                    {
                        case SignalType.ORDERRESAMPLING:
                            result.UpdateMaxMinCoordValue(inputSignal.GetMaxCoordValue(), inputSignal.GetMinCoordValue());
                            break;
                        case SignalType.ORDERFFTSPECTRUM:
                            result.UpdateMaxMinCoordValue(inputSignal.GetMaxCoordValue(), 0);
                            break;
                        case SignalType.ORDERBODE:
                            result.UpdateMaxMinCoordValue(inputSignal.GetMaxCoordValue(), inputSignal.GetMinCoordValue());
                            break;
                        case SignalType.ORDERCYCLEFFT:
                            result.UpdateMaxMinCoordValue(inputSignal.GetMaxCoordValue(), inputSignal.GetMinCoordValue());
                            break;
                    }
                }
            }

            //处理目标信号参数
            InitAttriAndHeader(result);

            // The output must be in DesSignals for the lazy getters, IsStore and
            // signal_CoordinateChanged to see it.
            base.InitSignal(result);

            base.AddDesSignal(result);

            return result;
        }

        /// <summary>
        /// Searches the online TORQUEDEG signals for the first one whose first source has the same
        /// serial number as the given signal, returning it or null. Each candidate is read through
        /// index 0 of its sources, so every candidate must have at least one source.
        /// </summary>
        private Signal FindTorqueDeg(Signal sourceSingal)
        {
            Signal sSignal = null;
            List<Signal> listSignal = new List<Signal>();

            List<int> types = new List<int> { SignalType.TORQUEDEG };
            this.m_OnlineSignalQuery.FindSignal(types, ref listSignal, true, false);

            for (int i = 0; i < listSignal.Count; i++)
            {
                if (listSignal[i].GetSourceSignals()[0].GetSerialNumber() == sourceSingal.GetSerialNumber())
                {
                    sSignal = listSignal[i];
                    break;
                }
            }
            return sSignal;
        }

        /// <summary>
        /// 修改输出信号自动获取量程状态
        /// </summary>
        /// <param name="signal">输出信号</param>
        /// <param name="bAutoGetScale">是否自动获取量程</param>
        public override void ChangeGetCoordStatus(Signal signal, bool bAutoGetScale)
        {
            // Ignores signals that are not outputs of this algorithm. Turning auto scale on copies
            // the range from GetSerialSourceSignal at once, with the same 0 floor for the order
            // spectrum. Turning it off keeps the current range, and nothing changes when no data
            // source is linked.
            if (!IsExistDesSignal(signal))
            {
                return;
            }

            signal.GetAttri().m_IsAutoGetScale = bAutoGetScale;

            if (bAutoGetScale)
            {
                Signal source = GetSerialSourceSignal();
                if (source != null)
                {
                    switch (signal.GetSignalType())
                    {
                        case SignalType.ORDERFFTSPECTRUM:
                            signal.ChangeMaxMinValue(source.GetMaxCoordValue(), 0);
                            break;
                        default:
                            signal.ChangeMaxMinValue(source.GetMaxCoordValue(), source.GetMinCoordValue());
                            break;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 坐标范围变化
        /// </summary>
        /// <param name="sender">发送对象</param>
        /// <param name="e">参数</param>
        protected override void signal_CoordinateChanged(object sender, SignalEventArgs e)
        {
            // Only a range change on the source picked by GetSerialSourceSignal propagates.
            // Changes on the composite or key phase sources return here, and outputs with auto
            // scale off keep their ranges.
            Signal sourceSignal = GetSerialSourceSignal();
            if (e.datachangesignal != sourceSignal)
            {
                return;
            }

            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                if (!m_DesSignals[i].IsAutoGetScale())
                {
                    continue;
                }

                switch (m_DesSignals[i].GetSignalType())
                {
                    case SignalType.ORDERFFTSPECTRUM:
                        m_DesSignals[i].ChangeMaxMinValue(sourceSignal.GetMaxCoordValue(), 0);
                        break;
                    default:
                        m_DesSignals[i].ChangeMaxMinValue(sourceSignal.GetMaxCoordValue(), sourceSignal.GetMinCoordValue());
                        break;
                }
            }
        }

        #region 创建输出信号

        /// <summary>
        /// Each creator binds its output to a file operator and hands it the shared orderPositions
        /// list, so a position added in SaveData is visible to every output at once.
        /// </summary>
        private OrderResamplingSignal CreateOrderResampleSignal(Signal sourcesignal)
        {
            OrderResamplingSignal resampleSignal = this.CreateSignal<OrderResamplingSignal>(sourcesignal, SignalType.ORDERRESAMPLING);
            resampleSignal.SetDataOperator(this.resamplingOperator);
            resampleSignal.PositionList = orderPositions;

            return resampleSignal;
        }

        private OrderSpectrumSignal CreateOrderFFTSignal(Signal sourcesignal)
        {
            OrderSpectrumSignal fftSignal = this.CreateSignal<OrderSpectrumSignal>(sourcesignal, SignalType.ORDERFFTSPECTRUM);
            fftSignal.SetDataOperator(this.fftOperator);
            fftSignal.PositionList = orderPositions;
            return fftSignal;
        }

        private OrderBodeSignal CreateOrderBodeSignal(Signal sourcesignal)
        {
            OrderBodeSignal bodeSignal = this.CreateSignal<OrderBodeSignal>(sourcesignal, SignalType.ORDERBODE);
            // The Bode output reuses fftOperator, so Bode and order spectrum read one file. Each
            // record there holds the interleaved re/im values plus four extra floats, as laid out
            // by DealBode and CreateOrOpenFile.
            bodeSignal.SetDataOperator(this.fftOperator);
            bodeSignal.PositionList = orderPositions;
            return bodeSignal;
        }

        private OrderCycleFFTSignal CreateOrderCycleFFTSignal(Signal sourcesignal)
        {
            OrderCycleFFTSignal cycleFFTSignal = this.CreateSignal<OrderCycleFFTSignal>(sourcesignal, SignalType.ORDERCYCLEFFT);
            cycleFFTSignal.SetDataOperator(this.cycleFFTOperator);
            cycleFFTSignal.PositionList = orderPositions;
            // The cycle FFT output shares this OrderParam instance. Its range is then fixed at 0
            // to 10000, replacing any range CreateSignal copied from the input.
            cycleFFTSignal.OrderParam = this.OrderParam;

            cycleFFTSignal.SetMaxMinCoordValue(10000, 0);
            return cycleFFTSignal;
        }

        /// <summary>
        /// Creates an output without an input signal, so name and range stay at their defaults.
        /// Unknown types return null without creating anything.
        /// </summary>
        public override Signal CreateSignal(int signalType)
        {
            Signal result = null;

            switch (signalType)
            {
                case SignalType.ORDERRESAMPLING:
                    result = CreateOrderResampleSignal(null);
                    break;
                case SignalType.ORDERFFTSPECTRUM:
                    result = CreateOrderFFTSignal(null);
                    break;
                case SignalType.ORDERBODE:
                    result = CreateOrderBodeSignal(null);
                    break;
                case SignalType.ORDERCYCLEFFT:
                    result = CreateOrderCycleFFTSignal(null);
                    break;
            }
            return result;
        }
        #endregion

        #region 读取转速文件信息
        /// <summary>
        /// Rebuilds orderPositions from the speed file, turning each 8-byte record into an
        /// OrderPostion until ReadStatData returns nothing. The list is cleared first even when
        /// there is no operator, and since it is shared, every output sees the reloaded positions.
        /// </summary>
        private void ReadPosition()
        {
            orderPositions.Clear();

            //读取通道文件信息
            if (canSpeedOperator != null)
            {
                int nReadDataLength = 0;
                int nReadElementCount = 8;
                byte[] aData;

                // The post-increment makes the first read record 0 and moves the index forward
                // after every call, including the last one that returns nothing.
                while (canSpeedOperator.ReadStatData(0, nReadDataLength++, 1, out aData) > 0)
                {
                    OrderPostion position = (OrderPostion)ObjectBytesMutualConvert.BytesToObject(aData, 0, nReadElementCount, typeof(OrderPostion));

                    orderPositions.Add(position);
                }
            }
        }
        #endregion

        /// <summary>
        /// 停止在线采样，删除数据文件垃圾数据
        /// </summary>
        public override void StopSample()
        {
            // Trims the four data files of the algorithm that holds the saved data, which
            // GetSaveDataAlgorithm may resolve to another OrderAlgorithm, before the base stop
            // runs.
            OrderAlgorithm saveAlgorithm = GetSaveDataAlgorithm(false) as OrderAlgorithm;

            if (saveAlgorithm != null)
            {
                saveAlgorithm.resamplingOperator.ModifyFileLength();
                saveAlgorithm.fftOperator.ModifyFileLength();
                saveAlgorithm.canSpeedOperator.ModifyFileLength();
                saveAlgorithm.cycleFFTOperator.ModifyFileLength();
            }

            base.StopSample();
        }

        public override int GetFileOperatorCount()
        {
            return 3;
        }

        #region 计算
        /// <summary>
        /// 准备采样，设置算法参数
        /// </summary>
        /// <param name="sampleinfo">采样信息</param>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            // After the base call, buffers are resized, positions cleared and the block index
            // reset, so the first stored result goes to record 0.
            base.PrepareSample(sampleinfo);

            if (this.DesSignals.Count > 0)
            {
                float fltSampleFreq = this.DesSignals[0].GetSampleFreq();
                var IsOnLine = this.m_IsOnLineStatus;
            }

            CreateTmpDataBuffer();

            orderPositions.Clear();

            this.m_nBlockIndex = 0;

            // KeyPhaseValidTime is read from the ValidKeyPhaseTime query value in milliseconds and
            // stored in seconds, so 500 becomes 0.5. TryParse sets validValue to 0 on failure,
            // which is why 500 is assigned again in that case.
            if (OrderParam != null && this.m_Query != null)
            {
                float validValue = 500;
                string validKeyPhase = this.m_Query.GetDataValue("ValidKeyPhaseTime");
                if (!float.TryParse(validKeyPhase, out validValue))
                {
                    validValue = 500;
                }
                this.OrderParam.KeyPhaseValidTime = validValue / 1000;
            }

            // The algorithm that saves the data opens its four files for fast writing, using the
            // mapping size from sampleinfo.
            OrderAlgorithm orderAlrorithm = this.GetSaveDataAlgorithm(false) as OrderAlgorithm;

            if (orderAlrorithm != null)
            {
                orderAlrorithm.resamplingOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                orderAlrorithm.fftOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                orderAlrorithm.canSpeedOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                orderAlrorithm.cycleFFTOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }

            (m_ParentGroup as OrderGroup).WriteProduceOrderResultTime();
            // Records that order results exist by writing 1 under IsExistOrder. The line above
            // casts m_ParentGroup to OrderGroup without a check, so the parent must be an
            // OrderGroup.
            m_Query.WriteDataValue("IsExistOrder", "1");
        }

        /// <summary>
        /// 创建数据缓冲区
        /// </summary>
        private void CreateTmpDataBuffer()
        {
            if (OrderParam != null)
            {
                // The order buffers are OrderResolution * OrderUpLimit * 2 long and the cycle FFT
                // buffer AnalysisBlockSize long; each is reallocated only when its length changes.
                int BufferSize = OrderParam.OrderResolution * OrderParam.OrderUpLimit * 2;

                // For example, OrderResolution 32 and OrderUpLimit 16 give 1024 entries for
                // m_FFTData, m_OrderData and m_OrderTmpData, and 2052 for m_BodeData.
                // TmpDataBuffer is not resized here, and RefreshSignal returns without work when
                // it is shorter than one block.
                if (m_FFTData.Length != BufferSize)
                {
                    m_FFTData = new fcomplex[BufferSize];
                }

                if (m_OrderData.Length != BufferSize)
                {
                    m_OrderData = new float[BufferSize];
                }


                if (m_OrderTmpData.Length != BufferSize)
                {
                    m_OrderTmpData = new float[BufferSize];
                }

                // The Bode buffer holds one re/im pair per FFT bin followed by four more floats.
                // DealBode writes its energy root into the first of those extra slots.
                if (m_BodeData.Length != BufferSize * 2 + 4)
                {
                    m_BodeData = new float[BufferSize * 2 + 4];
                }

                if (TmpDealFFTDataBuffer.Length != OrderParam.AnalysisBlockSize)
                {
                    TmpDealFFTDataBuffer = new float[OrderParam.AnalysisBlockSize];
                }
            }
        }

        /// <summary>
        /// 初始化输出信号属性
        /// </summary>
        /// <param name="signal">输出信号</param>
        protected override void InitAttriAndHeader(Signal signal)
        {
            // Only signals whose header is an OrderBodeHeader and whose attribute is an
            // OrderSignalAttri are changed, and the rest are left untouched. The speed limits and
            // order settings are mirrored into both, listeners are notified, and the analysis
            // block size becomes OrderUpLimit * OrderResolution * 2, the same length as the order
            // buffers.
            var header = signal.GetHeader() as OrderBodeHeader;

            var bodeAttri = signal.GetAttri() as OrderSignalAttri;

            if (header == null || bodeAttri == null)
            {
                return;
            }

            bodeAttri.OrderUpLimit = OrderParam.OrderUpLimit;
            bodeAttri.OrderCycleCount = OrderParam.OrderResolution;
            bodeAttri.StartCanSpeed = OrderParam.CanDownLimit;
            bodeAttri.EndCanSpeed = OrderParam.CanUpLimit;
            bodeAttri.CanSpeedStatus = (int)OrderParam.CanSpeedStatus;

            header.OrderCycleCount = OrderParam.OrderResolution;
            header.orderUpLimit = OrderParam.OrderUpLimit;
            header.startSpeed = OrderParam.CanDownLimit;
            header.endSpeed = OrderParam.CanUpLimit;

            signal.FireSampleParamChange();
            signal.SetAnalysisBlockSize(bodeAttri.OrderUpLimit * bodeAttri.OrderCycleCount * 2);
        }

        /// <summary>
        /// 准备计算方法
        /// </summary>
        /// <param name="bDelFileData">是否将文件置为空</param>
        /// <param name="bResetSignal">是否重置信号</param>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Resets the block index, optionally empties all four files, clears positions and
            // resizes buffers. It then sets up the window from OrderParam with the first output's
            // sample rate, or 1000 when there are no outputs yet. The base runs last.
            this.m_nBlockIndex = 0;

            if (bDelFileData)
            {
                resamplingOperator.ClearData();
                fftOperator.ClearData();
                canSpeedOperator.ClearData();
                cycleFFTOperator.ClearData();
            }

            if (this.DesSignals.Count > 0)
            {
                float fltSampleFreq = this.DesSignals[0].GetSampleFreq();
                var IsOnLine = this.m_IsOnLineStatus;
            }

            orderPositions.Clear();

            CreateTmpDataBuffer();

            if (orderParam != null)
            {
                float fltSampleFreq = 1000;

                if (this.m_DesSignals.Count != 0)
                {
                    fltSampleFreq = this.m_DesSignals[0].GetSampleFreq();
                }

                m_AddWindow.SetAttribute(orderParam.m_WindowParam, orderParam.AnalysisBlockSize, fltSampleFreq);
            }

            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        /// <summary>
        /// Defers entirely to the base implementation.
        /// </summary>
        public override void GetMinContinueDataCount(ref int nBlockSize)
        {
            base.GetMinContinueDataCount(ref nBlockSize);
        }
        #endregion

        #region 成员变量

        /// <summary>
        /// 获取输出阶次重采样信号
        /// </summary>
        private OrderResamplingSignal ResampSignal
        {
            // Finds the first resampling output in DesSignals and caches it. While none exists the
            // result stays null and the search repeats on each access. The three getters below
            // follow the same pattern for their types.
            get
            {
                if (this.resampSignal == null)
                {
                    resampSignal = DesSignals.Find(signal => signal.GetSignalType() == SignalType.ORDERRESAMPLING) as OrderResamplingSignal;
                }
                return resampSignal;
            }
        }

        /// <summary>
        /// 获取输出阶次FFT
        /// </summary>
        private OrderSpectrumSignal FFTSignal
        {
            get
            {
                if (this.fftSignal == null)
                {
                    fftSignal = DesSignals.Find(signal => signal.GetSignalType() == SignalType.ORDERFFTSPECTRUM) as OrderSpectrumSignal;
                }

                return fftSignal;
            }
        }

        /// <summary>
        /// 获取输出阶次Bode信号
        /// </summary>
        private OrderBodeSignal BodeSignal
        {
            get
            {
                if (this.bodeSignal == null)
                {
                    bodeSignal = DesSignals.Find(signal => signal.GetSignalType() == SignalType.ORDERBODE) as OrderBodeSignal;
                }

                return bodeSignal;
            }
        }

        /// <summary>
        /// Cycle FFT 信号
        /// </summary>
        private OrderCycleFFTSignal CycleFFTSignal
        {
            get
            {
                if (this.cycleFFTSignal == null)
                {
                    cycleFFTSignal = DesSignals.Find(signal => signal.GetSignalType() == SignalType.ORDERCYCLEFFT) as OrderCycleFFTSignal;
                }

                return cycleFFTSignal;
            }
        }

        #endregion

        #region 创建文件
        /// <summary>
        /// 关闭文件
        /// </summary>
        public override void CloseFile()
        {
            // The base files close first, then each of the four data files.
            base.CloseFile();

            if (resamplingOperator != null)
            {
                resamplingOperator.CloseFile();
            }

            if (fftOperator != null)
            {
                fftOperator.CloseFile();
            }

            if (canSpeedOperator != null)
            {
                canSpeedOperator.CloseFile();
            }

            if (cycleFFTOperator != null)
            {
                cycleFFTOperator.CloseFile();
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        public override void DelAllFile()
        {
            //删除文件
            if (resamplingOperator != null)
            {
                // The four data files are deleted through their operators before the base call
                // further down runs.
                resamplingOperator.DelFile();
            }

            if (fftOperator != null)
            {
                fftOperator.DelFile();
            }

            if (canSpeedOperator != null)
            {
                canSpeedOperator.DelFile();
            }

            if (cycleFFTOperator != null)
            {
                cycleFFTOperator.DelFile();
            }

            //删除算法目录
            base.DelAllFile();
        }

        /// <summary>
        /// 创建或打开文件
        /// </summary>
        /// <param name="strDirectory">算法所在目录</param>
        /// <param name="bCreate">是否创建文件，false代表打开文件</param>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // Record sizes are resampling nCount floats, Bode and spectrum nCount * 2 + 4 floats,
            // speed 8 bytes, and cycle FFT AnalysisBlockSize * 2 floats. nCount is 0 when either
            // limit is 0. For example, 16 and 32 give nCount 1024, so 4096 bytes per resampling
            // record and 8208 per Bode record. Only the resampling and Bode files get a signal
            // header.
            int nCount = OrderParam.OrderUpLimit == 0 || OrderParam.OrderResolution == 0 ? 0 : OrderParam.OrderUpLimit * OrderParam.OrderResolution * 2;

            //创建重采样文件
            CreateFile(resamplingOperator, strDirectory, resamplingFileName, resamplefilesuffix,
                sizeof(float) * nCount, bCreate, ResampSignal);
            //创建阶次FFT文件
            CreateFile(fftOperator, strDirectory, fftFileName, bodefileSuffix,
                sizeof(float) * (nCount * 2 + 4), bCreate, BodeSignal);
            //创建转速文件
            CreateFile(canSpeedOperator, strDirectory, canSpeedFileName, speedfilesuffix, 8, bCreate);
            //创建Cycle FFT文件
            CreateFile(cycleFFTOperator, strDirectory, cycleFFTFileName, cycleFFTfilesuffix,
                sizeof(float) * orderParam.AnalysisBlockSize * 2, bCreate);
            //读取文件
            if (bCreate == false)
            {
                // Only when existing files are opened are positions reloaded, so the outputs can
                // see earlier blocks.
                ReadPosition();
            }
        }

        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            // The first output's store flag decides for all four files: they are either created
            // fresh in m_AlgDir or deleted. With no outputs they are deleted.
            base.ChangeSaveFileStatus(lstSignalSerialNumber, bSaveFile);

            //如果算法存储状态是开启，同时输入有opf文件，算法创建数据文件，否则，删除算法的数据文件
            if (this.DesSignals.Count != 0
              && this.DesSignals[0].IsStoreData())
            {
                CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {
                DelAllFile();
            }
        }

        /// <summary>
        /// 创建或打开数据文件
        /// </summary>
        /// <param name="dataOperator">数据文件操作类</param>
        /// <param name="strDir">文件目录</param>
        /// <param name="fileName">文件名称（不含后缀）</param>
        /// <param name="strSuffix">文件后缀</param>
        /// <param name="dataByteSize">每条数据的大小(使用字节作为单位)</param>
        /// <param name="bCreate">true表示创建文件，false表示打开文件</param>
        /// <param name="signal">考虑到由算法创建的signal可能为null，可以为null。</param>
        private void CreateFile(SourceDataOperator dataOperator, string strDir, string fileName, string strSuffix,
            int dataByteSize, bool bCreate, Signal signal = null)
        {
            //判断是否需要对算法生成信号进行存储
            //在线实时计算和分析不需要存储
            if (m_IsOnLineStatus || string.IsNullOrEmpty(strDir))
            {
                return;
            }

            // With no signal given, as for the speed and cycle FFT files, the file is always
            // handled. With a signal, its IsStoreData flag decides whether the file is touched at
            // all.
            bool bIsStoreData = true;

            if (signal != null)
            {
                bIsStoreData = signal.IsStoreData();
            }

            if (!bIsStoreData)
            {
                return;
            }

            //设置数据操作对象的值
            dataOperator.SetParam(m_SampleDataCollect, dataByteSize, this.GetInstantBlockSize(), this.GetSampleFreq(), 1, 0);
            // The file is created when bCreate is true and opened otherwise. A new file then gets
            // the signal header written into its head, and an opened one has that header read back
            // into the signal.
            dataOperator.OpenFile(strDir, fileName, strSuffix, bCreate, false, true);

            if (signal != null)
            {
                if (bCreate)
                {
                    SaveHeader(signal, dataOperator, 0);
                }
                else
                {
                    ReadHeader(signal, dataOperator);
                }
            }
        }

        /// <summary>
        /// 保存文件头
        /// </summary>
        /// <param name="signal">输出信号</param>
        /// <param name="dataOperator">数据文件操作类</param>
        private void SaveHeader(Signal signal, SourceDataOperator dataOperator, int bCorectSaveFlag)
        {
            //在线采样时信号不存储
            if (m_IsOnLineStatus)
            {
                return;
            }

            if (signal == null)
            {
                return;
            }

            if (!signal.IsStoreData())
            {
                return;
            }

            // Head layout is a FileHeadInfo block at offset 0 describing one signal header of the
            // marshalled size of the signal's header type, followed directly by that header's
            // bytes. ReadHeader expects exactly this layout.
            FileHeadInfo fileHeader = new FileHeadInfo();

            // CreateFile always passes 0 as the flag argument here.
            fileHeader.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);

            byte[] fileHeadInfo = ObjectBytesMutualConvert.ObjectToBytes(fileHeader);

            dataOperator.WriteHeadData(0, fileHeadInfo, 0, fileHeadInfo.Length);

            byte[] signalHeaderInfo = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());

            dataOperator.WriteHeadData(fileHeadInfo.Length, signalHeaderInfo, 0, signalHeaderInfo.Length);
        }

        /// <summary>
        /// 读取文件头
        /// </summary>
        /// <param name="signal">输出信号</param>
        /// <param name="dataOperator">数据文件操作类</param>
        private void ReadHeader(Signal signal, SourceDataOperator dataOperator)
        {
            //在线采样时信号不存储
            if (m_IsOnLineStatus)
            {
                return;
            }

            if (signal == null)
            {
                return;
            }

            if (!signal.IsStoreData())
            {
                return;
            }
            FileHeadInfo fileHeader = new FileHeadInfo();

            // The FileHeadInfo block is read from the start of the head. A short read, or a block
            // that fails IsFlagCorrect, leaves the signal's current header in place.
            int headSize = Marshal.SizeOf(typeof(FileHeadInfo));

            byte[] head = new byte[headSize];

            int nReadSize = dataOperator.ReadHeadData(head, 0, head.Length);

            if (nReadSize != headSize)
            {
                return;
            }

            fileHeader = ObjectBytesMutualConvert.BytesToObject(head, 0, head.Length, fileHeader.GetType()) as FileHeadInfo;

            if (fileHeader != null && fileHeader.IsFlagCorrect())
            {
                byte[] signalHeader = new byte[fileHeader.GetSignalHeaderSize()];

                // The signal header is read from just after the FileHeadInfo block and replaces
                // the signal's header only when all of its bytes were read.
                nReadSize = dataOperator.ReadHeadData(signalHeader, fileHeader.GetHeadInfoSize(), signalHeader.Length);

                if (nReadSize != signalHeader.Length)
                {
                    return;
                }

                SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(signalHeader, 0, signalHeader.Length, signal.GetHeaderType());

                signal.SetHeader(header);
            }
        }

        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Data changes from signals that OrderAlgorithmHelper does not accept are dropped, and
            // the rest go to the parent OrderGroup.
            if (!OrderAlgorithmHelper.ValidationSignalType(args.datachangesignal))
            {
                return;
            }

            (m_ParentGroup as OrderGroup).UpdateDataSource(sender, args);
        }
        #endregion

        /// <summary>
        /// 计算数据结果
        /// </summary>
        /// <param name="result">计算中间结果件</param>
        public void CalData(OrderMiddleParam result)
        {
            // Only a result at DealFinish with data is stored, at index m_nBlockIndex, after which
            // the index advances. Earlier steps and empty results leave the index unchanged.
            if (result.DealStep == OrderDealStep.DealFinish && result.SerialDataCount > 0)
            {
                RefreshSignal(m_nBlockIndex, result);

                m_nBlockIndex++;
            }
        }

        /// <summary>
        /// 触发Event
        /// </summary>
        public void FireEvent()
        {
            // Notifies all four outputs. Each property is used without a null check, so all four
            // outputs must exist.
            this.ResampSignal.FireDataChangedEvent(false);
            this.FFTSignal.FireDataChangedEvent(false);

            this.BodeSignal.FireDataChangedEvent(false);
            this.CycleFFTSignal.FireDataChangedEvent(false);
        }

        /// <summary>
        /// Asks the parent OrderGroup to send its results and records when order results were
        /// produced. The parent must be an OrderGroup for either call.
        /// </summary>
        public void SendResultData()
        {
            (m_ParentGroup as OrderGroup).FireSendResultData();
            (m_ParentGroup as OrderGroup).WriteProduceOrderResultTime();
        }

        /// <summary>
        /// Proceeds only when the block length equals OrderResolution * OrderUpLimit * 2, the order
        /// buffers have that length and TmpDataBuffer is at least that long. For 32 and 16 that is
        /// 1024 floats. After the cycle FFT, the steps run in order: FFT of the resampled data,
        /// amplitudes into m_OrderData from m_FFT's state, Bode values from m_FFTData, then
        /// SaveData.
        /// </summary>
        private void RefreshSignal(int nBlockIndex, OrderMiddleParam resultParam)
        {
            int nDataCount = OrderParam.OrderResolution * OrderParam.OrderUpLimit * 2;

            int nSerialDataCount = resultParam.SerialDataCount;

            // When this check fails nothing is stored, but CalData still advances the block index.
            if (ResampSignal == null
                || TmpDataBuffer == null
                || m_FFTData.Length != nDataCount
                || m_OrderData.Length != nDataCount
                || nSerialDataCount != nDataCount
                || nSerialDataCount > TmpDataBuffer.Length)
            {
                return;
            }

            // The cycle FFT runs only when a source exists, using the first source's sample rate.
            // DealCycleFFT transforms TmpDealFFTDataBuffer in place, GetAmple then overwrites it
            // with amplitudes, and CalSpectrum processes them with spectrum type 0.
            if (SourceSignals.Count > 0)
            {
                var fltSampleFreq = SourceSignals[0].GetSampleFreq();
                DealCycleFFT(fltSampleFreq, TmpDealFFTDataBuffer);
                m_CycleFFT.GetAmple(TmpDealFFTDataBuffer);
                Spectrum.CalSpectrum(0, TmpDealFFTDataBuffer, this.orderParam.AnalysisBlockSize, 0, fltSampleFreq, (int)this.orderParam.m_WindowParam.m_nWinType);
            }

            // 计算FFT结果
            DealFFT(TmpDataBuffer, nDataCount);

            // 计算阶次解析结果
            m_FFT.GetAmple(m_OrderData);

            //计算bode进相结果
            DealBode(m_FFTData);

            //保存数据
            SaveData(nBlockIndex, nDataCount, TmpDataBuffer, m_OrderData, m_BodeData, m_aSpec, resultParam);
        }

        /// <summary>
        /// 执行 Cycle FFT
        /// </summary>
        /// <param name="fltSampleFreq"></param>
        /// <param name="_aData"></param>
        private bool DealCycleFFT(float fltSampleFreq, float[] _aData)
        {
            //采样样本数 / (最大转速 / 60) / 阶比分辨率
            var nAnalysisBlockSize = (int)fltSampleFreq * 60 / orderParam.CanUpLimit * orderParam.OrderResolution;

            // This limit is the samples per revolution at CanUpLimit times OrderResolution. For
            // example, 10240 Hz, CanUpLimit 6000 and OrderResolution 32 give 614400 / 6000 = 102
            // in integer division, times 32 = 3264. An AnalysisBlockSize of 4096 therefore returns
            // false before anything is computed.
            if (orderParam.AnalysisBlockSize > nAnalysisBlockSize)
                return false;

            // m_aSpec is reallocated on every call with AnalysisBlockSize entries.
            // TmpDealFFTDataBuffer gets that same length from CreateTmpDataBuffer, so the length
            // check below passes in that case.
            m_aSpec = new fcomplex[orderParam.AnalysisBlockSize];

            if (_aData == null
                || m_aSpec == null
                || m_aSpec.Length < _aData.Length)
            {
                return false;
            }

            // DC removal runs only for a nonzero GeZhi. Windowing with the m_AddWindow set up in
            // PrepareAlgModule and an in-place FFT follow, and any failing step returns false.
            if (OrderParam.GeZhi != 0
                && CommonFunc.MoveDC(_aData, _aData.Length) == false)
            {
                return false;
            }

            if (m_AddWindow.window(_aData, _aData.Length) == false)
            {
                return false;
            }

            if (m_CycleFFT.fft(_aData.Length, _aData) == false)
            {
                return false;
            }

            // GeZhi also decides the separation count passed to SetGeZhiCount before GetSpec
            // copies the complex spectrum into m_aSpec.
            int nSeparate = FFT.GetSeparateCount(fltSampleFreq, orderParam.AnalysisBlockSize, OrderParam.GeZhi);
            m_CycleFFT.SetGeZhiCount(nSeparate, OrderParam.GeZhi != 0);
            m_CycleFFT.GetSpec(m_aSpec);

            return true;
        }

        /// <summary>
        /// 计算FFT结果
        /// </summary>
        /// <param name="resamplingData">重采样数据</param>
        /// <param name="nAnalysisBlockSize">重采样数据的长度</param>
        private void DealFFT(float[] resamplingData, int nAnalysisBlockSize)
        {
            //计算fft
            System.Buffer.BlockCopy(resamplingData, 0, m_OrderTmpData, 0, nAnalysisBlockSize * sizeof(float));
            // Works on a copy in m_OrderTmpData, so TmpDataBuffer keeps the resampled data that
            // SaveData stores. The complex spectrum goes to m_FFTData for DealBode, and m_FFT
            // keeps the state that GetAmple reads next in RefreshSignal.
            CommonFunc.MoveDC(m_OrderTmpData, nAnalysisBlockSize);
            m_FFT.fft(nAnalysisBlockSize, m_OrderTmpData);
            m_FFT.GetSpec(m_FFTData);
        }

        /// <summary>
        /// 计算bode进相结果
        /// </summary>
        /// <param name="fftData">FFt计算结果</param>
        private void DealBode(fcomplex[] fftData)
        {
            // Interleaves re and im into m_BodeData. With 1024 bins that fills slots 0 to 2047,
            // slot 2048 then gets the square root of the power summed over bins 0 to 511, and
            // slots 2049 to 2051 are left as they were.
            for (int i = 0; i < fftData.Length; i++)
            {
                m_BodeData[i * 2] = fftData[i].re;
                m_BodeData[i * 2 + 1] = fftData[i].im;
            }

            // 计算前半部分频谱的能量和
            var dblSum = 0.0;
            for (int i = 0; i < fftData.Length / 2; i++)
            {
                dblSum = dblSum + fftData[i].im * fftData[i].im + fftData[i].re * fftData[i].re;
            }

            m_BodeData[fftData.Length * 2] = (float)System.Math.Sqrt(dblSum);
        }


        /// <summary>
        /// 保存算法计算结果
        /// </summary>
        /// <param name="nBlockIndex">存储数据的起始位置，文件中的第nBlockIndex条件数据</param>
        /// <param name="blockSize">数据条数</param>
        /// <param name="resampData">重采样信号数据</param>
        /// <param name="fftData">FFT信号数据</param>
        /// <param name="fcomplexData">fcomplex数据</param>
        /// <param name="cycleFFTData">Cycle FFT 分析结果</param>
        /// <param name="resultParam">转速信息</param>
        private void SaveData(int nBlockIndex, int blockSize, float[] resampData, float[] fftData, float[] fcomplexData, fcomplex[] cycleFFTData, OrderMiddleParam resultParam)
        {
            //将转速信息转化位用于保存到文件的数据格式
            OrderPostion newPosition = ConvertPositionToPosition(resultParam);

            // The position joins the shared list before any output is updated, so all outputs see
            // this block's position. Files are written only when at least one output stores data.
            orderPositions.Add(newPosition);

            SaveDataToSignal(blockSize, resampData, fftData, fcomplexData, cycleFFTData, resultParam, nBlockIndex);

            if (IsStore())
            {
                SaveDataToFile(blockSize, resampData, fcomplexData, cycleFFTData, resultParam, nBlockIndex);
            }
        }

        private void SaveDataToSignal(int blockSize, float[] resampData, float[] fftData, float[] fcomplexData, fcomplex[] cycleFFTData, OrderMiddleParam resultParam, int nBlockIndex)
        {
            // When the resampling output hands back a buffer pair about to be dropped and its x
            // array has blockSize entries, those arrays are reused and the data is copied into the
            // old buffer, with true as the last argument. Otherwise new x values are computed and
            // resampData is passed as is, with false. The x values come from EffectiveSpeedValue.
            if (ResampSignal != null)
            {
                float[] aDestResampled = null;
                float[] oldResampled = null;

                if (
                    ResampSignal.GetAndRemoveWillInvalidBlockData(blockSize, out oldResampled, out aDestResampled)
                    && aDestResampled.Length == blockSize)
                {
                    ResampSignal.GetXData(resultParam.EffectiveSpeedValue, 0, blockSize, ref aDestResampled);
                    Buffer.BlockCopy(resampData, 0, oldResampled, 0, blockSize * sizeof(float));
                    this.ResampSignal.SaveBlockDataToBuffer(nBlockIndex, blockSize, oldResampled, aDestResampled,
                        false, true);
                }
                else
                {
                    aDestResampled = null;
                    ResampSignal.GetXData(resultParam.EffectiveSpeedValue, 0, blockSize, ref aDestResampled);
                    this.ResampSignal.SaveBlockDataToBuffer(nBlockIndex, blockSize, resampData, aDestResampled,
                        false, false);
                }

                aDestResampled = null;
                oldResampled = null;
            }

            // Same reuse pattern for the order spectrum. The copy takes fftData.Length * 2 floats
            // from the Bode buffer, which is only the interleaved re/im part without the four tail
            // floats. The other branch passes the whole Bode buffer.
            if (FFTSignal != null)
            {
                float[] aDestFft = null;
                float[] oldFFT = null;

                if (FFTSignal.GetAndRemoveWillInvalidBlockData(resampData.Length, out oldFFT, out aDestFft)
                    && fftData.Length == aDestFft.Length)
                {
                    FFTSignal.CalXData(0, fftData.Length, ref aDestFft);
                    Buffer.BlockCopy(fcomplexData, 0, oldFFT, 0, fftData.Length * sizeof(float) * 2);
                    FFTSignal.SaveBlockDataToBuffer(nBlockIndex, fftData.Length, oldFFT, aDestFft, false, true);
                }
                else
                {
                    aDestFft = null;
                    FFTSignal.CalXData(0, fftData.Length, ref aDestFft);
                    FFTSignal.SaveBlockDataToBuffer(nBlockIndex, fftData.Length, fcomplexData, aDestFft, false, false);
                }
            }

            // The whole Bode buffer is stored as one stat record, reusing a dropped buffer when
            // one is available. It is passed EffectiveSpeedValue and Postion divided by the Bode
            // sample rate, so 20480 at 10240 Hz gives 2.
            if (BodeSignal != null)
            {
                float[] BodeData;
                if (!BodeSignal.GetAndRemoveWillInvalidStatData(fcomplexData.Length, out BodeData))
                {
                    BodeData = new float[fcomplexData.Length];
                }

                Buffer.BlockCopy(fcomplexData, 0, BodeData, 0, sizeof(float) * fcomplexData.Length);

                BodeSignal.SaveStatDataToBuffer(0, 0,
                               resultParam.EffectiveSpeedValue, (resultParam.Postion / BodeSignal.GetSampleFreq()), BodeData, false);
            }
            // dx starts at nBlockIndex and is replaced by the index the cycle FFT output derives
            // from nBlockIndex, together with x values sized for AnalysisBlockSize.
            var dx = nBlockIndex;
            if (CycleFFTSignal != null)
            {
                var triger = false;
                float[] fCyclDataf = null;
                if (!triger)
                {
                    triger = true;
                    CycleFFTSignal.CalXData(0, orderParam.AnalysisBlockSize, ref fCyclDataf);
                    dx = CycleFFTSignal.GetCurrentIndexBaseBlockIndex(0, nBlockIndex);
                }
                // Amplitudes are taken again from the m_CycleFFT state left by DealCycleFFT. This
                // time they are processed with OrderParam.SpectrumType and the cycle FFT output's
                // sample rate, unlike the type-0 pass in RefreshSignal, before the block is
                // buffered.
                m_CycleFFT.GetAmple(TmpDealFFTDataBuffer);
                Spectrum.CalSpectrum(this.orderParam.SpectrumType, TmpDealFFTDataBuffer, this.orderParam.AnalysisBlockSize, 0, CycleFFTSignal.GetSampleFreq(), (int)this.orderParam.m_WindowParam.m_nWinType);
                CycleFFTSignal.SaveBlockDataToBuffer(dx, orderParam.AnalysisBlockSize, TmpDealFFTDataBuffer, fCyclDataf, false, false);
            }
        }

        /// <summary>
        /// 保存算法计算结果
        /// </summary>
        /// <param name="nBlockIndex">存储数据的起始位置，文件中的第nBlockIndex条件数据</param>
        /// <param name="blockSize">数据条数</param>
        /// <param name="resampData">重采样信号数据</param>
        /// <param name="fcomplexData">fcomplex数据</param>
        /// <param name="cycleFFTfcomplexData">Cycle FFT 数据</param>
        /// <param name="resultParam">转速信息</param>
        private void SaveDataToFile(int blockSize, float[] resampData, float[] fcomplexData, fcomplex[] cycleFFTfcomplexData, OrderMiddleParam resultParam, int nBlockIndex)
        {
            // Writes through the algorithm that owns the files, which may be an OrderAlgorithm
            // other than this one. Nothing is written when none is returned.
            OrderAlgorithm saveAlgorithm = GetSaveDataAlgorithm(false) as OrderAlgorithm;

            if (saveAlgorithm != null)
            {
                saveAlgorithm.SaveToFile(blockSize, resampData, fcomplexData, cycleFFTfcomplexData, resultParam, nBlockIndex);
            }
        }

        /// <summary>
        /// 将数据保存到文件
        /// </summary>
        /// <param name="resampData"></param>
        /// <param name="fcomplexData"></param>
        /// <param name="buffer">Cycle FFT 数据</param>
        /// <param name="resultParam"></param>
        /// <param name="nBlockIndex"></param>
        private void SaveToFile(int blockSize, float[] resampData, float[] fcomplexData, fcomplex[] buffer, OrderMiddleParam resultParam, int nBlockIndex)
        {
            // Every file uses nBlockIndex as its record index: blockSize resampled floats, the
            // whole Bode buffer, one speed record, and AnalysisBlockSize entries of the cycle
            // spectrum.
            resamplingOperator.SaveBlockData(nBlockIndex, resampData, blockSize, 0);
            fftOperator.SaveBlockData(nBlockIndex, fcomplexData, fcomplexData.Length, 0);
            OrderPostion position = ConvertPositionToPosition(resultParam);

            // A position whose Postion is already in this instance's list is not added again. This
            // avoids a duplicate when this instance is also the one SaveData has just added to.
            bool bExist = orderPositions.Exists(order => order.Postion == position.Postion);
            if (!bExist)
            {
                orderPositions.Add(position);
            }

            // The speed record is written whether or not the position was already in the list.
            canSpeedOperator.SaveStatData(nBlockIndex, 1,
                ConvertPostionToByte(position));

            cycleFFTOperator.SaveBlockData(nBlockIndex, buffer, orderParam.AnalysisBlockSize, 0);
        }

        /// <summary>
        /// Returns true as soon as any output stores data, and false when there are no outputs.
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

        private byte[] ConvertPostionToByte(OrderPostion param)
        {
            return ObjectBytesMutualConvert.ObjectToBytes(param);
        }

        /// <summary>
        /// The cast to int drops any fractional part of Postion, and Speed carries
        /// EffectiveSpeedValue unchanged.
        /// </summary>
        private OrderPostion ConvertPositionToPosition(OrderMiddleParam param)
        {
            return new OrderPostion()
            {
                Postion = (int)param.Postion,
                Speed = param.EffectiveSpeedValue
            };
        }
    }
}
