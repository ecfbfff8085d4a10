/*
 * Derives order-analysis outputs from a time-series source signal: a resampled signal, an order
 * spectrum and a Bode record for each analysed block. Incoming data reaches UpdateDataSource.
 * There, either OrderAlgorithmHelper builds resampled blocks from the measured speed, or, when a
 * fixed speed value is set, DealVirtualRotate resamples blocks itself. Each finished block goes
 * through RefreshSignal, which runs an FFT, packs the complex result plus a summary magnitude, and
 * hands it to the display buffers and, when storing, to three SourceDataOperator files. The
 * orderPositions list is shared with all three output signals and holds the x position and speed
 * of every block; it is rebuilt from the speed file when files are reopened.
 */
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// Order-analysis algorithm node. It owns three output signals, their three file operators and
    /// the helper that holds the analysis parameters and the speed-based resampling state.
    /// </summary>
    public class OrderAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Holds both the parameter object exposed as OrderParam and the resampling state that
        /// UpdateDataSource drives block by block.
        /// </summary>
        private OrderAlgorithmHelper algorithmHelper = new OrderAlgorithmHelper();
        /// <summary>
        /// Each new instance gets random base file names so two algorithms in one directory do not
        /// collide; LoadDHAlgorithm and Clone overwrite them with stored or copied names.
        /// </summary>
        private string resamplingFileName = Guid.NewGuid().ToString();
        private string fftFileName = Guid.NewGuid().ToString();
        private string canSpeedFileName = Guid.NewGuid().ToString();
        /// <summary>
        /// File suffixes: the Bode suffix is used for the fftOperator file, which stores the packed
        /// complex data read by both the spectrum and the Bode signal.
        /// </summary>
        private string bodefileSuffix = ".bode";
        private string resamplefilesuffix = ".resample";
        private string speedfilesuffix = ".spid";

        /// <summary>
        /// Reused for every block; RefreshSignal reads the amplitude from this object's state after
        /// DealFFT has run on it.
        /// </summary>
        private FFT fftAlgorithm = new FFT();
        private SourceDataOperator resamplingOperator = new SourceDataOperator();
        /// <summary>
        /// Shared by the spectrum and Bode signals, since both read the same packed complex block.
        /// </summary>
        private SourceDataOperator fftOperator = new SourceDataOperator();  //频谱数据写入文件
        /// <summary>
        /// Stores one 8-byte position/speed record per block index; ReadPosition reads these back
        /// into orderPositions.
        /// </summary>
        private SourceDataOperator canSpeedOperator = new SourceDataOperator();     //转速数据写入文件

        /// <summary>
        /// Block counter for the measured-speed path; it is reset by PrepareSample and
        /// PrepareAlgModule and advanced once per finished block.
        /// </summary>
        private int m_nBlockIndex = 0;
        /// <summary>
        /// Same list instance is handed to all three output signals as their PositionList, so it
        /// must be cleared and refilled in place, never replaced.
        /// </summary>
        private List<OrderPostion> orderPositions = new List<OrderPostion>();

        //----------------------------------------
        private bool pause = false;

        /// <summary>
        /// Caches for the output-signal lookups below; they start null and are filled on first
        /// access.
        /// </summary>
        private OrderResamplingSignal resampSignal = null;
        private OrderSpectrumSignal fftSignal = null;
        private OrderBodeSignal bodeSignal = null;
        #region 初始化

        /// <summary>
        /// The parameter object lives inside the helper, so assigning here changes what the helper
        /// computes with as well.
        /// </summary>
        public OrderAlgorithmParam OrderParam
        {
            get { return algorithmHelper.algorithParam; }
            set 
            {
                algorithmHelper.algorithParam = value;
            }
        }

        /// <summary>
        /// Registers the three output types this algorithm can create and sets a 4096-byte head
        /// size on each operator before any file is opened. The helper is given the base class's
        /// process-data object so both read the same buffered source data.
        /// </summary>
        public OrderAlgorithm()
        {
            m_AlgorithmType = OrderDefine.AlgorithmType;

            m_ExistSignalTypes.Add((int)SignalType.ResampleSignal);
            m_ExistSignalTypes.Add((int)SignalType.OrderSpectrumSignal);
            m_ExistSignalTypes.Add((int)SignalType.OrderBodeSignal);

            resamplingOperator.SetFileHeadSize(4096);
            fftOperator.SetFileHeadSize(4096);
            canSpeedOperator.SetFileHeadSize(4096);
            algorithmHelper.processData = m_ProcessData;
        }

        /// <summary>
        /// Any existing phase signal is removed first, so a null argument simply clears it. A
        /// signal of the wrong type is also dropped; in both cases no reset happens.
        /// </summary>
        internal void SetPhaseSignal(Signal signal)
        {
            RemoveSignal((int)SignalType.PhaseSignal);
            if (signal == null) { return; }
            if (signal.GetSignalType() != (int)SignalType.PhaseSignal) { return; }
            AddSourceSignal(signal);
            ResetOrderAlgorithm();
        }

        /// <summary>
        /// Matches are collected into a separate list before deleting, so m_SourceSignals is not
        /// modified while it is being searched.
        /// </summary>
        private void RemoveSignal(int signalType)
        {
            List<Signal> signalList = m_SourceSignals.FindAll(item => item.GetSignalType() == signalType);
            for (int i = 0; i < signalList.Count; i++)
            {
                DeleteSourceSignal(signalList[i]);
            }
        }

        /// <summary>
        /// 获取串行通道
        /// </summary>
        /// <returns></returns>
        private Signal GetSerialSourceSignal()
        {
            // Returns the first source that is neither a CAN-value nor a phase signal, that is,
            // the measured signal whose scale the outputs follow. Returns null when only those
            // auxiliary signals, or none, are linked.
            int nIndex = 0;
            while (nIndex < this.m_SourceSignals.Count)
            {
                int nSignalType = this.m_SourceSignals[nIndex].GetSignalType();
                if (nSignalType == (int)SignalType.CanvSignal || nSignalType == (int)SignalType.PhaseSignal) { ++nIndex; continue; }
                return m_SourceSignals[nIndex];
            }
            return null;
        }


        /// <summary>
        /// Same replace-or-clear rule as SetPhaseSignal, for the CAN-value signal.
        /// </summary>
        internal void SetCanvSignal(Signal signal)
        {
            RemoveSignal((int)SignalType.CanvSignal);
            if (signal == null) { return; }
            if (signal.GetSignalType() != (int)SignalType.CanvSignal) { return; }
            AddSourceSignal(signal);
            ResetOrderAlgorithm();
        }

        /// <summary>
        /// Each of these setters writes one OrderParam field and then resets, because file record
        /// sizes and block sizes are derived from these parameters.
        /// </summary>
        internal void SetCanSpeedStatus(SpeedStatus canSpeedStatus)
        {
            OrderParam.CanSpeedStatus = canSpeedStatus;
            ResetOrderAlgorithm();
        }

        internal void SetCanSpeedSpan(float canSpeedSpan)
        {
            OrderParam.CanSpeedSpan = canSpeedSpan;
            ResetOrderAlgorithm();
        }

        internal void SetCanUpLimit(float canUpLimit)
        {
            OrderParam.CanUpLimit = canUpLimit;
            ResetOrderAlgorithm();
        }

        internal void SetCanDownLimit(float canDownLimit)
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
            OrderParam.IsUseCanValue = isCanValue;
            ResetOrderAlgorithm();
        }

        internal void SetCanValue(float canValue)
        {
            OrderParam.CanValue = canValue;
            ResetOrderAlgorithm();
        }

        internal string AlgName { get; set; }

        /// <summary>
        /// Changing the pause state, in either direction, clears the helper's parameters, so
        /// resampling restarts from a clean state instead of joining data across the gap.
        /// </summary>
        internal bool Pause 
        {
            get { return pause; }
            set { pause = value; algorithmHelper.ParamClear(); }
        }

        //参数设置完后，重置所有与参数有关的信息
        private void ResetOrderAlgorithm()
        {
            AllParamSignalFileReset();
        }
      
        /// <summary>
        /// Writes file names, suffixes and parameters under an OrderAlgorithmParam child before the
        /// base class saves its own part; LoadDHAlgorithm reads the same element names back.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
            XmlElement orderNode = node.OwnerDocument.CreateElement("OrderAlgorithmParam");
            node.AppendChild(orderNode);
            ObdeVio.ExtFun.AddChild(orderNode, "ResampFileName", resamplingFileName);
            ObdeVio.ExtFun.AddChild(orderNode, "FftFileName", fftFileName);
            ObdeVio.ExtFun.AddChild(orderNode, "CanSpeedFileName", canSpeedFileName);
            ObdeVio.ExtFun.AddChild(orderNode, "FileSuffix", bodefileSuffix);
            ObdeVio.ExtFun.AddChild(orderNode, "Resamplesuffix", resamplefilesuffix);
            ObdeVio.ExtFun.AddChild(orderNode, "SpeedSuffix", speedfilesuffix);
            OrderParam.Save(orderNode);

            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// When the OrderAlgorithmParam element is absent, the random names from construction are
        /// kept and only the base data is loaded.
        /// </summary>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bRealTime)
        {
            XmlNode orderChildNode = node.SelectSingleNode("OrderAlgorithmParam");
            if (orderChildNode != null)
            {
                ObdeVio.ExtFun.GetValue(orderChildNode, "FftFileName", ref fftFileName);
                ObdeVio.ExtFun.GetValue(orderChildNode, "CanSpeedFileName", ref canSpeedFileName);
                ObdeVio.ExtFun.GetValue(orderChildNode, "Resamplesuffix", ref resamplefilesuffix);
                ObdeVio.ExtFun.GetValue(orderChildNode, "FileSuffix", ref bodefileSuffix);
                ObdeVio.ExtFun.GetValue(orderChildNode, "SpeedSuffix", ref speedfilesuffix);
                ObdeVio.ExtFun.GetValue(orderChildNode, "ResampFileName", ref resamplingFileName);

                OrderParam.Load(orderChildNode);
            }
            base.LoadDHAlgorithm(node, strDirectory, bNew, bRealTime);
        }

        /// <summary>
        /// Copies file names and suffixes so the clone refers to the same file names, then gives it
        /// a cloned parameter set. Preparation and file opening come next, because CreateOrOpenFile
        /// needs the parameters to size records.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            OrderAlgorithm cloneAlg = (OrderAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);

            cloneAlg.resamplingFileName = resamplingFileName;
            cloneAlg.fftFileName = fftFileName;
            cloneAlg.canSpeedFileName = canSpeedFileName;

            cloneAlg.bodefileSuffix = bodefileSuffix;
            cloneAlg.speedfilesuffix = speedfilesuffix;
            cloneAlg.resamplefilesuffix = resamplefilesuffix;

            cloneAlg.OrderParam = OrderParam.Clone();
            cloneAlg.PrepareAlgModule(false, true);
            cloneAlg.CreateOrOpenFile(strDirectory, bNew);

            // The clone's output signals are bound to the clone's own position list and operators;
            // spectrum and Bode share fftOperator, as in CreateOrderFFTSignal and
            // CreateOrderBodeSignal.
            cloneAlg.ResampSignal.PositionList = cloneAlg.orderPositions;
            cloneAlg.FFTSignal.PositionList = cloneAlg.orderPositions;
            cloneAlg.BodeSignal.PositionList = cloneAlg.orderPositions;

            cloneAlg.ResampSignal.SetDataOperator(cloneAlg.resamplingOperator);
            cloneAlg.BodeSignal.SetDataOperator(cloneAlg.fftOperator);
            cloneAlg.FFTSignal.SetDataOperator(cloneAlg.fftOperator);

            return cloneAlg;
        }

        /// <summary>
        /// For each source found in the mapping, the stored CAN-value or phase signal reference is
        /// updated to the new serial number; other source types are handled by the base call.
        /// PrepareAlgModule then resets the module for the replaced sources.
        /// </summary>
        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {
            foreach (Signal signal in m_SourceSignals)
            {
                string serialnumber = signal.GetSerialNumber();
                if (dictionary.ContainsKey(serialnumber))
                {
                    string s = dictionary[serialnumber].GetSerialNumber();
                    if (signal.GetSignalType() == (int)SignalType.CanvSignal)
                    {
                        OrderParam.CanvSignal = s;
                    }
                    else if (signal.GetSignalType() == (int)SignalType.PhaseSignal)
                    {
                        OrderParam.PhaseSignal = s;
                    }
                }
            }

            //再调用基类
            base.ReplaceSourceSignalAfterClone(dictionary);

            PrepareAlgModule(false, true);
        }
        protected override void signal_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
        {
            string strnewSerial = e.strData;
            Signal signal = e.datachangesignal;
            signal.GetSerialNumber();
        }
        #endregion

        #region 信号创建

        /// <summary>
        /// 连接源信号
        /// </summary>
        public void LinkSourceSignal(Signal sourcesignal)
        {
            // Invalid or null sources are ignored without touching the current setup.
            if (sourcesignal == null) { return; }
            if (!sourcesignal.IsSignalValid()) { return; }

            // The existing algorithm setup is removed before the new source and its three outputs
            // are added.
            DelAlgorithm();
            AddSourceSignal(sourcesignal);

            CreateOrderResampleSignal(sourcesignal);
            CreateOrderFFTSignal(sourcesignal);
            CreateOrderBodeSignal(sourcesignal);

            PrepareAlgModule(false, true);

            // Online mode stops here, so no status change and no files are created.
            if (m_IsOnLineStatus) { return; }

            SetAlgSignalStatus(0);
            CreateOrOpenFile(m_AlgDir, true);
        }

        /// <summary>
        /// Creates one output signal for the given type. The suffix appended to the source name
        /// comes from the type: for example a source named "Ch1" gives "Ch1_Bode"; an unknown type
        /// appends nothing.
        /// </summary>
        private T CreateSignal<T>(Signal inputSignal, int signalType) where T : Signal, new()
        {
            T signal = new T();

            string strAppendName = string.Empty;

            switch (signalType)
            {
                case (int)SignalType.ResampleSignal:
                    strAppendName = "_Resampling";
                    break;
                case (int)SignalType.OrderSpectrumSignal:
                    strAppendName = "_Order";
                    break;
                case (int)SignalType.OrderBodeSignal:
                    strAppendName = "_Bode";
                    break;
                default:
                    break;
            }

            // A null input comes from CreateSignal(int); the signal is then not initialised from a
            // source but still gets order attributes and a header, and is registered as a
            // destination.
            if (inputSignal != null)
            {
                //初始化输入信号
                signal.InitSignal(inputSignal);

                //重命名信号名称	
                signal.ChangeSignalName(inputSignal.GetName() + strAppendName);

                if (signal.IsAutoGetScale())
                {
                    switch (signalType)
                    {
                        case (int)SignalType.ResampleSignal:
                            signal.UpdateMaxMinCoordValue(inputSignal.GetMaxCoordValue(), inputSignal.GetMinCoordValue());
                            break;
                        // The spectrum's lower bound is fixed at 0, while the resampled and Bode
                        // outputs copy the source's full range.
                        case (int)SignalType.OrderSpectrumSignal:
                            signal.UpdateMaxMinCoordValue(inputSignal.GetMaxCoordValue(), 0);
                            break;
                        case (int)SignalType.OrderBodeSignal:
                            signal.UpdateMaxMinCoordValue(inputSignal.GetMaxCoordValue(), inputSignal.GetMinCoordValue());
                            break;
                        default:
                            break;
                    }
                }
            }

            InitAttriAndHeader(signal);
            InitSignal(signal);
            AddDesSignal(signal);

            return signal;
        }

        /// <summary>
        /// Only acts on this algorithm's own outputs. Switching to automatic scale immediately
        /// applies the reference source's range with the same rule as CreateSignal (spectrum
        /// minimum 0); without a reference source only the flag changes.
        /// </summary>
        public override void ChangeGetCoordStatus(Signal signal, bool bAutoGetScale)
        {
            if (IsExistDesSignal(signal))
            {
                int nSignalType = signal.GetSignalType();

                //设置坐标获取属性
                signal.GetAttri().m_IsAutoGetScale = bAutoGetScale;

                //如果设置为自动获取坐标，则再重新设置一次自选坐标
                if (bAutoGetScale)
                {
                    //获取内部参考信号
                    Signal sourceRefSignal = GetSerialSourceSignal();
                    if (sourceRefSignal != null)
                    {
                        switch (nSignalType)
                        {
                            case (int)SignalType.OrderSpectrumSignal:
                                signal.ChangeMaxMinValue(sourceRefSignal.GetMaxCoordValue(), 0.0);
                                break;
                            default:
                                signal.ChangeMaxMinValue(sourceRefSignal.GetMaxCoordValue(), sourceRefSignal.GetMinCoordValue());
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only coordinate changes on the reference source from GetSerialSourceSignal are followed,
        /// and only by outputs set to automatic scale.
        /// </summary>
        protected override void signal_CoordinateChanged(object sender, SignalEventArgs e)
        {
            Signal signal = GetSerialSourceSignal();
            if (e.datachangesignal != signal) { return; }

            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                //如果设置为自动坐标
                if (m_DesSignals[i].IsAutoGetScale())
                {
                    int nSignalType = m_DesSignals[i].GetSignalType();
                    switch (nSignalType)
                    {
                        case (int)SignalType.OrderSpectrumSignal:
                            m_DesSignals[i].ChangeMaxMinValue(signal.GetMaxCoordValue(), 0.0);
                            break;
                        default:
                            m_DesSignals[i].ChangeMaxMinValue(signal.GetMaxCoordValue(), signal.GetMinCoordValue());
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Resampled output: file data goes through resamplingOperator, and its positions come from
        /// the shared list.
        /// </summary>
        private OrderResamplingSignal CreateOrderResampleSignal(Signal sourcesignal)
        {
            OrderResamplingSignal res = CreateSignal<OrderResamplingSignal>(sourcesignal, (int)SignalType.ResampleSignal);
            res.SetDataOperator(resamplingOperator);
            res.PositionList = orderPositions;

            return res;
        }

        private OrderSpectrumSignal CreateOrderFFTSignal(Signal sourcesignal)
        {
            OrderSpectrumSignal res = CreateSignal<OrderSpectrumSignal>(sourcesignal, (int)SignalType.OrderSpectrumSignal);
            res.SetDataOperator(fftOperator);
            res.PositionList = orderPositions;

            return res;
        }

        private OrderBodeSignal CreateOrderBodeSignal(Signal sourcesignal)
        {
            OrderBodeSignal res = CreateSignal<OrderBodeSignal>(sourcesignal, (int)SignalType.OrderBodeSignal);
            res.SetDataOperator(fftOperator);
            res.PositionList = orderPositions;

            return res;
        }

        /// <summary>
        /// Creates a bare output of the requested type with no source to copy from; unknown types
        /// return null without registering anything.
        /// </summary>
        public override Signal CreateSignal(int signalType)
        {
            Signal res = null;

            switch (signalType)
            {
                case (int)SignalType.ResampleSignal:
                    res = CreateOrderResampleSignal(null);
                    break;
                case (int)SignalType.OrderSpectrumSignal:
                    res = CreateOrderFFTSignal(null);
                    break;
                case (int)SignalType.OrderBodeSignal:
                    res = CreateOrderBodeSignal(null);
                    break;
                default:
                    res = null;
                    break;
            }

            return res;

        }

        //读取位置矩阵
        private void ReadPosition()
        {
            // Reads speed-file records from index 0 upward until ReadStatData reports nothing
            // read. Each 8-byte record is turned back into an OrderPostion, mirroring
            // ConvertPostionToByte in SaveToFile.
            orderPositions.Clear();
            if (canSpeedOperator == null)
            {
                return;
            }

            int index = 0;
            byte[] data;
            while (true)
            {
                const int length = 8;
                if (canSpeedOperator.ReadStatData(0, index++, 1, out data) <= 0)
                {
                    break;
                }

                OrderPostion orderPosition = (OrderPostion)ObjectBytesMutualConvert.BytesToObject(data, 0, length, typeof(OrderPostion));
                orderPositions.Add(orderPosition);
                data = null;
            }
        }

        /// <summary>
        /// The operators belong to the algorithm returned by GetSaveDataAlgorithm, which may be a
        /// different instance; their file lengths are fixed before the base stop runs.
        /// </summary>
        public override void StopSample()
        {
            OrderAlgorithm basealg = GetSaveDataAlgorithm(false) as OrderAlgorithm;
            if (null != basealg)
            {
                basealg.resamplingOperator.ModifyFileLength();
                basealg.fftOperator.ModifyFileLength();
                basealg.canSpeedOperator.ModifyFileLength();
            }

            base.StopSample();
        }

        public override int GetFileOperatorCount()
        {
            // Matches the three operators: resampled, complex spectrum and speed.
            return 3;
        }

        /// <summary>
        /// The helper is reset with the first output's sample frequency; with no outputs it uses
        /// 1000 and offline mode. Block index and positions are cleared so a new run starts at
        /// block 0.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);

            bool bOnline = false;
            float fFreq = 1000;
            if (DesSignals.Count > 0)
            {
                fFreq = DesSignals[0].GetSampleFreq();
                bOnline = m_IsOnLineStatus;
            }
            algorithmHelper.ResetParam(bOnline, fFreq);

            orderPositions.Clear();
            m_nBlockIndex = 0;

            if (OrderParam != null)
            {
                float keyphasetime = 500;
                if (m_Query != null)
                {
                    // ValidKeyPhaseTime is read as milliseconds and stored in seconds: "250"
                    // becomes 0.25; an unparsable value falls back to 500, that is 0.5.
                    string strValue = (string)m_Query.GetDataValue("ValidKeyPhaseTime");
                    if (!float.TryParse(strValue, out keyphasetime))
                        keyphasetime = 500;

                    OrderParam.KeyPhaseValidTime = keyphasetime / 1000;//设置转速有效时间
                }
            }

            // Fast saving is opened on the save-data algorithm's operators, the same ones that
            // SaveDataToFile writes through.
            OrderAlgorithm basealg = GetSaveDataAlgorithm(false) as OrderAlgorithm;
            if (null != basealg)
            {
                basealg.resamplingOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                basealg.fftOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                basealg.canSpeedOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }

        /// <summary>
        /// Only acts on signals that carry both an OrderBodeHeader and an OrderSignalAttri. It
        /// copies order limit, resolution and speed range into both; the header copy is what
        /// SaveHeader writes to file.
        /// </summary>
        protected override void InitAttriAndHeader(Signal signal)
        {
            OrderBodeHeader orderHeader = signal.GetHeader() as OrderBodeHeader;
            OrderSignalAttri attri = signal.GetAttri() as OrderSignalAttri;

            if (null == orderHeader)
            {
                return;
            }
            if (null == attri)
            {
                return;
            }

            attri.OrderUpLimit = OrderParam.OrderUpLimit;
            attri.OrderCycleCount = OrderParam.OrderResolution;
            attri.StartCanSpeed = OrderParam.CanDownLimit;
            attri.EndCanSpeed = OrderParam.CanUpLimit;

            orderHeader.OrderCycleCount = OrderParam.OrderResolution;
            orderHeader.orderUpLimit = OrderParam.OrderUpLimit;
            orderHeader.startSpeed = OrderParam.CanDownLimit;
            orderHeader.endSpeed = OrderParam.CanUpLimit;

            signal.FireSampleParamChange();
            // Block size is order limit × resolution × 2, for example 10 × 16 × 2 = 320 points,
            // the same length as each resampled block.
            signal.SetAnalysisBlockSize(attri.OrderUpLimit * attri.OrderCycleCount * 2);
        }

        /// <summary>
        /// 同步算法
        /// 这里需要动态修改算法
        /// ***注：文件不修改
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Resets block numbering and the helper, and clears file data only when asked; the
            // files themselves stay open.
            m_nBlockIndex = 0;

            if (bDelFileData)
            {
                resamplingOperator.ClearData();
                fftOperator.ClearData();
                canSpeedOperator.ClearData();
            }

            float keyphasetime = 1000;
            bool online = false;
            if (DesSignals.Count > 0)
            {
                // The value passed to the helper here is the first output's sample frequency,
                // defaulting to 1000 when there are no outputs, as in PrepareSample.
                keyphasetime = DesSignals[0].GetSampleFreq();
                online = m_IsOnLineStatus;
            }
            algorithmHelper.ResetParam(online, keyphasetime);

            orderPositions.Clear();

            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }
        #endregion

        #region 算法实现
        public override void GetMinContinueDataCount(ref int nBlockSize)
        {
            base.GetMinContinueDataCount(ref nBlockSize);
        }

        private OrderResamplingSignal ResampSignal
        {
            get
            {
                if (resampSignal == null || !DesSignals.Contains(resampSignal))
                {
                    // The output signals are looked up on first use and cached. A null, or a signal
                    // no longer among DesSignals after a relink, is looked up again.
                    resampSignal = DesSignals.Find(signal => signal.GetSignalType() == (int)SignalType.ResampleSignal) as OrderResamplingSignal;
                }
                return resampSignal;
            }
        }

        /// <summary>
        /// Same lookup-and-cache rule as ResampSignal, for the spectrum output.
        /// </summary>
        private OrderSpectrumSignal FFTSignal
        {
            get
            {
                if (fftSignal == null || !DesSignals.Contains(fftSignal))
                {
                    fftSignal = DesSignals.Find(signal => signal.GetSignalType() == (int)SignalType.OrderSpectrumSignal) as OrderSpectrumSignal;
                }
                return fftSignal;
            }
        }

        private OrderBodeSignal BodeSignal
        {
            get
            {
                if (bodeSignal == null || !DesSignals.Contains(bodeSignal))
                {
                    bodeSignal = DesSignals.Find(signal => signal.GetSignalType() == (int)SignalType.OrderBodeSignal) as OrderBodeSignal;
                }
                return bodeSignal;
            }
        }

        /// <summary>
        /// Base files are closed first, then the three operators; DelAllFile uses the reverse
        /// order.
        /// </summary>
        public override void CloseFile()
        {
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
        }

        public override void DelAllFile()
        {
            if (resamplingOperator != null)
            {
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

            base.DelAllFile();
        }

        /// <summary>
        /// Record sizes follow the block length. For example, order limit 10 and resolution 16 give
        /// 320 values: 1280 bytes per resampled record and 4 × (640 + 4) = 2576 bytes per complex
        /// record. If either parameter is 0, the count is 0.
        /// </summary>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            int signalcount = (OrderParam.OrderUpLimit != 0 && OrderParam.OrderResolution != 0) ? OrderParam.OrderUpLimit * OrderParam.OrderResolution * 2 : 0;

            CreateFile(resamplingOperator, strDirectory, resamplingFileName, resamplefilesuffix, sizeof(float) * signalcount, bCreate, ResampSignal);
            CreateFile(fftOperator, strDirectory, fftFileName, bodefileSuffix, sizeof(float) * (signalcount * 2 + 4), bCreate, BodeSignal);
            // The speed file is passed no signal, so it is created whenever files are allowed at
            // all, regardless of any output's store flag, and it has no signal header.
            CreateFile(canSpeedOperator, strDirectory, canSpeedFileName, speedfilesuffix, 8, bCreate);
            // Reopening existing files restores the position list from the speed file.
            if (!bCreate)
            {
                ReadPosition();
            }
        }

        /// <summary>
        /// Whether files are kept is decided by the first output's store flag alone: it recreates
        /// all files when set and deletes them otherwise.
        /// </summary>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            base.ChangeSaveFileStatus(lstSignalSerialNumber, bSaveFile);
            if (m_DesSignals.Count != 0 && m_DesSignals[0].IsStoreData())
            {
                CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {
                DelAllFile();
            }
        }

        /// <summary>
        /// Does nothing online, without a directory, or when the given signal does not store data.
        /// Otherwise it configures buffering and opens the file, then writes a fresh header on
        /// create or reads the stored header on open.
        /// </summary>
        private void CreateFile(SourceDataOperator dataOperator, string strDir, string fileName, string strSuffix, int dataByteSize, bool bCreate, Signal signal = null)
        {
            if (m_IsOnLineStatus) return;

            if (string.IsNullOrEmpty(strDir)) return;

            bool bStoreData = true;

            if (signal != null)
            {
                bStoreData = signal.IsStoreData();
            }

            if (!bStoreData) return;

            //根据指定的各种参数，设置数据操作对象在分析过程中的内存缓冲区大小和实时存储参数
            dataOperator.SetParam(m_SampleDataCollect, dataByteSize, GetInstantBlockSize(), GetSampleFreq(), 1, 0);

            dataOperator.OpenFile(strDir, fileName, strSuffix, bCreate, false, true);//打开或创建文件

            if (signal == null) return;

            if (!bCreate)
            {
                ReadHeader(signal, dataOperator);
                return;
            }

            SaveHeader(signal, dataOperator, 0);
        }

        /// <summary>
        /// Head layout: a FileHeadInfo block at offset 0, followed directly by the signal's header
        /// struct; ReadHeader expects exactly this layout.
        /// </summary>
        private void SaveHeader(Signal signal, SourceDataOperator dataOperator, int bCorectSaveFlag)
        {
            byte[] headBytes;
            byte[] bytes;
            FileHeadInfo internalInfoEx;

            //检查参数
            if (IsOnLineStatusSet()) return;
            if (signal == null) return;
            if (!signal.IsStoreData()) return;

            internalInfoEx = new FileHeadInfo();
            internalInfoEx.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);

            headBytes = ObjectBytesMutualConvert.ObjectToBytes(internalInfoEx);
            dataOperator.WriteHeadData(0, headBytes, 0, headBytes.Length);

            bytes = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
            dataOperator.WriteHeadData(headBytes.Length, bytes, 0, bytes.Length);
        }

        private bool IsOnLineStatusSet()
        {
            return m_IsOnLineStatus;
        }

        /// <summary>
        /// Reads the FileHeadInfo, checks its flag, then reads the signal header at the offset the
        /// info reports. Any short read or bad flag returns silently and leaves the signal's
        /// current header in place.
        /// </summary>
        private void ReadHeader(Signal signal, SourceDataOperator dataOperator)
        {
            if (m_IsOnLineStatus) return;
            if (signal == null) return;
            if (!signal.IsStoreData()) return;

            int fileHeadSize = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] bytes = new byte[fileHeadSize];

            int nReadSize = dataOperator.ReadHeadData(bytes, 0, bytes.Length);
            if (nReadSize != fileHeadSize) return;

            FileHeadInfo internalInfo = ObjectBytesMutualConvert.BytesToObject(bytes, 0, bytes.Length, typeof(FileHeadInfo)) as FileHeadInfo;
            if (internalInfo == null || !internalInfo.IsFlagCorrect()) return;

            bytes = new byte[internalInfo.GetSignalHeaderSize()];
            nReadSize = dataOperator.ReadHeadData(bytes, internalInfo.GetHeadInfoSize(), bytes.Length);
            if (nReadSize != bytes.Length) return;

            SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(bytes, 0, bytes.Length, signal.GetHeaderType());
            signal.SetHeader(header);
        }

        /// <summary>
        /// Processing stops unless the data belongs to a linked source, outputs exist, the analysis
        /// model is non-zero, processing is not paused and all sources share one sample frequency.
        /// </summary>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            if (!IsExistSourceSignal(args.datachangesignal)) { return; }

            //如果参考状态正常
            if (DesSignals.Count <= 0 || algorithmHelper == null) { return; }
            if (algorithmHelper.resultParam.AnalysisModel == 0) { return; }
            if (Pause) { return; }
            if (!IsAllSourceSignalFreqSame()) { return; }

            // With a fixed speed value set, the helper's measured-speed path is bypassed
            // completely.
            if (OrderParam.IsUseCanValue)
            {
                DealVirtualRotate(args.datachangesignal);
                return;
            }

            // The helper accumulates data; a block is only processed once it reports DealFinish
            // with non-empty resampled data.
            algorithmHelper.Update(args.datachangesignal);
            if (algorithmHelper.resultParam.DealStep != OrderDealStep.DealFinish) { return; }
            if (algorithmHelper.resultParam.SerialData == null) { return; }
            if (algorithmHelper.resultParam.SerialData.Length <= 0) { return; }

            // One block per call on this path, stored at the running index and then announced on
            // all three outputs.
            RefreshSignal(m_nBlockIndex, algorithmHelper.resultParam);
            m_nBlockIndex++;

            ResampSignal.FireDataChangedEvent(false);
            FFTSignal.FireDataChangedEvent(false);
            BodeSignal.FireDataChangedEvent(false);
        }

        /// <summary>
        /// 虚拟转速情况下，处理虚拟转速对有效数据进行插值，实现过程较为底层
        /// </summary>
        protected void DealVirtualRotate(Signal sourcesignal)
        {
            // Only time-series sources are resampled here; the CAN-value signal itself is skipped.
            if (!sourcesignal.IsTimeSerial()) { return; }
            if (sourcesignal.GetSignalType() == (int)SignalType.CanvSignal) { return; }

            int nBlockCounter = 0;
            int nBlockCount = 0;

            long lTotalPos;
            List<DATAPOS> lstDataEndPos;
            float[] dataBuffer = null;

            bool outofdate = false;

            bool process = m_ProcessData.GetProcessData(sourcesignal, ref dataBuffer, 0, out nBlockCount, out lstDataEndPos, out outofdate, false);
            if (!process) { return; }
            // The end position is the last segment's start plus its length; it is recorded so the
            // same data is not fetched again.
            lTotalPos = lstDataEndPos[lstDataEndPos.Count - 1].nTotalDataPos + lstDataEndPos[lstDataEndPos.Count - 1].nPerDataCount;
            m_ProcessData.SetPosCount(nBlockCount, lTotalPos);

            bool bRefreshed = false;

            // Each block uses a fixed output length and step derived from the fixed speed. The
            // source span per block is the rounded-up product: 320 × 2.5 = 800 exactly, while 320
            // × 2.51 = 803.2 becomes 804.
            int orderLen = OrderParam.OrderUpLimit * OrderParam.OrderResolution * 2;
            double step = OrderAlgorithmHelper.GetResampleStep(OrderParam.OrderUpLimit, sourcesignal.GetSampleFreq(), OrderParam.CanValue);

            double nSamplePos = orderLen * step;
            if (nSamplePos != (int)nSamplePos)
            {
                nSamplePos = (int)(nSamplePos + 1);
            }
            else
            {
                nSamplePos = (int)nSamplePos;
            }

            int nPointerIndex = 0;
           
            // Each segment is fed separately; nPointerIndex advances by the segment length so each
            // segment reads its own part of dataBuffer.
            for (int k = 0; k < lstDataEndPos.Count; k++)
            {
                int nFillDataLen = algorithmHelper.blockData.FillData(lstDataEndPos[k].nTotalDataPos, dataBuffer, (int)lstDataEndPos[k].nPerDataCount, nPointerIndex);
                nPointerIndex += (int)lstDataEndPos[k].nPerDataCount;

                if (nFillDataLen == 0) { continue; }

                // The returned count is the number of complete blocks now ready; they are numbered
                // from the start index onward.
                nBlockCounter = algorithmHelper.blockData.GetStartBlockIndex();
                List<float[]> lstProcessBlockData = algorithmHelper.blockData.GetProcessBlockData();

                for (int n = 0; n < nFillDataLen; n++, nBlockCounter++)
                {
                    float[] pProcessBlockData = lstProcessBlockData[n];

                    //虚拟转速重采样
                    double dResampleTemp = 0;
                    float[] resampData = OrderAlgorithmHelper.GetReampData(pProcessBlockData, step, orderLen, ref dResampleTemp);
                    // Blocks whose resampled length differs from the expected order length are
                    // skipped.
                    if (resampData.Length != orderLen) { continue; }

                    bRefreshed = true;

                    OrderResultParam resultParam = new OrderResultParam();
                    resultParam.EffectiveCanSpeed = OrderParam.CanValue;

                    //这里处理显示末尾位置时，需要考虑的完整数据长度为计算blockcounter所用的时域数据长度
                    resultParam.LastSerialXPosition = (int)((nBlockCounter + 1) * nSamplePos);
                    resultParam.LastSerialXData = (float)((nBlockCounter + 1) * nSamplePos / sourcesignal.GetSampleFreq());
                    resultParam.SerialData = resampData;

                    //刷新数据
                    RefreshSignal(nBlockCounter, resultParam);
                }
            }

            // Change events fire once, on every output, and only if at least one block was
            // refreshed.
            if (!bRefreshed) { return; }

            for (int i = 0; i < this.m_DesSignals.Count; i++)
            {
                this.m_DesSignals[i].FireDataChangedEvent(false);
            }
        }

        /// <summary>
        /// Runs one block through resample, FFT, amplitude, packing and saving. The amplitude is
        /// read from fftAlgorithm after DealFFT, so that order must stay.
        /// </summary>
        private void RefreshSignal(int nBlockIndex, OrderResultParam resultParam)
        {
            if (ResampSignal == null)
            {
                return;
            }

            int csp = OrderParam.OrderResolution * OrderParam.OrderUpLimit * 2;
            float[] resampData = DealResampling(resultParam);
            if (resampData == null)
            {
                return;
            }
            if (resampData.Length == 0 && resampData.Length != csp)
            {
                return;
            }
            fcomplex[] fftData = DealFFT(resampData);

            float[] fftAmpData = new float[resampData.Length];
            fftAlgorithm.GetAmple(fftAmpData);

            float[] fcomplexData = DealBode(fftData);
            if (fcomplexData == null || fcomplexData.Length == 0)
            {
                return;
            }

            SaveData(nBlockIndex, resampData, fftAmpData, fcomplexData, resultParam);
        }

        private float[] DealResampling(OrderResultParam resultParam)
        {
            return resultParam.SerialData;
        }

        /// <summary>
        /// Works on a copy, so resampData, which is stored later, keeps its original values. A
        /// failure to remove the mean or to transform returns an empty array.
        /// </summary>
        private fcomplex[] DealFFT(float[] resamplingData)
        {
            if (fftAlgorithm == null)
            {
                fftAlgorithm = new FFT();
            }
            float[] fData = new float[resamplingData.Length];
            fcomplex[] fftData = new fcomplex[resamplingData.Length];
            Array.Copy(resamplingData, 0, fData, 0, resamplingData.Length);

            if (!CommonFunc.MoveDC(fData, fData.Length))
            {
                return new fcomplex[0];
            }

            if (!fftAlgorithm.fft(fData.Length, fData))
            {
                return new fcomplex[0];
            }
            fftAlgorithm.GetSpec(fftData);

            return fftData;
        }

        /// <summary>
        /// Packs N complex bins as interleaved re/im into 2N + 4 floats. Index 2N holds the square
        /// root of the summed squared magnitudes of the first N/2 bins; the last three floats stay
        /// 0. For example, N = 320 gives 644 floats with the sum at index 640.
        /// </summary>
        private float[] DealBode(fcomplex[] fftData)
        {
            float[] fcomplexData = new float[fftData.Length * 2 + 4];
            int i;
            for (i = 0; i < fftData.Length; i++)
            {
                fcomplexData[i * 2] = fftData[i].re;
                fcomplexData[i * 2 + 1] = fftData[i].im;
            }
            double sum = 0;
            int j = 0;

            for (j = 0; j < fftData.Length / 2; j++)
            {
                sum += fftData[j].im * fftData[j].im + fftData[j].re * fftData[j].re;
            }
            fcomplexData[fftData.Length * 2] = (float)Math.Sqrt(sum);

            return fcomplexData;
        }

        /// <summary>
        /// The position is added to the in-memory list before the display buffers are filled, and
        /// file writing happens only if any output stores data.
        /// </summary>
        private void SaveData(int nBlockIndex, float[] resampData, float[] fftData, float[] fcomplexData, OrderResultParam resultParam)
        {
            OrderPostion orderPoint = ConvertPositionToPosition(resultParam);
            orderPositions.Add(orderPoint);

            SaveDataToSignal(resampData, fftData, fcomplexData, resultParam, nBlockIndex);

            //保存文件
            if (IsStore())
            {
                SaveDataToFile(resampData, fcomplexData, resultParam, nBlockIndex);
            }
        }

        private void SaveDataToSignal(float[] resampData, float[] fftData, float[] fcomplexData, OrderResultParam resultParam, int nBlockIndex)
        {
            //保存数据到显示信号
            if (ResampSignal != null)
            {
                float[] resampXData = null;
                ResampSignal.GetXData(resultParam.EffectiveCanSpeed, 0, resampData.Length, ref resampXData);
                ResampSignal.SaveBlockDataToBuffer(nBlockIndex, resampData.Length, resampData, resampXData, false, false);
            }
            if (FFTSignal != null)
            {
                float[] fftXData = null;
                FFTSignal.CalXData(0, fftData.Length, ref fftXData);
                // The spectrum stores the packed complex block, but with the amplitude array's
                // length as its count.
                FFTSignal.SaveBlockDataToBuffer(nBlockIndex, fftData.Length, fcomplexData, fftXData, false, false);//保存倍频谱数据
            }
            if (BodeSignal != null)
            {
                // The Bode record takes the block's speed and its end time in seconds: end
                // position divided by the Bode signal's sample frequency.
                BodeSignal.SaveStatDataToBuffer(0, 0, resultParam.EffectiveCanSpeed, resultParam.LastSerialXPosition / BodeSignal.GetSampleFreq(), fcomplexData, false);
            }
        }

        /// <summary>
        /// Files are written through the algorithm returned by GetSaveDataAlgorithm, using that
        /// instance's operators and position list.
        /// </summary>
        private void SaveDataToFile(float[] resampData, float[] fcomplexData, OrderResultParam resultParam, int nBlockIndex)
        {
            OrderAlgorithm alg = GetSaveDataAlgorithm(false) as OrderAlgorithm;
            if (alg != null)
            {
                alg.SaveToFile(resampData, fcomplexData, resultParam, nBlockIndex);
            }
        }

        private void SaveToFile(float[] resampData, float[] fcomplexData, OrderResultParam resultParam, int nBlockIndex)
        {
            resamplingOperator.SaveBlockData(nBlockIndex, resampData, resampData.Length, 0);
            fftOperator.SaveBlockData(nBlockIndex, fcomplexData, fcomplexData.Length, 0);

            OrderPostion orderPoint = ConvertPositionToPosition(resultParam);
            // When the saving algorithm is this same instance, SaveData has already added this
            // position, so a matching entry is not added twice.
            if (!orderPositions.Exists(order => order.Postion == orderPoint.Postion))
            {
                orderPositions.Add(orderPoint);
            }

            // One 8-byte record per block index; ReadPosition reads them back in index order.
            canSpeedOperator.SaveStatData(nBlockIndex, 1, ConvertPostionToByte(orderPoint));
        }

        //是否存储数据
        private bool IsStore()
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

        private byte[] ConvertPostionToByte(OrderPostion param)
        {
            byte[] data = ObjectBytesMutualConvert.ObjectToBytes(param);
            return data;
        }

        /// <summary>
        /// Maps a block's end x position and effective speed into the record stored in
        /// orderPositions and the speed file.
        /// </summary>
        private OrderPostion ConvertPositionToPosition(OrderResultParam param)
        {
            OrderPostion position = new OrderPostion();
            position.Postion = param.LastSerialXPosition;
            position.Speed = param.EffectiveCanSpeed;

            return position;
        }
        #endregion
    }
}
