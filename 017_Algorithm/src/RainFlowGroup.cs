/*
 * Keeps one rain-flow parameter set per group and keeps every rain-flow algorithm the group owns
 * in step with it. Each new algorithm gets the group's block size and its own clone of the
 * parameters, and is then initialized and registered through the base Group. Each property setter
 * first writes the group's copy and then pushes the same value to every owned algorithm. On
 * designer load and save, the parameters are read from or written to the XML node before the base
 * group handles the rest. For auto-linking, the unlinked signals go to the base helper with the
 * rain-flow factory.
 */
using System.Collections.Generic;
using System.Xml;


namespace Algorithm
{
    public class RainFlowGroup : Group
    {
        public const string ANALYSISBLOCKSIZE = "AnalysisBlockSize";

        /// <summary>
        /// In this class it is only read in CreateRainFlowAlgorithm, so a change reaches only
        /// algorithms created afterwards.
        /// </summary>
        protected int m_nAnalysisBlockSize;

        /// <summary>
        /// Master copy of the parameters; algorithms get clones, so assigning into this object
        /// directly bypasses the propagation that the setters below perform.
        /// </summary>
        internal RainFlowParam m_AlgParam = null;

        public RainFlowGroup()
        {
            m_GroupType = 7;
            m_AlgParam = new RainFlowParam();
        }

        #region 算法数据操作

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // The as-cast gives null when the base clone is not a RainFlowGroup, and null is then
            // returned unchanged.
            RainFlowGroup copyAlg = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as RainFlowGroup;
            if (copyAlg != null)
            {
                // Cloned so the copy and the source group can change their parameters
                // independently.
                copyAlg.m_AlgParam = m_AlgParam.Clone();
            }

            return copyAlg;
        }

        //创建算法
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            // Only the rain-flow type is built here; every other type code yields null.
            if (t == ALGORITHM_TYPE.RAINFLOW)
            {
                return CreateRainFlowAlgorithm();
            }

            return null;
        }

        protected RainFlowAlgorithm CreateRainFlowAlgorithm()
        {
            RainFlowAlgorithm rainFlowAlg = new RainFlowAlgorithm();
            rainFlowAlg.m_nAnalysisBlockSize = m_nAnalysisBlockSize;

            // Each algorithm gets its own clone, so changes made on one algorithm never write back
            // into the group's master parameters.
            rainFlowAlg.m_AlgParam = m_AlgParam.Clone();

            // Initialized before it is added, so the group's list only ever receives a set-up
            // algorithm.
            InitialAlgorithm(rainFlowAlg);

            AddAlgorithm(rainFlowAlg);

            return rainFlowAlg;
        }
        #endregion

        #region 设计器保存加载
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            // Parameters are loaded before the base load so that any algorithm the base load may
            // create clones the loaded values rather than the constructor defaults.
            m_AlgParam.LoadAlgParam(node);

            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        public override void SaveGroup(XmlElement node)
        {
            m_AlgParam.SaveAlgParam(node);

            base.SaveGroup(node);
        }

        #endregion

        #region 属性页信息
        public override bool IsSupportEditMath()
        {
            return true;
        }
        
        public bool AveEnable
        {
            get { return m_AlgParam.AveEnable; }
            set
            {
                // Same-value assignments return early, so the loop below never pushes a redundant
                // update to the algorithms.
                if (m_AlgParam.AveEnable == value)
                    return;

                m_AlgParam.AveEnable = value;

                for (int i = 0; i < Algorithms.Count; i++)
                {
                    // Every entry of Algorithms is treated as a RainFlowAlgorithm; this pattern
                    // repeats in each setter below.
                    RainFlowAlgorithm alg = Algorithms[i] as RainFlowAlgorithm;
                    alg.AveEnable = value;
                }
            }
        }

        public bool MagEnable
        {
            get { return m_AlgParam.MagEnable; }
            set
            {
                if (m_AlgParam.MagEnable == value)
                    return;

                m_AlgParam.MagEnable = value;

                for (int i = 0; i < Algorithms.Count; i++)
                {
                    RainFlowAlgorithm alg = Algorithms[i] as RainFlowAlgorithm;
                    alg.MagEnable = value;
                }
            }
        }

        public int RainFlowType
        {
            get { return m_AlgParam.m_RainFlowType; }
            set
            {
                if (m_AlgParam.m_RainFlowType == value)
                    return;

                m_AlgParam.m_RainFlowType = value;

                for (int i = 0; i < Algorithms.Count; i++)
                {
                    RainFlowAlgorithm alg = Algorithms[i] as RainFlowAlgorithm;
                    alg.SetRainFlowType(value);
                }
            }
        }

        public int RainFlowCalType
        {
            get { return m_AlgParam.m_RainFlowCalType; }
            set
            {
                if (m_AlgParam.m_RainFlowCalType == value)
                    return;

                m_AlgParam.m_RainFlowCalType = value;

                for (int i = 0; i < Algorithms.Count; ++i)
                {
                    RainFlowAlgorithm alg = Algorithms[i] as RainFlowAlgorithm;
                    alg.SetRainFlowCalType(value);
                }
            }
        }

        public int MagBin
        {
            get { return m_AlgParam.m_nMagBins; }
            set
            {
                if (m_AlgParam.m_nMagBins == value)
                    return;

                m_AlgParam.m_nMagBins = value;

                for (int i = 0; i < Algorithms.Count; i++)
                {
                    RainFlowAlgorithm alg = Algorithms[i] as RainFlowAlgorithm;
                    alg.SetMagBin(value);
                }
            }
        }


        public int AveBin
        {
            get { return m_AlgParam.m_nAveBins; }
            set
            {
                if (m_AlgParam.m_nAveBins == value)
                    return;

                m_AlgParam.m_nAveBins = value;

                for (int i = 0; i < Algorithms.Count; i++)
                {
                    RainFlowAlgorithm alg = Algorithms[i] as RainFlowAlgorithm;
                    alg.SetAveBin(value);
                }
            }
        }

        public float GetMagMinValue()
        {
            return m_AlgParam.MagMinValue;
        }

        /// <summary>
        /// isReset is not used here; it is passed through unchanged to each algorithm, which
        /// decides what it means.
        /// </summary>
        public void SetMagMinValue(float magMinValue, bool isReset = true)
        {
            // Exact float comparison, so only a bit-identical value counts as unchanged and is
            // skipped.
            if (m_AlgParam.MagMinValue == magMinValue)
                return;

            m_AlgParam.MagMinValue = magMinValue;

            for (int i = 0; i < Algorithms.Count; i++)
            {
                RainFlowAlgorithm alg = Algorithms[i] as RainFlowAlgorithm;
                alg.SetMagMinValue(magMinValue, isReset);
            }
        }

        public float GetMagMaxValue()
        {
            return m_AlgParam.MagMaxValue;
        }

        public void SetMagMaxValue(float maxValue,bool isReset = true)
        {
            if (m_AlgParam.MagMaxValue == maxValue)
                return;

            m_AlgParam.MagMaxValue = maxValue;

            for (int i = 0; i < Algorithms.Count; i++)
            {
                RainFlowAlgorithm alg = Algorithms[i] as RainFlowAlgorithm;
                alg.SetMagMaxValue(maxValue, isReset);
            }
        }

        public float GetAveMinValue()
        {
            return m_AlgParam.AveMinValue;
        }

        public void SetAveMinValue(float minValue, bool isReset = true)
        {
            if (m_AlgParam.AveMinValue == minValue)
                return;

            m_AlgParam.AveMinValue = minValue;

            for (int i = 0; i < Algorithms.Count; i++)
            {
                RainFlowAlgorithm alg = Algorithms[i] as RainFlowAlgorithm;
                alg.SetAveMinValue(minValue, isReset);
            }
        }

        public float GetAveMaxValue()
        {
            return m_AlgParam.AveMaxValue;
        }

        public void SetAveMaxValue(float value,bool isReset = true)
        {
            if (m_AlgParam.AveMaxValue == value)
                return;

            m_AlgParam.AveMaxValue = value;

            for (int i = 0; i < Algorithms.Count; i++)
            {
                RainFlowAlgorithm alg = Algorithms[i] as RainFlowAlgorithm;
                alg.SetAveMaxValue(value, isReset);
            }
        }

        public bool IsAutoAve
        {
            get { return m_AlgParam.AveAutoScale; }
            set
            {
                if (m_AlgParam.AveAutoScale == value)
                    return;

                m_AlgParam.AveAutoScale = value;

                // Enabling auto scale saves the current manual range, and disabling it restores
                // that range. For example, with a manual range of -5 to 5, turning auto on stores
                // -5 and 5; turning it off later sets 5 and -5 back through the setters, even if
                // auto scaling changed the live values in between.
                if (m_AlgParam.AveAutoScale)
                {
                    m_AlgParam.ResetMaxAve = m_AlgParam.AveMaxValue;
                    m_AlgParam.ResetMinAve = m_AlgParam.AveMinValue;                    
                }
                else
                {
                    // Restored through the setters with isReset at its default of true, so the
                    // restored range reaches every algorithm before SetAutoAve switches them back
                    // to manual.
                    SetAveMaxValue(m_AlgParam.ResetMaxAve);
                    SetAveMinValue(m_AlgParam.ResetMinAve);
                }

                for (int i = 0; i < Algorithms.Count; i++)
                {
                    RainFlowAlgorithm alg = Algorithms[i] as RainFlowAlgorithm;
                    alg.SetAutoAve(value);
                }
            }
        }


        public bool IsAutoMag
        {
            get { return m_AlgParam.MageAutoScale; }
            set
            {
                if (m_AlgParam.MageAutoScale == value)
                    return;

                m_AlgParam.MageAutoScale = value;

                // Same save-and-restore scheme as IsAutoAve, applied to the magnitude range with
                // its own saved pair.
                if (m_AlgParam.MageAutoScale)
                {
                    m_AlgParam.ResetMaxMag = m_AlgParam.MagMaxValue;
                    m_AlgParam.ResetMinMag = m_AlgParam.MagMinValue;
                }
                else
                {
                    // Max is restored before min, in the same order as the average range above.
                    SetMagMaxValue(m_AlgParam.ResetMaxMag);
                    SetMagMinValue(m_AlgParam.ResetMinMag);
                }

                for (int i = 0; i < Algorithms.Count; i++)
                {
                    RainFlowAlgorithm alg = Algorithms[i] as RainFlowAlgorithm;
                    alg.SetAutoMage(value);
                }
            }
        }
        #endregion

        #region 自动连线
        /// <summary>
        /// The signal types the group can auto-link to are exactly those RainFlowAlgorithm declares
        /// as supported.
        /// </summary>
        protected override List<int> GetAllDesSignalID()
        {
            List<int> ids = new List<int>();

            ids.AddRange(RainFlowAlgorithm.SupportSignalType);


            return ids;
        }

        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            // CreateRainFlowAlgorithm is passed as the factory, so algorithms made by auto-linking
            // get the same block size, parameter clone, initialization and registration as ones
            // made through CreateDHAlgorithm.
            return CreateAutoLinkAlgoCommon(notlinkSignals, CreateRainFlowAlgorithm);
        }
        #endregion
    }
}
