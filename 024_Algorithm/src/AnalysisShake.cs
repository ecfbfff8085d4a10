/*
 * Shake analysis keeps its groups in the inherited Groups list. CreateGroup builds, initialises
 * and registers a ShakeGroup for the Shake type, and GetShakeGroup hands back the first group.
 */
namespace Algorithm
{
    public class AnalysisShake : Analysis
    {
        public AnalysisShake()
        {
            m_AnalysisMethodType = "B9838987-3C05-4283-B9F6-86BD7F4E8DE6";
        }

        public override string GetFileName()
        {
            return "AnalysisShake";
        }

        public ShakeGroup GetShakeGroup()
        {
            // With no groups yet this returns null, and the "as" cast below also gives null if the
            // first group is not a ShakeGroup.
            if(Groups.Count == 0)
            {
                return null;
            }

            return Groups[0] as ShakeGroup;
        }
        public override Group CreateGroup(int grouptype)
        {
            switch(grouptype)
            {
                case (int)ShakeGroupType.Shake :
                    return CreateShakeGroup();
            }

            return null;
        }
        private ShakeGroup CreateShakeGroup()
        {
            ShakeGroup group = new ShakeGroup();

            InitGroup(group);

            AddGroup(group);

            return group;
        }
    }
}
