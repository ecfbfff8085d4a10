/*
 * Strain analysis type whose groups are StrainGroup objects. CreateGroup builds one only for group
 * type 0, registering it through InitGroup and AddGroup, and returns null for any other type.
 * GetStrainGroup reads back the first group in the list.
 */
namespace Algorithm
{
    public class AnalysisStrain : Analysis
    {
        public AnalysisStrain()
        {
            // Fixed identifier string for this analysis method type, assigned once at
            // construction.
            m_AnalysisMethodType = "5B59DE35-DFA8-4526-8500-CEAC09CCAD0A";
        }

        public override string GetFileName()
        {
            return "AnalysisStrain";
        }

        public StrainGroup GetStrainGroup()
        {
            if (Groups.Count == 0)
            {
                return null;
            }
            else
            {
                // The "as" cast gives null when the first group is not a StrainGroup, so callers
                // must check for null in both branches.
                return Groups[0] as StrainGroup;
            }
        }

        public override Group CreateGroup(int grouptype)
        {
            switch (grouptype)
            {
                case 0:        
                    return CreateStrainGroup();
                default:
                    break;
            }
            return null;
        }

        private StrainGroup CreateStrainGroup()
        {
            StrainGroup StrainGroup = new StrainGroup();
            InitGroup(StrainGroup);
            AddGroup(StrainGroup);
            return StrainGroup;
        }
    }
}
