// Written from its callers (MainPanel): no file of the project holds this analysis.
namespace Algorithm
{
    /// <summary>
    /// 砌片分析：holds the tray combinations (PcbGroup) that MainPanel edits.
    /// </summary>
    public class AnalysisPcb : Analysis
    {
        public override string GetFileName()
        {
            return "AnalysisPcb";
        }

        /// <summary>
        /// Only GROUP_TYPE.PCB_GROUP is built; any other type creates no group.
        /// </summary>
        public override Group CreateGroup(int grouptype)
        {
            switch (grouptype)
            {
                case GROUP_TYPE.PCB_GROUP:
                    PcbGroup group = new PcbGroup();
                    InitGroup(group);
                    AddGroup(group);
                    return group;
            }
            return null;
        }
    }
}
