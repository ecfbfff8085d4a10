// Written from its callers (RainFlowWindow, RainFlowGroup): no file of the project holds these types.
namespace Algorithm
{
    /// <summary>
    /// 雨流分析：holds the rain-flow groups that RainFlowWindow edits.
    /// </summary>
    public class AnalysisRainflow : Analysis
    {
        public AnalysisRainflow()
        {
            m_AnalysisMethodType = RainFlowDefine.ANALYSIS_RAINFLOW;
        }

        public override string GetFileName()
        {
            return "AnalysisRainFlow";
        }

        /// <summary>
        /// Only the rain-flow group (RainFlowDefine.RainFlow_GROUP) is built; any other type creates none.
        /// </summary>
        public override Group CreateGroup(int grouptype)
        {
            switch (grouptype)
            {
                case (int)GROUPTYPE.GT_RAINFLOW:
                    RainFlowGroup group = new RainFlowGroup();
                    InitGroup(group);
                    AddGroup(group);
                    return group;
            }
            return null;
        }
    }

    /// <summary>
    /// 组类型：the type a group saves and CreateGroup builds again on load.
    /// </summary>
    public enum GROUPTYPE
    {
        GT_RAINFLOW = RainFlowDefine.RainFlow_GROUP,
    }

    /// <summary>
    /// One row of RainFlowWindow's histogram table: a bin's range, centre, count and share of all counts.
    /// </summary>
    public class WPFDataGrid
    {
        public int ID { get; set; }
        public float StartValue { get; set; }
        public float EndValue { get; set; }
        public float CenterValue { get; set; }
        public float FreqTimes { get; set; }
        public float AllProbacility { get; set; }
    }
}
