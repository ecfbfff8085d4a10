/*
 * Runs rain flow counting on one source signal and turns each processed block into histogram
 * signals. The output is either one two-dimensional range-by-mean signal or, in one-dimensional
 * mode, an optional mean signal and an optional range signal. Samples flow from UpdateDataSource
 * through m_OverlapBlockData into CalRainFlow, which calls RainFlow.CalcDHRainFlow, may widen the
 * axis limits from the result, bins the cycles with the rainFlow instance and hands the counts to
 * SaveDataToSignal. Each output kind has its own SourceDataOperator, file name and suffix, bound
 * to its signal in CreateOrOpenFile. PrepareAlg must run before processing so that block size, bin
 * counts and limits are in place.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Documents;
using System.Xml;
using ObdeVio;
using static Algorithm.RainFlow;
using static Algorithm.RainFlowMeanSignal;
using static Algorithm.RainFlowRangeSignal;
using static Algorithm.RainFlowSignal;

namespace Algorithm
{
    /// <summary>
    /// Rain flow analysis class
    /// </summary>
    public class RainFlowAlgorithm : DHAlgorithm
    {

        /// <summary>
        /// XML element names under which SaveAlgorithm writes, and LoadDHAlgorithm reads, the file
        /// name and suffix of each of the three data files. Both methods use these constants, so
        /// renaming one changes which element is looked up on load.
        /// </summary>
        public const string XML_RAINSTREAMSUFFIX = "RainStreamSuffix";
        public const string XML_RAINSTREAMFILENAME = "RainStreamFileName";

        public const string XML_RAINMEANUFFIX = "RainMeanSuffix";
        public const string XML_RAINMEANFILENAME = "RainMeanFileName";

        public const string XML_RAINRANGESUFFIX = "RainRangeSuffix";
        public const string XML_RAINRANGEFILENAME = "RainRangeFileName";

        /// <summary>
        /// Shared parameters such as mode, bin counts, limits, enable flags and auto-scale flags.
        /// Signals receive a Clone of it in InitAttriAndHeader, and the setters below change it in
        /// place.
        /// </summary>
        public RainFlowParam m_AlgParam;
        /// <summary>
        /// Binning calculator. PrepareAlg configures its bins and limits, and DealMagAveAutoScale
        /// may overwrite the limits for each block. SaveDataToSignal reads back its pTimeMag,
        /// pTimeAve and nStatNum arrays.
        /// </summary>
        protected RainFlow rainFlow;
        /// <summary>
        /// Set to 1024 in the constructor. Within this class it is read only as the upper axis
        /// value for the Speed case of SetDefaultCoordMaxMin, and it is copied in Clone.
        /// </summary>
        public int m_nAnalysisBlockSize;
        /// <summary>
        /// Rain flow data
        /// </summary>
        private SourceDataOperator m_DataRainStreamOperator;
        /// <summary>
        /// Rainflow mean
        /// </summary>
        private SourceDataOperator m_DataRainMeanOperator;
        /// <summary>
        /// Rain flow range
        /// </summary>
        private SourceDataOperator m_DataRainRangeOperator;

        /// <summary>
        /// Gathers incoming samples into blocks of the size set in PrepareAlg. UpdateDataSource
        /// feeds it and processes each completed block it hands back.
        /// </summary>
        private OverlapBlockData m_OverlapBlockData;
        /// <summary>
        /// File suffix - Rain flowdata
        /// </summary>
        private string m_strRainStreamFileSuffix;
        /// <summary>
        /// File Name - Rain flow data
        /// </summary>
        private string m_strRainStreamFileName;
        /// <summary>
        /// File suffix -Rain flow mean
        /// </summary>
        private string m_strRainMeanFileSuffix;
        /// <summary>
        /// File Name - Rain flowmean
        /// </summary>
        private string m_strRainMeanFileName;
        /// <summary>
        /// File suffix - Rain flow range
        /// </summary>
        private string m_strRainRangeFileSuffix;
        /// <summary>
        /// File Name - Rain flow range
        /// </summary>
        private string m_strRainRangeFileName;

        /// <summary>
        /// Holds the extremes found while auto-scaling is on. GetCurrentMageAveValue reads them for
        /// the x axis, and CopyAutoScaleToSignal gives each output its own Clone of it.
        /// </summary>
        private AutoScaleHelper m_AutoScaleHelper;

        /// <summary>
        /// Rain flow analysis results
        /// </summary>
        private RainFlowResult m_RainFlowResult;

        #region 构造函数

        /// <summary>
        /// Each instance gets fresh GUID-based names for its three data files, so separate
        /// instances are unlikely to share files unless Clone or LoadDHAlgorithm copies names over.
        /// The three suffixes tell the file kinds apart.
        /// </summary>
        public RainFlowAlgorithm()
        {
            m_AlgParam = new RainFlowParam();
            m_nAnalysisBlockSize = 1024;
            m_strRainStreamFileName = Guid.NewGuid().ToString();
            m_strRainMeanFileName = Guid.NewGuid().ToString();
            m_strRainRangeFileName = Guid.NewGuid().ToString();
            m_strRainStreamFileSuffix = ".stat";
            m_strRainRangeFileSuffix = ".rang";
            m_strRainMeanFileSuffix = ".mean";
            m_AlgorithmType = AlgorithmType.RainFlow;
            // Registers all three output types from SupportSignalType as types this algorithm can
            // produce.
            m_ExistSignalTypes.AddRange(SupportSignalType);


            m_DataRainStreamOperator = new SourceDataOperator();
            m_DataRainMeanOperator = new SourceDataOperator();
            m_DataRainRangeOperator = new SourceDataOperator();
            m_OverlapBlockData = new OverlapBlockData();
            rainFlow = new RainFlow();
            m_AutoScaleHelper= new AutoScaleHelper();
            m_RainFlowResult = new RainFlowResult();

        }
        #endregion

        #region 创建信号

        /// <summary>
        /// Output types that CreateSignal understands; the constructor copies them into
        /// m_ExistSignalTypes.
        /// </summary>
        public static int[] SupportSignalType = { SignalFactory.ST_RAIN_FLOW, SignalFactory.ST_RAIN_MEAN, SignalFactory.ST_RAIN_RANGE };
        /// <summary>
        /// Builds an output of the requested type with no source signal, so it gets no name suffix
        /// and no source-derived settings. Any other type value returns null.
        /// </summary>
        public override Signal CreateSignal(int signalType)
        {
           Signal signal = null;
            if (signalType == SignalFactory.ST_RAIN_FLOW)
            {
                signal = CreateRainFlowSignal(signal);
            }
            else if (signalType == SignalFactory.ST_RAIN_MEAN)
            {
                signal = CreateRainFlowMeanSignal(signal);
            }
            else if (signalType == SignalFactory.ST_RAIN_RANGE) 
            {
                signal = CreateRainFlowRangeSignal(signal);
            }
            return signal;
        }

        /// <summary>
        /// Creates the two-dimensional output. With a source, its name gets the "_rainflow" suffix,
        /// so a source named Ch1 gives Ch1_rainflow.
        /// </summary>
        public RainFlowSignal CreateRainFlowSignal(Signal signalSource)
        {
            return (InitSignal(signalSource, new RainFlowSignal(), m_strRainStreamFileName, "_rainflow") as RainFlowSignal);

        }

        public RainFlowRangeSignal CreateRainFlowRangeSignal(Signal signalSource)
        {
            return (InitSignal(signalSource, new RainFlowRangeSignal(), m_strRainRangeFileName, "_range") as RainFlowRangeSignal);

        }

        /// <summary>
        /// Follows the same path as the other creators, but sets RainFlowAveType only after
        /// InitSignal has registered the signal.
        /// </summary>
        public RainFlowMeanSignal CreateRainFlowMeanSignal(Signal signalSource)
        {
            RainFlowMeanSignal signal = new RainFlowMeanSignal();
            InitSignal(signalSource, signal, m_strRainMeanFileName, "_mean");
            signal.RainFlowAveType = true;  
            
            return signal;
        }
        




        /// <summary>
        /// Shared creation path. With a source, the name and source-derived settings are applied
        /// first, then InitAttriAndHeader writes the current parameters, so its values win on any
        /// field both steps touch. The signal is then initialised by the base class, added to the
        /// outputs and given its unit text. A null source skips only the naming and copy step.
        /// </summary>
        private Signal InitSignal(Signal sourceSignal, Signal desSignal, string signalFileName, string signalName)
        {
            if (sourceSignal != null)
            {
                desSignal.ChangeSignalName(sourceSignal.GetName() + signalName);
                desSignal.InitSignal(sourceSignal);
            }
            InitAttriAndHeader(desSignal);
            base.InitSignal(desSignal);
            base.AddDesSignal(desSignal);
            desSignal.SetUnit(MultiLanguage.GetText(5525));
            return desSignal;
        }

        /// <summary>
        /// Set default coordinate maximum and minimum values
        /// </summary>
        /// <param name="signalSource">Source signal</param>
        /// <param name="signalDes">Target signal</param>
        /// <param name="_Type">0-rotational speed 1-torque 2-custom</param>
        /// <param name="IsUpdate">True-Called by algorithm attribute value change, requires source signal to be in automatic state; false-New</param>
        private void SetDefaultCoordMaxMin(Signal signalSource, Signal signalDes, int _Type, bool IsUpdate)
        {
            // Without a source signal, the target's limits are left untouched.
            if (signalSource == null)
            {
                return;
            }

            // On an update, limits are rewritten only while the source is in automatic scale mode;
            // a manually scaled source leaves the target as it is.
            if (IsUpdate)
            {
                if (!signalSource.IsAutoGetScale())
                {
                    return;
                }
            }


            // Type values outside the three cases leave both limits at 0. Speed gives 0 to
            // m_nAnalysisBlockSize (1024 by default), Torque gives 0 to 1 and Custom gives 0 to
            // 100.
            float MaxValue = 0;
            float MinValue = 0;
            switch (_Type)
            {
                case ((int)PointCoordVariableType.Speed):
                    MaxValue = m_nAnalysisBlockSize;
                    MinValue = 0;
                    break;
                case ((int)PointCoordVariableType.Torque):
                    MaxValue = 1;
                    MinValue = 0;
                    break;
                case ((int)PointCoordVariableType.Custom):
                    MaxValue = 100;
                    MinValue = 0;
                    break;
            }

            // An update goes through UpdateMaxMinCoordValue, while a new signal has its attribute
            // limits written directly.
            if (IsUpdate)
            {
                signalDes.UpdateMaxMinCoordValue(MaxValue, MinValue);
            }
            else
            {// New
                signalDes.GetAttri().m_MaxScaleValue = MaxValue;
                signalDes.GetAttri().m_MinScaleValue = MinValue;
            }
        }

        #endregion

        #region 数据文件


        /// <summary>
        /// Close file. Release file resources without deleting data
        /// </summary>
        public override void CloseFile()
        {
            // Base resources are released first, then each of the three data operators closes its
            // file; the data itself stays on disk.
            base.CloseFile();
            if (m_DataRainStreamOperator != null)

            {
                m_DataRainStreamOperator.CloseFile();
            }
            if (m_DataRainMeanOperator != null)
            {
                m_DataRainMeanOperator.CloseFile();
            }
            if (m_DataRainRangeOperator != null)
            {


                m_DataRainRangeOperator.CloseFile();
            }

        }

        /// <summary>
        /// Deletes all files
        /// </summary>
        public override void DelAllFile()
        {
            // The three rain flow data files are deleted before the base class removes its own
            // files.
            if (m_DataRainStreamOperator != null)
            {
                m_DataRainStreamOperator.DelFile();
            }
            if (m_DataRainMeanOperator != null)
            {
                m_DataRainMeanOperator.DelFile();
            }
            if (m_DataRainRangeOperator != null)
            {
                m_DataRainRangeOperator.DelFile();
            }
            base.DelAllFile();
        }

        #endregion

        #region 准备数据处理模块

        /// <summary>
        /// Prepare data processing module (open the default appropriate number of file reading and writing modules, bind the data source Remove all data processing modules)
        /// </summary>
        /// <param name="bDelFileData">Whether to delete the file</param>
        /// <param name="bResetSignal">Whether to reset the signal</param>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Base preparation runs first. With bDelFileData, the data of all three operators is
            // cleared, and PrepareAlg then rebuilds the calculation state for the current
            // parameters.
            base.PrepareAlgModule(bDelFileData, bResetSignal);

            if (bDelFileData)
            {
                m_DataRainStreamOperator.ClearData();
                m_DataRainMeanOperator.ClearData();
                m_DataRainRangeOperator.ClearData();
            }

            PrepareAlg();
        }
        /// <summary>
        /// Prepare the algorithm sampling package
        /// </summary>
        /// <param name="sampleInfo">Sampling parameters</param>
        public override void PrepareSample(Sample_Info sampleInfo)
        {
            base.PrepareSample(sampleInfo);

            // Fast saving is opened on the operators of the save-data algorithm, the same
            // operators SaveRainFlowData writes to later. If that algorithm is null or not a
            // RainFlowAlgorithm, no operator is opened.
            RainFlowAlgorithm saveAlg = GetSaveDataAlgorithm(false) as RainFlowAlgorithm;

            if (saveAlg != null)
            {
                // The operator is established
                saveAlg.m_DataRainStreamOperator.OpenFastSaveData(sampleInfo.m_NumberOfBytesToMap);

                saveAlg.m_DataRainMeanOperator.OpenFastSaveData(sampleInfo.m_NumberOfBytesToMap);

                saveAlg.m_DataRainRangeOperator.OpenFastSaveData(sampleInfo.m_NumberOfBytesToMap);
            }
            
            // Rebuilds the block buffer, result arrays and binning setup for the new sampling run.
            PrepareAlg();
        }

        /// <summary>
        /// Change the file saving status
        /// </summary>
        /// <param name="lstSignalSerialNumber">Signal serial number: group number-algorithm number-signal number</param>
        /// <param name="bSaveFile">Whether to save files</param>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            base.ChangeSaveFileStatus(lstSignalSerialNumber, bSaveFile);

            // The first output decides for all three files. If it stores data, the files are
            // created anew in m_AlgDir; if it does not, or there is no output, all three data
            // files are deleted.
            if (m_DesSignals.Count != 0 && m_DesSignals[0].IsStoreData())
            {
                // Re-qualify save
                CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {// No longer save data
                m_DataRainStreamOperator.DelFile();
                m_DataRainMeanOperator.DelFile();
                m_DataRainRangeOperator.DelFile();
            }
        }
        #endregion

        #region 信号处理

        /// <summary>
        /// Initialize the header file and attribute package
        /// </summary>
        /// <param name="signal">Signal with Header and attribute and data file</param>
        protected override void InitAttriAndHeader(Signal signal)
        {
            base.InitAttriAndHeader(signal);
            // Each output kind gets a parameter clone and the bin counts in its header. Its
            // analysis block size is the value count per block: magBins times aveBins for the
            // two-dimensional signal, magBins + 1 for range and aveBins + 1 for mean. With 10
            // range bins and 8 mean bins that is 80, 11 and 9, the same sizes CreateOrOpenFile and
            // SaveDataToSignal use.
            if (signal is RainFlowSignal)
            {
                RainFlowSignal rainFlowSignal = signal as RainFlowSignal;
                if (rainFlowSignal != null)
                {
                    rainFlowSignal.GetRainFlowAttri().m_RainStreamParam = m_AlgParam.Clone();
                    // Rain flow header file
                    rainFlowSignal.GetRainFlowHeader().m_nMagBins = m_AlgParam.m_nMagBins;
                    rainFlowSignal.GetRainFlowHeader().m_nAveBins = m_AlgParam.m_nAveBins;
                    rainFlowSignal.SetAnalysisBlockSize(m_AlgParam.m_nMagBins * m_AlgParam.m_nAveBins);
                }
            }
            else if (signal is RainFlowRangeSignal)
            {
                RainFlowRangeSignal rainFlowSignal = signal as RainFlowRangeSignal;
                if (rainFlowSignal != null)
                {
                    rainFlowSignal.GetRainFlowAttri().m_RainStreamParam = m_AlgParam.Clone(); ;
                    // Rain flow header file
                    rainFlowSignal.GetRainFlowHeader().m_nMagBins = m_AlgParam.m_nMagBins;
                    rainFlowSignal.GetRainFlowHeader().m_nAveBins = m_AlgParam.m_nAveBins;
                    // One slot more than the bins, matching the magBins + 1 arrays built in
                    // SaveDataToSignal.
                    rainFlowSignal.SetAnalysisBlockSize(m_AlgParam.m_nMagBins + 1);
                }
            }
            else if (signal is RainFlowMeanSignal)
            {
                RainFlowMeanSignal rainFlowSignal = signal as RainFlowMeanSignal;
                if (rainFlowSignal != null)
                {
                    rainFlowSignal.GetRainFlowAttri().m_RainStreamParam = m_AlgParam.Clone(); ;
                    // Rain flow header file
                    rainFlowSignal.GetRainFlowHeader().m_nMagBins = m_AlgParam.m_nMagBins;
                    rainFlowSignal.GetRainFlowHeader().m_nAveBins = m_AlgParam.m_nAveBins;
                    rainFlowSignal.SetAnalysisBlockSize(m_AlgParam.m_nAveBins + 1);

                }
            }



        }

        /// <summary>
        /// Signal binding
        /// </summary>
        /// <param name="_signal">Source signal [signal 0]</param>
        /// <returns>Target signal</returns>
        public override List<Signal> LinkSignal(params Signal[] _signal)
        {
            // Null or empty input changes nothing and returns the current outputs.
            if (_signal == null || _signal.Length == 0)
            {
                return m_DesSignals;
            }
            // DelAlgorithm runs before the new source is added. Only _signal[0] is used; any
            // further entries are ignored.
            DelAlgorithm();
            AddSourceSignal(_signal[0]);
            // Outputs depend on the mode. Two-dimensional mode gives one rain flow signal,
            // one-dimensional mode gives a mean signal, a range signal or both per the enable
            // flags, and with both flags off no output is created.
            if (m_AlgParam.m_RainFlowType == (int)RainFlowTypeEnum.TWoDimensional)
            {
                CreateRainFlowSignal(_signal[0]);
            }
            else if (m_AlgParam.m_RainFlowType == (int)RainFlowTypeEnum.OneDimensional)
            {
                if (m_AlgParam.AveEnable)
                {
                    CreateRainFlowMeanSignal(_signal[0]);
                }
                if (m_AlgParam.MagEnable)
                {
                    CreateRainFlowRangeSignal(_signal[0]);
                }
            }

            // Preparation must follow signal creation because GetBlockSize reads the sample rate
            // of the first output; with no output it falls back to 1000.
            PrepareAlgModule(false, true);
            // Offline, the outputs are set idle and their data files are created in m_AlgDir;
            // online, no file is touched here.
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus((int)SignalCalcStatus.Idle);
                CreateOrOpenFile(m_AlgDir, true);
            }
            return m_DesSignals;
        }


        /// <summary>
        /// Returns the first output of the given type, or null when there is none.
        /// </summary>
        private Signal GetSignal(int signalType)
        {
            return m_DesSignals.Find(item => item.GetSignalType() == signalType);
        }


        public void PrepareAlg()
        {
            // The result buffers and overlap state are sized from the block size before rainFlow
            // is configured. PrepareCal is called last, after bin counts and limits have been set.
            int nBlockSize = GetBlockSize();
            m_RainFlowResult.PrePareAlg(nBlockSize);
            if (m_IsOnLineStatus)
            {// Online analysis does not support overlapping calculations
                m_OverlapBlockData.SetWrapInfo(nBlockSize, 0, 1);
            }
            else
            {
                m_OverlapBlockData.SetWrapInfo(nBlockSize, 0, 0);
            }
            m_OverlapBlockData.ReSet();
            // The static flag passed here is true for every mode except two-dimensional.
            RainFlow.InitRainFlowInfo(m_AlgParam.m_RainFlowType != (int)RainFlowTypeEnum.TWoDimensional);

            // Fixed limits from the parameters are loaded here; with auto-scaling on,
            // DealMagAveAutoScale replaces them block by block.
            rainFlow.SetMagBinCount(m_AlgParam.m_nMagBins);
            rainFlow.SetAveBinCount(m_AlgParam.m_nAveBins);
            rainFlow.SetRangeMin(m_AlgParam.MagMinValue);
            rainFlow.SetRangeMax(m_AlgParam.MagMaxValue);
            rainFlow.SetAveMin(m_AlgParam.AveMinValue);
            rainFlow.SetAveMax(m_AlgParam.AveMaxValue);
            rainFlow.PrepareCal();

            m_AutoScaleHelper.Reset();
        }


        public int GetBlockSize()
        {
            // 1000 is used when there is no output signal yet; otherwise the first output's sample
            // rate decides. Octave.GetAnalysisCount turns that rate into the block size.
            float SampleFreq = 1000;

            if (m_DesSignals.Count != 0)
            {
                SampleFreq = m_DesSignals[0].GetSampleFreq();
            }


            return Octave.GetAnalysisCount(SampleFreq);
        }

        /// <summary>
        /// Update data source
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args">Parameter</param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            try
            {
                // Returns early unless a source signal exists and IsExistStatusOn reports true.
                if (!IsExistSourceSignal() || !IsExistStatusOn())
                {
                    return;
                }

                int SampleFreq = 0;
                bool isStop;
                List<DATAPOS> blockList;

                float[] scrData = null;
                // Pulls the pending samples of the first source into scrData, together with the
                // sample rate and the list of blocks they came from.
                bool haveData = m_ProcessData.GetProcessData(m_SourceSignals[0], ref scrData, 0, out SampleFreq, out blockList, out isStop);
                if (!haveData)
                {
                    return;
                }
                // Total sample position after the last block: a last block starting at 4096 with
                // 1024 samples gives 5120.
                long nTotal = blockList[blockList.Count - 1].nTotalDataPos + blockList[blockList.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(SampleFreq, nTotal);
                int nTotalDataCount = 0;
                for (int i = 0; i < blockList.Count; i++)
                {
                    // Each block is fed to the overlap buffer at its own offset in scrData, and
                    // offsets accumulate, so blocks of 512 and 256 samples start at 0 and 512.
                    // FillData returns how many complete blocks are ready.
                    int getBlockCount = m_OverlapBlockData.FillData(blockList[i].nTotalDataPos, scrData, (int)blockList[i].nPerDataCount, nTotalDataCount);
                    nTotalDataCount += (int)blockList[i].nPerDataCount;
                    if (getBlockCount > 0)
                    {
                        // Only the first getBlockCount entries of the returned list are processed,
                        // each as one rain flow pass.
                        List<float[]> processBlockData = m_OverlapBlockData.GetProcessBlockData();
                        for (int j = 0; j < getBlockCount; j++)
                        {
                            float[] scrBlock = processBlockData[j];
                            CalRainFlow(SampleFreq, scrBlock);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception ends this update and is logged with its stack trace without being
                // rethrown; later blocks of this call are not processed.
                Utility.WriteLog(ex.Message + ex.StackTrace);
            }
        }


        /// <summary>
        /// Public entry point for an already assembled block. Null is ignored, and the block is
        /// processed with instant index 0.
        /// </summary>
        public void CalRainFlowResult(float[] scrData)
        {
            if (scrData == null)
            {
                return;
            }
            int nInstatntIndex = 0;
            CalRainFlow(nInstatntIndex, scrData);
        }


        /// <summary>
        /// Single channel rain flow calculation
        /// </summary>
        /// <param name="nInstatntIndex">Instantaneous index within the block</param>
        /// <param name="lstYData">Source data block</param>
        protected void CalRainFlow(int nInstatntIndex, float[] lstYData)
        {
            // The counted array comes from m_RainFlowResult rather than straight from lstYData,
            // and ClearZero runs before every count.
            float[] srcData = m_RainFlowResult.GetSourceData(lstYData);
            m_RainFlowResult.ClearZero();

            // Rain flow calculation data
            int valuesOfPeak = 0;
            // Fills m_fltStrainRange and m_fltStrainAve and sets valuesOfPeak through ref. The
            // returned value is stored in m_LeftDataCount.
            m_RainFlowResult.m_LeftDataCount = Algorithm.RainFlow.CalcDHRainFlow(srcData.Length, srcData, false, m_RainFlowResult.m_fltStrainRange, m_RainFlowResult.m_fltStrainAve, ref valuesOfPeak, m_RainFlowResult.m_LeftData);

            // Dealt with the average amplitude of automatic scale
            DealMagAveAutoScale();

            // Copy information to signal

            CopyAutoScaleToSignal();

            // Save information
            int nSaveInstantBlockIndex = 0;
            // Needs at least one output signal, because the first one converts the instant index
            // into the block index used for every save in this pass.
            int nCurrentIndex = m_DesSignals[0].GetCurrentIndexBaseBlockIndex(nInstatntIndex, nSaveInstantBlockIndex);
            float minMage;
            float maxMage;
            float minAve;
            float maxAve;
            // Per axis, the limits come from the auto-scale helper when auto-scaling is on,
            // otherwise from the fixed parameters. Here they only build the x axis data, since
            // rainFlow already received any auto-scaled limits in DealMagAveAutoScale.
            GetCurrentMageAveValue(out minMage, out maxMage, out minAve, out maxAve);

            int mageBins = m_AlgParam.m_nMagBins;
            int aveBins = m_AlgParam.m_nAveBins;

            // Binning runs after DealMagAveAutoScale so that auto-scaled limits apply. A mode
            // value other than the two handled here computes and saves nothing.
            if (m_AlgParam.m_RainFlowType == ((int)RainFlowTypeEnum.OneDimensional))
            {
                rainFlow.CalcOneDimensionResult(valuesOfPeak, m_RainFlowResult.m_fltStrainRange, m_RainFlowResult.m_fltStrainAve);
                SaveDataToSignal(nCurrentIndex, mageBins,  minMage,  maxMage,  aveBins,  minAve,  maxAve);
            }
            else if (m_AlgParam.m_RainFlowType == ((int)RainFlowTypeEnum.TWoDimensional))
            {
                rainFlow.CalcTwoDimensionResult(valuesOfPeak, m_RainFlowResult.m_fltStrainRange, m_RainFlowResult.m_fltStrainAve);
                SaveDataToSignal(nCurrentIndex, mageBins, minMage, maxMage, aveBins, minAve, maxAve);
            }
        }

        /// <summary>
        /// Range auto-scale always starts at 0 and ends at the largest range, so ranges 2.5, 7.0
        /// and 4.1 give 0 to 7.0. Mean auto-scale spans the smallest to the largest mean. LINQ Max
        /// and Min throw on an empty array, which UpdateDataSource catches and logs.
        /// </summary>
        private void DealMagAveAutoScale()
        {
            if (m_AlgParam.MageAutoScale)
            {
                float minValue = 0;
                float maxValue = m_RainFlowResult.m_fltStrainRange.Max();
                m_AutoScaleHelper.SetMageValue(minValue, maxValue);
                rainFlow.SetRangeMin(minValue);
                rainFlow.SetRangeMax(maxValue);
            }

            if (m_AlgParam.AveAutoScale)
            {
                // Unlike the range axis, the lower mean limit comes from the data rather than
                // being fixed at 0.
                float minValue = m_RainFlowResult.m_fltStrainAve.Min();
                float maxValue = m_RainFlowResult.m_fltStrainAve.Max();
                m_AutoScaleHelper.SetAveValue(minValue, maxValue);
                rainFlow.SetAveMin(minValue);
                rainFlow.SetAveMax(maxValue);
            }
        }

        /// <summary>
        /// One-dimensional mode updates whichever of the range and mean outputs exist; any other
        /// mode updates the two-dimensional output. Each signal gets its own Clone call on
        /// m_AutoScaleHelper.
        /// </summary>
        private void CopyAutoScaleToSignal()
        {
            // Copy information to signal
            if (m_AlgParam.m_RainFlowType == ((int)RainFlowTypeEnum.OneDimensional))
            {// One-dimensional
                Signal rangeSignal = GetSignal(SignalFactory.ST_RAIN_RANGE);
                if (rangeSignal != null)
                {
                    (rangeSignal as RainFlowRangeSignal).GetRainFlowAttri().m_AutoScaleHelper = m_AutoScaleHelper.Clone();
                }

                Signal meanSignal = GetSignal(SignalFactory.ST_RAIN_MEAN);
                if (meanSignal != null)
                {
                    (meanSignal as RainFlowMeanSignal).GetRainFlowAttri().m_AutoScaleHelper = m_AutoScaleHelper.Clone();
                }
            }
            else
            {
                Signal streamSignal = GetSignal(SignalFactory.ST_RAIN_FLOW);
                if (streamSignal != null)
                {
                    (streamSignal as RainFlowSignal).GetRainFlowAttri().m_AutoScaleHelper = m_AutoScaleHelper.Clone();
                }
            }
        }

        /// <summary>
        /// Range and mean limits are chosen independently, so one axis can be auto-scaled while the
        /// other stays fixed.
        /// </summary>
        private void GetCurrentMageAveValue(out float minMage, out float maxMage, out float minAve, out float maxAve)
        {
            if (m_AlgParam.MageAutoScale)
            {
                minMage = m_AutoScaleHelper.m_MinMage;
                maxMage = m_AutoScaleHelper.m_MaxMage;
            }
            else
            {
                minMage = m_AlgParam.MagMinValue;
                maxMage = m_AlgParam.MagMaxValue;
            }

            if (m_AlgParam.AveAutoScale)
            {
                minAve = m_AutoScaleHelper.m_MinAve;
                maxAve = m_AutoScaleHelper.m_MaxAve;
            }
            else
            {
                minAve = m_AlgParam.AveMinValue;
                maxAve = m_AlgParam.AveMaxValue;
            }
        }

        /// <summary>
        /// Writes one block of counts and x values into the output buffers and the data files, then
        /// notifies every output.
        /// </summary>
        private void SaveDataToSignal(int blockIndex, int mageBins,float minMage,float maxMage, 
            int aveBins,float minAve,float maxAve)
        {
            // Save information
            int dataLength = 0;
            if (m_AlgParam.m_RainFlowType == ((int)RainFlowTypeEnum.OneDimensional))
            {
                float[] xRangeData = null;
                float[] xMeanData = null;
                float[] rangeData = null;
                float[] meanData = null;
                Signal rangeSignal = GetSignal(SignalFactory.ST_RAIN_RANGE);
                Signal meanSignal = GetSignal(SignalFactory.ST_RAIN_MEAN);
                //Rain flow range calculation result
                if (rangeSignal != null)
                {
                    // One slot more than the bins. Array.Copy fills only the first mageBins
                    // entries, so the last count stays 0, while GetXData fills the x array of the
                    // same length from the current limits.
                    dataLength = mageBins + 1;
                    rangeData= new float[dataLength];
                    Array.Copy(rainFlow.pTimeMag,0, rangeData,0, mageBins);
                    xRangeData = new float[dataLength];
                    (rangeSignal as RainFlowRangeSignal).GetXData(minMage, maxMage, mageBins, 0, xRangeData.Length, xRangeData);
                    rangeSignal.SaveBlockDataToBuffer(blockIndex, dataLength, rangeData, xRangeData, false, false);
                }

                //Rain flow average calculation result
                if (meanSignal != null)
                {
                    // Same layout for means: aveBins counts followed by one trailing zero.
                    dataLength = aveBins + 1;
                    meanData= new float[dataLength];
                    Array.Copy(rainFlow.pTimeAve, 0, meanData, 0, aveBins);
                    xMeanData = new float[dataLength];
                    (meanSignal as RainFlowMeanSignal).GetXData(minAve, maxAve, aveBins, 0, xMeanData.Length, xMeanData);
                    meanSignal.SaveBlockDataToBuffer(blockIndex, dataLength, meanData, xMeanData, false, false);
                }
                // Called whether or not the outputs exist. A missing output passes null, and that
                // file write is skipped.
                SaveRainFlowData(blockIndex, null, meanData, rangeData);
            }
            else
            {
                // nStatNum[range][mean] is flattened mean row by mean row, as the chart reads it: with
                // 10 range bins and 8 mean bins that is 8 rows of 10 values.
                dataLength = mageBins * aveBins;

                float[] rainFlowData = new float[dataLength];
                int nCount = 0;
                // The outer index nCount is the range bin and the inner k is the mean bin. With 10
                // range bins, range bin 3 and mean bin 2 land at 2 * 10 + 3 = 23.
                foreach (int[] itePeak in rainFlow.nStatNum)
                {
                    for (int k = 0; k < itePeak.Length; k++)
                        rainFlowData[k * mageBins + nCount] = itePeak[k];
                    nCount++;
                }

                Signal rainFlowSignal = GetSignal(SignalFactory.ST_RAIN_FLOW);
                if (rainFlowSignal != null)
                {
                    // The x axis covers the range only, with mageBins + 1 values from the current
                    // range limits.
                    float[] rainFlLowXData = new float[mageBins + 1];
                    (rainFlowSignal as RainFlowSignal).GetXData(minMage, maxMage, mageBins, 0, rainFlLowXData.Length, rainFlLowXData);
                    rainFlowSignal.SaveBlockDataToBuffer(blockIndex, dataLength, rainFlowData, rainFlLowXData, false, false);
                    // The file copy is written only when the two-dimensional output exists.
                    SaveRainFlowData(blockIndex, rainFlowData, null, null);
                }
            }

            // Update 显示
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                // Every output is notified after both buffers and files are written, with false
                // passed to each.
                m_DesSignals[i].FireDataChangedEvent(false);
            }
        }

        /// <summary>
        /// Writes through the save-data algorithm's operators and returns 0 when there is none. The
        /// two-dimensional array goes to the stream file. Otherwise mean and range go to their own
        /// files, and the return value is the range write's result when both are present, else
        /// whichever write ran, else 0.
        /// </summary>
        private long SaveRainFlowData(int nBlockIndex, float[] rainFlowData, float[] aveData, float[] mageData)
        {
            RainFlowAlgorithm saveAlg = GetSaveDataAlgorithm(false) as RainFlowAlgorithm;
            if (saveAlg == null)
            {
                return 0;
            }
            if (rainFlowData != null)
            {
                return saveAlg.m_DataRainStreamOperator.SaveBlockData(nBlockIndex, rainFlowData, rainFlowData.Length);
            }
            else
            {
                long retValue = 0;
                if (aveData != null)
                {
                    retValue = saveAlg.m_DataRainMeanOperator.SaveBlockData(nBlockIndex, aveData, aveData.Length);
                }

                if (mageData != null)
                {
                    retValue = saveAlg.m_DataRainRangeOperator.SaveBlockData(nBlockIndex, mageData, mageData.Length);
                }

                return retValue;
            }
        }





        #endregion

        #region 维护算法属性


        /// <summary>
        /// Create and open a read-write file
        /// </summary>
        /// <param name="strDirectory">Algorithm path</param>
        /// <param name="bCreate">Is it created?</param>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // Online runs and algorithms without outputs get no files.
            if (m_IsOnLineStatus || m_DesSignals.Count == 0)
            {
                return;
            }

            // Each output is bound to its own operator, file name and suffix. The value counts
            // match InitAttriAndHeader: magBins * aveBins for the two-dimensional output, magBins
            // + 1 for range and aveBins + 1 for mean.
            foreach(Signal desSignal in m_DesSignals)
            {
                if (desSignal is RainFlowSignal)
                {
                    SetOperatorFileRealitive(desSignal, m_DataRainStreamOperator, m_AlgParam.m_nMagBins * m_AlgParam.m_nAveBins, strDirectory, m_strRainStreamFileName, m_strRainStreamFileSuffix, bCreate);
                }
                else if (desSignal is RainFlowRangeSignal)
                {
                    SetOperatorFileRealitive(desSignal, m_DataRainRangeOperator, m_AlgParam.m_nMagBins + 1, strDirectory, m_strRainRangeFileName, m_strRainRangeFileSuffix, bCreate);
                }
                else if (desSignal is RainFlowMeanSignal)
                {
                    SetOperatorFileRealitive(desSignal, m_DataRainMeanOperator, m_AlgParam.m_nAveBins+1, strDirectory, m_strRainMeanFileName, m_strRainMeanFileSuffix, bCreate);
                }

            }
        }
        




        /// <summary>
        /// Writes nothing. Headers for this algorithm are written per signal by the three-argument
        /// overload when SetOperatorFileRealitive creates a file.
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
        }

        /// <summary>
        /// Open the file
        /// </summary>
        /// <param name="signal">Use signal lookup to match file</param>
        /// <param name="strDirectory">File directory</param>
        /// <param name="fileName">File name</param>
        /// <param name="fileSuffix">suffix</param>
        /// <param name="bCreate">Is it created, true: new, false: open existing</param>
        private void SetOperatorFileRealitive(Signal signal, SourceDataOperator fileOperator, int analysisSize, string strDirectory, string fileName, string fileSuffix,bool bCreate)
        {
            // The signal is bound to the operator and the file is opened before SetParam. Header
            // writing or reading comes last.
            signal.SetDataOperator(fileOperator);
            fileOperator.OpenFile(strDirectory, fileName, fileSuffix, bCreate, false);
            // 4 * analysisSize equals the byte size of analysisSize 4-byte floats, so 80 values
            // give 320. The offline overlap constant is used because CreateOrOpenFile never
            // reaches here online.
            fileOperator.SetParam(m_SampleDataCollect,
                4 * analysisSize,
                signal.GetSampleBlockSize(),
                GetSampleFreq(),
                (int)OverlapConst.OfflineOverlapCount);

            // A new file gets a header written; an existing file has its header read back into the
            // signal.
            if (bCreate)
            {
                SaveFileHeader(signal, fileOperator, (int)SaveAlgCorectFlag.NonCorectSave);
            }
            else
            {
                ReadFileHeader(signal, fileOperator);
            }
        }

        private void ReadFileHeader(Signal signal, SourceDataOperator fileOperator)
        {
            // Skipped online, without an operator or signal, or when the signal does not store
            // data.
            if (m_IsOnLineStatus || fileOperator == null || signal == null || !signal.IsStoreData())
            {
                return;
            }
            FileHeadInfo fileHead = new FileHeadInfo();

            // The fixed-size file head is read from offset 0. Only if its flag checks out is the
            // signal header read, starting at GetHeadInfoSize and GetSignalHeaderSize bytes long,
            // and deserialised as the signal's own header type. A bad flag leaves the signal's
            // header unchanged.
            int fileHeadsize = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] bytesFileHead = new byte[fileHeadsize];   //Declare an array of bytes with a length of fileHeadsize
            fileOperator.ReadHeadData(bytesFileHead, 0, bytesFileHead.Length);
            fileHead = ObjectBytesMutualConvert.BytesToObject(bytesFileHead, 0, bytesFileHead.Length, fileHead.GetType()) as FileHeadInfo;
            if (fileHead != null && fileHead.IsFlagCorrect())
            {
                byte[] bytesSignalHeader = new byte[fileHead.GetSignalHeaderSize()];

                fileOperator.ReadHeadData(bytesSignalHeader, fileHead.GetHeadInfoSize(), bytesSignalHeader.Length);
                SignalHeader signalHeader = (SignalHeader)(ObjectBytesMutualConvert.BytesToObject(bytesSignalHeader, 0, bytesSignalHeader.Length, signal.GetHeaderType()));
                signal.SetHeader(signalHeader);
            }
        }

        private void SaveFileHeader(Signal signal, SourceDataOperator fileOperator, int bCorectSaveFlag)
        {

            // Same guard as ReadFileHeader, so reading and writing skip the same signals.
            if (m_IsOnLineStatus || signal == null || fileOperator == null || !signal.IsStoreData())
            {
                return;
            }
            // Writes the file head at offset 0 and the signal header directly after it at
            // bytesFileHead.Length. ReadFileHeader looks for the signal header at GetHeadInfoSize,
            // so both offsets must agree.
            FileHeadInfo fileHead = new FileHeadInfo();
            // Records the marshalled size of the signal's header type, which ReadFileHeader later
            // uses as the number of header bytes to read back.
            fileHead.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);
            byte[] bytesFileHead = ObjectBytesMutualConvert.ObjectToBytes(fileHead);
            fileOperator.WriteHeadData(0, bytesFileHead, 0, bytesFileHead.Length);

            byte[] bytesSignalHeader = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
            fileOperator.WriteHeadData(bytesFileHead.Length, bytesSignalHeader, 0, bytesSignalHeader.Length);

        }

        #endregion

        #region Attribute setting


        /// <summary>
        /// The getter reflects the parameter. The setter acts only on a real change: it creates the
        /// mean output, attached to the first source if any, or deletes it, then calls
        /// AllParamSignalFileReset. If no mean output exists, Find yields null and that null is
        /// passed to DelDesSignal.
        /// </summary>
        public bool AveEnable
        {
            get
            {

                return m_AlgParam.AveEnable;
            }
            set
            {
                if (m_AlgParam.AveEnable != value)
                {
                    m_AlgParam.AveEnable = value;
                    if (m_AlgParam.AveEnable)
                    {
                        CreateRainFlowMeanSignal((m_SourceSignals != null && m_SourceSignals.Count > 0) ? m_SourceSignals[0] : null);
                    }
                    else
                    {
                        DelDesSignal(m_DesSignals.Find(item => item.GetSignalType() == SignalFactory.ST_RAIN_MEAN));
                    }
                    AllParamSignalFileReset();
                }
            }

        }

        /// <summary>
        /// Same pattern as AveEnable, applied to the range output.
        /// </summary>
        public bool MagEnable
        {
            get
            {
                return m_AlgParam.MagEnable;
            }
            set
            {
                if (m_AlgParam.MagEnable != value)
                {
                    m_AlgParam.MagEnable = value;

                    if (m_AlgParam.MagEnable)
                    {
                        CreateRainFlowRangeSignal((m_SourceSignals != null && m_SourceSignals.Count > 0) ? m_SourceSignals[0] : null);
                    }
                    else
                    {
                        DelDesSignal(m_DesSignals.Find(item => item.GetSignalType() == SignalFactory.ST_RAIN_RANGE));
                    }
                    AllParamSignalFileReset();
                }
            }
        }
        

        /// <summary>
        /// Rebuilds all outputs for the new mode from SourceSignals[0], so at least one source
        /// signal is required. A value that matches neither mode keeps the current outputs and only
        /// calls AllParamSignalFileReset.
        /// </summary>
        public void SetRainFlowType(int FlowType)
        {
            m_AlgParam.m_RainFlowType = FlowType;                 
            if (m_AlgParam.m_RainFlowType == ((int)RainFlowTypeEnum.TWoDimensional))
            {
                DeleteAllDesSignal();
                CreateRainFlowSignal(SourceSignals[0]);
            }
            else if (m_AlgParam.m_RainFlowType == ((int)RainFlowTypeEnum.OneDimensional))
            {
                DeleteAllDesSignal();
                if (m_AlgParam.AveEnable)
                {
                    CreateRainFlowMeanSignal(SourceSignals[0]);
                }
                if (m_AlgParam.MagEnable)
                {
                    CreateRainFlowRangeSignal(SourceSignals[0]);
                }

            }

            AllParamSignalFileReset();
        }
        /// <summary>
        /// Stores the parameter and then calls AllParamSignalFileReset; no output signal is rebuilt
        /// here.
        /// </summary>
        public void SetRainFlowCalType(int calType)
        {
            m_AlgParam.m_RainFlowCalType = calType;

            AllParamSignalFileReset();
        }

        /// <summary>
        /// Bin counts set the per-block value counts used in InitAttriAndHeader and
        /// CreateOrOpenFile, so 10 range bins give range blocks of 11 values.
        /// </summary>
        public void SetMagBin(int MagBin)
        {
            m_AlgParam.m_nMagBins = MagBin;

            AllParamSignalFileReset();
        }
        public void SetAveBin(int AveBin)
        {
            m_AlgParam.m_nAveBins = AveBin;

            AllParamSignalFileReset();
        }

        /// <summary>
        /// The flag is read per block by DealMagAveAutoScale and GetCurrentMageAveValue.
        /// </summary>
        public void SetAutoMage(bool isAuto)
        {
            m_AlgParam.MageAutoScale = isAuto;
            

            AllParamSignalFileReset();
        }
        /// <summary>
        /// Copies the limit into the parameters and into every output of the three rain flow types.
        /// With isReset false the file reset is skipped, so several limits can be set followed by
        /// one reset.
        /// </summary>
        public void SetMagMinValue(float MagMin, bool isReset = true)
        {
            m_AlgParam.MagMinValue = MagMin;
            for (int i = 0; i < m_DesSignals.Count; i++)
            {

                if (m_DesSignals[i] is RainFlowSignal)
                {
                    (m_DesSignals[i] as RainFlowSignal).MagMinValue = MagMin;
                }
                else if (m_DesSignals[i] is RainFlowRangeSignal)
                {
                    (m_DesSignals[i] as RainFlowRangeSignal).MagMinValue = MagMin;

                }
                else if (m_DesSignals[i]  is RainFlowMeanSignal)
                {
                    (m_DesSignals[i] as RainFlowMeanSignal).MagMinValue = MagMin;

                }
            }

            if (isReset)
            {
                AllParamSignalFileReset();
            }
        }


        /// <summary>
        /// Same as SetMagMinValue, for the upper range limit.
        /// </summary>
        public void SetMagMaxValue(float MagMax, bool isReset = true)
        {
            m_AlgParam.MagMaxValue = MagMax;
            for (int i = 0; i < m_DesSignals.Count; i++)
            {

                if (m_DesSignals[i] is RainFlowSignal)
                {
                    (m_DesSignals[i] as RainFlowSignal).MagMaxValue = MagMax;
                }
                else if (m_DesSignals[i] is RainFlowRangeSignal)
                {
                    (m_DesSignals[i] as RainFlowRangeSignal).MagMaxValue = MagMax;

                }
                else if (m_DesSignals[i] is RainFlowMeanSignal)
                {
                    (m_DesSignals[i] as RainFlowMeanSignal).MagMaxValue = MagMax;

                }
            }

            if (isReset)
            {
                AllParamSignalFileReset();
            }
        }

        public void SetAutoAve(bool isAuto)
        {
            m_AlgParam.AveAutoScale = isAuto;
            

            AllParamSignalFileReset();
        }

        /// <summary>
        /// Same as SetMagMinValue, for the lower mean limit.
        /// </summary>
        public void SetAveMinValue(float AveMin, bool isReset = true)
        {
            m_AlgParam.AveMinValue = AveMin;
            for (int i = 0; i < m_DesSignals.Count; i++)
            {

                if (m_DesSignals[i] is RainFlowSignal)
                {
                    (m_DesSignals[i] as RainFlowSignal).AveMinValue = AveMin;
                }
                else if (m_DesSignals[i] is RainFlowRangeSignal)
                {
                    (m_DesSignals[i] as RainFlowRangeSignal).AveMinValue = AveMin;

                }
                else if (m_DesSignals[i] is RainFlowMeanSignal)
                {
                    (m_DesSignals[i] as RainFlowMeanSignal).AveMinValue = AveMin;

                }
            }

            if (isReset)
            {
                AllParamSignalFileReset();
            }
        }

        /// <summary>
        /// Same as SetMagMinValue, for the upper mean limit.
        /// </summary>
        public void SetAveMaxValue(float AveMax, bool isReset = true)
        {
            m_AlgParam.AveMaxValue = AveMax;
            for (int i = 0; i < m_DesSignals.Count; i++)
            {

                if (m_DesSignals[i] is RainFlowSignal)
                {
                    (m_DesSignals[i] as RainFlowSignal).AveMaxValue = AveMax;
                }
                else if (m_DesSignals[i] is RainFlowRangeSignal)
                {
                    (m_DesSignals[i] as RainFlowRangeSignal).AveMaxValue = AveMax;

                }
                else if (m_DesSignals[i] is RainFlowMeanSignal)
                {
                    (m_DesSignals[i] as RainFlowMeanSignal).AveMaxValue = AveMax;

                }
            }

            if (isReset)
            {
                AllParamSignalFileReset();
            }
        }


        #endregion

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns>Algorithm class</returns>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The clone gets its own parameter copy but the same file names and suffixes, so its
            // files are created or opened under strDirectory with identical names. Names and
            // parameters are set before PrepareAlgModule and CreateOrOpenFile, which read them.
            RainFlowAlgorithm rainFlowAlg = (RainFlowAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            rainFlowAlg.m_AlgParam = m_AlgParam.Clone();

            rainFlowAlg.m_strRainStreamFileName = m_strRainStreamFileName;
            rainFlowAlg.m_strRainStreamFileSuffix = m_strRainStreamFileSuffix;

            rainFlowAlg.m_strRainMeanFileName = m_strRainMeanFileName;
            rainFlowAlg.m_strRainMeanFileSuffix = m_strRainMeanFileSuffix;

            rainFlowAlg.m_strRainRangeFileName = m_strRainRangeFileName;
            rainFlowAlg.m_strRainRangeFileSuffix = m_strRainRangeFileSuffix;


            rainFlowAlg.m_nAnalysisBlockSize = m_nAnalysisBlockSize;
            rainFlowAlg.PrepareAlgModule(false, true);
            rainFlowAlg.CreateOrOpenFile(strDirectory, bNew);
            return rainFlowAlg;
        }

        /// <summary>
        /// Read XML file to load the algorithm
        /// </summary>
        /// <param name="node">Node in XML file</param>
        /// <param name="strDirectory">Group directory</param>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // File names and suffixes are read first, using the same keys SaveAlgorithm writes.
            ExtFun.GetValue(node, XML_RAINSTREAMSUFFIX, ref m_strRainStreamFileSuffix);
            ExtFun.GetValue(node, XML_RAINSTREAMFILENAME, ref m_strRainStreamFileName);

            ExtFun.GetValue(node, XML_RAINMEANFILENAME , ref m_strRainMeanFileName);
            ExtFun.GetValue(node, XML_RAINMEANUFFIX, ref m_strRainMeanFileSuffix);

            ExtFun.GetValue(node, XML_RAINRANGEFILENAME, ref m_strRainRangeFileName);
            ExtFun.GetValue(node, XML_RAINRANGESUFFIX, ref m_strRainRangeFileSuffix);


            m_AlgParam.LoadAlgParam(node);
            
            

            // The class's own fields and parameters are filled before the base load runs.
            base.LoadDHAlgorithm(node, strDirectory, bNew,bOnLine);
        }

        #region 保存加载XML

        /// <summary>
        /// Save the algorithm to the XML node
        /// </summary>
        /// <param name="node">XML node</param>
        public override void SaveAlgorithm(XmlElement node)
        {
            // Writes the same six keys LoadDHAlgorithm reads, then the parameters, then the base
            // data.
            ExtFun.AddChild(node, XML_RAINSTREAMSUFFIX, m_strRainStreamFileSuffix);
            ExtFun.AddChild(node, XML_RAINSTREAMFILENAME, m_strRainStreamFileName);

            ExtFun.AddChild(node, XML_RAINMEANFILENAME, m_strRainMeanFileName);
            ExtFun.AddChild(node, XML_RAINMEANUFFIX, m_strRainMeanFileSuffix);

            ExtFun.AddChild(node, XML_RAINRANGEFILENAME, m_strRainRangeFileName);
            ExtFun.AddChild(node, XML_RAINRANGESUFFIX, m_strRainRangeFileSuffix);

            m_AlgParam.SaveAlgParam(node);
            base.SaveAlgorithm(node);
        }

        #endregion
    }
}
