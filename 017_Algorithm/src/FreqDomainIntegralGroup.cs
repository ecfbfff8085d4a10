/*
 * Groups frequency-domain integration algorithms under one group-level FreqDomainIntegralParam,
 * which the group loads, saves, clones and compares alongside the base Group behavior. New members
 * are built through CreateDHAlgorithm, which gives each algorithm the result of Clone() on the
 * group parameter before registering it with the base. The Set methods write a setting into the
 * group parameter and then push the same value to each algorithm in m_Algorithms, keeping the
 * group and its members in step. Loading and saving handle the group parameter on the same node
 * before delegating to the base class.
 */
using System;
using System.Xml;
using AnalysisInterface;

namespace Algorithm
{
    /// <summary>
    /// 算法组对象
    /// </summary>
	public class FreqDomainIntegralGroup : Group
    {

        #region member
        /// <summary>
        /// Algorithms receive Clone() results of this object when they are created, and the Set
        /// methods later update it together with every member.
        /// </summary>
        public FreqDomainIntegralParam m_FreqDomainIntegralParam;

        public FreqDomainIntegralGroup()
        {
            // The type code is set first, then the parameter object is created that every other
            // member of this class dereferences.
            m_GroupType = 37;
            m_FreqDomainIntegralParam = new FreqDomainIntegralParam();
        }
        static public FreqDomainIntegralParam m_StaticFreqDomainInteParam;
        #endregion


        /// <summary>
        /// 创建频域积分算法对象
        /// </summary>
        /// <returns></returns>
        public FreqDomainIntegralAlgorithm CreatFreqDomainIntAlogrithm()
        {
            FreqDomainIntegralAlgorithm freqDomIntAlg = new FreqDomainIntegralAlgorithm();
            // The algorithm gets Clone() of the group parameter rather than the same reference,
            // then is initialized and added to the base's algorithm collection.
            freqDomIntAlg.m_FreqDomainIntegralParam = m_FreqDomainIntegralParam.Clone();
            this.InitialAlgorithm(freqDomIntAlg);
            base.AddAlgorithm(freqDomIntAlg);
            
            return freqDomIntAlg;
        }


        /// <summary>
        /// 创建算法对象
        /// </summary>
        /// <param name="algType">算法类型</param>
        /// <returns>算法基类对象</returns>
        override public DHAlgorithm CreateDHAlgorithm(int algType)
        {
            DHAlgorithm dhAlgorithm = null;
            Int32 nAlgType = algType;
            // Only EM_FREQ_DOMAIN_INTEGRAL_ALGORITHM is handled; any other type leaves dhAlgorithm
            // null, so callers must check the result.
            switch (nAlgType)
            {
                case AlgorithmType.EM_FREQ_DOMAIN_INTEGRAL_ALGORITHM:
                    dhAlgorithm = this.CreatFreqDomainIntAlogrithm();
                    break;
            }

            return dhAlgorithm;
        }

        /// <summary>
        /// 载入算法组参数
        /// </summary>
        /// <param name="node"></param>
        override public void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            //param计算时应先于算法组算法，加载时必须将算法组参数提前加载优先于子算法赋值
            m_FreqDomainIntegralParam.LoadAlgParam(node);

            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }



        /// <summary>
        /// 保存算法组参数属性
        /// </summary>
        /// <param name="node"></param>
        override public void SaveGroup(XmlElement node)
        {
            // The parameter is written into the node before the base content, matching the order
            // LoadGroup reads in.
            m_FreqDomainIntegralParam.SaveAlgParam(node);
            base.SaveGroup(node);
        }

        /// <summary>
        /// 克隆算法组
        /// </summary>
        /// <param name="passparam">传递参数类对象</param>
        /// <returns>克隆出的算法组对象</returns>
        override public Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            FreqDomainIntegralGroup freqDomainIntegralGroup = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as FreqDomainIntegralGroup;
            // The base clone is cast with as, and its parameter is replaced with Clone() of this
            // group's parameter, so the two groups do not hold the same reference.
            freqDomainIntegralGroup.m_FreqDomainIntegralParam = m_FreqDomainIntegralParam.Clone();
            return freqDomainIntegralGroup;
        }

        /// <summary>
        /// 比较算法组参数
        /// </summary>
        /// <param name="group">要比较的算法组</param>
        /// <returns>是否相同</returns>
        override public bool IsSameParamGroup(Group group)
        {
            // Base comparison runs first, a group of another type then returns false, and only
            // after both pass are the two parameters compared.
            if (!base.IsSameParamGroup(group))
                return false;
            FreqDomainIntegralGroup freqDomainIntegralGroup = group as FreqDomainIntegralGroup;
            if (freqDomainIntegralGroup == null)
                return false;

                
            return freqDomainIntegralGroup.m_FreqDomainIntegralParam.IsSameParam(this.m_FreqDomainIntegralParam);
        }

        /// <summary>
        /// 设置积分方式（0代表时域积分，1-无量纲，2-速度g，3加速度）
        /// </summary>
        public void SetIntegralType(int Type)
        {
            // The loop casts every member to FreqDomainIntegralAlgorithm, so each algorithm in
            // m_Algorithms must be of that type or the cast throws InvalidCastException.
            m_FreqDomainIntegralParam.m_nIntergralType = Type;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                FreqDomainIntegralAlgorithm freqDomainIntegralAlgorithm = (FreqDomainIntegralAlgorithm)m_Algorithms[i];
                freqDomainIntegralAlgorithm.SetIntegralType(Type);
            }
        }

        /// <summary>
        /// 对于速度和位移，将噪声部分（设定频率以下的）切除
        /// </summary>
        public void SetIsLowFreqCutoff(bool bLowFreqCutoff)
        {
            // Same store-then-propagate pattern as SetIntegralType, here for the low-frequency
            // cutoff flag.
            m_FreqDomainIntegralParam.m_LowFreqCutoff = bLowFreqCutoff;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                FreqDomainIntegralAlgorithm freqDomainIntegralAlgorithm = (FreqDomainIntegralAlgorithm)m_Algorithms[i];
                freqDomainIntegralAlgorithm.IsSetLowFreqCutoff(bLowFreqCutoff);
            }
        }
        /// <param name="fltFreq">需要切除的噪声部分</param>
        public void SetLowFreq(float fltFreq)
        {
            // Stores the cutoff frequency on the group and passes it to every member.
            m_FreqDomainIntegralParam.m_fltDownFreq = fltFreq;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                FreqDomainIntegralAlgorithm freqDomainIntegralAlgorithm = (FreqDomainIntegralAlgorithm)m_Algorithms[i];
                freqDomainIntegralAlgorithm.SetLowFreq(fltFreq);
            }
        }

        /// <summary>
        /// 对结果进行修正，若为1则不修正,其余情况对多维值采取加权叠加
        /// </summary>
        public void SetCoief(float fltCoief)
        {
            // The coefficient is stored on the group and forwarded unchanged to every member
            // algorithm.
            m_FreqDomainIntegralParam.m_fltCoief = fltCoief;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                FreqDomainIntegralAlgorithm freqDomainIntegralAlgorithm = (FreqDomainIntegralAlgorithm)m_Algorithms[i];
                freqDomainIntegralAlgorithm.SetCoief(fltCoief);
            }
        }

        /// <summary>
        /// 算法组数学加权
        /// </summary>
        /// <returns>支持</returns>
        override public bool IsSupportEditMath()
        {
            // Reports that this group supports math editing.
            return true;
        }

    }
}
