/*
 * Turns a stream of source samples into rain flow cycle statistics and stores them as up to three
 * output signals, each backed by its own data file. Flow type 1 gives one range-by-mean count
 * matrix signal, and flow type 0 gives a mean histogram and a range histogram, each optional.
 * UpdateDataSource reads new source data and cuts it into blocks through the overlap buffer.
 * CalRainFlow counts cycles per block, refreshes the auto scale limits, bins the cycles and writes
 * the result to the signal buffers and the files. PrepareAlg must run before data arrives so that
 * the block size, bin counts and limits match the current parameters; the parameter setters call
 * the base reset after each change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Data;
using System.Diagnostics;
using System.Xml;
using System.Windows.Forms;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Windows.Threading;

using ObdeVio;
using TalveDor;

namespace Algorithm
{
    /// <summary>
    /// Keeps the cycle counter, its result buffers and three file operators as shared instance
    /// state, so the calls below must run in order on one instance.
    /// </summary>
    public class RainFlowAlgorithm : DHAlgorithm
    {
         #region 保存文件名和生成的信号数据

         /// <summary>
         /// Holds the flow type, bin counts, fixed limits, auto scale flags and enable flags that
         /// every step below reads; it is saved to and loaded from XML with the module.
         /// </summary>
         public RainFlowParam m_AlgParam = new RainFlowParam();  //雨流分析计算需要的参数
         /// <summary>
         /// Holds the bin settings and, after each block, the binned output arrays pTimeMag,
         /// pTimeAve and nStatNum.
         /// </summary>
         protected RainFlow rainFlow = new RainFlow();             //具体计算模块

         /// <summary>
         /// Sets the coordinate maximum for scale type 0 in SetDefaultCoordMaxMin and is copied by
         /// Clone; PrepareAlg takes its block size from the sample frequency instead.
         /// </summary>
         public int m_nAnalysisBlockSize = 1024;                //信号的分析块的大小
         /// <summary>
         /// Backs the count matrix signal, with magBins * aveBins float values per block.
         /// </summary>
         private SourceDataOperator m_DataRainStreamOperator;   //雨流数值数据文件操作模块
         /// <summary>
         /// Backs the mean histogram signal, with aveBins + 1 float values per block.
         /// </summary>
         private SourceDataOperator m_DataRainMeanOperator;     //平均值数据文件操作模块
         /// <summary>
         /// Backs the range histogram signal, with magBins + 1 float values per block.
         /// </summary>
         private SourceDataOperator m_DataRainRangeOperator;    //夸幅值数据文件操作模块

         /// <summary>
         /// Collects incoming sample segments and releases complete blocks of the size set in
         /// PrepareAlg.
         /// </summary>
         private OverlapBlockData m_OverlapBlockData = new OverlapBlockData();
         public const string XML_RAINSTREAMSUFFIX = "RainStreamSuffix";    //雨流文件后缀
         public const string XML_RAINSTREAMFILENAME = "RainStreamFileName";    //雨流数值保存文件名
         public const string XML_RAINMEANUFFIX = "RainMeanSuffix";    //平均值文件后缀
         public const string XML_RAINMEANFILENAME = "RainMeanFileName";    //平均值保存文件名
         public const string XML_RAINRANGESUFFIX = "RainRangeSuffix";    //夸幅值文件后缀
         public const string XML_RAINRANGEFILENAME = "RainRangeFileName";    //夸幅值保存文件名

         private string m_strRainStreamFileSuffix = ".stat";               //雨流文件后缀
         /// <summary>
         /// Each new instance starts with its own random file names; Clone and LoadDHAlgorithm
         /// overwrite them with the names to reuse.
         /// </summary>
         private string m_strRainStreamFileName = Guid.NewGuid().ToString();     //雨流数值保存文件名

         private string m_strRainMeanFileSuffix = ".mean";
         private string m_strRainMeanFileName = Guid.NewGuid().ToString();

         private string m_strRainRangeFileSuffix = ".rang";
         private string m_strRainRangeFileName = Guid.NewGuid().ToString();

         /// <summary>
         /// Records the range and mean limits found in the latest block when auto scale is on, and
         /// each output signal receives a Clone of it.
         /// </summary>
         private AutoScaleHelper m_AutoScaleHelper = new AutoScaleHelper();     //自动获取雨流信号最值

         /// <summary>
         /// Added to m_ExistSignalTypes in the constructor, so these three types are the ones the
         /// module reports it can produce.
         /// </summary>
         public static int[] SupportSignalType = new int[] { 
             SignalType.SIGNAL_RAIN_FLOW, 
             SignalType.SIGNAL_RAIN_FLOW_MEAN, 
             SignalType.SIGNAL_RAIN_FLOW_RANGE 
         };
         /// <summary>
         /// Owns the per-block input copy, the range and mean arrays that CalcDHRainFlow fills, and
         /// the data carried over between blocks.
         /// </summary>
         private RainFlowResult m_RainFlowResult = new RainFlowResult();

         #endregion

         #region 雨流模块实现
		 
		 /// <summary>
         /// 构造函数
         /// </summary>
        public RainFlowAlgorithm()
        {
            //设置模块类型
            m_AlgorithmType = AlgorithmType.ALG_RAIN_FLOW;
            //初始化运行模块的执行文件类型
            m_ExistSignalTypes.AddRange(SupportSignalType);
            // All three operators exist from construction on, so the later unguarded ClearData and
            // DelFile calls always have an object to work on.
            m_DataRainStreamOperator = new SourceDataOperator();
            m_DataRainMeanOperator = new SourceDataOperator();
            m_DataRainRangeOperator = new SourceDataOperator();
        }

        public override Signal CreateSignal(int signalType)
        {
            // Stays null for unknown types, and the caller then gets null.
            Signal signal = null;

            if (signalType == SignalType.SIGNAL_RAIN_FLOW)
            {
                // Passing null creates the signal without copying a name or settings from a
                // source.
                signal = CreateRainFlowSignal(signal); 
            }
            else if (signalType == SignalType.SIGNAL_RAIN_FLOW_RANGE)
            {
                signal = CreateRainFlowRangeSignal(signal);
            }
            else if (signalType == SignalType.SIGNAL_RAIN_FLOW_MEAN)
            {
                signal = CreateRainFlowMeanSignal(signal);
            }

            return signal;
        }

        /// <summary>
        /// 创建雨流的数值信号 
        /// </summary>
        /// <param name="signalSource">需要计算的信号</param>
        /// <returns></returns>
        public RainFlowSignal CreateRainFlowSignal(Signal signalSource)
        {
            // The matrix signal writes to the stream file name and gets the source name plus
            // "_rainflow".
            RainFlowSignal rainFlowSignal = new RainFlowSignal();
            return InitSignal(signalSource, rainFlowSignal, m_strRainStreamFileName, "_rainflow") as RainFlowSignal;
        }

        public RainFlowRangeSignal CreateRainFlowRangeSignal(Signal signalSource)
        {
            // The range signal writes to the range file name and gets the source name plus
            // "_range".
            RainFlowRangeSignal rainFlowRangeSignal = new RainFlowRangeSignal();
            return InitSignal(signalSource, rainFlowRangeSignal, m_strRainRangeFileName, "_range") as RainFlowRangeSignal;
        }

        /// <summary>
        /// 创建雨流均值信号
        /// </summary>
        /// <param name="signalSource"></param>
        /// <returns></returns>
        public RainFlowMeanSignal CreateRainFlowMeanSignal(Signal signalSource)
        {
            // Unlike the other two creators, this one marks the signal as a mean type after the
            // shared setup.
            RainFlowMeanSignal rainFlowMeanRangeSignal = new RainFlowMeanSignal();
            InitSignal(signalSource, rainFlowMeanRangeSignal, m_strRainMeanFileName, "_mean");
            rainFlowMeanRangeSignal.RainFlowAveType = true;
            return rainFlowMeanRangeSignal;
        }

        /// <summary>
        /// Builds one output signal and registers it. With a source, the name and settings are
        /// copied first; then the rain flow header and block size are set, the base init runs, and
        /// the signal is added to the output list before its unit is set. With a null source only
        /// the header, init and registration steps run.
        /// </summary>
        private Signal InitSignal(Signal sourceSignal, Signal desSignal, string signalFileName, string signalName)
        {
            if (sourceSignal != null)
            {
                //初始化信号属性
                desSignal.ChangeSignalName(sourceSignal.GetName() + signalName);
                //根据输入信号重置信号属性
                desSignal.InitSignal(sourceSignal);
            }
            //初始化信号的头文件
            InitAttriAndHeader(desSignal);
            InitSignal(desSignal);

            AddDesSignal(desSignal);
            desSignal.SetUnit(ObdeVio.MultiLanguage.GetText(5525));

            return desSignal;
        }

        /// <summary>
        /// Picks default coordinate limits by scale type: 0 gives 0 to m_nAnalysisBlockSize, 1
        /// gives 0 to 1 for the mean, 2 gives 0 to 100 for the range, and any other type leaves 0
        /// to 0. A first setup writes the limits straight into the attributes, while an update goes
        /// through UpdateMaxMinCoordValue.
        /// </summary>
        private void SetDefaultCoordMaxMin(Signal signalSource, Signal signalDes, int _Type, bool IsUpdate)
        {
            if (signalSource == null)
            {
                return;
            }
            // An update only applies while the source signal is in auto scale mode; a first setup
            // always applies.
            if (IsUpdate && !signalSource.IsAutoGetScale())
            {
                return;
            }

            float fScaleMaxValue = 0, fScaleMinValue = 0;
            int ScaleType = _Type;

            switch (ScaleType)
            {
                case 0:
                    fScaleMaxValue = m_nAnalysisBlockSize;
                    fScaleMinValue = 0;
                    break;
                case 1://平均值
                    fScaleMaxValue = 1;
                    fScaleMinValue = 0;
                    break;
                case 2://夸幅值
                    fScaleMaxValue = 100;
                    fScaleMinValue = 0;
                    break;
            }

            if (IsUpdate == false)
            {
                signalDes.GetAttri().m_MaxScaleValue = fScaleMaxValue;
                signalDes.GetAttri().m_MinScaleValue = fScaleMinValue;
            }
            else
            {
                signalDes.UpdateMaxMinCoordValue(fScaleMaxValue, fScaleMinValue);
            }
        }

        /// <summary>
        /// Closes the base files first, then each of the three rain flow data files that exists.
        /// </summary>
        public override void CloseFile()
        {
            base.CloseFile();

            //关闭数值数据文件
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
        /// 删除所有输出文件
        /// </summary>
        public override void DelAllFile()
        {
            // Deletes the three rain flow files before handing over to the base deletion.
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

        /// <summary>
        /// 准备更新分析模块
        /// </summary>
        /// <param name="bDelFileData"></param>
        /// <param name="bResetSignal"></param>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Stored data is cleared only when asked, but PrepareAlg runs on every call, so the
            // bins, limits and block buffer always reset.
            base.PrepareAlgModule(bDelFileData, bResetSignal);

            if (bDelFileData)
            {
                m_DataRainStreamOperator.ClearData();
                m_DataRainMeanOperator.ClearData();
                m_DataRainRangeOperator.ClearData();
            }

            //初始化算法相关的参数
            PrepareAlg();
        }

        /// <summary>
        /// 预处理采样信息
        /// </summary>
        /// <param name="sampleInfo"></param>
        public override void PrepareSample(Sample_Info sampleInfo)
        {
            base.PrepareSample(sampleInfo);

            // Fast save is opened on the operators of the module chosen to save data, which can be
            // another instance than this one; nothing opens when none is returned.
            RainFlowAlgorithm algorithm = this.GetSaveDataAlgorithm(false) as RainFlowAlgorithm;
            if (algorithm != null)
            {
                // Each file is mapped with the same byte count from the sample info.
                algorithm.m_DataRainStreamOperator.OpenFastSaveData(sampleInfo.m_NumberOfBytesToMap);
                algorithm.m_DataRainMeanOperator.OpenFastSaveData(sampleInfo.m_NumberOfBytesToMap);
                algorithm.m_DataRainRangeOperator.OpenFastSaveData(sampleInfo.m_NumberOfBytesToMap);
            }
            PrepareAlg();
        }

        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            base.ChangeSaveFileStatus(lstSignalSerialNumber, bSaveFile);

            // Only the first output signal decides for all three files. When it stores data the
            // files are created; otherwise every rain flow file is deleted.
            if (m_DesSignals.Count > 0 && m_DesSignals[0].IsStoreData())
            {
                CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {
                m_DataRainStreamOperator.DelFile();
                m_DataRainMeanOperator.DelFile();
                m_DataRainRangeOperator.DelFile();
            }
        }

        /// <summary>
        /// 初始化信号的属性信息
        /// </summary>
        /// <param name="signal"></param>
        protected override void InitAttriAndHeader(Signal signal)
        {
            // Copies the current parameters into the signal's attributes and header, and sizes its
            // block by type. For example, with 32 range bins and 16 mean bins, the matrix block is
            // 32 * 16 = 512 values, the range block is 33 and the mean block is 17.
            base.InitAttriAndHeader(signal);
            if (signal is RainFlowSignal)
            {
                RainFlowSignal rainFlowSignal = signal as RainFlowSignal;
                if (rainFlowSignal == null) return;
                rainFlowSignal.GetRainFlowAttri().m_RainStreamParam = m_AlgParam.Clone();

                rainFlowSignal.GetRainFlowHeader().m_nMagBins = m_AlgParam.m_nMagBins;
                rainFlowSignal.GetRainFlowHeader().m_nAveBins = m_AlgParam.m_nAveBins;
                // The matrix block holds every range and mean cell, one value each.
                signal.SetAnalysisBlockSize(m_AlgParam.m_nMagBins * m_AlgParam.m_nAveBins);
            }
            else if (signal is RainFlowRangeSignal)
            {
                RainFlowRangeSignal rainFlowRangeSignal = signal as RainFlowRangeSignal;
                if (rainFlowRangeSignal == null) return;
                rainFlowRangeSignal.GetRainFlowAttri().m_RainStreamParam = m_AlgParam.Clone();
                rainFlowRangeSignal.GetRainFlowHeader().m_nMagBins = m_AlgParam.m_nMagBins;

                rainFlowRangeSignal.GetRainFlowHeader().m_nAveBins = m_AlgParam.m_nAveBins;
                // The extra slot matches the magBins + 1 arrays that SaveDataToSignal writes,
                // whose last entry stays zero.
                rainFlowRangeSignal.SetAnalysisBlockSize(m_AlgParam.m_nMagBins + 1);
            }
            else if (signal is RainFlowMeanSignal)
            {
                RainFlowMeanSignal rainFlowMeanSignal = signal as RainFlowMeanSignal;
                if (rainFlowMeanSignal == null) return;
                rainFlowMeanSignal.GetRainFlowAttri().m_RainStreamParam = m_AlgParam.Clone();
                rainFlowMeanSignal.GetRainFlowHeader().m_nMagBins = m_AlgParam.m_nMagBins;
                rainFlowMeanSignal.GetRainFlowHeader().m_nAveBins = m_AlgParam.m_nAveBins;
                // As with the range signal, one value beyond the bin count is reserved per block.
                rainFlowMeanSignal.SetAnalysisBlockSize(m_AlgParam.m_nAveBins + 1);
            }
        }

        /// <summary>
        /// 关联目标信号，当目标信号个数为0，则新生成目标信号。
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        public override List<Signal> LinkSignal(params Signal[] _signal)
        {
            // With no input the current outputs are returned unchanged and nothing is rebuilt.
            if (_signal == null || _signal.Length == 0)
            {
                return m_DesSignals;
            }
            // The existing module state is dropped before the new source is attached; only the
            // first given signal is used as the source.
            DelAlgorithm();

            AddSourceSignal(_signal[0]);
            // Type 1 creates the matrix signal, type 0 creates the mean and/or range histograms by
            // their enable flags, and any other type creates no output.
            if (m_AlgParam.m_RainFlowType == 1/*"数值雨流"*/)
            {
                CreateRainFlowSignal(_signal[0]);
            }
            else if (m_AlgParam.m_RainFlowType == 0/*"夸幅-均值雨流"*/)
            {
                if (m_AlgParam.AveEnable )
                {
                    CreateRainFlowMeanSignal(_signal[0]);
                }
                if (m_AlgParam.MagEnable)
                {
                    CreateRainFlowRangeSignal(_signal[0]);
                }
            }
            // Stored data is kept (false), but the algorithm is prepared again for the new
            // outputs.
            PrepareAlgModule(false, true);

            // Offline, the module is marked active and the files for the new outputs are created
            // at once; online, no files are made here.
            if (!m_IsOnLineStatus)
            {
                this.SetAlgSignalStatus(1);
                //设置目标信号的文件
                CreateOrOpenFile(m_AlgDir, true);
            }

            return m_DesSignals;
        }

        /// <summary>
        /// Returns the first output signal of the given type, or null when there is none, which the
        /// callers check before using it.
        /// </summary>
        private Signal GetSignal(int signalType)
        {
            return m_DesSignals.Find((item) =>
            {
                return item.GetSignalType() == signalType;
            });
        }

        /// <summary>
        /// 准备算法
        /// </summary>
        private void PrepareAlg()
        {
            // 1000 is used only when there is no output signal to take the sample frequency from.
            float sampleFreq = 1000;
            int analysisBlockSize;
            if (m_DesSignals.Count != 0)
            {
                sampleFreq = m_DesSignals[0].GetSampleFreq();
            }
            // The block size follows the sample frequency and feeds both the result buffers and
            // the overlap buffer.
            analysisBlockSize = Octave.GetAnalysisCount(sampleFreq);

            m_RainFlowResult.PrePareAlg(analysisBlockSize);
            // The online and offline modes give the overlap buffer different settings; ReSet then
            // drops any samples left from before.
            if (m_IsOnLineStatus)
            {
                m_OverlapBlockData.SetWrapInfo(analysisBlockSize, 0, 1);
            }
            else
            {
                m_OverlapBlockData.SetWrapInfo(analysisBlockSize, 0, 0);
            }
            m_OverlapBlockData.ReSet();

            // The static setup receives true for every flow type except 1.
            RainFlow.InitRainFlowInfo(m_AlgParam.m_RainFlowType != 1);
            rainFlow.SetMagBinCount(m_AlgParam.m_nMagBins);
            rainFlow.SetAveBinCount(m_AlgParam.m_nAveBins);
            rainFlow.SetRangeMin(m_AlgParam.MagMinValue);
            rainFlow.SetRangeMax(m_AlgParam.MagMaxValue);
            rainFlow.SetAveMin(m_AlgParam.AveMinValue);
            rainFlow.SetAveMax(m_AlgParam.AveMaxValue);
            // Runs after all bin counts and limits are set, so the calculation starts from the
            // current parameters.
            rainFlow.PrepareCal();
            // Clears the limits found earlier so that auto scale starts over.
            m_AutoScaleHelper.Reset();
        }
        
        /// <summary>
        /// 数据源更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Reads all source data available since the last call, splits it into blocks and
            // counts cycles in each full block. Any exception is written to the log and not thrown
            // again, so a failing update does not stop later ones.
            try
            {
                int nReadDataCount;
                bool bInstantStatusOn;
                List<DATAPOS> dataPos;
                float[] data = null;
                // Without a source signal or an active status there is nothing to process.
                if (!IsExistSourceSignal()) return;

                if (!IsExistStatusOn()) return;

                if (m_ProcessData.GetProcessData(SourceSignals[0], ref data, 0, out nReadDataCount, out dataPos, out bInstantStatusOn, false))
                {
                    // The new read position is just after the last segment, e.g. a final segment
                    // starting at 2048 with 512 values gives 2560.
                    long newPos = dataPos[dataPos.Count - 1].nTotalDataPos + dataPos[dataPos.Count - 1].nPerDataCount;
                    m_ProcessData.SetPosCount(nReadDataCount, newPos);

                    // The offset of each segment inside the shared data array, e.g. segments of
                    // 300 and 200 values start at offsets 0 and 300.
                    int left = 0;
                    for (int i = 0; i < dataPos.Count; i++)
                    {
                        // Returns how many complete blocks became ready; zero means the samples
                        // are only buffered so far.
                        int blockCount = m_OverlapBlockData.FillData(dataPos[i].nTotalDataPos, data, (int)dataPos[i].nPerDataCount, left);
                        left += (int)dataPos[i].nPerDataCount;

                        if (blockCount != 0)
                        {
                            List<float[]> blockData = m_OverlapBlockData.GetProcessBlockData();
                            //计算一次数据
                            for (int j = 0; j < blockCount; j++)
                            {
                                // Each block is counted separately, and all of them get the same
                                // read count, which CalRainFlow turns into the save index.
                                CalRainFlow(nReadDataCount, blockData[j]);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utility.WriteLog(e.Message + e.StackTrace, Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// Processes one block. It copies out the input and clears the result arrays, counts cycles
        /// into range and mean arrays (CalcDHRainFlow returns the carried-over count, which is kept
        /// in m_LeftDataCount), updates auto scale, then bins and saves by flow type. Types other
        /// than 0 and 1 are counted but not binned or saved.
        /// </summary>
        protected void CalRainFlow(int nInstatntIndex, float[] lstYData)
        {
            int mageBins, aveBins;      //梅纳直方图中 幅值、均值分成的份数
            int saveBlockIndex;         //保存在数据库中的索引
            float minMage, maxMage;     //幅值最小值和最大值
            float minAve, maxAve;       //均值最小值和最大值
            int nResultCount = 0;

            //取出雨流统计需要的数据
            float[] aa = m_RainFlowResult.GetSourceData(lstYData);
            // Clears the range and mean arrays so counts from the previous block do not mix into
            // this one.
            m_RainFlowResult.ClearZero();

            //进行雨流统计
            m_RainFlowResult.m_LeftDataCount = RainFlow.CalcDHRainFlow(aa.Length, aa, false,
                m_RainFlowResult.m_fltStrainRange, m_RainFlowResult.m_fltStrainAve, ref nResultCount, m_RainFlowResult.m_LeftData);

            // Auto scale must run before GetCurrentMageAveValue, which reads the limits it has
            // just stored.
            DealMagAveAutoScale();
            CopyAutoScaleToSignal();

            // All outputs are saved at the block index taken from the first output signal.
            saveBlockIndex = DesSignals[0].GetCurrentIndexBaseBlockIndex(nInstatntIndex, 0);
            GetCurrentMageAveValue(out minMage, out maxMage, out minAve, out maxAve);
            mageBins = m_AlgParam.m_nMagBins;
            aveBins = m_AlgParam.m_nAveBins;

            if (m_AlgParam.m_RainFlowType == 0)
            {
                // Type 0 fills the one-dimensional range and mean histograms pTimeMag and
                // pTimeAve.
                rainFlow.CalcOneDimensionResult(nResultCount, m_RainFlowResult.m_fltStrainRange, m_RainFlowResult.m_fltStrainAve);
                SaveDataToSignal(saveBlockIndex, mageBins, minMage, maxMage, aveBins, minAve, maxAve);
            }
            else if (m_AlgParam.m_RainFlowType == 1)
            {
                // Type 1 fills the two-dimensional count matrix nStatNum.
                rainFlow.CalcTwoDimensionResult(nResultCount, m_RainFlowResult.m_fltStrainRange, m_RainFlowResult.m_fltStrainAve);
                SaveDataToSignal(saveBlockIndex, mageBins, minMage, maxMage, aveBins, minAve, maxAve);
            }
        }

        /// <summary>
        /// 处理自动尺度
        /// </summary>
        private void DealMagAveAutoScale()
        {
            //雨流幅值分量最大值/最小值
            float minMage = 0;
            // When auto scale is on, sets the counting limits from the current block before it is
            // binned. The range always starts at 0 and ends at the largest range, e.g. ranges
            // {0.5, 2.0, 1.2} give 0 to 2.0; the mean spans the smallest to the largest mean. Max
            // and Min throw on an empty array, and UpdateDataSource then logs the exception.
            float maxMage = 0;
            //雨流均值分量最大值/最小值
            float minAve = 0;
            float maxAve = 0;
            // With a fixed scale the limits set in PrepareAlg stay in place.
            if (m_AlgParam.MageAutoScale)
            {
                minMage = 0;
                maxMage = m_RainFlowResult.m_fltStrainRange.Max();
                m_AutoScaleHelper.SetMageValue(minMage, maxMage);
                rainFlow.SetRangeMin(minMage);
                rainFlow.SetRangeMax(maxMage);
            }

            if (m_AlgParam.AveAutoScale)
            {
                minAve = m_RainFlowResult.m_fltStrainAve.Min();
                maxAve = m_RainFlowResult.m_fltStrainAve.Max();
                m_AutoScaleHelper.SetAveValue(minAve, maxAve);
                rainFlow.SetAveMin(minAve);
                rainFlow.SetAveMax(maxAve);
            }
        }

        /// <summary>
        /// 把自动尺寸拷贝到梅纳图形界面
        /// </summary>
        private void CopyAutoScaleToSignal()
        {
            // Gives each existing output signal for the current flow type a Clone of the helper,
            // so it can show the limits of the latest block; absent signals are skipped.
            if (m_AlgParam.m_RainFlowType == 0)
            {
                Signal rangeSignal = GetSignal(SignalType.SIGNAL_RAIN_FLOW_RANGE);
                if (rangeSignal != null)
                {
                    RainFlowRangeSignal rainFlowRangeSignal = rangeSignal as RainFlowRangeSignal;
                    rainFlowRangeSignal.GetRainFlowAttri().m_AutoScaleHelper = m_AutoScaleHelper.Clone();
                }
                Signal rainFlwoSignal = GetSignal(SignalType.SIGNAL_RAIN_FLOW_MEAN);
                if (rainFlwoSignal != null)
                {
                    RainFlowMeanSignal rainFlowMeanSignal = rainFlwoSignal as RainFlowMeanSignal;
                    rainFlowMeanSignal.GetRainFlowAttri().m_AutoScaleHelper = m_AutoScaleHelper.Clone();
                }
            }
            else
            {
                Signal signal = GetSignal(SignalType.SIGNAL_RAIN_FLOW);
                if (signal != null)
                {
                    RainFlowSignal rainFlowSignal = signal as RainFlowSignal;
                    rainFlowSignal.GetRainFlowAttri().m_AutoScaleHelper = m_AutoScaleHelper.Clone();
                }
            }
        }

        /// <summary>
        /// 获取当前幅值和均值最大值和最小值
        /// </summary>
        /// <param name="minMage"></param>
        /// <param name="maxMage"></param>
        /// <param name="minAve"></param>
        /// <param name="maxAve"></param>
        private void GetCurrentMageAveValue(out float minMage, out float maxMage, out float minAve, out float maxAve)
        {
            // For each axis, takes the limits found by auto scale when it is on, and otherwise the
            // fixed limits from the parameters.
            minMage = m_AlgParam.MageAutoScale ? m_AutoScaleHelper.m_MinMage : m_AlgParam.MagMinValue;
            maxMage = m_AlgParam.MageAutoScale ? m_AutoScaleHelper.m_MaxMage : m_AlgParam.MagMaxValue;

            minAve = m_AlgParam.AveAutoScale ? m_AutoScaleHelper.m_MinAve : m_AlgParam.AveMinValue;
            maxAve = m_AlgParam.AveAutoScale ? m_AutoScaleHelper.m_MaxAve : m_AlgParam.AveMaxValue;
        }

        /// <summary>
        /// 保存数据到界面中
        /// </summary>
        /// <param name="blockIndex"></param>
        /// <param name="minMage"></param>
        /// <param name="maxMage"></param>
        /// <param name="mageBins"></param>
        /// <param name="minAve"></param>
        /// <param name="maxAve"></param>
        /// <param name="aveBins"></param>
        private void SaveDataToSignal(int blockIndex, int mageBins, float minMage, float maxMage, int aveBins, float minAve, float maxAve)
        {
            // Copies the binned results of one block into the output signal buffers along with
            // their X axis values, writes them to the files and raises the data-changed event on
            // every output. Type 0 saves the two histograms; any other type saves the count
            // matrix.
            float[] aveData = null, mageData = null;

            if (m_AlgParam.m_RainFlowType == 0)
            {
                Signal rangeSignal = GetSignal(SignalType.SIGNAL_RAIN_FLOW_RANGE);
                Signal meanSignal = GetSignal(SignalType.SIGNAL_RAIN_FLOW_MEAN);

                #region 幅值

                if (rangeSignal != null)
                {
                    // One slot more than the bin count, matching the block size set in
                    // InitAttriAndHeader, e.g. 32 bins give 33 values with the last left at 0.
                    int count = mageBins + 1;
                    mageData = new float[count];
                    // Only the first mageBins counts are copied, so the extra slot stays zero.
                    Array.Copy(rainFlow.pTimeMag, 0, mageData, 0, mageBins);
                    // The X array has the same length, filled by GetXData from the current range
                    // limits and bin count.
                    float[] fltResultArray = new float[count];
                    ((RainFlowRangeSignal)rangeSignal).GetXData(minMage, maxMage, mageBins, 0, fltResultArray.Length, fltResultArray);
                    // Each histogram is saved only when its signal exists, so a disabled histogram
                    // leaves its array null.
                    rangeSignal.SaveBlockDataToBuffer(blockIndex, count, mageData, fltResultArray, false, false);
                }

                #endregion

                #region 均值

                //保存均值数据
                if (meanSignal != null)
                {
                    // The mean histogram follows the same layout as the range histogram, with
                    // aveBins counts plus one zero slot.
                    int aveCount = aveBins + 1;
                    aveData = new float[aveCount];
                    Array.Copy(rainFlow.pTimeAve, 0, aveData, 0, aveBins);
                    float[] fltResultArray = new float[aveCount];
                    ((RainFlowMeanSignal)meanSignal).GetXData(minAve, maxAve, aveBins, 0, fltResultArray.Length, fltResultArray);
                    meanSignal.SaveBlockDataToBuffer(blockIndex, aveCount, aveData, fltResultArray, false, false);
                }

                #endregion

                // Writes both histograms in one call; a null array is skipped by SaveRainFlowData.
                SaveRainFlowData(blockIndex, null, aveData, mageData);
            }
            else
            {
                #region 雨流数值

                // The matrix nStatNum[range][mean] is flattened mean row by mean row, mageBins
                // values a row, as the chart reads it. The X axis covers only the range edges,
                // mageBins + 1 values.
                int dataCount = mageBins * aveBins;  //雨流结果数量
                // Index example: with 3 range bins and 2 mean bins, count nStatNum[2][1] goes to 1
                // * 3 + 2 = 5, the last slot. The loop needs nStatNum to have at most mageBins
                // rows of at most aveBins counts each, or the index passes the array end.
                float[] rainFlowResultArray = new float[dataCount];
                int[][] nStatNum = rainFlow.nStatNum;
                for (int i = 0; i < nStatNum.Length; i++)
                {
                    for (int k = 0; k < nStatNum[i].Length; k++)
                        rainFlowResultArray[k * mageBins + i] = nStatNum[i][k];
                }

                // The matrix is flattened even when no matrix signal exists, but it is saved only
                // when one does.
                Signal rainFlowSignal = GetSignal(SignalType.SIGNAL_RAIN_FLOW);
                if (rainFlowSignal != null)
                {
                    // The X axis has only the mageBins + 1 range values, even though the data
                    // block holds mageBins * aveBins counts.
                    float[] fltResultArray = new float[mageBins + 1];
                    ((RainFlowSignal)rainFlowSignal).GetXData(minMage, maxMage, mageBins, 0, fltResultArray.Length, fltResultArray);
                    rainFlowSignal.SaveBlockDataToBuffer(blockIndex, dataCount, rainFlowResultArray, fltResultArray, false, false);
                    SaveRainFlowData(blockIndex, rainFlowResultArray, null, null);
                }

                #endregion
            }

            // The event fires on every output after all buffers are written, so listeners see a
            // complete block.
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].FireDataChangedEvent(false);
            }
        }

        /// <summary>
        /// 保存雨流数据
        /// </summary>
        /// <param name="nBlockIndex"></param>
        /// <param name="rainFlowData"></param>
        /// <param name="aveData"></param>
        /// <param name="mageData"></param>
        /// <returns></returns>
        private long SaveRainFlowData(int nBlockIndex, float[] rainFlowData, float[] aveData, float[] mageData)
        {
            // Writes through the module chosen to save data, and returns 0 when there is none.
            // Matrix data is written alone and returns at once. Otherwise the mean is written
            // before the range, and the result of the last write is returned.
            var algorithm = this.GetSaveDataAlgorithm(false) as RainFlowAlgorithm;
            long result = 0;
            if (algorithm == null)
            {
                return 0;
            }
            if (rainFlowData != null)
            {
                return algorithm.m_DataRainStreamOperator.SaveBlockData(nBlockIndex, rainFlowData, rainFlowData.Length, 0);
            }
            if (aveData != null)
            {
                result = algorithm.m_DataRainMeanOperator.SaveBlockData(nBlockIndex, aveData, aveData.Length, 0);
            }
            if (mageData != null)
            {
                result = algorithm.m_DataRainRangeOperator.SaveBlockData(nBlockIndex, mageData, mageData.Length, 0);
            }
            return result;
        }

        /// <summary>
        /// 创建并打开保存数据的文件
        /// </summary>
        /// <param name="strDirectory">文件所在的目录</param>
        /// <param name="bCreate">true 创建的文件，false 打开文件</param>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // Online runs and modules with no outputs use no files. Otherwise each output is tied
            // to its own operator and file, with the same value counts as in InitAttriAndHeader.
            if (m_IsOnLineStatus || m_DesSignals.Count == 0)
            {
                return;
            }

            foreach (Signal signal in m_DesSignals) 
            {
                if (signal is RainFlowSignal)
                {
                    // The matrix file holds magBins * aveBins values per block, e.g. 32 * 16 =
                    // 512.
                    SetOperatorFileRealitive(signal, m_DataRainStreamOperator, 
                        m_AlgParam.m_nMagBins * m_AlgParam.m_nAveBins,
                        strDirectory, m_strRainStreamFileName, m_strRainStreamFileSuffix, bCreate);
                }
                else if (signal is RainFlowMeanSignal)
                {
                    SetOperatorFileRealitive(signal, m_DataRainMeanOperator, 
                        m_AlgParam.m_nAveBins + 1, strDirectory, m_strRainMeanFileName, m_strRainMeanFileSuffix, bCreate);
                }
                else if (signal is RainFlowRangeSignal)
                {
                    SetOperatorFileRealitive(signal, m_DataRainRangeOperator, 
                        m_AlgParam.m_nMagBins + 1, strDirectory, m_strRainRangeFileName, m_strRainRangeFileSuffix, bCreate);
                }
            }
        }

        /// <summary>
        /// The base hook writes nothing here. It only asserts offline mode in debug builds, and the
        /// headers are written per file by the private overload below.
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            System.Diagnostics.Debug.Assert(!m_IsOnLineStatus);   
        }

        /// <summary>
        /// 根据信号设置数据操作类
        /// </summary>
        /// <param name="signal">分析模块输出信号</param>
        /// <param name="dataSourceOperator">信号数据操作类</param>
        /// <param name="analysisSize">分析块的大小</param>
        /// <param name="strDirectory">目录</param>
        /// <param name="fileName">文件名</param>
        /// <param name="fileSuffix">文件后缀</param>
        /// <param name="bCreate">是否创建 true 创建 false 为打开文件</param>
        private void SetOperatorFileRealitive(Signal signal, SourceDataOperator fileOperator, 
            int analysisSize, string strDirectory, string fileName, string fileSuffix, bool bCreate)
        {
            // The steps run in order: the signal gets its operator, the file is opened, the block
            // layout is set (4 bytes for each float value), and only then is the header written on
            // create or read on open.
            signal.SetDataOperator(fileOperator);
            fileOperator.OpenFile(strDirectory, fileName, fileSuffix, bCreate, false, true);
            //初始化基类
            fileOperator.SetParam(this.m_SampleDataCollect, 4 * analysisSize, signal.GetSampleBlockSize(), this.GetSampleFreq(), 1, 0);
            if (bCreate)
            {
                SaveFileHeader(signal, fileOperator, 0);
            }
            else
            {
                ReadFileHeader(signal, fileOperator);
            }
        }

        /// <summary>
        /// 从文件中读取文件头，并设置到信号的夹数上
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="operator"></param>
        private void ReadFileHeader(Signal signal, SourceDataOperator fileOperator)
        {
            // Reads the signal header back from an open file. A fixed-size FileHeadInfo at offset
            // 0 gives the header's offset and size. Online mode, null input or a signal that does
            // not store data skips the read.
            if (m_IsOnLineStatus || fileOperator == null || signal == null || !signal.IsStoreData())
            {
                return;
            }
            //查找信号文件头大小
            int size = Marshal.SizeOf(typeof(FileHeadInfo));
            // Sized by the marshaled layout of FileHeadInfo, so exactly that many leading bytes
            // are read.
            byte[] objectBuffer = new byte[size];
            //读取信号文件头数据
            fileOperator.ReadHeadData(objectBuffer, 0, objectBuffer.Length);
            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(objectBuffer, 0, objectBuffer.Length, fileHeadInfo.GetType()) as FileHeadInfo;
            // A failed conversion or a wrong flag leaves the signal header as it was, with no
            // error.
            if (fileHeadInfo == null || !fileHeadInfo.IsFlagCorrect())
            {
                return;
            }

            objectBuffer = new byte[fileHeadInfo.GetSignalHeaderSize()];
            // The signal header is read from the offset and size recorded in FileHeadInfo and
            // converted to the signal's own header type.
            fileOperator.ReadHeadData(objectBuffer, fileHeadInfo.GetHeadInfoSize(), objectBuffer.Length);
            SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(objectBuffer, 0, objectBuffer.Length, signal.GetHeaderType());
            signal.SetHeader(header);
        }
        
        /// <summary>
        /// 保存文件头到相应的文件中去
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="operator"></param>
        /// <param name="bCorectSaveFlag"></param>
        private void SaveFileHeader(Signal signal, SourceDataOperator fileOperator, int bCorectSaveFlag)
        {
            // Writes a FileHeadInfo record that holds the header size, followed by the signal
            // header bytes, for ReadFileHeader to parse later. The same conditions as in
            // ReadFileHeader skip the write.
            if (m_IsOnLineStatus || signal == null || fileOperator == null || !signal.IsStoreData())
            {
                return;
            }

            byte[] objectBuffer = null;

            objectBuffer = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());

            //FileHeadInfo
            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            // Records the marshaled size of the header type together with the flag passed in,
            // which is 0 when a file is created.
            fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);
            byte[] buffer = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
            fileOperator.WriteHeadData(0, buffer, 0, buffer.Length);
            // The signal header starts right after the serialized FileHeadInfo bytes.
            fileOperator.WriteHeadData(buffer.Length, objectBuffer, 0, objectBuffer.Length);
        }

        #endregion

        #region 雨流算法属性

        /// <summary>
        /// 启动均值统计
        /// </summary>
        public bool AveEnable
        {
            // Reads and writes the mean enable flag in the shared parameters.
            get { return m_AlgParam.AveEnable; }
            set
            {
                // Setting the current value again does nothing, so no signal is made twice and no
                // file is reset.
                if (m_AlgParam.AveEnable != value)
                {
                    m_AlgParam.AveEnable = value;
                    if (m_AlgParam.AveEnable)
                    {
                        // Enabling creates the mean histogram from the first source, or without a
                        // source when there is none; disabling deletes the first mean signal
                        // found, which can be null.
                        CreateRainFlowMeanSignal(m_SourceSignals != null && m_SourceSignals.Count > 0 ? m_SourceSignals[0] : null);
                    }
                    else
                    {
                        DelDesSignal(m_DesSignals.Find((item) =>
                        {
                            return item.GetSignalType() == SignalType.SIGNAL_RAIN_FLOW_MEAN;
                        }));
                    }
                    AllParamSignalFileReset();
                }
            }
        }

        /// <summary>
        /// 启动幅值统计
        /// </summary>
        public bool MagEnable
        {
            // Works like AveEnable but for the range histogram: enabling creates it, disabling
            // deletes it, and the files are reset after each change.
            get { return m_AlgParam.MagEnable; }
            set
            {
                if (m_AlgParam.MagEnable == value) return;
                m_AlgParam.MagEnable = value;
                if (!m_AlgParam.MagEnable)
                {
                    DelDesSignal(m_DesSignals.Find((item) =>
                    {
                        return item.GetSignalType() == SignalType.SIGNAL_RAIN_FLOW_RANGE;
                    }));
                }
                else
                {
                    CreateRainFlowRangeSignal(m_SourceSignals != null && m_SourceSignals.Count > 0 ? m_SourceSignals[0] : null);
                }
                AllParamSignalFileReset();
            }
        }

        /// <summary>
        /// 雨流类型，0表示夸幅-均值雨流，1表示数值雨流
        /// </summary>
        /// <param name="FlowType"></param>
        public void SetRainFlowType(int FlowType)
        {
            // Rebuilds all outputs for the new type: 1 creates the matrix, 0 creates the enabled
            // histograms, and any other value only deletes. Both branches need at least one source
            // signal, because SourceSignals[0] is read unchecked.
            m_AlgParam.m_RainFlowType = FlowType;
            if (m_AlgParam.m_RainFlowType == 1)
            {
                base.DeleteAllDesSignal();
                CreateRainFlowSignal(this.SourceSignals[0]);
            }
            else if (m_AlgParam.m_RainFlowType == 0)
            {
                base.DeleteAllDesSignal();
                if (m_AlgParam.AveEnable)
                {
                    CreateRainFlowMeanSignal(this.SourceSignals[0]);
                }
                if (m_AlgParam.MagEnable)
                {
                    CreateRainFlowRangeSignal(this.SourceSignals[0]);
                }
            }
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置雨流计算类型
        /// </summary>
        /// <param name="calType">毫秒or转速</param>
        public void SetRainFlowCalType(int calType) 
        {
          // Only stores the calculation type in the parameters and resets the files; nothing in
          // this class reads it.
          m_AlgParam.m_RainFlowCalType = calType;  
        
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 雨流梅纳记数图中幅值分量个数
        /// </summary>
        /// <param name="MagBin"></param>
        public void SetMagBin(int MagBin)
        {
            // The new count takes effect in the block sizes and counter once the reset has run.
            m_AlgParam.m_nMagBins = MagBin;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 雨流梅纳记数图中幅值分量的均值分量数量
        /// </summary>
        /// <param name="AveBin"></param>
        public void SetAveBin(int AveBin)
        {
            m_AlgParam.m_nAveBins = AveBin;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 是否自动确认幅值最小值和最大值
        /// </summary>
        /// <param name="isAuto"></param>
        public void SetAutoMage(bool isAuto)
        {
            // The choice between the found limits and the fixed limits is made again in each block
            // by DealMagAveAutoScale and GetCurrentMageAveValue.
            m_AlgParam.MageAutoScale = isAuto;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 幅值分量的最小值
        /// </summary>
        /// <param name="MagMin"></param>
        public void SetMagMinValue(float MagMin,bool isReset = true)
        {
            // Stores the fixed limit and passes it to every output of the three rain flow types.
            // Passing isReset false skips the file reset, so a caller can set several limits and
            // reset once.
            m_AlgParam.MagMinValue = MagMin;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i] is RainFlowSignal)
                {
                    ((RainFlowSignal)DesSignals[i]).MagMinValue = MagMin;
                }
                else if (DesSignals[i] is RainFlowRangeSignal)
                {
                    ((RainFlowRangeSignal)DesSignals[i]).MagMinValue = MagMin;
                }
                else if (DesSignals[i] is RainFlowMeanSignal)
                {
                    ((RainFlowMeanSignal)DesSignals[i]).MagMinValue = MagMin;
                }
            }
            if (isReset)
            {
                AllParamSignalFileReset();
            }
        }

        /// <summary>
        /// 幅值分量的最大值
        /// </summary>
        /// <param name="MagMax"></param>
        public void SetMagMaxValue(float MagMax, bool isReset = true)
        {
            // Same pattern as SetMagMinValue, for the upper range limit.
            m_AlgParam.MagMaxValue = MagMax;
           
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i] is RainFlowSignal)
                {
                    ((RainFlowSignal)DesSignals[i]).MagMaxValue = MagMax;
                }
                else if (DesSignals[i] is RainFlowRangeSignal)
                {
                    ((RainFlowRangeSignal)DesSignals[i]).MagMaxValue = MagMax;
                }
                else if (DesSignals[i] is RainFlowMeanSignal)
                {
                    ((RainFlowMeanSignal)DesSignals[i]).MagMaxValue = MagMax;
                }
            }
            if (isReset)
            {
                AllParamSignalFileReset();
            }
        }

        /// <summary>
        /// 是否梅纳图中均值分量自动确定最小值和最大值
        /// </summary>
        /// <param name="isAuto"></param>
        public void SetAutoAve(bool isAuto)
        {
            // Works like SetAutoMage, for the mean axis.
            m_AlgParam.AveAutoScale = isAuto;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 均值分量最小值
        /// </summary>
        /// <param name="AveMin"></param>
        public void SetAveMinValue(float AveMin, bool isReset = true)
        {
            // Stores the lower mean limit and passes it to every rain flow output; isReset false
            // skips the file reset.
            m_AlgParam.AveMinValue = AveMin;
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                if (m_DesSignals[i] is RainFlowSignal)
                {
                    ((RainFlowSignal)m_DesSignals[i]).AveMinValue = AveMin;
                }
                else if (m_DesSignals[i] is RainFlowMeanSignal)
                {
                    ((RainFlowMeanSignal)m_DesSignals[i]).AveMinValue = AveMin;
                }
                else if (m_DesSignals[i] is RainFlowRangeSignal)
                {
                    ((RainFlowRangeSignal)m_DesSignals[i]).AveMinValue = AveMin;
                }
            }
            if (isReset)
            {
                AllParamSignalFileReset();
            }
        }

        /// <summary>
        /// 均值分量最大值
        /// </summary>
        /// <param name="AveMax"></param>
        public void SetAveMaxValue(float AveMax, bool isReset = true)
        {
            // Same pattern as SetAveMinValue, for the upper mean limit.
            m_AlgParam.AveMaxValue = AveMax;
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                if (m_DesSignals[i] is RainFlowSignal)
                {
                    ((RainFlowSignal)m_DesSignals[i]).AveMaxValue = AveMax;
                }
                else if (m_DesSignals[i] is RainFlowMeanSignal)
                {
                    ((RainFlowMeanSignal)m_DesSignals[i]).AveMaxValue = AveMax;
                }
                else if (m_DesSignals[i] is RainFlowRangeSignal)
                {
                    ((RainFlowRangeSignal)m_DesSignals[i]).AveMaxValue = AveMax;
                }
            }
            if (isReset)
            {
                AllParamSignalFileReset();
            }
        }
        #endregion

        #region 克隆和存档等操作

        /// <summary>
        /// 克隆一个模块
        /// </summary>
        /// <returns></returns>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // Makes a copy that shares the parameters, file names and suffixes, then prepares it
            // and creates or opens its files in the given directory.
            RainFlowAlgorithm algorithm;

            algorithm = (RainFlowAlgorithm)base.Clone
                (cloneParentGroup, passparam, strDirectory, bNew);
            // The parameters are cloned, so later changes to the copy do not touch this module.
            algorithm.m_AlgParam = m_AlgParam.Clone();
            // File names and suffixes are copied as they are, so the copy uses the same file
            // names.
            algorithm.m_strRainStreamFileName = this.m_strRainStreamFileName;
            algorithm.m_strRainStreamFileSuffix = this.m_strRainStreamFileSuffix;
            algorithm.m_strRainMeanFileName = this.m_strRainMeanFileName;
            algorithm.m_strRainMeanFileSuffix = this.m_strRainMeanFileSuffix;

            algorithm.m_strRainRangeFileName = this.m_strRainRangeFileName;
            algorithm.m_strRainRangeFileSuffix = this.m_strRainRangeFileSuffix;

            algorithm.m_nAnalysisBlockSize = m_nAnalysisBlockSize;

            // Preparing runs before the files are created, so the counter and block sizes already
            // match the cloned parameters.
            algorithm.PrepareAlgModule(false, true);
            algorithm.CreateOrOpenFile(strDirectory, bNew);
            //算法实例 输入输出信号
            return algorithm;
        }

        /// <summary>
        /// 加载配置
        /// </summary>
        /// <param name="node"></param>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // Reads file names and suffixes from the same keys that SaveAlgorithm writes.
            ObdeVio.ExtFun.GetValue(node, XML_RAINSTREAMFILENAME, ref m_strRainStreamFileName);
            ObdeVio.ExtFun.GetValue(node, XML_RAINSTREAMSUFFIX, ref m_strRainStreamFileSuffix);
            
            ObdeVio.ExtFun.GetValue(node, XML_RAINMEANFILENAME, ref m_strRainMeanFileName);
            ObdeVio.ExtFun.GetValue(node, XML_RAINMEANUFFIX, ref m_strRainMeanFileSuffix);

            ObdeVio.ExtFun.GetValue(node, XML_RAINRANGEFILENAME, ref m_strRainRangeFileName);
            ObdeVio.ExtFun.GetValue(node, XML_RAINRANGESUFFIX, ref m_strRainRangeFileSuffix);
            // The parameters load before the base load, so anything the base load triggers already
            // sees them.
            m_AlgParam.LoadAlgParam(node);
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// 保存算法
        /// </summary>
        /// <param name="node"></param>
        public override void SaveAlgorithm(XmlElement node)
        {
            // Writes the six file name and suffix keys that LoadDHAlgorithm reads back.
            ObdeVio.ExtFun.AddChild(node, XML_RAINSTREAMSUFFIX, m_strRainStreamFileSuffix);
            ObdeVio.ExtFun.AddChild(node, XML_RAINSTREAMFILENAME, m_strRainStreamFileName);

            ObdeVio.ExtFun.AddChild(node, XML_RAINMEANFILENAME, m_strRainMeanFileName);
            ObdeVio.ExtFun.AddChild(node, XML_RAINMEANUFFIX, m_strRainMeanFileSuffix);

            ObdeVio.ExtFun.AddChild(node, XML_RAINRANGEFILENAME, m_strRainRangeFileName);
            ObdeVio.ExtFun.AddChild(node, XML_RAINRANGESUFFIX, m_strRainRangeFileSuffix);

            // The parameters are written next to the file names, before the base module data.
            m_AlgParam.SaveAlgParam(node);
            base.SaveAlgorithm(node);
        }


        #endregion
    }
}
