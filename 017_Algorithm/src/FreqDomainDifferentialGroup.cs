/*
 * Groups frequency-domain differential algorithms that share one parameter set. A new group copies
 * the static template parameters when one has been set, and otherwise starts from defaults. The
 * group's parameters are loaded from and saved to the group's XML node before the base Group
 * handles the rest. Each created algorithm receives its own clone of the group parameters and is
 * registered with the group. The Set methods change the group copy first and then push the same
 * value to every algorithm already in m_Algorithms, keeping them in step.
 */
using System;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 频域差分-组类
    /// </summary>
    class FreqDomainDifferentialGroup : Group
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public FreqDomainDifferentialGroup()
        {
            // The static template is shared by all groups, so it is cloned rather than assigned;
            // when no template has been set, the group starts from a default parameter object.
            if (m_StaticFreqDomainInteParam != null)
            {
                m_FreqDomainDifferentialParam = m_StaticFreqDomainInteParam.Clone();
            }
            else
            {
                m_FreqDomainDifferentialParam = new FreqDomainDifferentialParam();
            }

            m_GroupName = "FreqDomainDifferential";
            m_GroupType = AlgGroupType.FreqDomainDifferential;
        }

        #region 公有成员
        public FreqDomainDifferentialParam m_FreqDomainDifferentialParam;
        /// <summary>
        /// Because this field is static, one value set here seeds every group constructed
        /// afterwards; the constructor only reads it.
        /// </summary>
        public static FreqDomainDifferentialParam m_StaticFreqDomainInteParam;
        #endregion

        #region 公有方法
        /// <summary>
        /// 创建频域差分算法
        /// </summary>
        /// <returns></returns>
        public FreqDomainDifferentialAlgorithm CreatFreqDomainIntAlogrithm()
        {
            FreqDomainDifferentialAlgorithm Alogrithm = new FreqDomainDifferentialAlgorithm();

            //将参数导入算法中
            Alogrithm.m_FreqDomainDifferentialParam = m_FreqDomainDifferentialParam.Clone();

            // The algorithm holds a clone, so later changes to the group's parameters reach it
            // only through the Set methods below, which update both copies.
            InitialAlgorithm(Alogrithm);
            AddAlgorithm(Alogrithm);
            return Alogrithm;
        }
        #endregion

        #region 接口方法
        /// <summary>
        /// 创建具体算法
        /// </summary>
        /// <param name="algType"></param>
        /// <returns></returns>
        public override DHAlgorithm CreateDHAlgorithm(int algType)
        {
            DHAlgorithm algorithm;

            // Only the differential type is supported; any other algType yields null, which
            // callers must check.
            if (algType == AlgGroupType.FreqDomainDifferential)
            {
                algorithm = CreatFreqDomainIntAlogrithm();
            }
            else
            {
                algorithm = null;
            }
            return algorithm;
        }

        /// <summary>
        /// 加载组
        /// </summary>
        /// <param name="node">组件Xml结点</param>
        /// <param name="m_strAnalysisDir">工程路径信息</param>
        /// <param name="bNew">是否为新加载组件还是修改算法参数；ture新：false修改</param>
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            // Parameters are read from the group node itself, not from a child element, and they
            // are read before base.LoadGroup runs.
            this.m_FreqDomainDifferentialParam.LoadAlgParam(node);
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }
        /// <summary>
        /// 保存组
        /// </summary>
        /// <param name="node"></param>
        public override void SaveGroup(System.Xml.XmlElement node)
        {
            m_FreqDomainDifferentialParam.SaveAlgParam(node);
            base.SaveGroup(node);
        }

        /// <summary>
        /// 克隆一个组对象实体，独立的实体
        /// </summary>
        /// <returns>返回克隆后的组对象</returns>
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            FreqDomainDifferentialGroup newGroup = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as FreqDomainDifferentialGroup;
            // The base clone produces the new group; its parameter object is then replaced by a
            // clone, so the two groups do not share one parameter instance.
            newGroup.m_FreqDomainDifferentialParam = m_FreqDomainDifferentialParam.Clone();
            return newGroup;
        }

        /// <summary>
        /// 主要用在2方面：1.软件升级，使算法组在升级时可以保留原有参数；2.修改算法测点时候，
        /// 保留原组参数，匹配新测点的算法参数依然是原来的参数
        /// </summary>
        /// <param name="group"></param>
        public override bool IsSameParamGroup(Group group)
        {
            FreqDomainDifferentialGroup targetGroup;

            // Groups match only if the base comparison passes, the other group is also a
            // FreqDomainDifferentialGroup, and its parameters compare equal through IsSameParam; a
            // null group or a group of a different type returns false.
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }
            else
            {
                targetGroup = group as FreqDomainDifferentialGroup;
                if (null == targetGroup)
                {
                    return false;
                }
                else
                {
                    return targetGroup.m_FreqDomainDifferentialParam.IsSameParam(this.m_FreqDomainDifferentialParam);
                }
            }
        }
        #endregion
        #region 封装方法
        /// <summary>
        /// 设置是否低频截止
        /// </summary>
        /// <param name="bLowFreqCutoff"></param>
        public void SetIsLowFreqCutoff(bool bLowFreqCutoff)
        {
            FreqDomainDifferentialAlgorithm algorithm;
            // Each setter first stores the value in the group parameters, so later saves and newly
            // created algorithms use it, and then updates every existing algorithm. The cast
            // assumes m_Algorithms holds only FreqDomainDifferentialAlgorithm entries; any other
            // entry throws InvalidCastException.
            m_FreqDomainDifferentialParam.m_LowFreqCutoff = bLowFreqCutoff;
            int i;
            for (i = 0; i < m_Algorithms.Count; i++)
            {
                algorithm = (FreqDomainDifferentialAlgorithm)m_Algorithms[i];
                algorithm.IsSetLowFreqCutoff(bLowFreqCutoff);
            }
        }
        /// <summary>
        /// 设置低频截止频率
        /// </summary>
        /// <param name="fltFreq"></param>
        public void SetLowFreq(float fltFreq)
        {
            m_FreqDomainDifferentialParam.m_fltDownFreq = fltFreq;
            int i;
            FreqDomainDifferentialAlgorithm algorithm;
            for (i = 0; i < m_Algorithms.Count; i++)
            {
                algorithm = (FreqDomainDifferentialAlgorithm)m_Algorithms[i];
                algorithm.SetLowFreq(fltFreq);
            }
        }
        /// <summary>
        /// 设置系数
        /// </summary>
        /// <param name="fltCoief"></param>
        public void SetCoief(float fltCoief)
        {
            int i;
            FreqDomainDifferentialAlgorithm algorithm;
            m_FreqDomainDifferentialParam.m_fltCoief = fltCoief;
            for (i = 0; i < m_Algorithms.Count; i++)
            {
                algorithm = (FreqDomainDifferentialAlgorithm)m_Algorithms[i];
                algorithm.SetCoief(fltCoief);
            }
        }
        /// <summary>
        /// 设置差分类型
        /// </summary>
        /// <param name="Type"></param>
        public void SetDifferentialType(int Type)
        {
            int i;
            FreqDomainDifferentialAlgorithm algorithm;
            m_FreqDomainDifferentialParam.m_nDifferentialType = Type;
            for (i = 0; i < m_Algorithms.Count; i++)
            {
                algorithm = (FreqDomainDifferentialAlgorithm)m_Algorithms[i];
                algorithm.SetDifferentialType(Type);
            }
        }
        #endregion

        /// <summary>
        /// 是否支持编辑算式
        /// </summary>
        /// <returns></returns>
        public override bool IsSupportEditMath()
        {
            return true;
        }
    }
}
