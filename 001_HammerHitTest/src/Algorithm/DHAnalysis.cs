namespace Algorithm
{
    /// <summary>
    /// The hammer-hit analysis: it creates the hammer groups (group type 0, HammerHitTest.GroupType.HAMMER)
    /// and identifies itself by the plug-in's key.
    /// </summary>
    public class DHAnalysis : Analysis
    {
        public DHAnalysis()
        {
            m_AnalysisMethodType = "12747426-4782-4D63-8921-4D6D9FC1759F";
        }

        public override string GetFileName()
        {
            return "HammerHitTest";
        }

        /// <summary>
        /// Only the hammer group type is known; any other type gives null.
        /// </summary>
        public override Group CreateGroup(int groupType)
        {
            if (groupType != (int)HammerHitTest.GroupType.HAMMER)
            {
                return null;
            }
            HammerGroup group = new HammerGroup();
            InitGroup(group);
            AddGroup(group);
            return group;
        }
    }
}
