/*
 * Registers the stable analysis module: it identifies itself by a fixed method-type string and
 * file name, and builds StableGroup instances for analysis-group requests.
 */
using Algorithm;

namespace AnalysisStable
{
    public class StableAnalysis : Analysis
    {      
        public StableAnalysis()
        {
            m_AnalysisMethodType = "0F3EE9B0-9639-484C-9DEB-C100FAAE9FEF";
        }

          public override string GetFileName()
        {
            return "AnalysisStable";
        }

        /// <summary>
        /// Only the analysis group type yields a group, which is initialised and added before being
        /// returned; any other type returns null.
        /// </summary>
        public override Group CreateGroup(int grouptype)
        {
            Group group = null;
            switch (grouptype)
            {
                case DHEnum.DHGROUPTYPE.DHGROUPTYPE_ANALYSIS:
                    group = CreateStableGroup();
                    break;
                default:
                    break;
            }

            return group;
        }

        private StableGroup CreateStableGroup()
        {
            StableGroup stableGroup = new StableGroup();
            InitGroup(stableGroup);
            AddGroup(stableGroup);

            return stableGroup;
        }
    }
}
