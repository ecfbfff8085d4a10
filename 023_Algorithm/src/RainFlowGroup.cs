/*
 * Manages a set of rain-flow algorithms that share one group-level parameter set, m_AlgParam. Each
 * group setter stores the new value there and pushes it to every algorithm, and each new algorithm
 * starts from a copy of it, so settings made before or after creation reach all algorithms.
 * CalRainFlow reads each algorithm's input as one value per line from a text file under m_FilePath
 * and feeds it to the algorithm in fixed-size blocks. LoadGroup and SaveGroup keep the parameters
 * in the same XML node as the base group. GetShowInfo reads back the mean-type output of the
 * algorithm that belongs to a named source signal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using System.Collections.ObjectModel;

namespace Algorithm
{
    public class RainFlowGroup : Group
    {
        #region 成员变量
        public const string ANALYSISBLOCKSIZE = "AnalysisBlockSize";
        // 算法参数
        internal RainFlowParam m_AlgParam = new RainFlowParam();
        // 块大小
        protected int m_nAnalysisBlockSize = 128;

        /// <summary>
        /// CalRainFlow looks in this folder for &lt;folder&gt;/&lt;first source signal
        /// name&gt;.txt, so set it before that call; it starts empty, and Path.Combine then gives a
        /// bare file name that resolves against the working directory.
        /// </summary>
        public string m_FilePath;//测试数据文件所在的文件夹路径

        /// <summary>
        /// Starts empty and is filled by nothing in this class; GetObsAllSignals hands out this
        /// same instance, not a copy, so callers fill it or bind to it directly.
        /// </summary>
        private ObservableCollection<WPFInputSignal> m_ObsAllSignals;//所有可选择的signals

        #endregion



        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public RainFlowGroup()
        {
            m_GroupName = ObdeVio.MultiLanguage.GetText((int)MTERR.ID_ALG_RAINFLOW_TITLE);
            m_GroupType = (int)GROUPTYPE.GT_RAINFLOW;

            m_FilePath = string.Empty;
            m_ObsAllSignals = new ObservableCollection<WPFInputSignal>();//所有可选择的signals
        }
        #endregion

        public ObservableCollection<WPFInputSignal> GetObsAllSignals()
        {
            return m_ObsAllSignals;
        }

        /// <summary>
        /// Processes every RainFlowAlgorithm in the group one after another and skips algorithms of
        /// any other type; each one is prepared first, then fed the contents of its own input file.
        /// </summary>
        public void CalRainFlow()
        {
            for (int i = 0; i < Algorithms.Count; i++)
            {
                RainFlowAlgorithm pAlg = Algorithms[i] as RainFlowAlgorithm;
                if (pAlg == null)
                {
                    continue;
                }

                //信号初始化
                pAlg.PrepareAlg();
                //当前选中的信号名称
                string name = pAlg.SourceSignals[0].GetName();
                // The file name comes only from the first source signal, so each algorithm must
                // have at least one source signal. For example, folder data and signal Acc1 give
                // data/Acc1.txt.
                string filepath = Path.Combine(m_FilePath, name + ".txt");
                StreamReader sr = null;
                if(!string.IsNullOrEmpty(filepath))
                {
                    sr = new StreamReader(filepath);
                    int linecount = 0;
                    string line;
                    float value;
                    // The buffer length comes from the algorithm, so each CalRainFlowResult call
                    // receives exactly GetBlockSize() samples.
                    int nBlockSize = pAlg.GetBlockSize();
                    float[] data = new float[nBlockSize];
                    while ((line = sr.ReadLine()) != null)
                    {
                        // Lines containing "freq" or "time" are treated as header text and
                        // skipped. Every other line counts as one sample, and a line that does not
                        // parse becomes 0, because TryParse sets its out value to zero on failure.
                        if (!line.Contains("freq" )&& !line.Contains("time"))
                        {
                            float.TryParse(line, out value);
                            data[linecount] = value;
                            linecount++;
                            // Only complete blocks are handed on. With a block size of 128 and 300
                            // sample lines, CalRainFlowResult runs twice with 256 samples in
                            // total, and the last 44 samples reach no call.
                            if (linecount == nBlockSize)
                            {
                                pAlg.CalRainFlowResult(data);
                                // The same array is reused for the next block, so it is zeroed and
                                // the fill index reset after each hand-off.
                                Array.Clear(data, 0, data.Length);
                                linecount = 0;
                            }
                        }
                        
                    }
                    sr.Close();
                }
            }
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <param name="cloneParentAnalysis"></param>
        /// <param name="passparam"></param>
        /// <param name="strDirectory"></param>
        /// <param name="bNew"></param>
        /// <returns></returns>
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // The base class builds the copy, and only the parameter set is added here; it is
            // replaced with m_AlgParam.Clone() so the copy does not hold this group's own
            // parameter object.
            RainFlowGroup pAvgStream = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as RainFlowGroup;
            if (pAvgStream != null)
            {
                // 复制Attri
                pAvgStream.m_AlgParam = m_AlgParam.Clone();
            }
            return pAvgStream;
        }
        /// <summary>
        /// 创建所有的算法
        /// </summary>
        /// <param name="iType"></param>
        /// <returns></returns>
        public override DHAlgorithm CreateDHAlgorithm(int iType)
        {
            // Only AlgorithmType.RainFlow (and 0, the type of earlier archives) creates an algorithm;
            // any other type gives null.
            switch (iType)
            {
                case 0:
                case AlgorithmType.RainFlow:
                    return this.CreateRainFlowAlgorithm();
            }

            return null;
        }
        /// <summary>
        /// 创建通道算法
        /// </summary>
        /// <returns></returns>
        protected RainFlowAlgorithm CreateRainFlowAlgorithm()
        {
            // Each new algorithm gets the group's current block size and its own cloned parameter
            // set. Later group changes reach it only through the setters below, and it is
            // initialised before being added to the group.
            RainFlowAlgorithm pAlg = new RainFlowAlgorithm();
            pAlg.m_nAnalysisBlockSize = m_nAnalysisBlockSize;
            pAlg.m_AlgParam = m_AlgParam.Clone();
            InitialAlgorithm(pAlg);
            AddAlgorithm(pAlg);
            return pAlg;
        }
        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="node">节点</param>
        /// <param name="m_strAnalysisDir">结果</param>
        /// <param name="bNew"></param>
        /// <param name="bOnLine"></param>
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            // CreateRainFlowAlgorithm copies m_AlgParam into each algorithm it makes, so any
            // algorithm created that way during the base load starts from the saved settings
            // rather than the defaults.
            m_AlgParam.LoadAlgParam(node);
            // 此处会加载Alog，要放到LoadAlgParam后
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="node">节点</param>
        public override void SaveGroup(XmlElement node)
        {
            // The parameters go into the same element the base group writes to, which is the node
            // LoadGroup reads them back from.
            m_AlgParam.SaveAlgParam(node);
            base.SaveGroup(node);
        }

        #region 算法属性
        /// <summary>
        /// 来自原始信号的均值
        /// </summary>
        public bool AveEnable
        {
            // Every group setter below follows one pattern. An unchanged value does nothing; a new
            // value is stored in m_AlgParam and then pushed to each algorithm, so the group and
            // all its algorithms hold the same setting.
            set
            {
                if (m_AlgParam.AveEnable != value)
                {
                    m_AlgParam.AveEnable = value;
                    for (int i = 0; i < Algorithms.Count; i++)
                    {
                        RainFlowAlgorithm pAlg = Algorithms[i] as RainFlowAlgorithm;
                        pAlg.AveEnable = value;
                    }
                }
            }
            get { return m_AlgParam.AveEnable; }
        }
        /// <summary>
        /// 来自原始信号的幅值
        /// </summary>
        public bool MagEnable
        {
            set
            {
                if (m_AlgParam.MagEnable != value)
                {
                    m_AlgParam.MagEnable = value;
                    for (int i = 0; i < Algorithms.Count; i++)
                    {
                        RainFlowAlgorithm pAlg = Algorithms[i] as RainFlowAlgorithm;
                        pAlg.MagEnable = value;
                    }
                }
            }
            get { return m_AlgParam.MagEnable; }
        }

        /// <summary>
        /// 雨流类型
        /// </summary>
        public int RainFlowType
        {
            set
            {
                if (m_AlgParam.m_RainFlowType != value)
                {
                    // The algorithms receive the value through SetRainFlowType rather than by
                    // sharing m_AlgParam, because each one holds its own cloned copy.
                    m_AlgParam.m_RainFlowType = value;

                    for (int i = 0; i < Algorithms.Count; i++)
                    {
                        RainFlowAlgorithm pAlg = Algorithms[i] as RainFlowAlgorithm;
                        pAlg.SetRainFlowType(value);
                    }
                }
            }
            get { return m_AlgParam.m_RainFlowType; }
        }

        /// <summary>
        /// 计算时的动态平均类型（是否需要求平均值 ，以及平均时选用的方式） （0 不求平均；> 0 为求每一块时的动态平均；< 0 为实时求动态平均）
        /// </summary>
        public int RainFlowCalType
        {
            set
            {
                if (m_AlgParam.m_RainFlowCalType != value)
                {
                    m_AlgParam.m_RainFlowCalType = value;

                    for (int i = 0; i < Algorithms.Count; i++)
                    {
                        RainFlowAlgorithm pAlg = Algorithms[i] as RainFlowAlgorithm;
                        pAlg.SetRainFlowCalType(value);
                    }
                }
            }
            get { return m_AlgParam.m_RainFlowCalType; }
        }

        /// <summary>
        /// 幅值轴间隔
        /// </summary>
        public int MagBin
        {
            set
            {
                if (m_AlgParam.m_nMagBins != value)
                {
                    m_AlgParam.m_nMagBins = value;
                    for (int i = 0; i < Algorithms.Count; i++)
                    {
                        RainFlowAlgorithm pAlg = Algorithms[i] as RainFlowAlgorithm;
                        pAlg.SetMagBin(value);
                    }
                }
            }
            get { return m_AlgParam.m_nMagBins; }
        }
        /// <summary>
        /// 均值轴间隔
        /// </summary>
        public int AveBin
        {
            set
            {
                if (m_AlgParam.m_nAveBins != value)
                {
                    m_AlgParam.m_nAveBins = value;
                    for (int i = 0; i < Algorithms.Count; i++)
                    {
                        RainFlowAlgorithm pAlg = Algorithms[i] as RainFlowAlgorithm;
                        pAlg.SetAveBin(value);
                    }
                }
            }
            get { return m_AlgParam.m_nAveBins; }
        }

        /// <summary>
        /// 获取幅值X轴最小值
        /// </summary>
        /// <returns>幅值X轴最小值</returns>
        public float GetMagMinValue()
        {
            return m_AlgParam.MagMinValue;
        }
        /// <summary>
        /// 幅值轴Min范围
        /// </summary>
        public void SetMagMinValue(float magMinValue, bool isReset = true)
        {
            // isReset is passed through unchanged to each algorithm. Because of the equality
            // check, calling again with the same value never reaches the algorithms, even with
            // isReset true.
            if (m_AlgParam.MagMinValue != magMinValue)
            {
                m_AlgParam.MagMinValue = magMinValue;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    RainFlowAlgorithm pAlg = Algorithms[i] as RainFlowAlgorithm;
                    pAlg.SetMagMinValue(magMinValue, isReset);
                }
            }
        }



        /// <summary>
        /// 获取幅X轴的最大值
        /// </summary>
        /// <returns>幅值X轴最大值</returns>
        public float GetMagMaxValue()
        {
            return m_AlgParam.MagMaxValue;
        }



        /// <summary>
        ///  幅值轴Max范围
        /// </summary>
        public void SetMagMaxValue(float maxValue, bool isReset = true)
        {
            if (m_AlgParam.MagMaxValue != maxValue)
            {
                m_AlgParam.MagMaxValue = maxValue;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    RainFlowAlgorithm pAlg = Algorithms[i] as RainFlowAlgorithm;
                    pAlg.SetMagMaxValue(maxValue, isReset);
                }
            }
        }


        /// <summary>
        /// 获取均值X轴最小值
        /// </summary>
        /// <returns>均值X轴最小值</returns>
        public float GetAveMinValue()
        {
            return m_AlgParam.AveMinValue;
        }



        /// <summary>
        /// 均值轴Min范围
        /// </summary>
        public void SetAveMinValue(float minValue, bool isReset = true)
        {
            if (m_AlgParam.AveMinValue != minValue)
            {
                m_AlgParam.AveMinValue = minValue;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    RainFlowAlgorithm pAlg = Algorithms[i] as RainFlowAlgorithm;
                    pAlg.SetAveMinValue(minValue, isReset);
                }
            }
        }





        /// <summary>
        /// 获取均X轴的最大值
        /// </summary>
        /// <returns>均值X轴最大值</returns>
        public float GetAveMaxValue()
        {
            return m_AlgParam.AveMaxValue;
        }



        /// <summary>
        /// 均值轴Max范围
        /// </summary>
        public void SetAveMaxValue(float value, bool isReset = true)
        {
            if (m_AlgParam.AveMaxValue != value)
            {
                m_AlgParam.AveMaxValue = value;
                for (int i = 0; i < Algorithms.Count; i++)
                {

                    RainFlowAlgorithm pAlg = Algorithms[i] as RainFlowAlgorithm;

                    pAlg.SetAveMaxValue(value, isReset);
                }
            }
        }
        /// <summary>
        /// 均值轴是否自动缩放
        /// </summary>
        public bool IsAutoAve
        {
            set
            {
                if (m_AlgParam.AveAutoScale != value)
                {
                    m_AlgParam.AveAutoScale = value;
                    // Turning auto-scaling on saves the current manual mean range, and turning it
                    // off restores that saved range before the algorithms are told. For example, a
                    // range of -5 to 5 saved at switch-on comes back as -5 to 5 at switch-off.
                    if (m_AlgParam.AveAutoScale)
                    {
                        m_AlgParam.ResetMaxAve = m_AlgParam.AveMaxValue;
                        m_AlgParam.ResetMinAve = m_AlgParam.AveMinValue;
                    }
                    else
                    {
                        // The maximum is restored before the minimum. Each call pushes to the
                        // algorithms only if the stored value differs from the saved one.
                        this.SetAveMaxValue(m_AlgParam.ResetMaxAve, true);
                        this.SetAveMinValue(m_AlgParam.ResetMinAve, true);
                    }
                    for (int i = 0; i < Algorithms.Count; i++)
                    {
                        RainFlowAlgorithm pAlg = Algorithms[i] as RainFlowAlgorithm;
                        pAlg.SetAutoAve(value);
                    }
                }
            }
            get { return m_AlgParam.AveAutoScale; }
        }
        /// <summary>
        /// 幅值轴是否自动缩放
        /// </summary>
        public bool IsAutoMag
        {
            set
            {
                if (m_AlgParam.MageAutoScale != value)
                {
                    m_AlgParam.MageAutoScale = value;
                    // Uses the same save-and-restore of the manual range as IsAutoAve, here for
                    // the amplitude axis.
                    if (m_AlgParam.MageAutoScale)
                    {

                        m_AlgParam.ResetMaxMag = m_AlgParam.MagMaxValue;
                        m_AlgParam.ResetMinMag = m_AlgParam.MagMinValue;
                    }
                    else
                    {

                        this.SetMagMaxValue(m_AlgParam.ResetMaxMag, true);
                        this.SetMagMinValue(m_AlgParam.ResetMinMag, true);
                    }
                    for (int i = 0; i < Algorithms.Count; i++)
                    {

                        RainFlowAlgorithm pAlg = Algorithms[i] as RainFlowAlgorithm;
                        pAlg.SetAutoMage(value);
                    }
                }
            }
            get { return m_AlgParam.MageAutoScale; }
        }




        /// <summary>
        /// 获取所有信号类型（所有的信号类型都能被计算）
        /// </summary>
        /// <returns></returns>
        protected override List<int> GetAllDesSignalID()
        {
            // A new list is built on each call, so a caller that changes it does not alter
            // RainFlowAlgorithm.SupportSignalType.
            List<int> nameList = new List<int>();
            // 均值输出
            nameList.AddRange(RainFlowAlgorithm.SupportSignalType);
            return nameList;
        }

        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            // CreateRainFlowAlgorithm is the factory handed to the common routine, so any
            // algorithm it creates gets the same block size and parameter copy as one created
            // through CreateDHAlgorithm.
            return base.CreateAutoLinkAlgoCommon(notlinkSignals, CreateRainFlowAlgorithm);
        }
        #endregion


        /// <summary>
        /// Reads block 0 of the mean-type output of the first algorithm whose first source signal
        /// is named signalName. If there is no such algorithm, no output, or no mean output, xValue
        /// and yValue are left exactly as the caller passed them.
        /// </summary>
        public void GetShowInfo(string signalName, ref float[] xValue, ref float[] yValue)
        {
            DHAlgorithm pAlg = null;
            int i;
            for (i = 0; i < Algorithms.Count; i++)
            {
                // The match uses the same first-source-signal name that CalRainFlow uses to find
                // the input file, so each algorithm checked needs at least one source signal.
                if (Algorithms[i].SourceSignals[0].GetName() == signalName)
                {
                    pAlg = Algorithms[i];
                    break;
                }
            }
            if (pAlg == null || pAlg.DesSignals == null || pAlg.DesSignals.Count == 0)
            {
                return;
            }
            // Find returns null when no output has the mean signal type, e.g. a two-dimensional count.
            Signal pSignal = pAlg.DesSignals.Find(item =>item.GetSignalType()== SIGNALTYPE.ST_MEAN_SIGNAL_COMMON);
            if (pSignal == null)
            {
                return;
            }
            // Both arrays are sized to the signal's analysis block size before the read; because
            // they are passed by ref, the read may replace them.
            int iCount = pSignal.GetAnalysisBlockSize();
            xValue = new float[iCount];
            yValue = new float[iCount];

            pSignal.ReadBlockDataFromFile(0, 0, iCount, ref yValue, ref xValue);
        }
    }
}
