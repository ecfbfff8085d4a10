/*
 * Manages a group of stress-composition algorithms that share one parameter set. The group keeps a
 * master copy of the parameters and gives each new algorithm its own clone. Every setter pushes
 * the new value to each member algorithm and then records it in the master copy. Parameters are
 * read from and written to a "StressAlgParam" XML child before the base group handles its own
 * data. Frequency limits are checked against the first algorithm's sample rate, and
 * CreatePressSignal builds one algorithm for each pair of input signals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using TalveDor;

namespace Algorithm
{
    public class StressCompsitionGroup : Group
    {
        // 应力合成参数
        public StressComAlgParam m_StressParam;

        public StressCompsitionGroup()
        {
            this.m_GroupName = ObdeVio.MultiLanguage.GetText(Phrase.StressSynthesis);
            m_StressParam = new StressComAlgParam();
            m_GroupType = AlgorithmGroupName.StressComposition;
        }

        /// <summary>
        /// 创建统计类
        /// </summary>
        /// <returns></returns>
        public StressCompsitionAlgorithm CreateStatAlgorithm()
        {
            StressCompsitionAlgorithm stressComAlg = new StressCompsitionAlgorithm();
            // Each algorithm gets its own parameter object, so later changes to the group copy
            // reach it only through the group setters.
            stressComAlg.m_StressParam = m_StressParam.Clone();

            // The algorithm is initialized before it is added, and the returned instance is
            // already registered in m_Algorithms.
            InitialAlgorithm(stressComAlg);
            AddAlgorithm(stressComAlg);
            return stressComAlg;
        }

        /// <summary>
        /// 创建算法
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm pAlgorithm = null;

            // Only the stress-composition type id produces an algorithm; any other id returns
            // null, which callers must handle.
            if (t == AlgorithmGroupName.StressComposition)
            {
                pAlgorithm = CreateStatAlgorithm();
            }
            else
            {
                pAlgorithm = null;
            }
            return pAlgorithm;
        }

        /// <summary>
        /// 加载app数据
        /// </summary>
        /// <param name="node"></param>
        /// <param name="m_strAnalysisDir"></param>
        /// <param name="bNew"></param>
        public override void LoadGroup(System.Xml.XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            // 载入组参数
            System.Xml.XmlNode configurenode = null;
            // When the element is absent, the parameters keep their current values, such as the
            // defaults from the constructor.
            configurenode = node.SelectSingleNode("StressAlgParam");
            if (configurenode != null)
            {
                m_StressParam.ReadAlgParamEx(configurenode);
            }
            // 数据源索引组读取
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        /// <summary>
        /// 存储app数据
        /// </summary>
        /// <param name="node"></param>
        public override void SaveGroup(System.Xml.XmlElement node)
        {
            System.Xml.XmlDocument doc = node.OwnerDocument;
            System.Xml.XmlElement configurenode = doc.CreateElement("StressAlgParam");

            // 存储组参数
            m_StressParam.SaveAlgParamEx(configurenode);
            // The parameter element is appended before the base class saves, so it comes before
            // anything the base appends to the same node.
            node.AppendChild(configurenode);

            // 数据源索引组保存
            base.SaveGroup(node);
        }

        /// <summary>
        /// 复制一个组
        /// </summary>
        /// <returns></returns>
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // Depends on the base clone producing a StressCompsitionGroup; the cast result is used
            // without a further check.
            StressCompsitionGroup pGroup = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as StressCompsitionGroup;

            // A fresh clone keeps the copy and the original from sharing one parameter object.
            pGroup.m_StressParam = m_StressParam.Clone();
            return pGroup;
        }

        /// <summary>
        /// 设置默认频率上下限范围
        /// </summary>
        public void SetDefaultUpAndDownFreq()
        {
            float nFirstDataFreq;
            // An empty group has no sample rate to derive limits from, so nothing is changed.
            if (0 == m_Algorithms.Count)
            {
                return;
            }
            else
            {
                nFirstDataFreq = m_Algorithms[0].GetSampleFreq();
            }

            // Example: a 1000 Hz sample rate gives an upper limit of 312.5 Hz and a lower limit of
            // 200 Hz. Neither setter validates, so both values are applied as computed.
            SetUpFreq(nFirstDataFreq / 3.2f);

            SetDownFreq(nFirstDataFreq / 5f);
        }

        #region 采样频率
        /// <summary>
        /// 得到采样频率
        /// </summary>
        /// <returns></returns>
        public float GetSampleFreq()
        {
            float fltSampleFreq;
            if (m_Algorithms.Count > 0)
            {
                fltSampleFreq = m_Algorithms[0].GetSampleFreq();
            }
            else
            {
                // An empty group reports 1000 as a fallback sample rate.
                fltSampleFreq = 1000;
            }

            return fltSampleFreq;
        }
        #endregion

        #region 上下限频率
        /// <summary>
        /// 上下限频率最大值
        /// </summary>
        /// <param name="sampleFreq"></param>
        /// <returns></returns>
        public static float GetUpDownFreqMaxValue(float sampleFreq)
        {
            // Shared bound for both limits; for example, a 2560 Hz sample rate allows at most 1000
            // Hz.
            return sampleFreq / 2.56f;
        }

        /// <summary>
        /// 设置上限频率是否合法
        /// </summary>
        /// <param name="upFreq"></param>
        /// <returns></returns>
        public bool IsUpFreqRight(float upFreq)
        {
            bool bRight = false;

            // Single-pass block: each break leaves with bRight still false unless a check set it.
            do
            {
                // With no algorithms there is no sample rate to bound against, so any value is
                // accepted.
                if (m_Algorithms.Count <= 0)
                {
                    bRight = true;
                    break;
                }

                // The negated comparison also rejects NaN, because every comparison with NaN is
                // false.
                if (!(upFreq > 0))
                {
                    break;
                }

                float fltSampleFreq = m_Algorithms[0].GetSampleFreq();

                if (upFreq > GetUpDownFreqMaxValue(fltSampleFreq))
                {
                    break;
                }

                // The value must be strictly above the current lower limit; with a lower limit of
                // 200, an upper limit of 200 is rejected.
                if (!(upFreq > m_StressParam.m_DownFreq))
                {
                    break;
                }

                bRight = true;
            } while (false);

            return bRight;
        }

        /// <summary>
        /// 得到上限频率
        /// </summary>
        /// <returns></returns>
        public float GetUpFreq()
        {
            return m_StressParam.m_UpFreq;
        }

        /// <summary>
        /// 设置上限频率
        /// </summary>
        /// <param name="upFreq"></param>
        public void SetUpFreq(float upFreq)
        {
            // Only members that are StressCompsitionAlgorithm receive the value; others are
            // skipped without error.
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                StressCompsitionAlgorithm stressAlg = m_Algorithms[i] as StressCompsitionAlgorithm;
                if (stressAlg != null)
                {
                    stressAlg.SetUpFreq(upFreq);
                }
            }

            m_StressParam.m_UpFreq = upFreq;
        }

        /// <summary>
        /// 设置下限频率是否合法
        /// </summary>
        /// <param name="downFreq"></param>
        /// <returns></returns>
        public bool IsDowFreqRight(float downFreq)
        {
            bool bRight = false;
            do
            {
                if (m_Algorithms.Count <= 0)
                {
                    bRight = true;
                    break;
                }

                // The value must be strictly below the current upper limit; this test comes first,
                // so NaN is rejected here.
                if (!(downFreq < m_StressParam.m_UpFreq))
                {
                    break;
                }

                float fltSampleFreq = m_Algorithms[0].GetSampleFreq();
                if (downFreq > GetUpDownFreqMaxValue(fltSampleFreq))
                {
                    break;
                }

                // Zero and negative lower limits fail this final test and leave bRight false.
                if (downFreq > 0)
                {
                    bRight = true;
                }
            } while (false);

            return bRight;
        }

        /// <summary>
        /// 得到下限频率
        /// </summary>
        /// <returns></returns>
        public float GetDownFreq()
        {
            return m_StressParam.m_DownFreq;
        }

        /// <summary>
        /// 设置下限频率
        /// </summary>
        /// <param name="downFreq"></param>
        public void SetDownFreq(float downFreq)
        {
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                StressCompsitionAlgorithm stressAlg = m_Algorithms[i] as StressCompsitionAlgorithm;
                if (stressAlg != null)
                {
                    stressAlg.SetDownFreq(downFreq);
                }
            }

            m_StressParam.m_DownFreq = downFreq;
        }
        #endregion

        #region 第一个值

        public float GetFirstValue()
        {
            return m_StressParam.m_fltFirstValue;
        }

        /// <summary>
        /// 设置第一个值
        /// </summary>
        /// <param name="fltValue"></param>
        public void SetFirstValue(float fltValue)
        {
            // Clamps to the range (0, 0x8000]: 40000 becomes 32768 and -5 becomes 1. Fractions
            // between 0 and 1 are kept as given.
            if (fltValue > 0x8000)
            {
                fltValue = 0x8000;
            }

            if (fltValue <= 0)
            {
                fltValue = 1;
            }

            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                StressCompsitionAlgorithm stressAlg = m_Algorithms[i] as StressCompsitionAlgorithm;
                if (stressAlg != null)
                {
                    stressAlg.SetFirstValue(fltValue);
                }
            }

            m_StressParam.m_fltFirstValue = fltValue;
        }

        #endregion

        #region 第二个值

        public int GetSecondValue()
        {
            return m_StressParam.m_nSecondPoints;
        }

        /// <summary>
        /// 设置第二个值
        /// </summary>
        /// <param name="nValue"></param>
        public void SetSecondValue(int nValue)
        {
            // Clamps to the range [0, 1024]: 2000 becomes 1024 and -3 becomes 0. Unlike the first
            // value, zero is allowed here.
            if (nValue > 1024)
            {
                nValue = 1024;
            }

            if (nValue <= 0)
            {
                nValue = 0;
            }

            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                StressCompsitionAlgorithm stressAlg = m_Algorithms[i] as StressCompsitionAlgorithm;
                if (stressAlg != null)
                {
                    stressAlg.SetSecondValue(nValue);
                }
            }

            m_StressParam.m_nSecondPoints = nValue;
        }
        #endregion

        #region 统计类型

        public int GetStatType()
        {
            return m_StressParam.m_nStatType;
        }

        /// <summary>
        /// 设置统计类型
        /// </summary>
        /// <param name="nStatType"></param>
        public void SetStatType(int nStatType)
        {
            // The statistic type is passed on without any range check.
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                StressCompsitionAlgorithm stressAlg = m_Algorithms[i] as StressCompsitionAlgorithm;
                if (stressAlg != null)
                {
                    stressAlg.SetStatType(nStatType);
                }
            }

            m_StressParam.m_nStatType = nStatType;
        }
        #endregion

        /// <summary>
        /// 判断组参数是否相同
        /// </summary>
        /// <param name="group"></param>
        public override bool IsSameParamGroup(Group group)
        {
            // The base comparison runs first. A group of another type is never equal, and the
            // final comparison is delegated to the parameter objects.
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }

            StressCompsitionGroup stressCompositionGroup = group as StressCompsitionGroup;
            if (stressCompositionGroup == null)
            {
                return false;
            }

            return stressCompositionGroup.m_StressParam.IsSameParam(m_StressParam);
        }

        public List<Signal> GetAllSourceSignal()
        {
            List<Signal> resultSigal = new List<Signal>();
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                // Signals are concatenated in algorithm order, and duplicates across algorithms
                // are kept.
                resultSigal.AddRange(m_Algorithms[i].SourceSignals);
            }

            return resultSigal;
        }

        public List<Signal> CreatePressSignal(List<Signal> lstSignal)
        {
            // Integer division pairs the signals, so an odd trailing signal is ignored; for
            // example, 5 signals yield 2 algorithms using indexes 0–1 and 2–3. Each pair creates
            // and registers a new algorithm with the group's current parameters.
            int numOfKnees = lstSignal.Count / 2;
            List<Signal> listSignal = new List<Signal>();
            for (int i = 0; i < numOfKnees; i++)
            {
                StressCompsitionAlgorithm pStressCompsitionAlg = CreateStatAlgorithm();
                List<Signal> listSignalResult = pStressCompsitionAlg.LinkSignal(new Signal[] { lstSignal[i * 2], lstSignal[i * 2 + 1] });
                listSignal.AddRange(listSignalResult);
            }

            return listSignal;
        }

        /// <summary>
        /// 获取所有目标的信号类型
        /// </summary>
        /// <returns></returns>
        protected override List<int> GetAllDesSignalID()
        {
            List<int> desSignalIDList = new List<int>();
            // The target types come from the algorithm class's static supported list, not from the
            // current member algorithms.
            desSignalIDList.AddRange(StressCompsitionAlgorithm.SupportSignalType);
            return desSignalIDList;
        }

    }
}
