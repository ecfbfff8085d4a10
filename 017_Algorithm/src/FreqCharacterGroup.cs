using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 频率特性算法组
    /// </summary>
    public class FreqCharacterGroup : Group
    {
        /// <summary>本组参数</summary>
        public FreqCharacterParam m_FreqCharacterParam;
        /// <summary>新建组时采用的参数(数学计算的缺省设置)</summary>
        public static FreqCharacterParam m_StaticFreqCharacterParam;

        public FreqCharacterGroup()
        {
            m_GroupName = "FreqCharacter";
            m_GroupType = GROUP_TYPE.FREQCharacter_GROUP;
            // 有共用设置时，新组从其副本开始，修改本组不影响共用设置
            if (m_StaticFreqCharacterParam != null)
                m_FreqCharacterParam = m_StaticFreqCharacterParam.Clone();
            else
                m_FreqCharacterParam = new FreqCharacterParam();
        }

        public override DHAlgorithm CreateDHAlgorithm(int type)
        {
            DHAlgorithm algo = new FreqCharacterAlgorithm();
            InitialAlgorithm(algo);
            AddAlgorithm(algo);
            return algo;
        }

        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            m_FreqCharacterParam.LoadAlgParam(node);
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        public override void SaveGroup(XmlElement node)
        {
            m_FreqCharacterParam.SaveAlgParam(node);
            base.SaveGroup(node);
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            FreqCharacterGroup gp = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as FreqCharacterGroup;
            gp.m_FreqCharacterParam = m_FreqCharacterParam.Clone();
            return gp;
        }

        public override bool IsSameParamGroup(Group group)
        {
            if (base.IsSameParamGroup(group) == false)
                return false;
            FreqCharacterGroup other = group as FreqCharacterGroup;
            return other != null && other.m_FreqCharacterParam.IsSameParam(m_FreqCharacterParam);
        }
    }
}
