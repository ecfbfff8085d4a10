using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 跌落(knockedDown)算法组
    /// </summary>
    public class knockedDownGroup : Group
    {
        /// <summary>组是否已从文件读入(读入后参数窗口才可编辑)</summary>
        public bool IsLoadParam = false;

        public knockedDownGroup()
        {
            m_GroupName = "knockedDown";
            m_GroupType = GROUP_TYPE.KNOCKEDDOWN_GROUP;
        }

        public override DHAlgorithm CreateDHAlgorithm(int type)
        {
            DHAlgorithm algo = new knockedDownAlgorithm();
            InitialAlgorithm(algo);
            AddAlgorithm(algo);
            return algo;
        }

        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
            IsLoadParam = true;
        }
    }
}
