/*
 * Models an alarm group whose type code is 30. It creates an AlarmAlgorithm only for that code,
 * initializes it and adds it to the group. Loading, saving and cloning delegate entirely to the
 * base Group. Parameter comparison adds only a check that the other group is also an AlarmGroup.
 */
using System.Xml;


namespace Algorithm
{
    /// <summary>
    /// 报警组模型
    /// </summary>
    public class AlarmGroup : Group
    {
        public AlarmGroup()
        {
            // This is the same code CreateDHAlgorithm accepts, so the group's own type is the only
            // one that produces an algorithm.
            m_GroupType = 30;//指定组算法的类型和状态
        }

        public override DHAlgorithm CreateDHAlgorithm(int type)
        {
            // Any other type code yields null, so callers must check the result.
            if (type == 30) return CreateAlarmAlgorithm();//报警组算法
            return null;
        }

        /// <summary>
        /// 支持编辑运算
        /// </summary>
        public override bool IsSupportEditMath()
        {
            return true;
        }

        /// <summary>
        /// 创建报警算法
        /// </summary>
        public AlarmAlgorithm CreateAlarmAlgorithm()
        {
            AlarmAlgorithm newAlgorithm;
            newAlgorithm = new AlarmAlgorithm();
            // The algorithm is initialized before AddAlgorithm, so it is already set up when it is
            // added to this group.
            InitialAlgorithm(newAlgorithm);
            this.AddAlgorithm(newAlgorithm);
            return newAlgorithm;
        }
        /// <summary>
        /// 加载界面参数数据到内存中...
        /// </summary>
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }
        /// <summary>
        /// 将界面参数数据存储到xml文件中...
        /// </summary>
        public override void SaveGroup(XmlElement node)
        {
            base.SaveGroup(node);
        }
        /// <summary>
        /// 克隆
        /// </summary>
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            Group newGroup = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            return newGroup;
        }
        /// <summary>
        /// 是否相同
        /// </summary>
        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group))
                return false;
            AlarmGroup gr = group as AlarmGroup;
            // A group that passes the base comparison but is not an AlarmGroup is reported as
            // different; no alarm-specific fields are compared beyond the type.
            if (gr == null)
                return false;
            return true;
        }
    }
}
