namespace Algorithm
{
    /// <summary>
    /// 多场（多运行）工程分析：其顶级组由工程（m_CreateGroup，即 DHProject）在当前运行中创建，
    /// 主控把它交给工程（DHProject.Init），工程各运行查找信号时也在其中查找
    /// </summary>
    public class AnalysisMultiRun : Analysis
    {
        /// <summary>
        /// 创建顶级组的工程
        /// </summary>
        public ICreatePrjGroup m_CreateGroup;

        public override string GetFileName()
        {
            // 文件名为选定值（没有文件记载）
            return "AnalysisMultiRun";
        }

        /// <summary>
        /// 组由工程（当前运行的分析）创建，再挂入本分析：调用者（PrjAnalysisCreateGroup）和加载（LoadAnalysis）都要拿到本分析持有的组
        /// </summary>
        public override Group CreateGroup(int groupType)
        {
            Group group = CreatePrjGroup(groupType);
            if (group == null)
            {
                return null;
            }
            InitGroup(group);
            AddGroup(group);
            return group;
        }

        public override Group CreatePrjGroup(int groupType)
        {
            if (m_CreateGroup == null)
            {
                return null;
            }
            return m_CreateGroup.CreatePrjGroup(groupType);
        }
    }
}
