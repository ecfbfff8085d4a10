using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using System.Linq;
using System.Threading;
using System;
using System.Windows;
using System.Windows.Threading;

using ObdeVio;
namespace Algorithm
{
    // 疲劳算法类
    public class FatigueAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Keys under which LoadDHAlgorithm reads and SaveAlgorithm writes each data file name and
        /// suffix, so a reloaded algorithm points at the same files its GUID names created; both
        /// methods must use the same key for a given field or the name is lost on reload.
        /// </summary>
        public const string XML_FATIGUERAINSTREAMSUFFIX = "FatigueRainStreamSuffix";                            //雨流后数据文件后缀
        public const string XML_FATIGUERAINSTREAMFILENAME = "FatigueRainStreamFileName";                        //雨流后数据文件
        public const string XML_FATIGUERAINMEANSUFFIX = "FatigueRainMeanSuffix";                                //雨流均值后数据文件
        public const string XML_FATIGUERAINMEANFILENAME = "FatigueRainMeanFileName";                            //雨流均值文件
        public const string XML_FATIGUERAINRANGESUFFIX = "FatigueRainRangeSuffix";                              //雨流幅值数据文件
        public const string XML_FATIGUERAINRANGEFILENAME = "FatigueRainRangeFileName";                          //雨流幅值数据文件
        public const string XML_FATIGUELASTYEARFILENAME = "FatigueLastYearFileName";                            //最大工作年数文件名
        public const string XML_FATIGUELASTYEARFILESUFFIX = "FatigueLastYearFileSuffix";                        //最大工作年文件后缀
        public const string XML_FATIGUEPREDICTYEARFILENAME = "FatiguePredictYearFileName";                      //预测工作年文件名
        public const string XML_FATIGUEPREDICTYEARFILESUFFIX = "FatiguePredictYearFileSuffix";                  //预测工作年数文件后缀
        public const string XML_FATIGUESTRESSRINGFILENAME = "FatigueStressRingFileName";                        //应力环文件名
        public const string XML_FATIGUESTRESSRINGFILESUFFIX = "FatigueStressRingFileSuffix";                    //应力环文件后缀

        /// <summary>
        /// Parameter set for every calculation here. InitAttriAndHeader gives each rainflow signal
        /// its own clone, so a later change to this object reaches those signals only through the
        /// Set... methods below, which copy the new value into each signal as well.
        /// </summary>
        public FatigueParam m_AlgParam;

        /// <summary>
        /// Binning engine shared by the online and offline paths; after CalcOneDimensionResult and
        /// CalcTwoDimensionResult it holds pTimeMag, pTimeAve and nStatNum, which the save methods
        /// and CaculateSN read back.
        /// </summary>
        private RainFlow rainFlow;

        /// <summary>
        /// The stress-ring file record size in CreateOrOpenFile comes from
        /// m_AlgParam.m_nAnalysisBlockSize, not from this field; this field is only set here, in
        /// the constructor and in Clone.
        /// </summary>
        public int m_nAnalysisBlockSize = 1024;                                       // 分析数据块大小

        /// <summary>
        /// One operator per output data file; SetOperatorFileRealitive binds each to its signal.
        /// The save methods write through the operators of the FatigueAlgorithm returned by
        /// GetSaveDataAlgorithm(false) rather than through these fields directly, so the operators
        /// on that instance are the ones that must be open.
        /// </summary>
        private SourceDataOperator m_DataRainStreamOperator;                          //雨流数据文件
        private SourceDataOperator m_DataRainMeanOperator;                            //雨流均值数据文件
        private SourceDataOperator m_DataRainRangeOperator;                           //雨流幅值数据文件
        private SourceDataOperator m_DataLastYearOperator;                            //最大工作年数数据文件
        private SourceDataOperator m_DataPredictYearOperator;                         //预测工作年数据文件
        private SourceDataOperator m_DataStressRingOperator;                          //疲劳应力环数据文件

        /// <summary>
        /// Each data file is named by a GUID string set in the constructor plus the suffix below;
        /// the names in the trailing comments are not what the constructor assigns. Clone and
        /// LoadDHAlgorithm overwrite both parts, which is how two instances come to share the same
        /// files.
        /// </summary>
        private string m_strFatigueRainStreamFileSuffix = ".stat";
        private string m_strFatigueRainStreamFileName;                                //"FatigueRainFlowSignal.stat"

        private string m_strFatigueRainMeanFileSuffix = ".mean";
        private string m_strFatigueRainMeanFileName;                                  //"FatigueRainMean.mean"

        private string m_strFatigueRainRangeFileSuffix = ".rang";
        private string m_strFatigueRainRangeFileName;                                 //"FatigueRainRange.rang"

        private string m_strFatiguePredictYearFileSuffix = ".total";
        private string m_strFatiguePredictYearFileName;                               //"FatiguePredictWorkYear.total"

        private string m_strFatigueLastYearFileSuffix = ".last";
        private string m_strFatigueLastYearFileName;                                  //"FatigueLastWorkYear.last"

        private string m_strFatigueStressRingFileName;                                //"FatigueStressRing" 
        private string m_strFatigueStressRingFileSuffix = ".stressring";              //"FatigueStressRing.stressring"

        /// <summary>
        /// Offline scratch buffers for CaculateRain holding cycle ranges, cycle means and the data
        /// the rainflow pass leaves over. They grow to the longest input seen and are reused as
        /// they are for shorter inputs.
        /// </summary>
        private float[] m_fltStrainRange;
        private float[] m_fltStrainAve;
        private float[] m_LeftData;

        /// <summary>
        /// Cuts streamed online samples into analysis blocks whose length and overlap mode
        /// PrepareAlg sets; FillData reports how many blocks are ready and GetProcessBlockData
        /// hands them out.
        /// </summary>
        private OverlapBlockData m_OverlapBlockData;
        /// <summary>
        /// Current range and mean bounds taken from the latest online block; CopyAutoScaleToSignal
        /// hands a clone to each rainflow signal and GetCurrentMageAveValue reads the bounds back
        /// for the x axes.
        /// </summary>
        private AutoScaleHelper m_AutoScaleHelper;
        /// <summary>
        /// Per-block online buffers for ranges, means and the leftover data CalcDHRainFlow reports,
        /// sized by PrepareAlg through PrePareAlg.
        /// </summary>
        private RainFlowResult m_RainFlowResult;

        public FatigueAlgorithm()  //初始化成全局参数的值
        {
            // Fresh GUID names mean two newly built instances never share data files; only Clone
            // and LoadDHAlgorithm copy names across.
            m_AlgParam = new FatigueParam();
            m_nAnalysisBlockSize = 1024;

            m_strFatigueRainStreamFileName = Guid.NewGuid().ToString();
            m_strFatigueRainMeanFileName = Guid.NewGuid().ToString();
            m_strFatigueRainRangeFileName = Guid.NewGuid().ToString();
            m_strFatigueLastYearFileName = Guid.NewGuid().ToString();
            m_strFatiguePredictYearFileName = Guid.NewGuid().ToString();
            m_strFatigueStressRingFileName = Guid.NewGuid().ToString();

            // These reassignments give the same values as the field initializers above.
            m_strFatigueRainStreamFileSuffix = ".stat";
            m_strFatigueRainRangeFileSuffix = ".rang";
            m_strFatigueRainMeanFileSuffix = ".mean";
            m_strFatiguePredictYearFileSuffix = ".total";
            m_strFatigueLastYearFileSuffix = ".last";
            m_strFatigueStressRingFileSuffix = ".stressring";

            // The six signal types listed here are exactly those CreateSignal can build; any other
            // type gives null there.
            m_AlgorithmType = MathDefine.FATIGUE_ALGORITHM;

            m_ExistSignalTypes.Add(SIGNALTYPE.FATIGUERAINFLOWDIM1MEAN);
            m_ExistSignalTypes.Add(SIGNALTYPE.FATIGUERAINFLOWDIM1RANGE);
            m_ExistSignalTypes.Add(SIGNALTYPE.FATIGUERAINFLOW);
            m_ExistSignalTypes.Add(SIGNALTYPE.FATIGUELASTWORKYEAR);
            m_ExistSignalTypes.Add(SIGNALTYPE.FATIGUEPREDICTWORKYEAR);
            m_ExistSignalTypes.Add(SIGNALTYPE.FATIGUESTRESSRING);

            // Operators exist from construction on, so CloseFile, DelAllFile and the save paths
            // can call them before any file has been opened.
            m_DataRainStreamOperator = new SourceDataOperator();
            m_DataRainMeanOperator = new SourceDataOperator();
            m_DataRainRangeOperator = new SourceDataOperator();
            m_DataPredictYearOperator = new SourceDataOperator();
            m_DataLastYearOperator = new SourceDataOperator();
            m_DataStressRingOperator = new SourceDataOperator();

            rainFlow = new RainFlow();

            m_OverlapBlockData = new OverlapBlockData();
            m_AutoScaleHelper = new AutoScaleHelper();
            m_RainFlowResult = new RainFlowResult();
        }

        #region 创建信号区
        // 创建virtualsignal
        public override Signal CreateSignal(int signalType)
        {
            // Dispatches on the requested type and passes a null source, so InitSignal neither
            // renames the new signal nor copies settings from a source; an unknown type returns
            // null without creating anything.
            Signal signal = null;
            if (signalType == SIGNALTYPE.FATIGUERAINFLOW)
            {
                signal = CreateRainFlowSignal(signal);
            }
            else if (signalType == SIGNALTYPE.FATIGUERAINFLOWDIM1MEAN)
            {
                signal = CreateFatigueRainFlowMeanSignal(signal);
            }
            else if (signalType == SIGNALTYPE.FATIGUERAINFLOWDIM1RANGE)
            {
                signal = CreateFatigueRainFlowRangeSignal(signal);
            }

            else if (signalType == SIGNALTYPE.FATIGUELASTWORKYEAR)
            {
                signal = CreateFatigueLastWorkYearSignal(signal);
            }
            else if (signalType == SIGNALTYPE.FATIGUEPREDICTWORKYEAR)
            {
                signal = CreateFatiguePredictWorkYearSignal(signal);
            }
            else if (signalType == SIGNALTYPE.FATIGUESTRESSRING)
            {
                signal = CreateFatigueStressRingSignal(signal);
            }
            return signal;
        }

        // 创建雨流计数信号
        public FatigueRainFlowSignal CreateRainFlowSignal(Signal signalSource)
        {
            FatigueRainFlowSignal signal = new FatigueRainFlowSignal();
            // InitSignal returns its Signal argument, so the cast gives back the same object;
            // "_rainflow" is appended to the source name when a source is given.
            return InitSignal(signalSource, signal, m_strFatigueRainStreamFileName,
                m_strFatigueRainStreamFileSuffix, "_rainflow") as FatigueRainFlowSignal;
        }

        // 创建一维雨流幅值信号
        public FatigueRainFlowRangeSignal CreateFatigueRainFlowRangeSignal(Signal signalSource)
        {
            FatigueRainFlowRangeSignal signal = new FatigueRainFlowRangeSignal();
            InitSignal(signalSource, signal, m_strFatigueRainRangeFileName, m_strFatigueRainRangeFileSuffix, "_range");
            // The range and mean histograms take their unit text from the same MultiLanguage
            // entry; the work-year signals use a different one.
            signal.SetUnit(MultiLanguage.GetText(5525));

            return signal;
        }

        // 创建一维雨流均值信号
        public FatigueRainFlowMeanSignal CreateFatigueRainFlowMeanSignal(Signal signalSource)
        {
            FatigueRainFlowMeanSignal signal = new FatigueRainFlowMeanSignal();
            InitSignal(signalSource, signal, m_strFatigueRainMeanFileName, m_strFatigueRainMeanFileSuffix, "_mean");
            signal.SetUnit(MultiLanguage.GetText(5525));

            return signal;
        }

        // 创建总的工作年数信号
        public FatigueWorkYearSignal CreateFatiguePredictWorkYearSignal(Signal signalSource)
        {
            FatigueWorkYearSignal signal = new FatigueWorkYearSignal();
            // Both work-year signals are the same class, so the type is set before InitSignal
            // registers the signal; CreateOrOpenFile later tells the two apart only by
            // GetSignalType.
            signal.SetSignalType(SIGNALTYPE.FATIGUEPREDICTWORKYEAR);
            InitSignal(signalSource, signal, m_strFatiguePredictYearFileName,
                m_strFatiguePredictYearFileSuffix, "_total");
            signal.SetUnit(MultiLanguage.GetText(30987));
            return signal;
        }

        // 创建每年的工作年数信号
        public FatigueWorkYearSignal CreateFatigueLastWorkYearSignal(Signal signalSource)
        {
            FatigueWorkYearSignal signal = new FatigueWorkYearSignal();
            signal.SetSignalType(SIGNALTYPE.FATIGUELASTWORKYEAR);
            InitSignal(signalSource, signal, m_strFatigueLastYearFileName, m_strFatigueLastYearFileSuffix, "_last");
            signal.SetUnit(MultiLanguage.GetText(30987));
            return signal;
        }

        // 创建应力环信号
        public FatigueStressRingSignal CreateFatigueStressRingSignal(Signal signalSource)
        {
            // The stress-ring signal gets no unit and no cloned parameters, since
            // InitAttriAndHeader here handles only the three rainflow signal classes.
            FatigueStressRingSignal signal = new FatigueStressRingSignal();
            InitSignal(signalSource, signal, m_strFatigueStressRingFileName, m_strFatigueStressRingFileSuffix, "_stressring");
            return signal;
        }

        // 初始化信号
        private Signal InitSignal(Signal sourceSignal, Signal desSignal, string signalFileName, string signalSuffix, string signalName)
        {
            // Without a source the signal keeps its default name and settings but is still
            // initialised and registered below.
            if (sourceSignal != null)
            {
                desSignal.ChangeSignalName(sourceSignal.GetName() + signalName);
                desSignal.InitSignal(sourceSignal);
            }
            // Attributes and header come first, then base initialisation, then AddDesSignal
            // registers the signal so GetSignal, CreateOrOpenFile and the Set... loops can find
            // it.
            InitAttriAndHeader(desSignal);
            base.InitSignal(desSignal);
            AddDesSignal(desSignal);
            return desSignal;
        }
        #endregion

        // 关闭文件
        public override void CloseFile()
        {
            // Besides the files the base class handles, the rainflow matrix operator is closed
            // here.
            base.CloseFile();
            if (m_DataRainStreamOperator != null)   //关闭疲劳数据文件
                m_DataRainStreamOperator.CloseFile();
        }
        // 删除sample文件
        public override void DelAllFile()
        {
            // The matrix file is deleted before the base class removes the signals that refer to
            // the operator.
            if (m_DataRainStreamOperator != null)   //删除疲劳数据文件
                m_DataRainStreamOperator.DelFile();
            // Signal保存在Sample中时，因为基类的Algorihm删除时会将signal删除
            base.DelAllFile();
        }

        // 算法模块准备
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // With bDelFileData the stored matrix data is cleared before the bins are rebuilt.
            if (bDelFileData)
            {
                m_DataRainStreamOperator.ClearData();
            }

            // 各种参数
            PrepareAlg();
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        // 声音类的每个sample都重新初始化
        public override void PrepareSample(Sample_Info sampleInfo)
        {
            base.PrepareSample(sampleInfo);

            // Fast saving is switched on for the matrix operator of the saving instance, using the
            // map size from the sample info; if the cast gives null this step is skipped.
            FatigueAlgorithm pFatigueAlgorithm = GetSaveDataAlgorithm(false) as FatigueAlgorithm;
            if (pFatigueAlgorithm != null)
            {
                // 设置快速后存方式
                pFatigueAlgorithm.m_DataRainStreamOperator.OpenFastSaveData(sampleInfo.m_NumberOfBytesToMap);
            }

            // Each sample starts with empty bins, a reset block splitter and reset scale bounds.
            PrepareAlg();
        }

        // 算法参数的准备,只放置基本参数，导出参数不放置
        private void PrepareAlg()
        {

            // With no destination signals a default rate of 1000 is used; otherwise the first
            // destination signal's rate sets the analysis block length through
            // Octave.GetAnalysisCount.
            float fltSampleFreq = (float)1000.0;
            if (m_DesSignals.Count != 0)
            {
                fltSampleFreq = m_DesSignals[0].GetSampleFreq();
            }

            int nMaxCalCount = Octave.GetAnalysisCount(fltSampleFreq);
            m_RainFlowResult.PrePareAlg(nMaxCalCount);

            // The third SetWrapInfo argument switches overlapping blocks on when online and off
            // when offline; the block length is nMaxCalCount either way.
            if (m_IsOnLineStatus) //实时模式下才采用交叠分块分析法;
            {
                m_OverlapBlockData.SetWrapInfo(nMaxCalCount, 0, 1);
            }
            else
            {
                m_OverlapBlockData.SetWrapInfo(nMaxCalCount, 0, 0);
            }
            m_OverlapBlockData.ReSet();
            // Passes true unless m_CalculateMethodType is 1, the value SetCalculateMethodType
            // describes as dynamic calculation.
            RainFlow.InitRainFlowInfo(m_AlgParam.m_CalculateMethodType != 1);
            // Range and mean use the same bin count, giving a square RangeNum by RangeNum matrix.
            // The range bounds start at 0..0 and the mean bounds at -10000..10000;
            // DealMagAveAutoScale replaces both per online block, and SetMaxMag replaces the range
            // maximum offline.
            rainFlow.SetMagBinCount(m_AlgParam.m_RangeNum);
            rainFlow.SetAveBinCount(m_AlgParam.m_RangeNum);
            rainFlow.SetRangeMax(0);
            rainFlow.SetRangeMin(0);
            rainFlow.SetAveMax(10000);
            rainFlow.SetAveMin(-10000);
            rainFlow.PrepareCal();

            m_AutoScaleHelper.Reset();
        }

        // 改变保存文件状态
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            // After the base class updates the store flags, the first destination signal decides
            // for all: if it stores data every output file is created, otherwise the matrix file
            // is deleted.
            base.ChangeSaveFileStatus(lstSignalSerialNumber, bSaveFile);
            if (DesSignals.Count != 0 && DesSignals[0].IsStoreData())
            {
                CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {
                m_DataRainStreamOperator.DelFile();
            }
        }

        /// <summary>
        /// Gives each range, mean or matrix signal its own clone of m_AlgParam, so later edits to
        /// the algorithm's parameters do not leak into a signal's attribute; other signal classes
        /// get only the base handling.
        /// </summary>
        protected override void InitAttriAndHeader(Signal signal)
        {
            base.InitAttriAndHeader(signal);
            if (signal is FatigueRainFlowSignal)
            {
                FatigueRainFlowSignal tSignal = signal as FatigueRainFlowSignal;
                if (tSignal == null)
                {
                    return;
                }
                tSignal.GetFatigueAttri().m_FatigueParam = m_AlgParam.Clone();
            }
            else if (signal is FatigueRainFlowRangeSignal)
            {
                FatigueRainFlowRangeSignal tSignal = signal as FatigueRainFlowRangeSignal;
                if (tSignal == null)
                {
                    return;
                }
                tSignal.GetFatigueAttri().m_FatigueParam = m_AlgParam.Clone();
            }
            else if (signal is FatigueRainFlowMeanSignal)
            {
                FatigueRainFlowMeanSignal tSignal = signal as FatigueRainFlowMeanSignal;
                if (tSignal == null)
                {
                    return;
                }
                tSignal.GetFatigueAttri().m_FatigueParam = m_AlgParam.Clone();
            }
        }

        // 连接疲劳源数据信号
        public List<Signal> LinkSourceSignal(List<Signal> _signalList)
        {
            // A null or empty list returns null and leaves the current links and signals
            // untouched.
            if (_signalList == null || _signalList.Count == 0)
            {
                return null;
            }
            // 先删除前面的源数据信号
            DelAlgorithm();

            // The first signal names every derived signal. In project analysis all given sources
            // become inputs, otherwise only the first does and the rest are ignored.
            Signal souceSigal = _signalList[0];

            if (!m_AlgParam.m_IsAnalysisProject)
            {
                AddSourceSignal(_signalList[0]);
            }
            else
            {
                foreach (Signal signal in _signalList)
                {
                    AddSourceSignal(signal);
                }
            }

            //添加疲劳载荷信号
            CreateFatigueRainFlowMeanSignal(souceSigal);
            CreateFatigueRainFlowRangeSignal(souceSigal);
            CreateRainFlowSignal(souceSigal);
            CreateFatigueLastWorkYearSignal(souceSigal);
            CreateFatiguePredictWorkYearSignal(souceSigal);

            // The stress-ring signal exists only for the EN method; SetFatigueMethodType adds or
            // removes it when the method changes later.
            if (m_AlgParam.m_FatigueMethodType == MathDefine.EN_TYPE)
            {
                CreateFatigueStressRingSignal(souceSigal);
            }

            // Signals are reset but stored file data is kept.
            PrepareAlgModule(false, true);

            // Only offline are the signals put into READDATA state and their files created;
            // online, CreateOrOpenFile would return at once anyway.
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus((int)STATUS.READDATA);
                CreateOrOpenFile(m_AlgDir, true);
            }
            return m_DesSignals;
        }


        // 得到对应类型的信号
        private Signal GetSignal(int signalType)
        {
            // Returns the first destination signal of that type or null. SaveWorkYearData and
            // SaveStressRingData use the result without a check, so those signal types must exist
            // before they are called.
            return DesSignals.Find(item => item.GetSignalType() == signalType);
        }

        // 获取实时数据，经过各个获取最终的雨流图
        // nInstatntIndex 是所在实时帧的位置,目前不管用
        public void Caculate(int nInstatntIndex, float[] lstYData, float time, System.Threading.CancellationTokenSource ctSource = null)
        {
        }

        //数据预处理
        public List<float[]> PreDoData(List<float[]> datas)
        {
            // Each source runs through the same chain (copy, optional outlier removal, optional
            // detrending, peak-valley reduction, optional small-cycle removal for SN), and every
            // step works on a new copy, so the caller's arrays keep their raw values for the max
            // and min used later.
            List<float[]> lstAllAmp = new List<float[]>();
            List<int> lstIndex = null;
            foreach (float[] data in datas)
            {
                //去除异常值
                float[] newData = new float[data.Length];
                Array.Copy(data, newData, data.Length);
                if (m_AlgParam.m_IsRemoveUnusualPoint)
                {
                    // CalcUnusualPoint changes newData in place.
                    Fatigue.CalcUnusualPoint(newData);
                }

                //去除趋势
                float[] trendData = new float[data.Length];
                Array.Copy(newData, trendData, data.Length);
                if (m_AlgParam.m_IsRemoveTrend)
                {
                    Fatigue.CalcTrend(1, trendData);
                }

                //峰谷值转换
                float[] pvData = new float[data.Length];
                Array.Copy(trendData, pvData, data.Length);
                // CalcPV packs the turning points at the front of pvData and returns how many
                // there are; for example ten samples with four turning points yield finalData of
                // length 4.
                int newLength = Fatigue.CalcPV(pvData, out lstIndex, 2);
                float[] finalData = new float[newLength];
                Array.Copy(pvData, finalData, newLength);

                // Percentage-based cycle removal happens here only for SN; the EN route removes
                // small rings itself in CaculateEN.
                if (m_AlgParam.m_FatigueMethodType == MathDefine.SN_TYPE && m_AlgParam.m_IsRemoveLoop)
                {
                    Fatigue.CalcInvalidAmp(m_AlgParam.m_RemoveLoopPer, finalData);
                }

                // Output order matches input order, so ProjectCalRange can pair lstData[i] with
                // datas[i].
                lstAllAmp.Add(finalData);
            }
            return lstAllAmp;
        }

        //获取疲劳次数的预测值 
        #region 对N值过大，通过分块logN预测疲劳值为无穷  1061.5 0.0225 1.7e-6
        public void GetNiData(float[] pXData)
        {
            //折线疲劳计算时需要的
            float minAmp = 0f;
            // Fills one life value per bin from the selected material at amplitude minAmp + i *
            // ampInterval. With MaxMag 100 and RangeNum 10, ampInterval = 100 / 10 / 2 = 5, so
            // pXData[3] = CalcN(material, 15). A RangeNum of zero or less, or a MaxMag within
            // 1e-10 of zero, returns at once and leaves the array as it was.
            float Maxamp = m_AlgParam.m_MaxMag;

            int xlength = m_AlgParam.m_RangeNum;
            if (xlength <= 0 || Math.Abs(minAmp - Maxamp) < 1e-10)
            {
                return;
            }

            // A negative MaxMag is swapped so the amplitudes run upward from it.
            if (Maxamp < minAmp)
            {
                float temp = minAmp;
                minAmp = Maxamp;
                Maxamp = temp;
            }

            double ampInterval = (Maxamp - minAmp) / xlength / 2f;
            // The loop follows the array length (pTimeMag's length in CaculateSN), not RangeNum.
            for (int i = 0; i < pXData.Length; i++)
            {
                pXData[i] = Material.CalcN(m_AlgParam.m_SelectedMaterial, minAmp + i * ampInterval);
            }
        }
        #endregion

        // 项目分析，根据应力应变编程根据时间编程应力应变---如果数据源是一次性给定的话，多线程问题比较好处理

        #region 线程方法主功能实现函数
        public void ProjectCalRange(CancellationTokenSource ctSource, CalProgress progress)
        {
            // Without sources or outputs nothing is read and nothing is saved.
            if (SourceSignals == null || SourceSignals.Count == 0 || DesSignals == null || DesSignals.Count == 0)
            {
                return;
            }

            //获取参数信息---晚点判断根据空的判断可能导致读取错误
            long lDataCount = 0;
            // Reads every source in full. The duration is the summed sample count divided by the
            // first source's rate: two sources of 5000 samples at 1000 give time 10.
            List<float[]> datas = new List<float[]>();
            foreach (Signal signal in SourceSignals)
            {
                float[] singalData = null;
                float[] temp = null;
                signal.ReadSerialDataFromFile(0, 0, signal.GetTotalDataCount(), ref singalData, ref temp);
                datas.Add(singalData);
                lDataCount += singalData.Length;
            }
            float time = lDataCount / SourceSignals[0].GetSampleFreq();

            // Each cancellation check returns at once without writing results for the steps not
            // yet done.
            if (ctSource != null && ctSource.IsCancellationRequested)
            {
                return;
            }

            // 数据处理
            List<float[]> lstData = PreDoData(datas);
            if (lstData.Count == 0)
            {
                return;
            }

            if (ctSource != null && ctSource.IsCancellationRequested)
            {
                return;
            }

            // The cleaned sources are joined end to end into one sequence for a single rainflow
            // pass.
            List<float> dataAll = new List<float>();
            foreach (float[] data in lstData)
            {
                dataAll.AddRange(data);
            }

            if (dataAll.Count == 0)
            {
                return;
            }

            //先分析雨流 ，因为下面表面粗糙度调用的为单次雨流
            float[] finalData = dataAll.ToArray();
            // CaculateRain fills rainFlow's bins and sets MaxMag; CaculateSN reads both, so it
            // must run first.
            CaculateRain(finalData);

            // Progress is raised asynchronously on the UI dispatcher; the increments of each step
            // add up to the bar's total.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { progress.ProValue = progress.ProValue + SourceSignals.Count; }));

            if (ctSource != null && ctSource.IsCancellationRequested)
            {
                return;
            }

            //方法类型
            if (m_AlgParam.m_FatigueMethodType == MathDefine.SN_TYPE)
            {
                //SN载荷计算   //不同的材料类型
                CaculateSN(time);

                Application.Current.Dispatcher.BeginInvoke(new Action(() => { progress.ProValue = progress.ProValue + SourceSignals.Count; }));
            }
            else
            {
                // The EN route needs a material; without one the method ends after the rainflow
                // step.
                if (m_AlgParam.m_SelectedMaterial == null)
                {
                    return;
                }

                // The stress ring is built from the joined data, while life values are computed
                // per source using that source's raw extremes.
                CaculateLine(finalData);
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { progress.ProValue = progress.ProValue + 4 * SourceSignals.Count; }));

                List<double> LFERR = new List<double>();
                for (int i = 0; i < lstData.Count; i++)
                {
                    if (ctSource != null && ctSource.IsCancellationRequested)
                    {
                        return;
                    }
                    float[] lfdata = lstData[i];
                    float[] data = datas[i];
                    // Max and Min come from the raw source array, not the cleaned one; LINQ throws
                    // on an empty array.
                    float max = data.Max();
                    float min = data.Min();

                    LFERR.Add(CaculateEN(lfdata, max, min));

                    Application.Current.Dispatcher.BeginInvoke(new Action(() => { progress.ProValue = progress.ProValue + 15; }));
                }

                if (LFERR.Count == 0)
                {
                    return;
                }

                // Folds the per-source lives into one: N starts at LFERR[0] and each further value
                // is merged with CalcCumN, so three values a, b, c give CalcCumN(CalcCumN(a, b),
                // c), and a single value gives a.
                double N = 0;
                for (int i = 0; i < LFERR.Count; i++)
                {
                    //分块N计算:i=0 开始计算N，i=Count,终止更新N
                    if (i == 0)
                    {
                        N = LFERR[0];
                    }
                    if (LFERR.Count == 1 || i == LFERR.Count - 1)
                    {
                        break;
                    }

                    N = Fatigue.CalcCumN(N, LFERR[i + 1]);
                }

                double valuelast;
                double valuepredict;
                // Converts the combined life and the measured duration into the two year figures
                // using the daily and yearly working time and the time already worked.
                Fatigue.CalcTYear((double)N, 0, time, m_AlgParam.m_WorkTimeOneDay, m_AlgParam.m_WorkTimeOneYear, m_AlgParam.m_HasWorkTime, out valuelast, out valuepredict);
                float val = (float)valuelast;
                float predictVal = (float)valuepredict;
                // Each year figure is saved as block 0 of its own signal, one value per signal.
                SaveWorkYearData(val, SIGNALTYPE.FATIGUEPREDICTWORKYEAR, 0);
                SaveWorkYearData(predictVal, SIGNALTYPE.FATIGUELASTWORKYEAR, 0);

                Application.Current.Dispatcher.BeginInvoke(new Action(() => { progress.ProValue = progress.ProValue + 1; }));
            }
        }

        public void CaculateSN(float time)
        {
            // One life value per range bin, matching the length of the counts from the latest
            // CaculateRain.
            float[] nIData = new float[rainFlow.pTimeMag.Length];
            GetNiData(nIData);

            // d is the damage sum from bin counts and bin lives; its inverse goes to CalcTYear, so
            // d = 0.02 gives 50. A d of zero gives positive infinity, not an exception.
            float d = Fatigue.CalcD(rainFlow.pTimeMag, nIData);

            double valuelast;
            double valuepredict;

            Fatigue.CalcTYear((double)1 / d, 0, time, m_AlgParam.m_WorkTimeOneDay, m_AlgParam.m_WorkTimeOneYear, m_AlgParam.m_HasWorkTime, out valuelast, out valuepredict);

            float val = (float)valuelast;
            float predictVal = (float)valuepredict;

            SaveWorkYearData(val, SIGNALTYPE.FATIGUEPREDICTWORKYEAR, 0);
            SaveWorkYearData(predictVal, SIGNALTYPE.FATIGUELASTWORKYEAR, 0);
        }


        /// <summary>
        /// Turns the peak-valley sequence into a strain sequence, maps it to stress with the
        /// spring, loop and hardening parameters, and saves the resulting curve as block 0 of the
        /// stress-ring signal.
        /// </summary>
        public void CaculateLine(float[] yData)
        {
            //1,雨流
            float spring = m_AlgParam.m_Spring;
            float C = m_AlgParam.m_LoopIntensityC;
            float E = m_AlgParam.m_LoopIndurateE;
            float E1 = m_AlgParam.m_GapSpringE;            //<1

            int count = yData.Length + 1;
            float[] Ydata = new float[count];
            float[] YingbianData = Fatigue.CalcNewYingbian(yData);
            int blockIndex = 4;
            // E1 is compared exactly with 1: equal uses the single-output stress form and saves
            // the X and Y curves; any other value uses the two-output form and saves Y against Z
            // instead.
            if (E1 == 1)
            {
                Fatigue.CalcYingli(YingbianData, spring, C, E, ref Ydata);
                float[] interval90Y = null;
                float[] interval90X = null;
                Fatigue.GetInterData(YingbianData, Ydata, blockIndex, spring, C, E, out interval90X, out interval90Y);

                SaveStressRingData(0, interval90X, interval90Y);
            }
            else
            {
                float[] Ydata1 = new float[count];
                float[] Ydata2 = new float[count];
                Fatigue.CalcYingli(YingbianData, spring, C, E, E1, ref Ydata1, ref Ydata2);

                float[] interval90X = null;
                float[] interval90Y = null;
                float[] interval90Z = null;
                Fatigue.GetInterData(YingbianData, Ydata1, Ydata2, blockIndex, spring, C, E, E1, out interval90X, out interval90Y, out interval90Z);

                SaveStressRingData(0, interval90Y, interval90Z);
            }
        }

        /// <summary>
        /// Returns the combined life for one cleaned source: strain is mapped to stress, stress
        /// rings are extracted, and each ring's strain range and mean stress give a life through
        /// CalcNj; CalcN then combines these lives into one value.
        /// </summary>
        public double CaculateEN(float[] yData, float max, float min)
        {
            //spring:K  , C: P,  E:η0 E1:η1 弯曲系数
            float spring = m_AlgParam.m_Spring * 1000;
            float C = m_AlgParam.m_LoopIntensityC;
            float E = m_AlgParam.m_LoopIndurateE;

            //伸长率系数
            float fE = m_AlgParam.m_FatigueExtendC;
            float ffi = m_AlgParam.m_FatigueIntensityC;
            float B = m_AlgParam.m_FatigueIntensityE;
            float fn = m_AlgParam.m_FatigueExtendE;

            float E1 = m_AlgParam.m_GapSpringE;            //<1
            //应变转应力

            int count = yData.Length + 1;
            float[] Ydata = new float[count];
            float[] YingbianData = Fatigue.CalcNewYingbian(yData);
            float[] Ydata2;
            float[] YingbianData2;
            // In the two-output form both outputs replace the arrays, so rings are then searched
            // on the first output and mean stress is read from the second.
            if (E1 == 1)
            {
                Fatigue.CalcYingli(YingbianData, spring, C, E, ref Ydata);
            }
            else
            {
                Ydata2 = new float[count];
                YingbianData2 = new float[count];
                Fatigue.CalcYingli(YingbianData, spring, C, E, E1, ref YingbianData2, ref Ydata2);

                Ydata = Ydata2;
                YingbianData = YingbianData2;
            }

            //得到各个应力环的中间位置 YingliValue
            Fatigue.STRESSRING[] pBuffer = null;
            // value is the number of rings found; each ring holds the start and end samples with
            // their values and indices.
            int value = Fatigue.CalcStressRingEx(YingbianData, out pBuffer);

            List<float> lstEpsilonA = new List<float>();
            List<float> lstSigmaM = new List<float>();
            List<double> lstNf = new List<double>();

            // Threshold for dropping small rings as a share of the raw span: max 200, min -100 and
            // RemoveLoopPer 5 give (300 * 5) / 100 = 15, so rings with a strain range of 15 or
            // less are skipped when removal is on.
            float AmpRemove = (max - min) * m_AlgParam.m_RemoveLoopPer / 100f;

            List<Fatigue.RCCDCRSUMMARY> outData = new List<Fatigue.RCCDCRSUMMARY>();
            double nf = 0;
            for (int i = 0; i < value; i++)
            {
                //EpsilonA =  | ε1 - ε2 |
                float epsilonA = Math.Abs(pBuffer[i].data1.fValue - pBuffer[i].data2.fValue);
                // Mean stress is the average of the stress values at the two ring end indices,
                // read from the stress array that matches the strain array searched.
                float sigmaM = (Ydata[pBuffer[i].data1.nIndex] + Ydata[pBuffer[i].data2.nIndex]) / 2;

                //当载荷是以次数表示且去除循环幅值的百分比时要去除循环
                if (m_AlgParam.m_IsRemoveLoop && epsilonA <= AmpRemove)
                {
                    continue;
                }

                // When CalcNj reports failure the ring is left out entirely and does not count
                // toward the result.
                if (Fatigue.CalcNj(epsilonA, sigmaM, fE, ffi, spring, B, fn, out nf))
                {
                    lstEpsilonA.Add(epsilonA);
                    lstSigmaM.Add(sigmaM);
                    lstNf.Add(nf);

                    Fatigue.RCCDCRSUMMARY rccdcrsummary = new Fatigue.RCCDCRSUMMARY();
                    float yingbian1 = pBuffer[i].data1.fValue;
                    float yingbian2 = pBuffer[i].data2.fValue;
                    float yingli1 = Ydata[pBuffer[i].data1.nIndex];
                    float yingli2 = Ydata[pBuffer[i].data2.nIndex];

                    rccdcrsummary.YingbianStart = yingbian1;
                    rccdcrsummary.YingbianEnd = yingbian2;
                    rccdcrsummary.YingbianMax = yingbian1 > yingbian2 ? yingbian1 : yingbian2;
                    rccdcrsummary.YingbianMin = yingbian1 < yingbian2 ? yingbian1 : yingbian2;
                    rccdcrsummary.YingliMax = yingli1 > yingli2 ? yingli1 : yingli2;
                    rccdcrsummary.YingliMin = yingli1 < yingli2 ? yingli1 : yingli2;
                    rccdcrsummary.EpsilonA = epsilonA;
                    rccdcrsummary.SigmaM = sigmaM;
                    rccdcrsummary.Nf = (int)nf;
                    rccdcrsummary.Di = (1 / nf);
                    outData.Add(rccdcrsummary);
                }
            }
            //计算最终的N
            double N;
            double G;
            // Combines the collected lives into one N; with no rings the array passed is empty.
            Fatigue.CalcN(lstNf.ToArray(), out N, out G);
            return N;
        }

        // 取出最小的X轴maxmag信号
        public int GetMaxRang(float[] fltStrainRange)
        {
            // Rounds the largest range up to a multiple of RangeNum, so bin edges land on whole
            // numbers: a maximum of 37.2 with RangeNum 10 gives ceil(3.72) * 10 = 40. A null or
            // empty array, or a RangeNum of 0, gives 0.
            if (fltStrainRange == null || fltStrainRange.Length == 0)
            {
                return 0;
            }
            if (m_AlgParam.m_RangeNum == 0)
            {
                return 0;
            }
            // The whole array is scanned, not only the valid part; CaculateRain clears it first so
            // tail entries are zero and cannot raise the maximum.
            float maxT = 0;
            maxT = fltStrainRange[0];
            for (int i = 1; i < fltStrainRange.Length; i++)
            {
                if (fltStrainRange[i] > maxT)
                {
                    maxT = fltStrainRange[i];
                }
            }

            return Convert.ToInt32(Math.Ceiling((float)(maxT / m_AlgParam.m_RangeNum))) * m_AlgParam.m_RangeNum;
        }

        // 得到X轴数据
        #region 更新X 轴
        public float[] GetOneDimensionXData(float Magmin, float Magmax, int num)
        {
            // Returns num + 1 evenly spaced edges from Magmin to Magmax: 0 to 100 with num 4 gives
            // 0, 25, 50, 75, 100.
            int count = num + 1;
            float[] xData = new float[count];
            float interval = (float)(Magmax - Magmin) / num;
            for (int i = 0; i < xData.Length; i++)
            {
                xData[i] = Magmin + i * interval;
            }

            return xData;
        }

        public float[] GetTwoDimensionXData()
        {
            // Same edge layout as GetOneDimensionXData but fixed to 0..MaxMag with RangeNum bins,
            // used for the matrix x axis.
            float[] oneDimensionData = new float[m_AlgParam.m_RangeNum + 1];
            float interval = (float)(m_AlgParam.m_MaxMag - 0f) / m_AlgParam.m_RangeNum;
            for (int i = 0; i <= m_AlgParam.m_RangeNum; i++)
            {
                oneDimensionData[i] = 0f + i * interval;
            }
            return oneDimensionData;
        }
        #endregion

        // 得到疲劳信号
        protected FatigueRainFlowSignal GetRainFlowDesSignal(int nSignalType)
        {
            // First destination signal of that type, or null if none matches or the match is not a
            // FatigueRainFlowSignal.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].GetSignalType() == nSignalType)
                {
                    return DesSignals[i] as FatigueRainFlowSignal;
                }
            }
            return null;
        }

        // 创建或者打开文件
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // Online or without outputs no files are touched. Record sizes in floats: the matrix
            // RangeNum squared, each histogram RangeNum + 1, each work-year value 1, the stress
            // ring m_AlgParam.m_nAnalysisBlockSize; RangeNum 32 gives 1024 for the matrix and 33
            // for a histogram.
            if (m_IsOnLineStatus || DesSignals.Count == 0)
            {
                return;
            }
            foreach (Signal signal in DesSignals)
            {
                if (signal is FatigueRainFlowSignal)
                {
                    SetOperatorFileRealitive(signal, m_DataRainStreamOperator, m_AlgParam.m_RangeNum * m_AlgParam.m_RangeNum,
                        strDirectory, m_strFatigueRainStreamFileName, m_strFatigueRainStreamFileSuffix, bCreate);
                }
                else if (signal is FatigueRainFlowRangeSignal)
                {
                    SetOperatorFileRealitive(signal, m_DataRainRangeOperator, m_AlgParam.m_RangeNum + 1,
                        strDirectory, m_strFatigueRainRangeFileName, m_strFatigueRainRangeFileSuffix, bCreate);
                }
                else if (signal is FatigueRainFlowMeanSignal)
                {
                    SetOperatorFileRealitive(signal, m_DataRainMeanOperator, m_AlgParam.m_RangeNum + 1,
                        strDirectory, m_strFatigueRainMeanFileName, m_strFatigueRainMeanFileSuffix, bCreate);
                }
                else if (signal is FatigueStressRingSignal)
                {
                    SetOperatorFileRealitive(signal, m_DataStressRingOperator, m_AlgParam.m_nAnalysisBlockSize,
                        strDirectory, m_strFatigueStressRingFileName, m_strFatigueStressRingFileSuffix, bCreate);
                }
                else if (signal is FatigueWorkYearSignal)
                {
                    // Both work-year signals share one class, so the signal type picks the
                    // operator and file name.
                    if (signal.GetSignalType() == SIGNALTYPE.FATIGUELASTWORKYEAR)
                    {
                        SetOperatorFileRealitive(signal, m_DataLastYearOperator, 1,
                            strDirectory, m_strFatigueLastYearFileName, m_strFatigueLastYearFileSuffix, bCreate);
                    }
                    else
                    {
                        SetOperatorFileRealitive(signal, m_DataPredictYearOperator, 1,
                     strDirectory, m_strFatiguePredictYearFileName, m_strFatiguePredictYearFileSuffix, bCreate);
                    }
                }
            }
        }

        // 存储文件头
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            // This overload writes nothing itself; headers are written per signal by the private
            // overload during SetOperatorFileRealitive.
            if (m_IsOnLineStatus)
            {
                return;
            }
        }

        /// <summary>
        /// Binds the operator to the signal, opens or creates the file, sets the record size to
        /// sizeof(float) * analysisSize bytes, then writes a new header when creating or reads the
        /// stored one when opening. The header step needs the open, parameterised operator, so the
        /// order must stay.
        /// </summary>
        private void SetOperatorFileRealitive(Signal signal, SourceDataOperator fileOperator, int analysisSize,
          string strDirectory, string fileName, string fileSuffix, bool bCreate)
        {
            // 信号和operator绑定关系需要更新
            signal.SetDataOperator(fileOperator);
            fileOperator.OpenFile(strDirectory, fileName, fileSuffix, bCreate, false, true);
            fileOperator.SetParam(m_SampleDataCollect, sizeof(float) * analysisSize,
                signal.GetSampleBlockSize(), GetSampleFreq(), (int)CHANNELTYPE.SINGLE, 0);
            if (bCreate)
            {
                SaveFileHeader(signal, fileOperator, 0);
            }
            else
            {
                ReadFileHeader(signal, fileOperator);
            }
        }

        // 读取文件头
        private void ReadFileHeader(Signal signal, SourceDataOperator fileOperator)
        {
            // Skipped online, for missing arguments or when the signal does not store data. The
            // fixed-size FileHeadInfo is read from offset 0; only if its flag checks out is the
            // signal header read from GetHeadInfoSize() onward, for GetSignalHeaderSize() bytes,
            // so a bad flag leaves the signal's current header in place.
            if (m_IsOnLineStatus || fileOperator == null || signal == null || !signal.IsStoreData())
            {
                return;
            }
            FileHeadInfo pFileHeadInfo = new FileHeadInfo();
            int lFileHeadInfoLength = Marshal.SizeOf(typeof(FileHeadInfo));
            // 读取文件头信息
            byte[] bData = new byte[lFileHeadInfoLength];
            fileOperator.ReadHeadData(bData, 0, bData.Length);
            pFileHeadInfo = ObjectBytesMutualConvert.BytesToObject(bData, 0, bData.Length, pFileHeadInfo.GetType()) as FileHeadInfo;
            if (pFileHeadInfo != null && pFileHeadInfo.IsFlagCorrect())
            {
                // 获取总线信息头信息 以及文件头信息
                byte[] bData1 = new byte[pFileHeadInfo.GetSignalHeaderSize()];
                fileOperator.ReadHeadData(bData1, pFileHeadInfo.GetHeadInfoSize(), bData1.Length);
                // The bytes are turned into the signal's own header type, so the stored layout
                // must match that type.
                SignalHeader signalHeadr = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(bData1, 0, bData1.Length, signal.GetHeaderType());

                //设置信号头信息
                signal.SetHeader(signalHeadr);
            }
        }

        //存储文件头信息
        private void SaveFileHeader(Signal signal, SourceDataOperator fileOperator, int bCorectSaveFlag)
        {
            // Same skip rules as ReadFileHeader. Writes FileHeadInfo at offset 0 and the signal
            // header straight after it; ReadFileHeader finds it at GetHeadInfoSize(), so both must
            // describe the same length.
            if (m_IsOnLineStatus || signal == null || fileOperator == null || !signal.IsStoreData())
            {
                return;
            }
            FileHeadInfo pFileHeadInfo = new FileHeadInfo();
            // 设置文件头属性值
            pFileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);
            // 存储文件头信息
            byte[] bData = ObjectBytesMutualConvert.ObjectToBytes(pFileHeadInfo);
            fileOperator.WriteHeadData(0, bData, 0, bData.Length);

            // 存储总线信息头, 此处可能造成转换过后的数据和原数据不统一，需要解决
            byte[] bData1 = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
            fileOperator.WriteHeadData(bData.Length, bData1, 0, bData1.Length);
        }

        // 保存一分钟的工作年数数据，两个信号
        private void SaveWorkYearData(float val, int type, int nblockindex)
        {
            // 一分钟只有一个数据，索引肯定是为0
            Signal signal = GetSignal(type);
            // The value goes to the signal's in-memory buffer at index 0 whatever nblockindex is;
            // nblockindex is used only for the file record.
            signal.SaveStatDataToBuffer(0, 0, val, 0, null);

            float[] saveData = new float[1] { val };
            byte[] byteBuffer = new byte[4];
            FatigueAlgorithm pFatigueAlgorithm = GetSaveDataAlgorithm(false) as FatigueAlgorithm;
            // The float is copied byte for byte into a four-byte buffer for the operator's float
            // record.
            Buffer.BlockCopy(saveData, 0, byteBuffer, 0, byteBuffer.Length);
            // The type picks the operator; every type other than FATIGUELASTWORKYEAR goes to the
            // predict-year file.
            if (type == SIGNALTYPE.FATIGUELASTWORKYEAR)
            {
                pFatigueAlgorithm.m_DataLastYearOperator.SaveStatData(nblockindex, (int)DATATYPE.FLOAT, byteBuffer);
            }
            else
            {
                pFatigueAlgorithm.m_DataPredictYearOperator.SaveStatData(nblockindex, (int)DATATYPE.FLOAT, byteBuffer);
            }
        }

        //存储疲劳应力环数据
        private void SaveStressRingData(int nblockindex, float[] xdata, float[] ydata)
        {
            FatigueStressRingSignal pSignal = GetSignal(SIGNALTYPE.FATIGUESTRESSRING) as FatigueStressRingSignal;
            // Precondition: the stress-ring signal must exist, as it does only under the EN
            // method.
            pSignal.SaveBlockDataToBuffer(nblockindex, xdata.Length, ydata, xdata, false, false);

            //利用xdata,ydata 交替保存数据
            float[] data = new float[xdata.Length + ydata.Length];
            for (int i = 0; i < data.Length; i = i + 2)
            {
                data[i] = xdata[i / 2];
                data[i + 1] = ydata[i / 2];
            }

            FatigueAlgorithm pFatigueAlgorithm = GetSaveDataAlgorithm(false) as FatigueAlgorithm;
            // The curve length varies, so the record size is reset to this data length before each
            // save.
            pFatigueAlgorithm.m_DataStressRingOperator.SetParam(m_SampleDataCollect, sizeof(float) * data.Length,
                pSignal.GetSampleBlockSize(), GetSampleFreq(), (int)CHANNELTYPE.SINGLE, 0);

            pFatigueAlgorithm.m_DataStressRingOperator.SaveBlockData(nblockindex, data, data.Length, 0);

        }


        #region    //变更参数处理
        //设置算法参数
        public void SetRangNum(int rangNum)
        {
            // RangeNum is set first, so the second line stores rangNum squared: 20 gives 400. That
            // value is the stress-ring record size CreateOrOpenFile uses.
            m_AlgParam.m_RangeNum = rangNum;
            m_AlgParam.m_nAnalysisBlockSize = rangNum * m_AlgParam.m_RangeNum;

            //需要更新雨流个数
            rainFlow.SetMagBinCount(rangNum);
            rainFlow.SetAveBinCount(rangNum);

            //影响X轴的个数
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i] is FatigueRainFlowSignal)
                {
                    (DesSignals[i] as FatigueRainFlowSignal).RangeNum = rangNum;
                }
                else if (DesSignals[i] is FatigueRainFlowRangeSignal)
                {
                    (DesSignals[i] as FatigueRainFlowRangeSignal).RangeNum = rangNum;
                }
                else if (DesSignals[i] is FatigueRainFlowMeanSignal)
                {
                    (DesSignals[i] as FatigueRainFlowMeanSignal).RangeNum = rangNum;
                }
            }
            // Each Set... method ends by resetting the signal files so stored data from the old
            // parameters is not mixed with new results.
            AllParamSignalFileReset();
        }

        //计算  方法类型 0为  范围   1 为  动态计算
        public void SetCalculateMethodType(int calculateMethodType)
        {
            // Only stored here; the engine picks it up in PrepareAlg through InitRainFlowInfo.
            m_AlgParam.m_CalculateMethodType = calculateMethodType;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i] is FatigueRainFlowSignal)
                {
                    (DesSignals[i] as FatigueRainFlowSignal).CalculateMethodType = calculateMethodType;
                }
                else if (DesSignals[i] is FatigueRainFlowRangeSignal)
                {
                    (DesSignals[i] as FatigueRainFlowRangeSignal).CalculateMethodType = calculateMethodType;
                }
                else if (DesSignals[i] is FatigueRainFlowMeanSignal)
                {
                    (DesSignals[i] as FatigueRainFlowMeanSignal).CalculateMethodType = calculateMethodType;
                }
            }
            AllParamSignalFileReset();
        }

        //设置疲劳计算类型
        public void SetFatigueMethodType(int fatigueMethodType)
        {
            // Work-year signals get the new method type; the stress-ring signal is removed and
            // rebuilt only for EN, from SourceSignals[0], so at least one source must be linked
            // when EN is chosen.
            m_AlgParam.m_FatigueMethodType = fatigueMethodType;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i] is FatigueWorkYearSignal)
                {
                    (DesSignals[i] as FatigueWorkYearSignal).FatigueMethodType = fatigueMethodType;
                }
            }

            //先删除
            Signal signal = GetSignal(SIGNALTYPE.FATIGUESTRESSRING);
            DelDesSignal(signal);

            if (fatigueMethodType == MathDefine.EN_TYPE)
            {
                CreateFatigueStressRingSignal(SourceSignals[0]);
            }
            AllParamSignalFileReset();
        }

        //疲劳剔除环
        public void SetIsRemoveLoop(bool isRemoveLoop)
        {
            // Same pattern as the other setters: parameter, then each rainflow signal's copy, then
            // file reset. The flag takes effect in PreDoData for SN and in CaculateEN for EN.
            m_AlgParam.m_IsRemoveLoop = isRemoveLoop;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i] is FatigueRainFlowSignal)
                {
                    (DesSignals[i] as FatigueRainFlowSignal).IsRemoveLoop = isRemoveLoop;
                }
                else if (DesSignals[i] is FatigueRainFlowRangeSignal)
                {
                    (DesSignals[i] as FatigueRainFlowRangeSignal).IsRemoveLoop = isRemoveLoop;
                }
                else if (DesSignals[i] is FatigueRainFlowMeanSignal)
                {
                    (DesSignals[i] as FatigueRainFlowMeanSignal).IsRemoveLoop = isRemoveLoop;
                }
            }
            AllParamSignalFileReset();
        }

        public void SetRemoveLoopPer(int removeLoopPer)
        {
            // The percentage feeds CalcInvalidAmp in PreDoData and the AmpRemove threshold in
            // CaculateEN.
            m_AlgParam.m_RemoveLoopPer = removeLoopPer;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i] is FatigueRainFlowSignal)
                {
                    (DesSignals[i] as FatigueRainFlowSignal).RemoveLoopPer = removeLoopPer;
                }
                else if (DesSignals[i] is FatigueRainFlowRangeSignal)
                {
                    (DesSignals[i] as FatigueRainFlowRangeSignal).RemoveLoopPer = removeLoopPer;
                }
                else if (DesSignals[i] is FatigueRainFlowMeanSignal)
                {
                    (DesSignals[i] as FatigueRainFlowMeanSignal).RemoveLoopPer = removeLoopPer;
                }
            }
            AllParamSignalFileReset();
        }

        public void SetIsRemoveTrend(bool isRemoveTrend)
        {
            // Read by PreDoData on the next offline run.
            m_AlgParam.m_IsRemoveTrend = isRemoveTrend;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i] is FatigueRainFlowSignal)
                {
                    (DesSignals[i] as FatigueRainFlowSignal).IsRemoveTrend = isRemoveTrend;
                }
                else if (DesSignals[i] is FatigueRainFlowRangeSignal)
                {
                    (DesSignals[i] as FatigueRainFlowRangeSignal).IsRemoveTrend = isRemoveTrend;
                }
                else if (DesSignals[i] is FatigueRainFlowMeanSignal)
                {
                    (DesSignals[i] as FatigueRainFlowMeanSignal).IsRemoveTrend = isRemoveTrend;
                }
            }
            AllParamSignalFileReset();
        }

        public void SetIsRemoveUnusualPoint(bool isRemoveUnusualPoint)
        {
            // Read by PreDoData on the next offline run.
            m_AlgParam.m_IsRemoveUnusualPoint = isRemoveUnusualPoint;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i] is FatigueRainFlowSignal)
                {
                    (DesSignals[i] as FatigueRainFlowSignal).IsRemoveUnusualPoint = isRemoveUnusualPoint;
                }
                else if (DesSignals[i] is FatigueRainFlowRangeSignal)
                {
                    (DesSignals[i] as FatigueRainFlowRangeSignal).IsRemoveUnusualPoint = isRemoveUnusualPoint;
                }
                else if (DesSignals[i] is FatigueRainFlowMeanSignal)
                {
                    (DesSignals[i] as FatigueRainFlowMeanSignal).IsRemoveUnusualPoint = isRemoveUnusualPoint;
                }
            }
            AllParamSignalFileReset();
        }

        public void SetSelectedMaterial(Material selectedMaterial)
        {
            // Only the work-year signals' parameter copies get the new material; the rainflow
            // signals' cloned parameters keep the old one.
            m_AlgParam.SetSelectedMaterial(selectedMaterial);
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i] is FatigueWorkYearSignal)
                {
                    // The attribute is cast without a null check, so work-year signals must carry
                    // a FatigueAttri.
                    FatigueAttri attri = (DesSignals[i] as FatigueWorkYearSignal).GetAttri() as FatigueAttri;
                    attri.m_FatigueParam.SetSelectedMaterial(selectedMaterial);
                }
            }
            AllParamSignalFileReset();
        }

        //设置一天的分钟数
        public void SetWorkTimeOneDay(float workTimeOneDay)
        {
            // Pushed to the work-year signals; CalcTYear reads it on the next offline run.
            m_AlgParam.m_WorkTimeOneDay = workTimeOneDay;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i] is FatigueWorkYearSignal)
                {
                    (DesSignals[i] as FatigueWorkYearSignal).WorkTimeOneDay = workTimeOneDay;
                }
            }
            AllParamSignalFileReset();
        }
        //年工作天数
        public void SetWorkTimeOneYear(float workTimeOneYear)
        {
            // Pushed to the work-year signals; CalcTYear reads it on the next offline run.
            m_AlgParam.m_WorkTimeOneYear = workTimeOneYear;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i] is FatigueWorkYearSignal)
                {
                    (DesSignals[i] as FatigueWorkYearSignal).WorkTimeOneYear = workTimeOneYear;
                }
            }
            AllParamSignalFileReset();
        }

        // 输入工作年数
        public void SetHasWorkTime(float hasWorkTime)
        {
            // Pushed to the work-year signals; CalcTYear reads it on the next offline run.
            m_AlgParam.m_HasWorkTime = hasWorkTime;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i] is FatigueWorkYearSignal)
                {
                    (DesSignals[i] as FatigueWorkYearSignal).HasWorkTime = hasWorkTime;
                }
            }
            AllParamSignalFileReset();
        }
        #endregion

        #endregion


        #region     线程方法

        // 克隆算法
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // 先直接复制自己。然后再复制不同的
            FatigueAlgorithm pDHAlgorithm = (FatigueAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            //和算法相关的参数
            pDHAlgorithm.m_AlgParam = m_AlgParam.Clone();

            // The clone takes over the file names and suffixes, so it reopens the same files in
            // the given directory rather than getting new GUID names.
            pDHAlgorithm.m_strFatigueRainStreamFileName = m_strFatigueRainStreamFileName;
            pDHAlgorithm.m_strFatigueRainStreamFileSuffix = m_strFatigueRainStreamFileSuffix;
            pDHAlgorithm.m_strFatigueRainMeanFileName = m_strFatigueRainMeanFileName;
            pDHAlgorithm.m_strFatigueRainMeanFileSuffix = m_strFatigueRainMeanFileSuffix;
            pDHAlgorithm.m_strFatigueRainRangeFileName = m_strFatigueRainRangeFileName;
            pDHAlgorithm.m_strFatigueRainRangeFileSuffix = m_strFatigueRainRangeFileSuffix;
            pDHAlgorithm.m_strFatiguePredictYearFileName = m_strFatiguePredictYearFileName;
            pDHAlgorithm.m_strFatiguePredictYearFileSuffix = m_strFatiguePredictYearFileSuffix;
            pDHAlgorithm.m_strFatigueLastYearFileName = m_strFatigueLastYearFileName;
            pDHAlgorithm.m_strFatigueLastYearFileSuffix = m_strFatigueLastYearFileSuffix;
            pDHAlgorithm.m_strFatigueLastYearFileName = m_strFatigueLastYearFileName;
            pDHAlgorithm.m_strFatigueLastYearFileSuffix = m_strFatigueLastYearFileSuffix;
            pDHAlgorithm.m_strFatigueStressRingFileName = m_strFatigueStressRingFileName;
            pDHAlgorithm.m_strFatigueStressRingFileSuffix = m_strFatigueStressRingFileSuffix;

            pDHAlgorithm.m_nAnalysisBlockSize = m_nAnalysisBlockSize;

            // 初始化模块
            pDHAlgorithm.PrepareAlgModule(false, true);
            // Preparation rebuilds the bins from the cloned parameters before the files are
            // created or opened, since the record sizes depend on RangeNum.
            pDHAlgorithm.CreateOrOpenFile(strDirectory, bNew);
            return pDHAlgorithm;
        }

        //从xml中加载算法，并生成文件
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // Names and suffixes are read first, then the parameters, then the base data.
            ExtFun.GetValue(node, XML_FATIGUERAINSTREAMSUFFIX, ref m_strFatigueRainStreamFileSuffix);
            ExtFun.GetValue(node, XML_FATIGUERAINSTREAMFILENAME, ref m_strFatigueRainStreamFileName);
            ExtFun.GetValue(node, XML_FATIGUERAINMEANFILENAME, ref m_strFatigueRainMeanFileName);
            ExtFun.GetValue(node, XML_FATIGUERAINMEANSUFFIX, ref m_strFatigueRainMeanFileSuffix);
            ExtFun.GetValue(node, XML_FATIGUERAINRANGEFILENAME, ref m_strFatigueRainRangeFileName);
            ExtFun.GetValue(node, XML_FATIGUERAINRANGESUFFIX, ref m_strFatigueRainRangeFileSuffix);
            ExtFun.GetValue(node, XML_FATIGUELASTYEARFILENAME, ref m_strFatigueLastYearFileName);
            ExtFun.GetValue(node, XML_FATIGUELASTYEARFILESUFFIX, ref m_strFatigueLastYearFileSuffix);
            ExtFun.GetValue(node, XML_FATIGUEPREDICTYEARFILENAME, ref m_strFatiguePredictYearFileName);
            ExtFun.GetValue(node, XML_FATIGUEPREDICTYEARFILESUFFIX, ref m_strFatiguePredictYearFileSuffix);
            ExtFun.GetValue(node, XML_FATIGUESTRESSRINGFILENAME, ref m_strFatigueStressRingFileName);
            ExtFun.GetValue(node, XML_FATIGUESTRESSRINGFILESUFFIX, ref m_strFatigueStressRingFileSuffix);

            // Parameters are loaded before base loading, so RangeNum is set by the time record
            // sizes are worked out.
            m_AlgParam.LoadAlgParam(node);
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        public override void SaveAlgorithm(XmlElement node)
        {
            // Writes the same keys LoadDHAlgorithm reads, followed by the parameters and the base
            // data.
            ExtFun.AddChild(node, XML_FATIGUERAINSTREAMSUFFIX, m_strFatigueRainStreamFileSuffix);
            ExtFun.AddChild(node, XML_FATIGUERAINSTREAMFILENAME, m_strFatigueRainStreamFileName);
            ExtFun.AddChild(node, XML_FATIGUERAINMEANFILENAME, m_strFatigueRainMeanFileName);
            ExtFun.AddChild(node, XML_FATIGUERAINMEANSUFFIX, m_strFatigueRainMeanFileSuffix);
            ExtFun.AddChild(node, XML_FATIGUERAINRANGEFILENAME, m_strFatigueRainRangeFileName);
            ExtFun.AddChild(node, XML_FATIGUERAINRANGESUFFIX, m_strFatigueRainRangeFileSuffix);
            ExtFun.AddChild(node, XML_FATIGUELASTYEARFILENAME, m_strFatigueLastYearFileName);
            ExtFun.AddChild(node, XML_FATIGUELASTYEARFILESUFFIX, m_strFatigueLastYearFileSuffix);
            ExtFun.AddChild(node, XML_FATIGUEPREDICTYEARFILENAME, m_strFatiguePredictYearFileName);
            ExtFun.AddChild(node, XML_FATIGUEPREDICTYEARFILESUFFIX, m_strFatiguePredictYearFileSuffix);
            ExtFun.AddChild(node, XML_FATIGUESTRESSRINGFILENAME, m_strFatigueStressRingFileName);
            ExtFun.AddChild(node, XML_FATIGUESTRESSRINGFILESUFFIX, m_strFatigueStressRingFileSuffix);
            m_AlgParam.SaveAlgParam(node);
            base.SaveAlgorithm(node);
        }
        #endregion


        //脱机分析，
        //保存雨流数据方法，传入数据为分析完的数据，		
        //   nblokIndex :总体数据的第几块，
        //   buffer: 单雨流计数的数据 ，一维长度为 ：m_AlgParam.m_RangeNum*m_AlgParam.m_RangeNum
        //  byteY1Data: 一维雨流均值的数据 ，一维长度为 ：m_AlgParam.m_RangeNum+1
        //  byteY2Data: 一维雨流幅值的数据  一维长度为 ：m_AlgParam.m_RangeNum+1
        private long SaveRainFlowData(int nBlockIndex, float[] buffer, float[] byteY1Data, float[] byteY2Data)
        {
            // A non-null buffer is the matrix and goes only to the matrix file. Otherwise mean and
            // range are each saved when present, and the byte count returned is the range's if it
            // was saved, else the mean's, else 0.
            FatigueAlgorithm tDHAlgorithm = GetSaveDataAlgorithm(false) as FatigueAlgorithm;
            if (tDHAlgorithm == null)
            {
                return 0;
            }

            // 正常保存时存储文件
            if (buffer != null) //单雨流计数数据
            {
                return tDHAlgorithm.m_DataRainStreamOperator.SaveBlockData(nBlockIndex, buffer, buffer.Length, 0);
            }
            else //其他两种数据
            {
                long lSaveCount = 0; // 保存字节数多种算做，以1另外一种为准，当另外一种没有才用最后一个
                if (byteY1Data != null)
                {
                    lSaveCount = tDHAlgorithm.m_DataRainMeanOperator.SaveBlockData(nBlockIndex, byteY1Data, byteY1Data.Length, 0);
                }
                if (byteY2Data != null)
                {
                    lSaveCount = tDHAlgorithm.m_DataRainRangeOperator.SaveBlockData(nBlockIndex, byteY2Data, byteY2Data.Length, 0);
                }
                return lSaveCount;
            }
        }

        //在线，
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // 源信号产生Buffer变化事件，当源信号为多个时，需要通过信号来源区分; 是驱动算法的计算
            try
            {
                // Runs only while a source is linked and a signal is switched on.
                if (!IsExistSourceSignal() || !IsExistStatusOn())
                {
                    return;
                }
                // step 1 存储源数据信号，因为算法同步处理，因此可以直接获取
                int nChannel = 0;
                bool bGloablSampleCurve;
                List<DATAPOS> lstYData;

                // 获取的时候处理数据的位置不一致了，需要知道每块的具体大小
                float[] buffer = null;
                // Fetches the new samples of the first source in one buffer, with lstYData giving
                // each piece's absolute position and length.
                bool bHasData = m_ProcessData.GetProcessData(SourceSignals[0], ref buffer, 0, out nChannel, out lstYData, out bGloablSampleCurve);
                if (!bHasData)
                {
                    return;
                }

                // End of the last piece in the source stream: a last piece at 4096 with 1024
                // samples gives 5120.
                long lFinalPos = lstYData[lstYData.Count - 1].nTotalDataPos + lstYData[lstYData.Count - 1].nPerDataCount;     //多次数据后的文件位置
                m_ProcessData.SetPosCount(nChannel, lFinalPos);

                // Offset into buffer of the piece being handed on; the pieces lie back to back, so
                // it advances by each piece's length.
                int nCurrentPos = 0;
                //交叠分块处理
                for (int i = 0; i < lstYData.Count; i++)
                {
                    //数据装填
                    int nLoadBlockCount = m_OverlapBlockData.FillData(lstYData[i].nTotalDataPos, buffer,
                        (int)lstYData[i].nPerDataCount, nCurrentPos);
                    // FillData returns how many analysis blocks became complete with this piece;
                    // zero means keep waiting.
                    nCurrentPos += (int)lstYData[i].nPerDataCount;


                    // 一或者多个分析块数据有数据
                    if (nLoadBlockCount != 0)
                    {
                        // Each ready block is counted and saved separately, in order.
                        List<float[]> lstProcessData = m_OverlapBlockData.GetProcessBlockData();
                        for (int j = 0; j < nLoadBlockCount; j++)
                        {
                            float[] lstCalData = lstProcessData[j];
                            CalRainFlow(nChannel, lstCalData);
                        }
                    }
                }

                // After all blocks, only the three rainflow signals are told their data changed;
                // the work-year and stress-ring signals are not.
                Signal rangeSingal = GetSignal(SIGNALTYPE.FATIGUERAINFLOWDIM1RANGE);
                Signal meanSingal = GetSignal(SIGNALTYPE.FATIGUERAINFLOWDIM1MEAN);
                Signal tatSignal = GetSignal(SIGNALTYPE.FATIGUERAINFLOW);

                List<Signal> tempSignalList = new List<Signal>() { rangeSingal, meanSingal, tatSignal };
                for (int i = 0; i < tempSignalList.Count; i++)
                {
                    if (tempSignalList[i] != null)
                    {
                        tempSignalList[i].FireDataChangedEvent(false);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged at Info level and swallowed, so the caller sees no failure.
                Utility.WriteLog(e.Message + e.StackTrace, Utility.LogLevel.Info);
            }
        }

        // 实时计算
        //int nInstatntIndex 是所在实时帧的位置
        protected void CalRainFlow(int nInstatntIndex, float[] lstYData)
        {
            //2,数据预处理
            float[] source = m_RainFlowResult.GetSourceData(lstYData);
            // Bins are zeroed before counting; the leftover count CalcDHRainFlow returns is kept
            // for the next block, whereas the offline pass passes true here and ignores it.
            m_RainFlowResult.ClearZero();

            int validLength = 0;
            m_RainFlowResult.m_LeftDataCount = RainFlow.CalcDHRainFlow(source.Length, source, false,
                m_RainFlowResult.m_fltStrainRange, m_RainFlowResult.m_fltStrainAve, ref validLength, m_RainFlowResult.m_LeftData);

            // The bin bounds must be taken from this block before the results are computed, then
            // copied to the signals and read back below for the x axes.
            DealMagAveAutoScale();

            CopyAutoScaleToSignal();

            //3,雨流值计算
            int blockIndex = DesSignals[0].GetCurrentIndexBaseBlockIndex(nInstatntIndex, m_OverlapBlockData.GetStartBlockIndex());

            // The bounds read here are those DealMagAveAutoScale has just set, so the x axes match
            // the bins.
            float minMage;
            float maxMage;
            float minAve;
            float maxAve;
            GetCurrentMageAveValue(out minMage, out maxMage, out minAve, out maxAve);

            // Range and mean share one bin count, as in PrepareAlg.
            int rangeNum = m_AlgParam.m_RangeNum;
            int aveNum = m_AlgParam.m_RangeNum;
            // The one-dimensional histograms are computed and saved first, then the matrix, each
            // from the same range and mean arrays.
            rainFlow.CalcOneDimensionResult(validLength,
                   m_RainFlowResult.m_fltStrainRange, m_RainFlowResult.m_fltStrainAve);
            //saveData                        
            SaveDataToSignal(blockIndex, rangeNum, minMage, maxMage, aveNum, minAve, maxAve, true);
            
            rainFlow.CalcTwoDimensionResult(validLength,
              m_RainFlowResult.m_fltStrainRange, m_RainFlowResult.m_fltStrainAve);
            // saveData                        
            SaveDataToSignal(blockIndex, rangeNum, minMage, maxMage, aveNum, minAve, maxAve, false);
        }

        private void DealMagAveAutoScale()
        {
            // MAG处理
            float minMage = 0;
            // The range minimum is fixed at 0 and the maximum taken over the whole range array;
            // the mean bounds come from the whole mean array. These Max and Min calls throw on an
            // empty array.
            float maxMage = m_RainFlowResult.m_fltStrainRange.Max();
            m_AutoScaleHelper.SetMageValue(minMage, maxMage);
            rainFlow.SetRangeMin(minMage);
            rainFlow.SetRangeMax(maxMage);

            // AVE 处理
            float minAve = m_RainFlowResult.m_fltStrainAve.Min();
            float maxAve = m_RainFlowResult.m_fltStrainAve.Max();
            m_AutoScaleHelper.SetAveValue(minAve, maxAve);
            rainFlow.SetAveMin(minAve);
            rainFlow.SetAveMax(maxAve);
        }

        private void CopyAutoScaleToSignal()
        {
        // 同步信号中的autoscale。否则疲劳云图信号中容易出现超出范围的情况
        
            // 同时更新三个信号。且为同一个实例，共享刻度调整值
            Signal rangeSignal = GetSignal(SIGNALTYPE.FATIGUERAINFLOWDIM1RANGE);
            // Each signal receives its own clone of the bounds, so a later change in one does not
            // reach the others.
            if (rangeSignal != null)
            {
                (rangeSignal as FatigueRainFlowRangeSignal).GetFatigueAttri().m_AutoScaleHelper = m_AutoScaleHelper.Clone();               
            }

            Signal meanSingnal = GetSignal(SIGNALTYPE.FATIGUERAINFLOWDIM1MEAN);
            if (meanSingnal != null)
            {
                (meanSingnal as FatigueRainFlowMeanSignal).GetFatigueAttri().m_AutoScaleHelper = m_AutoScaleHelper.Clone();
            }

            Signal tatSignal = GetSignal(SIGNALTYPE.FATIGUERAINFLOW);
            if (tatSignal != null)
            {
                (tatSignal as FatigueRainFlowSignal).GetFatigueAttri().m_AutoScaleHelper = m_AutoScaleHelper.Clone();
            }
        }
        private void GetCurrentMageAveValue(out float minMage, out float maxMage, out float minAve, out float maxAve)
        {
            // Copies the four bounds so callers do not touch the helper directly.
            minMage = m_AutoScaleHelper.m_MinMage;
            maxMage = m_AutoScaleHelper.m_MaxMage;
            minAve = m_AutoScaleHelper.m_MinAve;
            maxAve = m_AutoScaleHelper.m_MaxAve;
        }

        private void SaveDataToSignal(int blockIndex,
          int mageBins, float minMage, float maxMage, int aveBins, float minAve, float maxAve, bool isOneDimension)
        {
            // One-dimensional case: each histogram holds bins + 1 values with the last one left
            // zero, so 10 bins give 11 values with value[10] = 0, matching bins + 1 x edges
            // between the block's bounds.
            int size = 0;
            if (isOneDimension)
            {
                float[] xValue = null;
                float[] aveValue = null;
                float[] mageValue = null;

                //阈值就是最小值，范围就是最大值
                // 幅值
                Signal rangerSignal = GetSignal(SIGNALTYPE.FATIGUERAINFLOWDIM1RANGE);
                Signal meanSignal = GetSignal(SIGNALTYPE.FATIGUERAINFLOWDIM1MEAN);
                if (rangerSignal != null)   //这边主要处理Mage    
                {                    
                    size = mageBins + 1;
                    // 统计信息已经区分大小段，
                    mageValue = new float[size];
                    Array.Copy(rainFlow.pTimeMag, 0, mageValue, 0, mageBins);
                    xValue = new float[size];
                    (rangerSignal as FatigueRainFlowRangeSignal).GetXData(minMage, maxMage, mageBins, 0, xValue.Length, xValue);
                    rangerSignal.SaveBlockDataToBuffer(blockIndex, size, mageValue, xValue, false, false);
                }

                // 均值
                if (meanSignal != null)
                {
                    size = aveBins + 1;
                    aveValue = new float[size];
                    Array.Copy(rainFlow.pTimeAve, 0, aveValue, 0, aveBins);
                    xValue = new float[size];
                    (meanSignal as FatigueRainFlowMeanSignal).GetXData(minAve, maxAve, aveBins, 0, xValue.Length, xValue);
                    meanSignal.SaveBlockDataToBuffer(blockIndex, size, aveValue, xValue, false, false);
                }

                // 存储文件数据
                SaveRainFlowData(blockIndex, null, aveValue, mageValue);
            }
            else
            {
                // The two-dimensional grid nStatNum[range][mean] is flattened mean row by mean row,
                // mageBins values a row, as the chart reads it.
                size = mageBins * aveBins;

                // A count from nStatNum[r][k] lands at k * mageBins + r: with 3 bins,
                // nStatNum[1][2] goes to index 7. This fits the array only if nStatNum has at most
                // mageBins rows of at most aveBins values.
                float[] countData = new float[size];
                int count = 0;
                foreach (int[] buffer in rainFlow.nStatNum)
                {
                    for (int k = 0; k < buffer.Length; k++)
                        countData[k * mageBins + count] = buffer[k];
                    count++;
                }

                // 二维回情况下X轴处理
                Signal tatSignal = GetSignal(SIGNALTYPE.FATIGUERAINFLOW);
                // The matrix is saved to its signal and its file only when the matrix signal
                // exists.
                if (tatSignal != null)
                {
                    // 重新分配size内存大小
                    float[] xData = new float[size];
                    (tatSignal as FatigueRainFlowSignal).GetXData(minMage, maxMage, mageBins, 0, xData.Length, xData);
                    tatSignal.SaveBlockDataToBuffer(blockIndex, size, countData, xData, false, false);                    

                    SaveRainFlowData(blockIndex, countData, null, null);
                }

            }
        }



        // 外部重新计算幅值，均值数据
        public void CaculateRain(float[] yData)
        {
            // 内部已经有内存空间，为了不每次去分配内存都用new 然后赋值到this
            if (m_fltStrainRange == null || m_fltStrainAve == null || m_LeftData == null
                || m_fltStrainRange.Length < yData.Length)
            {
                // Buffers are replaced only when missing or shorter than the input; longer ones
                // are kept and reused.
                m_fltStrainRange = new float[yData.Length];
                m_fltStrainAve = new float[yData.Length];
                m_LeftData = new float[yData.Length];
            }

            // Clearing the range array keeps values from a longer earlier input from raising the
            // maximum GetMaxRang finds; the mean array is not cleared.
            Array.Clear(m_fltStrainRange, 0, m_fltStrainRange.Length);
            int validLength = 0;
            RainFlow.CalcDHRainFlow(yData.Length, yData,
                true, m_fltStrainRange, m_fltStrainAve, ref validLength, m_LeftData);

            // 根据统计后的出的幅值结果获取最后最大mag值
            int maxMag = GetMaxRang(m_fltStrainRange);

            // The rounded maximum becomes the range bound before the bins are reset and filled: a
            // largest range of 37.2 with RangeNum 10 gives a bound of 40.
            SetMaxMag(maxMag);
            // 先重置 雨流值
            rainFlow.PrepareCal();
            // 2 最大特征数的性能的数据输出，得到幅值的一维数据结果
            rainFlow.CalcOneDimensionResult(validLength,
                m_fltStrainRange, m_fltStrainAve);

            // 一维统计数据
            float[] fltStrainRangeData = new float[validLength];
            // The matrix step gets arrays trimmed to validLength, while the histogram step above
            // gets the full buffers plus validLength.
            float[] fltStrainAVEData = new float[validLength];
            for (int i = 0; i < validLength; i++)
            {
                fltStrainRangeData[i] = m_fltStrainRange[i];
                fltStrainAVEData[i] = m_fltStrainAve[i];
            }
            rainFlow.CalcTwoDimensionResult(validLength, fltStrainRangeData,
                fltStrainAVEData);

            fltStrainRangeData = null;
            fltStrainAVEData = null;
        }

        //设置 最大应力
        public void SetMaxMag(int maxMag)
        {
            // The new bound goes to the parameters, the engine and the matrix and range signals;
            // the mean signal is left as it is.
            m_AlgParam.m_MaxMag = maxMag;
            rainFlow.SetRangeMax(maxMag);

            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i] is FatigueRainFlowSignal)
                {
                    (DesSignals[i] as FatigueRainFlowSignal).RangeMax = maxMag;
                }
                else if (DesSignals[i] is FatigueRainFlowRangeSignal)
                {
                    (DesSignals[i] as FatigueRainFlowRangeSignal).RangeMax = maxMag;
                }
            }
        }


        private void SaveDataToSignal(int blockIndex, int type)
        {
            // Offline saving: type 0 saves both histograms with fixed axes (0..MaxMag for range,
            // -10000..10000 for mean, as PrepareAlg sets), type 1 saves the matrix; a RangeNum of
            // 0 saves nothing.
            if (m_AlgParam.m_RangeNum == 0)
            {
                return;
            }

            float[] xValue = null;
            float[] aveValue = null;
            float[] mageValue = null;
            int size = 0;

            //阈值就是最小值，范围就是最大值
            // 幅值
            if (type == 0)
            {
                Signal rangerSignal = GetSignal(SIGNALTYPE.FATIGUERAINFLOWDIM1RANGE);
                Signal meanSignal = GetSignal(SIGNALTYPE.FATIGUERAINFLOWDIM1MEAN);

                if (rangerSignal != null)   //这边主要处理Mage
                {
                    size = m_AlgParam.m_RangeNum + 1;
                    // 统计信息已经区分大小段，
                    if (rainFlow.pTimeMag == null)
                    {
                        return;
                    }
                    mageValue = new float[size];
                    Array.Copy(rainFlow.pTimeMag, 0, mageValue, 0, m_AlgParam.m_RangeNum);
                    xValue = GetOneDimensionXData(0, m_AlgParam.m_MaxMag, m_AlgParam.m_RangeNum);

                    rangerSignal.SaveBlockDataToBuffer(blockIndex, size, mageValue, xValue, false, false);
                }

                if (meanSignal != null)
                {
                    size = m_AlgParam.m_RangeNum + 1;
                    aveValue = new float[size];
                    // A missing mean array returns after the range histogram has already gone to
                    // its signal, without writing either histogram file.
                    if (rainFlow.pTimeAve == null)
                    {
                        return;
                    }
                    Array.Copy(rainFlow.pTimeAve, 0, aveValue, 0, m_AlgParam.m_RangeNum);
                    xValue = GetOneDimensionXData(-10000, 10000,
                        m_AlgParam.m_RangeNum);
                    meanSignal.SaveBlockDataToBuffer(blockIndex, size, aveValue, xValue, false, false);
                }

                SaveRainFlowData(blockIndex, null, aveValue, mageValue);
            }
            else if (type == 1)//保存二维数据
            {
                Signal tatSignal = GetSignal(SIGNALTYPE.FATIGUERAINFLOW);
                if (tatSignal == null)
                {
                    return;
                }

                xValue = GetTwoDimensionXData();

                size = m_AlgParam.m_RangeNum * m_AlgParam.m_RangeNum;
                mageValue = new float[size];
                // Rows of nStatNum are copied back to back, so the index is row * rowLength +
                // column, cut off at RangeNum squared; rows of 10 with size 100 fill exactly ten
                // rows. This layout differs from the k * mageBins + r layout of the online
                // overload.
                int nCopyCount = 0;

                foreach (int[] nStatNum in rainFlow.nStatNum)
                {
                    if (nCopyCount >= size)
                    {
                        break;
                    }
                    int nCount = (nCopyCount + nStatNum.Length <= size) ? nStatNum.Length : size - nCopyCount;
                    Array.Copy(nStatNum, 0, mageValue, nCopyCount, nCount);
                    nCopyCount += nCount;
                }

                tatSignal.SaveBlockDataToBuffer(blockIndex, size, mageValue, xValue, false, false);
                SaveRainFlowData(blockIndex, mageValue, null, null);
            }

            // Every destination signal is notified here, the work-year and stress-ring signals
            // included, even for a type that saved nothing.
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].FireDataChangedEvent(false);
            }
        }
    }
}
