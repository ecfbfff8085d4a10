/*
 * Supplies an analysis whose CreateGroup always builds a DataBaseGroup, initializes it and
 * registers it, whatever group type is requested, and reports a fixed file name.
 */
namespace Algorithm
{
    public class AnalysisDataBase : Analysis
    {
        public AnalysisDataBase()
        {
            m_AnalysisMethodType = "56E5A2EF-1318-4D77-8526-D5CB008ECA4A";
        }


        public override Group CreateGroup(int groupType) {
            DataBaseGroup group = new DataBaseGroup();
            InitGroup(group);
            AddGroup(group);
            return group;
        }


        public override string GetFileName() {
            return "AnalysisDataBase";
        }


    }
}
